/*
 * Immutable pairing of a company with one of its navigation entries; the constructor does not
 * check either argument for null.
 */
namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    public class CompanyDocumentPair
    {
        public CompanyDocumentPair(ICompany company, DocumentPoco document)
        {
            Company = company;
            Document = document;
        }

        public ICompany Company { get; private set; }

        public DocumentPoco Document { get; private set; }
    }
}
