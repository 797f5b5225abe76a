/*
 * Abstracts a window that can be shown and closed, holds content and raises initialization and
 * rendering events.
 */
namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    public interface IWindow
    {
        event System.EventHandler SourceInitialized;

        event System.EventHandler ContentRendered;

        object Content { get; set; }

        void Show();

        void Close();
    }
}
