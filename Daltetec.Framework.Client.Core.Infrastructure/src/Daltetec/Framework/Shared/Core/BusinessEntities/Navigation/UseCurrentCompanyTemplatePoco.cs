using System;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [Serializable]
    public class UseCurrentCompanyTemplatePoco : CompanyStructureNameTemplatePoco
    {
        /// <summary>Das Jahr des aktuellen Mandanten, dessen Ordnerstruktur als Vorlage dient.</summary>
        public int SourceYear { get; set; }
    }
}
