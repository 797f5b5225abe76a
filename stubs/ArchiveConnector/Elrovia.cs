// Stand-in for the Elrovia accounting-records library (EVLEVIA.Viewer.Accessory.Elrovia.ElroviaDatabase,
// Elrovia.Accounting.Records.Utils.Utils). Its database is not here: the fiscal year is the booking
// date's year, and there are no document links to update.
using System;
using SBA.Record.Interface;

namespace EVLEVIA.Viewer.Accessory.Elrovia
{
    public class ElroviaDatabase : IDisposable
    {
        public int GetWirtschaftsjahrId(int idMandant, DateTime buchungsMonat)
        {
            return buchungsMonat.Year;
        }

        public void UpdateDocumentLinks(int idMandant, string oldKey, string newKey)
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace Elrovia.Accounting.Records.Utils
{
    public class Utils
    {
        public RecordInfo GetRecordInfo(int idMandant)
        {
            return new RecordInfo { MandantId = idMandant };
        }
    }
}
