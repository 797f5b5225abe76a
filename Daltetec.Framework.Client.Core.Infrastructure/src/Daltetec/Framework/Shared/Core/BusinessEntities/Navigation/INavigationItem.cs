/*
 * Exposes the display name of a navigation entry and, as pairs of resource key and resource file,
 * its image and title.
 */
namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    public interface INavigationItem
    {
        string DisplayName { get; }

        string ResxKeyImage { get; }

        string ResxNameImage { get; }

        /// <summary>Ressourcenschlüssel des Titels.</summary>
        string ResxKeyTitle { get; }

        /// <summary>Ressourcendatei des Titels.</summary>
        string ResxNameTitle { get; }
    }
}
