// Stand-in for SQL Server's SqlParameter and SqlParameterCollection: unlike SQLite's parameters these take
// every direction (Output, InputOutput, ReturnValue), which the stored procedures of the stand-in fill.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Pelriro.SqlServerStandIn
{
    public sealed class SqlStandInParameter : DbParameter
    {
        private DbType? _DbType;

        /// <summary>Set when the caller named a type; else SQLite binds the value by its own type.</summary>
        internal bool HasDbType => _DbType.HasValue;

        /// <summary>
        /// When no type was set, this gives String whatever Value holds, unlike SqlParameter, which
        /// infers its type from the Value.
        /// </summary>
        public override DbType DbType { get => _DbType ?? DbType.String; set => _DbType = value; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = string.Empty;
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = string.Empty;
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() => _DbType = null;
    }

    public sealed class SqlStandInParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> _Items = new List<DbParameter>();

        public override int Count => _Items.Count;
        public override object SyncRoot => ((ICollection)_Items).SyncRoot;
        public override int Add(object value) { _Items.Add((DbParameter)value); return _Items.Count - 1; }
        public override void AddRange(Array values) { foreach (object value in values) Add(value); }
        public override void Clear() => _Items.Clear();
        public override bool Contains(object value) => _Items.Contains((DbParameter)value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)_Items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => _Items.GetEnumerator();
        public override int IndexOf(object value) => _Items.IndexOf((DbParameter)value);
        public override int IndexOf(string parameterName) => _Items.IndexOf(TSqlText.Find(_Items, parameterName));
        public override void Insert(int index, object value) => _Items.Insert(index, (DbParameter)value);
        public override void Remove(object value) => _Items.Remove((DbParameter)value);
        public override void RemoveAt(int index) => _Items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => _Items[index];
        /// <summary>
        /// An unknown name gives index -1 and so an ArgumentOutOfRangeException from the list,
        /// unlike SqlParameterCollection, which throws IndexOutOfRangeException.
        /// </summary>
        protected override DbParameter GetParameter(string parameterName) => _Items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => _Items[index] = value;
        protected override void SetParameter(string parameterName, DbParameter value) => _Items[IndexOf(parameterName)] = value;
    }
}
