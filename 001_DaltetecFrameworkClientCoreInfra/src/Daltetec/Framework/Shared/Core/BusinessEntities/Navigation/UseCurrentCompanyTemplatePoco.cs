using System.Runtime.Serialization;
using System;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [Serializable]
    [DataContract]
    public class UseCurrentCompanyTemplatePoco
    {
        [DataMember] public Guid IdCompany { get; set; }
        [DataMember] public Guid IdStructureTemplate { get; set; }

    }
}
