// Stand-in for Microsoft SQL Server (System.Data.SqlClient) with the product's database.
//
// Design: an ADO.NET provider over SQLite (Mono.Data.Sqlite, Debian's libsqlite3).
// - A program names it by invariant name in its .config:
//     <system.data><DbProviderFactories>
//       <add name="SQL Server stand-in" invariant="Pelriro.SqlServerStandIn" description="T-SQL over SQLite"
//            type="Pelriro.SqlServerStandIn.SqlStandInFactory, Pelriro.SqlServerStandIn" />
//     </DbProviderFactories></system.data>
//   and a connection string with providerName="Pelriro.SqlServerStandIn":
//     Data Source=pelriro.db;Init Scripts=schema.sql,seed.sql
//   Relative paths are taken from the folder of the program's .config. When the database file does not exist yet,
//   the init scripts (plain SQLite SQL) are run once to create it.
// - Commands take the product's T-SQL text unchanged; TSqlText rewrites it for SQLite outside string
//   literals (dbo. prefix, TOP n, N'..', a number run into and/or, a qualified column after SET, and
//   T-SQL functions such as GetDate(), ISNULL, MONTH, YEAR, CONVERT(type, x, 104)). A text parameter
//   holding a plain whole number is passed as a number, as SQL Server would compare it.
// - Stored procedures (CommandType.StoredProcedure or "EXEC name @p = ...") and scalar functions
//   (dbo.REf_...) are C# methods of StoredProcedures and ScalarFunctions, found by name; see there.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using Mono.Data.Sqlite;

namespace Pelriro.SqlServerStandIn
{
    public sealed class SqlStandInFactory : DbProviderFactory
    {
        public static readonly SqlStandInFactory Instance = new SqlStandInFactory();

        public override DbConnection CreateConnection() => new SqlStandInConnection();

        public override DbCommand CreateCommand() => new SqlStandInCommand();

        public override DbParameter CreateParameter() => new SqlStandInParameter();

        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new DbConnectionStringBuilder();

        public override DbDataAdapter CreateDataAdapter() => new SqlStandInDataAdapter();
    }

    public sealed class SqlStandInDataAdapter : DbDataAdapter
    {
    }

    public sealed class SqlStandInConnection : DbConnection
    {
        private static readonly object _InitLock = new object();
        private readonly SqliteConnection _Inner = new SqliteConnection();
        private string _ConnectionString = string.Empty;

        static SqlStandInConnection()
        {
            SqliteFunction.RegisterFunction(typeof(TSqlFunctionDispatcher));
        }

        public SqlStandInConnection()
        {
        }

        public SqlStandInConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner => _Inner;

        public override string ConnectionString
        {
            get => _ConnectionString;
            set => _ConnectionString = value ?? string.Empty;
        }

        public override string Database => "dbo";

        public override string DataSource => DatabaseFile;

        public override string ServerVersion => _Inner.State == ConnectionState.Open ? _Inner.ServerVersion : string.Empty;

        public override ConnectionState State => _Inner.State;

        private string DatabaseFile => Resolve(Setting("Data Source"));

        public override void Open()
        {
            string file = DatabaseFile;
            if (string.IsNullOrEmpty(file))
            {
                throw new InvalidOperationException("The connection string names no Data Source.");
            }
            lock (_InitLock)
            {
                bool create = !File.Exists(file);
                _Inner.ConnectionString = "Data Source=" + file + ";Version=3";
                _Inner.Open();
                if (create)
                {
                    foreach (string script in Setting("Init Scripts").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        using (SqliteCommand command = _Inner.CreateCommand())
                        {
                            command.CommandText = File.ReadAllText(Resolve(script.Trim()));
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }
        }

        public override void Close() => _Inner.Close();

        public override void ChangeDatabase(string databaseName)
        {
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => _Inner.BeginTransaction();

        protected override DbCommand CreateDbCommand() => new SqlStandInCommand { Connection = this };

        protected override void Dispose(bool disposing)
        {
            if (disposing) _Inner.Dispose();
            base.Dispose(disposing);
        }

        private string Setting(string key)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = _ConnectionString };
            return builder.TryGetValue(key, out object value) ? Convert.ToString(value) : string.Empty;
        }

        private static string Resolve(string path)
        {
            if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path)) return path;
            string config = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            return Path.Combine(string.IsNullOrEmpty(config) ? AppDomain.CurrentDomain.BaseDirectory : Path.GetDirectoryName(config), path);
        }
    }

    public sealed class SqlStandInCommand : DbCommand
    {
        private readonly SqliteCommand _Inner = new SqliteCommand();
        private readonly SqlStandInParameterCollection _Parameters = new SqlStandInParameterCollection();
        private SqlStandInConnection _Connection;
        private DbTransaction _Transaction;

        public override string CommandText { get; set; } = string.Empty;

        public override int CommandTimeout { get; set; } = 30;

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get => _Connection;
            set => _Connection = (SqlStandInConnection)value;
        }

        protected override DbParameterCollection DbParameterCollection => _Parameters;

        protected override DbTransaction DbTransaction
        {
            get => _Transaction;
            set => _Transaction = value;
        }

        public override void Cancel() => _Inner.Cancel();

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter() => new SqlStandInParameter();

        public override int ExecuteNonQuery()
        {
            if (IsProcedureCall(out ProcedureCall call))
            {
                call.Run();
                return call.RowsAffected;
            }
            return PrepareInner().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
            {
                return reader.Read() ? reader.GetValue(0) : null;
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            if (IsProcedureCall(out ProcedureCall call))
            {
                call.Run();
                if ((behavior & CommandBehavior.CloseConnection) != 0) _Connection.Close();
                return new DataTableReader(call.Results.ToArray());
            }
            return PrepareInner().ExecuteReader(behavior);
        }

        private bool IsProcedureCall(out ProcedureCall call)
        {
            call = null;
            if (_Connection == null || _Connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection is not open.");
            }
            if (CommandType == CommandType.StoredProcedure)
            {
                call = new ProcedureCall(_Connection, TSqlText.StripSchema(CommandText.Trim()), Parameters);
                return true;
            }
            if (TSqlText.TryParseExec(CommandText, Parameters, out string name, out List<DbParameter> arguments))
            {
                call = new ProcedureCall(_Connection, name, arguments);
                return true;
            }
            return false;
        }

        private SqliteCommand PrepareInner()
        {
            _Inner.Connection = _Connection.Inner;
            _Inner.Transaction = _Transaction as SqliteTransaction;
            _Inner.CommandTimeout = CommandTimeout;
            _Inner.Parameters.Clear();
            foreach (DbParameter given in _Parameters)
            {
                var parameter = new SqliteParameter(given.ParameterName, given.Value);
                if (!(given is SqlStandInParameter plain) || plain.HasDbType) parameter.DbType = given.DbType;
                _Inner.Parameters.Add(parameter);
                if (!parameter.ParameterName.StartsWith("@")) parameter.ParameterName = "@" + parameter.ParameterName;
                // SQL Server compares a number with a text holding a number as numbers; SQLite does not
                // convert when neither side is a column, so such texts are passed as numbers.
                if (parameter.Value is string text && long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out long number)
                    && number.ToString(CultureInfo.InvariantCulture) == text)
                {
                    parameter.DbType = DbType.Int64;
                    parameter.Value = number;
                }
            }
            _Inner.CommandText = TSqlText.ToSqlite(CommandText);
            TSqlFunctionDispatcher.CurrentConnection = _Connection;
            return _Inner;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
