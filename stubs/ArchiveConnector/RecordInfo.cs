// Stand-in for SBA.Record.Interface.RecordInfo, the booking context a record viewer starts with
// (EVLEVIA.Record.Interface is the later name of the same namespace).
namespace SBA.Record.Interface
{
    public class RecordInfo
    {
        public int MandantId { get; set; }

        public int WirtschaftsjahrId { get; set; }
    }
}
