using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Shared.Core.AccessControl
{
    public static class DaltetecFrameworkSharedCoreAccessControlExtensionMethods
    {
        /// <summary>
        /// Name der Kategorie, unter der Berechtigungen auf Mandanten dieser Art vergeben werden, z.B. "Company.Person".
        /// </summary>
        public static string GetSecurableCategoryName(this ICompany company)
        {
            return "Company." + company.CompanyType;
        }
    }
}
