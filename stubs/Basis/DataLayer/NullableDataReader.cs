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

        public bool NextResult() => _Reader.NextResult();

        public void Close() => _Reader.Close();

        public bool IsClosed => _Reader.IsClosed;

        public int FieldCount => _Reader.FieldCount;

        public string GetName(int ordinal) => _Reader.GetName(ordinal);

        public object this[string name] => _Reader[name];

        public bool IsDBNull(string name) => _Reader.IsDBNull(_Reader.GetOrdinal(name));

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

        public double GetDouble(string name) => DataContext.ConvertValue<double>(GetValue(name));

        public long GetInt64(string name) => DataContext.ConvertValue<long>(GetValue(name));

        public int GetInt32(string name) => DataContext.ConvertValue<int>(GetValue(name));

        public short GetInt16(string name) => DataContext.ConvertValue<short>(GetValue(name));

        public byte GetByte(string name) => DataContext.ConvertValue<byte>(GetValue(name));

        public bool GetBoolean(string name) => DataContext.ConvertValue<bool>(GetValue(name));

        public DateTime GetDateTime(string name) => DataContext.ConvertValue<DateTime>(GetValue(name));

        public int? GetNullableInt32(string name) => DataContext.ConvertValue<int?>(GetValue(name));

        public short? GetNullableInt16(string name) => DataContext.ConvertValue<short?>(GetValue(name));

        public decimal? GetNullableDecimal(string name) => DataContext.ConvertValue<decimal?>(GetValue(name));

        public DateTime? GetNullableDateTime(string name) => DataContext.ConvertValue<DateTime?>(GetValue(name));

        public bool? GetNullableBoolean(string name) => DataContext.ConvertValue<bool?>(GetValue(name));

        public void Dispose()
        {
            _Reader.Dispose();
        }
    }
}
