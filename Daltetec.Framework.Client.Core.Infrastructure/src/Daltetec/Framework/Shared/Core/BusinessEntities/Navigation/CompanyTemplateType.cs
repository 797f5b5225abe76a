namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    /// <summary>Die Art einer Ordnerstrukturvorlage (Texte: CompanyTemplateType_{Wert}_..._Text).</summary>
    public enum CompanyTemplateType
    {
        Company,
        Office
    }
}
