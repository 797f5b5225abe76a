// Stand-in for PerpetuumSoft Report Sharp-Shooter: PerpetuumSoft.Reporting.DOM.Document, the report document
// that report templates derive from (serializable).
using System;
using System.Runtime.Serialization;

namespace PerpetuumSoft.Reporting.DOM
{
    [Serializable]
    public class Document : ISerializable
    {
        public Document()
        {
        }

        protected Document(SerializationInfo info, StreamingContext context)
        {
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
