// Stand-in for Basis.DataLayer.DataContext (the product's ADO.NET data layer): opens a connection
// per call through the DbProviderFactory named with the connection string (here the SQL Server
// stand-in of stubs/SqlServer) and runs text SQL or stored procedures with parameters.
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace Basis.DataLayer
{
    public class DataContext
    {
        private readonly DbProviderFactory _Factory;
        private readonly string _ConnectionString;

        /// <summary>Opens the connection string of this name from the program's .config.</summary>
        public DataContext(string connectionStringName)
            : this(ConfigurationManager.ConnectionStrings[connectionStringName]
                   ?? throw new ConfigurationErrorsException("Connection string '" + connectionStringName + "' is missing in the .config."))
        {
        }

        public DataContext(ConnectionStringSettings settings)
            : this(DbProviderFactories.GetFactory(settings.ProviderName), settings.ConnectionString)
        {
        }

        public DataContext(DbProviderFactory factory, string connectionString)
        {
            _Factory = factory ?? throw new ArgumentNullException(nameof(factory));
            _ConnectionString = connectionString;
        }

        public DbProviderFactory Factory => _Factory;

        public string ConnectionString => _ConnectionString;

        /// <summary>Seconds a command may run; every command made here starts with it.</summary>
        public int CommandTimeout { get; set; } = 30;

        public DbConnection CreateConnection()
        {
            DbConnection connection = _Factory.CreateConnection();
            connection.ConnectionString = _ConnectionString;
            return connection;
        }

        /// <summary>A command on a new, still closed connection; the Execute methods open it.</summary>
        public DbCommand CreateCommand(string commandText, CommandType commandType, params DbParameter[] parameters)
        {
            DbCommand command = _Factory.CreateCommand();
            command.Connection = CreateConnection();
            command.CommandText = commandText;
            command.CommandType = commandType;
            command.CommandTimeout = CommandTimeout;
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            return command;
        }

        public DbParameter CreateParameter(string name, object value)
        {
            DbParameter parameter = _Factory.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            return parameter;
        }

        public DbParameter CreateParameter(string name, DbType dbType, ParameterDirection direction)
        {
            DbParameter parameter = _Factory.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Direction = direction;
            return parameter;
        }

        public int ExecuteNonQuery(string commandText)
        {
            return ExecuteNonQuery(commandText, CommandType.Text);
        }

        public int ExecuteNonQuery(string commandText, CommandType commandType, params DbParameter[] parameters)
        {
            return ExecuteNonQuery(CreateCommand(commandText, commandType, parameters));
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            using (DbConnection connection = Open(command))
            {
                int result = command.ExecuteNonQuery();
                command.Parameters.Clear();
                return result;
            }
        }

        public NullableDataReader ExecuteReader(DbCommand command, CommandBehavior behavior)
        {
            Open(command);
            try
            {
                // The connection belongs to this one call, so it always closes with the reader.
                return new NullableDataReader(command.ExecuteReader(behavior | CommandBehavior.CloseConnection));
            }
            catch
            {
                command.Connection.Close();
                throw;
            }
        }

        public NullableDataReader ExecuteReader(string commandText, CommandBehavior behavior)
        {
            return ExecuteReader(CreateCommand(commandText, CommandType.Text), behavior);
        }

        public NullableDataReader ExecuteReader(string commandText, CommandType commandType, CommandBehavior behavior, params DbParameter[] parameters)
        {
            return ExecuteReader(CreateCommand(commandText, commandType, parameters), behavior);
        }

        public object ExecuteScalar(string commandText, CommandType commandType, params DbParameter[] parameters)
        {
            DbCommand command = CreateCommand(commandText, commandType, parameters);
            using (Open(command))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>The first column of the first row as T; no row or NULL gives default(T).</summary>
        public T ExecuteScalar<T>(string commandText)
        {
            return ExecuteScalar<T>(commandText, CommandType.Text);
        }

        public T ExecuteScalar<T>(string commandText, CommandType commandType, params DbParameter[] parameters)
        {
            return ConvertValue<T>(ExecuteScalar(commandText, commandType, parameters));
        }

        public void FillDataset(DataSet dataSet, string commandText)
        {
            FillDataset(dataSet, commandText, CommandType.Text);
        }

        public void FillDataset(DataSet dataSet, string commandText, CommandType commandType, params DbParameter[] parameters)
        {
            using (NullableDataReader reader = ExecuteReader(commandText, commandType, CommandBehavior.CloseConnection, parameters))
            {
                dataSet.EnforceConstraints = false;
                int index = dataSet.Tables.Count;
                // DataTable.Load moves on to the next result set itself and closes the reader after the last.
                while (!reader.IsClosed)
                {
                    DataTable table = new DataTable(index == 0 ? "Table" : "Table" + index);
                    table.Load(reader.InnerReader, LoadOption.OverwriteChanges);
                    dataSet.Tables.Add(table);
                    index++;
                }
            }
        }

        /// <summary>Reads the whole result of a text query into a table.</summary>
        public DataTable FillTable(string commandText, params DbParameter[] parameters)
        {
            return FillTable(CreateCommand(commandText, CommandType.Text, parameters));
        }

        public DataTable FillTable(DbCommand command)
        {
            // SQL Server's reader gives no key columns unless asked, so a join that repeats a key loads as it is.
            DataSet dataSet = new DataSet { EnforceConstraints = false };
            DataTable table = dataSet.Tables.Add();
            using (NullableDataReader reader = ExecuteReader(command, CommandBehavior.CloseConnection))
            {
                table.Load(reader.InnerReader, LoadOption.OverwriteChanges);
            }
            table.PrimaryKey = null;
            table.Constraints.Clear();
            dataSet.Tables.Remove(table);
            return table;
        }

        internal static T ConvertValue<T>(object value)
        {
            if (value == null || value is DBNull)
            {
                return default(T);
            }
            if (value is T typed)
            {
                return typed;
            }
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target == typeof(bool) && value is string text)
            {
                return (T)(object)(text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase));
            }
            if (target.IsEnum)
            {
                return (T)Enum.ToObject(target, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        private static DbConnection Open(DbCommand command)
        {
            if (command.Connection.State != ConnectionState.Open)
            {
                command.Connection.Open();
            }
            return command.Connection;
        }
    }
}
