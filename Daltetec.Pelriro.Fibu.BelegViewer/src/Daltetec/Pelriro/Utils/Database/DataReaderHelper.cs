/*
 * Wraps a data reader together with the command that created it and reads columns by name, turning
 * a database NULL into 0 or an empty string. Disposing it disposes the reader, then the command.
 * The connection closes with the reader when Database opened it with CloseConnection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace Daltetec.Pelriro.Utils.Database
{
    /// <summary>
    /// Hält einen DataReader samt Befehl und liest Spalten nach Namen; NULL ergibt 0 bzw. "".
    /// Die Freigabe schließt Reader und Verbindung.
    /// </summary>
    public class DataReaderHelper : IDisposable
    {
        private readonly DbCommand _Command;

        internal DataReaderHelper(DbCommand command, DbDataReader reader)
        {
            _Command = command;
            DataReader = reader;
        }

        public DbDataReader DataReader { get; }

        public int GetInt32(string column)
        {
            object value = DataReader[column];
            // The conversion uses the invariant culture; for example, a text value "42" gives 42.
            return value == DBNull.Value ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public string GetString(string column)
        {
            object value = DataReader[column];
            return value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            DataReader.Dispose();
            _Command.Dispose();
        }
    }
}
