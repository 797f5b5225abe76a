/*
 * Kinds of company; the member name forms the access category, e.g. "Company.Lawfirm".
 */
namespace Daltetec.Framework.Shared.Core.BusinessEntities
{
    public enum CompanyType
    {
        Company,
        InsuranceFile,
        Lawfirm,
        Undefined,
        Enterprise,
        Person
    }
}
