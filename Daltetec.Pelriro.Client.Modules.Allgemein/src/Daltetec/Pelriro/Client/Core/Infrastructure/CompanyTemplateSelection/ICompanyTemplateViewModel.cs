/*
 * Contract for one template item in the selection. Besides ITitledItem's members it carries the
 * template type, flags for original, deleted and assigned state, and a grouping name.
 */
using System;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Core.Infrastructure.CompanyTemplateSelection
{
    /// <summary>
    /// Eine Ordnerstrukturvorlage (Firma oder Büro) in der Vorlagenauswahl.
    /// </summary>
    public interface ICompanyTemplateViewModel : ITitledItem
    {
        CompanyTemplateType TemplateStructureType { get; set; }

        bool IsOriginal { get; set; }

        int Original { get; set; }

        bool IsDeleted { get; set; }

        bool IsAssign { get; set; }

        bool IsOldTemplate { get; set; }

        /// <summary>
        /// The Id is what CompanyTemplateSelectionClient sends to the server as the source when
        /// copying a template.
        /// </summary>
        Guid Id { get; set; }

        string GroupingName { get; set; }
    }
}
