// Stand-in for Tampa.Framework.Library.Services: the host's database service (a Basis DataContext
// that also builds grid sources) and the application service (the main window).
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Basis.DataLayer;
using Basis.Windows.Forms.Browser;

namespace Tampa.Framework.Library.Services
{
    public interface IApplicationService
    {
        /// <summary>Window handle of the main window, owner of the host's dialogs.</summary>
        IntPtr Handle { get; }
    }

    public class Database : DataContext
    {
        public Database(string connectionStringName)
            : base(connectionStringName)
        {
        }

        public Database(ConnectionStringSettings settings)
            : base(settings)
        {
        }

        public Database(DbProviderFactory factory, string connectionString)
            : base(factory, connectionString)
        {
        }

        /// <summary>A grid source running the SQL, titled for the grid's caption.</summary>
        public DataGridSourceSql GenerateGridSource(string sql, string title)
        {
            return new DataGridSourceSql(this, sql, title);
        }

        /// <summary>As above, with the query's command timeout in seconds.</summary>
        public DataGridSourceSql GenerateGridSource(string sql, string title, int commandTimeout)
        {
            return new DataGridSourceSql(this, sql, title) { CommandTimeout = commandTimeout };
        }

        /// <summary>Runs a text query; the arguments are parameter names and values in turns.</summary>
        internal DataTable Select(string sql, params object[] namesAndValues)
        {
            return FillTable(sql, Parameters(namesAndValues));
        }

        internal object SelectValue(string sql, params object[] namesAndValues)
        {
            return ExecuteScalar(sql, CommandType.Text, Parameters(namesAndValues));
        }

        internal int Execute(string sql, params object[] namesAndValues)
        {
            return ExecuteNonQuery(sql, CommandType.Text, Parameters(namesAndValues));
        }

        private DbParameter[] Parameters(object[] namesAndValues)
        {
            DbParameter[] parameters = new DbParameter[namesAndValues.Length / 2];
            for (int i = 0; i < parameters.Length; i++)
            {
                parameters[i] = CreateParameter((string)namesAndValues[2 * i], namesAndValues[2 * i + 1]);
            }
            return parameters;
        }
    }
}
