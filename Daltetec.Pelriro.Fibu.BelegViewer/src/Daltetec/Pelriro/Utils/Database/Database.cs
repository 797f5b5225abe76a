/*
 * Runs SQL text through an ADO.NET provider factory chosen by the provider name in Settings. Each
 * call opens its own connection. ExecuteNonQuery closes it before returning, while
 * ExecuteReaderHelper hands it to the returned DataReaderHelper, whose reader closes it on
 * disposal. FillTable loads a DataTable through such a reader and releases it at once.
 * GetParameter builds the provider's parameters for these calls.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Daltetec.Pelriro.Utils.Database
{
    /// <summary>
    /// Führt Befehle über den in den Settings genannten Provider aus. Jeder Aufruf öffnet seine
    /// eigene Verbindung; ein Reader behält sie, bis sein DataReaderHelper freigegeben wird.
    /// </summary>
    public class Database : IDatabase
    {
        private readonly DbProviderFactory _Factory;
        private readonly string _ConnectionString;

        public Database(Settings settings)
        {
            _Factory = DbProviderFactories.GetFactory(settings.ProviderName);
            _ConnectionString = settings.ConnectionString;
        }

        public int ExecuteNonQuery(string query, params DbParameter[] parameters)
        {
            using (DbConnection connection = OpenConnection())
            using (DbCommand command = CreateCommand(connection, query, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public DataReaderHelper ExecuteReaderHelper(string query, CommandBehavior behavior, params DbParameter[] parameters)
        {
            DbConnection connection = OpenConnection();
            try
            {
                DbCommand command = CreateCommand(connection, query, parameters);
                // CloseConnection is added to whatever behaviour the caller passes, so disposing
                // the reader also closes this connection.
                return new DataReaderHelper(command, command.ExecuteReader(behavior | CommandBehavior.CloseConnection));
            }
            catch
            {
                // If creating or running the command fails, no helper owns the connection, so it
                // is released here before rethrowing.
                connection.Dispose();
                throw;
            }
        }

        public DbParameter GetParameter(string name, object value)
        {
            DbParameter parameter = _Factory.CreateParameter();
            // Names get a leading @ if missing: "Id" becomes "@Id", and "@Id" is kept as is.
            parameter.ParameterName = name.StartsWith("@") ? name : "@" + name;
            // Null becomes DBNull so the provider sends SQL NULL.
            parameter.Value = value ?? DBNull.Value;
            return parameter;
        }

        public void FillTable(DataTable table, string query, params DbParameter[] parameters)
        {
            using (DataReaderHelper reader = ExecuteReaderHelper(query, CommandBehavior.Default, parameters))
            {
                table.Load(reader.DataReader);
            }
        }

        public void Dispose()
        {
        }

        private DbConnection OpenConnection()
        {
            DbConnection connection = _Factory.CreateConnection();
            connection.ConnectionString = _ConnectionString;
            connection.Open();
            return connection;
        }

        private static DbCommand CreateCommand(DbConnection connection, string query, DbParameter[] parameters)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = query;
            // A null parameter array runs the command without parameters.
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            return command;
        }
    }
}
