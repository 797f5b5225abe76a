using Daltetec.Framework.Shared.Core.BusinessEntities;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    public interface ICompany
    {
        System.Guid PersonId { get; }

        bool IsDummyCompany { get; }

        /// <summary>Alle Jahre des Mandanten.</summary>
        System.Collections.Generic.List<int> CompanyYears { get; }

        /// <summary>Die Jahre, für die schon eine Ordnerstruktur angelegt ist.</summary>
        System.Collections.Generic.List<int> StructureYears { get; }

        CompanyType CompanyType { get; }

        /// <summary>Die Ordnerstrukturvorlage des Mandanten.</summary>
        System.Guid CompanyTemplateId { get; }

        int CompanyNumber { get; }

        string Name { get; }
    }
}
