// Stand-in for Tampa.Accounting.Data.View.Wizards.UserSettingsAccounting: before an output the
// host checks the period for preliminary (not yet final) bookings and, as the user's setting
// "PruefungVorlaeufigeBuchungen" asks (checked unless it is 0), lets the user decide whether to go on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Basis.Tools.UserSettings;
using Tampa.Framework.Library.Services;

namespace Tampa.Accounting.Data.View.Wizards
{
    public class UserSettingsAccounting
    {
        public const string SettingName = "PruefungVorlaeufigeBuchungen";

        private readonly Database _Database;

        public UserSettingsAccounting(Database database)
        {
            _Database = database;
        }

        /// <summary>Whether the action may go on for the period (and company codes, "1,2", empty = all).</summary>
        public bool UserSettingsPreliminaryAccountingCheck(int personId, DateTime dateFrom, DateTime dateTo, string companyCodes,
            string action, bool ask, string title)
        {
            if (new UserSettings(_Database).GetValue(SettingName) == "0")
            {
                return true;
            }
            int count = CountPreliminaryBookings(personId, dateFrom, dateTo, companyCodes);
            if (count == 0)
            {
                return true;
            }
            if (!ask)
            {
                return false;
            }
            string text = string.Format("Im Zeitraum {0:d} bis {1:d} sind {2} vorläufige Buchung(en) vorhanden.{3}Soll die {4} trotzdem durchgeführt werden?",
                dateFrom, dateTo, count, Environment.NewLine, action);
            return MessageBox.Show(text, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        private int CountPreliminaryBookings(int personId, DateTime dateFrom, DateTime dateTo, string companyCodes)
        {
            List<object> arguments = new List<object> { "@PersonId", personId, "@Von", dateFrom.Date, "@Bis", dateTo.Date.AddDays(1) };
            string companyCodeFilter = string.Empty;
            List<int> codes = (companyCodes ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => int.Parse(c.Trim(), CultureInfo.InvariantCulture)).ToList();
            if (codes.Count > 0)
            {
                companyCodeFilter = " AND [BK] IN (" + string.Join(", ", codes.Select((c, i) => "@BK" + i)) + ")";
                for (int i = 0; i < codes.Count; i++)
                {
                    arguments.Add("@BK" + i);
                    arguments.Add(codes[i]);
                }
            }
            // The journal lines of this database are those of the EU-sales view (Zustand 1 = preliminary).
            return Convert.ToInt32(_Database.SelectValue(
                "SELECT COUNT(*) FROM RE_ZM_Meldung WHERE [PSId] = @PersonId AND [Datum] >= @Von AND [Datum] < @Bis AND [Zustand] = 1" + companyCodeFilter,
                arguments.ToArray()));
        }
    }
}
