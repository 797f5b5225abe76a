// Stand-in for the data sources of the Basis grid (Basis.Windows.Forms.Browser.DataGridSourceBase,
// DataGridSourceSql, DataGridSourceObject): each gives the grid a fresh table of its rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using Basis.DataLayer;

namespace Basis.Windows.Forms.Browser
{
    public abstract class DataGridSourceBase
    {
        protected DataGridSourceBase(string title)
        {
            Title = title;
        }

        /// <summary>Caption of the grid and title of its exports and print-outs.</summary>
        public string Title { get; set; }

        /// <summary>Reads the rows anew.</summary>
        public abstract DataTable GetData();

        /// <summary>Lets the grid write into every column (rules and callers set cell values).</summary>
        protected static DataTable MakeWritable(DataTable table)
        {
            table.PrimaryKey = new DataColumn[0];
            table.Constraints.Clear();
            foreach (DataColumn column in table.Columns)
            {
                column.ReadOnly = false;
                column.AllowDBNull = true;
                column.AutoIncrement = false;
            }
            return table;
        }
    }

    /// <summary>Rows of a text query, read through the DataContext.</summary>
    public class DataGridSourceSql : DataGridSourceBase
    {
        public DataGridSourceSql(DataContext dataContext, string sql, string title)
            : base(title)
        {
            DataContext = dataContext;
            Sql = sql;
        }

        public DataContext DataContext { get; }

        public string Sql { get; set; }

        /// <summary>Seconds the query may run; 0 keeps the DataContext's.</summary>
        public int CommandTimeout { get; set; }

        public override DataTable GetData()
        {
            DbCommand command = DataContext.CreateCommand(Sql, CommandType.Text);
            if (CommandTimeout > 0)
            {
                command.CommandTimeout = CommandTimeout;
            }
            DataTable table = DataContext.FillTable(command);
            table.TableName = Title ?? "Table";
            return MakeWritable(table);
        }
    }

    /// <summary>Rows of objects in memory (one column per public property), or of a DataTable / DataSet.</summary>
    public class DataGridSourceObject : DataGridSourceBase
    {
        private readonly object _Items;

        public DataGridSourceObject(object items)
            : this(items, null)
        {
        }

        public DataGridSourceObject(object items, string title)
            : base(title)
        {
            _Items = items;
        }

        public override DataTable GetData()
        {
            if (_Items is DataSet dataSet)
            {
                return MakeWritable(dataSet.Tables.Count > 0 ? dataSet.Tables[0].Copy() : new DataTable());
            }
            if (_Items is DataTable dataTable)
            {
                return MakeWritable(dataTable.Copy());
            }
            if (_Items is DataView dataView)
            {
                return MakeWritable(dataView.ToTable());
            }

            IEnumerable items = _Items as IEnumerable ?? new object[0];
            Type itemType = ItemType(items);
            PropertyDescriptor[] properties = itemType == null
                ? new PropertyDescriptor[0]
                : TypeDescriptor.GetProperties(itemType).Cast<PropertyDescriptor>().Where(p => p.IsBrowsable).ToArray();

            DataTable table = new DataTable(Title ?? (itemType?.Name ?? "Table"));
            foreach (PropertyDescriptor property in properties)
            {
                table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
            }
            foreach (object item in items)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor property in properties)
                {
                    row[property.Name] = property.GetValue(item) ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            table.AcceptChanges();
            return table;
        }

        private static Type ItemType(IEnumerable items)
        {
            Type enumerable = items.GetType().GetInterfaces().Concat(new[] { items.GetType() })
                                   .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (enumerable != null && enumerable.GetGenericArguments()[0] != typeof(object))
            {
                return enumerable.GetGenericArguments()[0];
            }
            foreach (object item in items)
            {
                return item?.GetType();
            }
            return null;
        }
    }
}
