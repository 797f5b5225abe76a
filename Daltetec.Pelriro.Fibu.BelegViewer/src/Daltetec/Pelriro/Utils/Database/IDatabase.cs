/*
 * The narrow ADO.NET interface that Database implements: commands without results, readers wrapped
 * in DataReaderHelper, provider parameters and DataTable filling, all from SQL text and parameter
 * arrays.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Daltetec.Pelriro.Utils.Database
{
    /// <summary>
    /// Schmale ADO.NET-Schnittstelle auf die Datenbank des Programms.
    /// </summary>
    public interface IDatabase : IDisposable
    {
        int ExecuteNonQuery(string query, params DbParameter[] parameters);

        DataReaderHelper ExecuteReaderHelper(string query, CommandBehavior behavior, params DbParameter[] parameters);

        DbParameter GetParameter(string name, object value);

        void FillTable(DataTable table, string query, params DbParameter[] parameters);
    }
}
