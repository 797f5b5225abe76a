// Stand-in for the stored procedures of the product's SQL Server database, written in C#.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Pelriro.SqlServerStandIn
{
    /// <summary>
    /// The stored procedures of the database. Each is a method
    ///     public static void Name(ProcedureCall call)      or
    ///     public static int Name(ProcedureCall call)       (the int is the procedure's return value)
    /// found by name, case-insensitive, for CommandType.StoredProcedure and for "EXEC [dbo.]Name @p = ...".
    /// The method reads its parameters with call.Get&lt;T&gt;("p") (with or without @), sets output
    /// parameters with call.SetOutput("p", value), runs SQL on the same connection with call.Query /
    /// call.Execute (T-SQL text, parameters as name/value pairs) and hands result sets back with
    /// call.AddResult(table). Procedures of other parts go into their own files of this partial class.
    /// </summary>
    public static partial class StoredProcedures
    {
    }

    /// <summary>One call of a stored procedure; see StoredProcedures.</summary>
    public sealed class ProcedureCall
    {
        private readonly IEnumerable<DbParameter> _Parameters;

        internal ProcedureCall(SqlStandInConnection connection, string name, System.Collections.IEnumerable parameters)
        {
            Connection = connection;
            Name = name;
            _Parameters = parameters.Cast<DbParameter>().ToList();
        }

        public DbConnection Connection { get; }

        public string Name { get; }

        public List<DataTable> Results { get; } = new List<DataTable>();

        public int RowsAffected { get; set; } = -1;

        public bool Has(string name) => TSqlText.Find(_Parameters, name) != null;

        public object this[string name]
        {
            get
            {
                DbParameter parameter = TSqlText.Find(_Parameters, name);
                return parameter == null || parameter.Value == null ? DBNull.Value : parameter.Value;
            }
        }

        public T Get<T>(string name, T defaultValue = default(T))
        {
            object value = this[name];
            return value == DBNull.Value ? defaultValue : TSqlFunctionDispatcher.ConvertTo<T>(value);
        }

        public void SetOutput(string name, object value)
        {
            DbParameter parameter = TSqlText.Find(_Parameters, name);
            if (parameter != null) parameter.Value = value ?? DBNull.Value;
        }

        public void AddResult(DataTable table) => Results.Add(table);

        public DataTable Query(string sql, params object[] nameValuePairs)
        {
            using (DbCommand command = Command(sql, nameValuePairs))
            using (DbDataReader reader = command.ExecuteReader())
            {
                var table = new DataTable();
                table.Load(reader);
                return table;
            }
        }

        public int Execute(string sql, params object[] nameValuePairs)
        {
            using (DbCommand command = Command(sql, nameValuePairs))
            {
                int rows = command.ExecuteNonQuery();
                RowsAffected = Math.Max(RowsAffected, 0) + rows;
                return rows;
            }
        }

        private DbCommand Command(string sql, object[] nameValuePairs)
        {
            DbCommand command = Connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = Convert.ToString(nameValuePairs[i], CultureInfo.InvariantCulture);
                parameter.Value = nameValuePairs[i + 1] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        internal void Run()
        {
            MethodInfo method = typeof(StoredProcedures).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => string.Equals(m.Name, Name, StringComparison.OrdinalIgnoreCase));
            if (method == null)
            {
                throw new NotSupportedException("The SQL Server stand-in has no stored procedure " + Name + ".");
            }
            object result;
            try
            {
                result = method.Invoke(null, new object[] { this });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }
            DbParameter returnValue = _Parameters.FirstOrDefault(p => p.Direction == ParameterDirection.ReturnValue);
            if (returnValue != null) returnValue.Value = result ?? 0;
        }
    }
}
