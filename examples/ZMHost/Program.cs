// Start of the ZM work item (part 005) as its host does it: German culture, the database named
// "Pelriro" in App.config, the Tampa stand-in's shell, and a ZMWorkitem for the client (PersonId)
// and year given on the command line, with the document's ContextData.
//     MONO_IOMAP=all xvfb-run -a mono ZMHost.exe 500 2024
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Daltetec.Pelriro.Fibu.ZM;
using Tampa.Framework.Library.Services;
using Tampa.Framework.Library.UI;
using Tampa.Kernel;

namespace ZMHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            int personId, jahr;
            if (args.Length != 2 || !int.TryParse(args[0], out personId) || !int.TryParse(args[1], out jahr))
            {
                Console.Error.WriteLine("Aufruf: ZMHost <PersonId> <Jahr>");
                return 1;
            }
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
            Application.EnableVisualStyles();

            Database database = new Database("Pelriro");
            TampaShell shell = new TampaShell(database);
            shell.AddWorkItem<ZMWorkitem>(Kontext(database, personId, jahr));
            Application.Run(shell);
            return 0;
        }

        /// <summary>The document's context: client number, responsible office and period of the year.</summary>
        internal static ContextData Kontext(Database database, int personId, int jahr)
        {
            ContextData context = new ContextData { PersonId = personId, Jahr = jahr, MitId = 1, Aktentyp = 1 };
            DataTable mandant = database.FillTable("SELECT dlNr, dlZustKanzleiNr FROM tTempMandantenBrowser WHERE idPerson = @PersonId",
                database.CreateParameter("@PersonId", personId));
            if (mandant.Rows.Count > 0)
            {
                context.ManNr = Convert.ToInt32(mandant.Rows[0]["dlNr"]);
                context.ZustKanzlei = mandant.Rows[0]["dlZustKanzleiNr"] == DBNull.Value ? 0 : Convert.ToInt32(mandant.Rows[0]["dlZustKanzleiNr"]);
            }
            object zeitId = database.ExecuteScalar("SELECT Zeitraum.Zt_Id FROM Person_Wirtschaftsjahr INNER JOIN Zeitraum ON Person_Wirtschaftsjahr.Zt_Id = Zeitraum.Zt_Id " +
                "WHERE Person_Wirtschaftsjahr.PS_Id = @PersonId AND YEAR(Zeitraum.Zt_Bis) = @Jahr", CommandType.Text,
                database.CreateParameter("@PersonId", personId), database.CreateParameter("@Jahr", jahr));
            context.ZeitId = zeitId == null || zeitId == DBNull.Value ? 0 : Convert.ToInt32(zeitId);
            return context;
        }
    }
}
