/*
 * Gives access for one _idMandant and _idUser, optionally tied to a booking month. The database
 * object and the utility object are created on first use and then reused, and the fiscal-year id
 * is looked up lazily. Dispose releases the database only if something created it.
 */
using System;
using System.Collections.Generic;
using SBA.Record.Interface;
using EVLEVIA.Viewer.Accessory.Elrovia;
using Elrovia.Accounting.Records.Utils;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
    internal class DataInfo : IDisposable
    {
        int _idMandant;
        int _idUser;
        ElroviaDatabase _elroviaDb;
        List<string> _urls;
        readonly DateTime _buchungsMonat;
        int? _idWirtschaftsjahr;
        global::Elrovia.Accounting.Records.Utils.Utils _utils;

        public DataInfo(int idMandant, int idUser)
        {
            this._idMandant = idMandant;
            this._idUser = idUser;
        }

        public DataInfo(int idMandant, int idUser, DateTime buchungsMonat)
            :this(idMandant, idUser)
        {
            this._buchungsMonat = buchungsMonat;
        }

        public int IdWirtschaftjahr
        {
            get
            {
                // The two-argument constructor leaves the month at DateTime.MinValue, which falls
                // under this bound, so the result is 0 without any database access.
                if (this._buchungsMonat <= new DateTime(1753, 1, 1)) return 0;
                // A looked-up id is kept in _idWirtschaftsjahr and returned by later calls without
                // querying again.
                return this._idWirtschaftsjahr ??= this.ElroviaDb.GetWirtschaftsjahrId(this._idMandant, this._buchungsMonat);
            }
        }

        public void Dispose()
        {
            // Null-conditional because the database exists only after ElroviaDb was first read.
            this._elroviaDb?.Dispose();
        }

        internal List<string> ProcessedUrls => this._urls ??= new List<string>();

        global::Elrovia.Accounting.Records.Utils.Utils Utils => this._utils ??= new global::Elrovia.Accounting.Records.Utils.Utils();

        internal DateTime BuchungsMonat => this._buchungsMonat;

        internal RecordInfo GetRecordInfo()
        {
            return this.Utils.GetRecordInfo(this._idMandant);
        }

        internal void UpdateDocumentLinks(string oldKey, string newKey)
        {
            this.ElroviaDb.UpdateDocumentLinks(this._idMandant, oldKey, newKey);
        }

        ElroviaDatabase ElroviaDb => this._elroviaDb ??= new ElroviaDatabase();
    }
}
