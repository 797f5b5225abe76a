/*
 * Serializable company record returned by the company service. Id alone defines identity:
 * equality, hashing and the one-part primary key all use it, and ToString returns Name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [DataContract]
    public class CompanyPoco : ICompany, IPrimaryKeyInfo<Guid>
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public Guid PersonId { get; set; }
        [DataMember] public CompanyType CompanyType { get; set; }
        [DataMember] public int CompanyNumber { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public bool IsDummyCompany { get; set; }
        [DataMember] public CompanyDeleteFlag DeleteFlag { get; set; }
        [DataMember] public Guid CompanyTemplateId { get; set; }
        /// <summary>
        /// The initializers give a newly constructed company empty year lists.
        /// DataContractSerializer runs no initializers, so a payload without these members leaves
        /// them null.
        /// </summary>
        [DataMember] public List<int> CompanyYears { get; set; } = new List<int>();
        [DataMember] public List<int> StructureYears { get; set; } = new List<int>();

        Guid IPrimaryKeyInfo<Guid>.this[int index]
        {
            get
            {
                // Only index 0 exists because the key has a single part.
                if (index != 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }

                return Id;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as CompanyPoco;
            // Equal Ids mean equal companies even when other fields differ, so two companies whose
            // Id is Guid.Empty also compare equal.
            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
