using System.Runtime.Serialization;
using System;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [Serializable]
    [DataContract]
    public class CompanyStructureNameTemplatePoco
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string Name { get; set; }

    }
}
