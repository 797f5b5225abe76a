// Stand-in for Basis.DataLayer.NullableDataReader: a data reader read by column name that gives
// default values (empty string, 0) for NULL and nullable values on request.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace Basis.DataLayer
{
    public class NullableDataReader : IDisposable
    {
        private readonly DbDataReader _Reader;

        public NullableDataReader(DbDataReader reader)
        {
            _Reader = reader;
        }

        public DbDataReader InnerReader => _Reader;

        public bool Read() => _Reader.Read();

        public void Close() => _Reader.Close();

        public bool IsClosed => _Reader.IsClosed;

        public object GetValue(string name)
        {
            object value = _Reader.GetValue(_Reader.GetOrdinal(name));
            return value is DBNull ? null : value;
        }

        public string GetString(string name)
        {
            object value = GetValue(name);
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public decimal GetDecimal(string name) => DataContext.ConvertValue<decimal>(GetValue(name));

        public int GetInt32(string name) => DataContext.ConvertValue<int>(GetValue(name));

        public short GetInt16(string name) => DataContext.ConvertValue<short>(GetValue(name));

        public int? GetNullableInt32(string name) => DataContext.ConvertValue<int?>(GetValue(name));

        public void Dispose()
        {
            _Reader.Dispose();
        }
    }
}
