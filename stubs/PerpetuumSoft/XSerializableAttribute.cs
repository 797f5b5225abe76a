// Stand-in for PerpetuumSoft Report Sharp-Shooter: PerpetuumSoft.Framework.Serialization.XSerializableAttribute,
// which marks a property that goes into the report template's XML.
using System;

namespace PerpetuumSoft.Framework.Serialization
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class XSerializableAttribute : Attribute
    {
    }
}
