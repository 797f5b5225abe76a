/*
 * The names under which the host's IViewManager opens the views of the module.
 */
namespace Daltetec.Pelriro.Client.Modules.Allgemein
{
    /// <summary>
    /// Each value is the key of one IViewModel registration in AllgemeinModule, so the values must
    /// stay distinct; two equal values would leave only the later registration.
    /// </summary>
    public static class AllgemeinViewNames
    {
        /// <summary>
        /// These are const, so their values are copied into calling assemblies at compile time;
        /// changing one means rebuilding those assemblies.
        /// </summary>
        public const string Ansprechpartner = "Daltetec.Pelriro.Shared.Core.Allgemein.Ansprechpartner";
        public const string Kommunikation = "Daltetec.Pelriro.Shared.Core.Allgemein.Kommunikation";
        public const string Bankkonto = "Daltetec.Pelriro.Shared.Core.Allgemein.Bankkonto";
        public const string Bank = "Daltetec.Pelriro.Shared.Core.Allgemein.Bank";
        public const string Ort = "Daltetec.Pelriro.Shared.Core.Allgemein.Ort";
        public const string Land = "Daltetec.Pelriro.Shared.Core.Allgemein.Land";
        public const string CompanyTemplateSelection = "Daltetec.Pelriro.Shared.Core.Allgemein.CompanyTemplateSelection";
        public const string ExternalApplication = "Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplication";
        public const string ProductInfo = "Daltetec.Pelriro.Shared.Core.Allgemein.ProductInfo";
    }
}
