/*
 * Grid appearance rule that colours the VAT ID cell of each row. MeetsCriteria both decides
 * whether a row matches and sets BackColor for that row. In correction view it also writes "Ja" or
 * "Nein" into the Gemeldet cell. Because BackColor keeps the colour of the last matched row, the
 * grid must read it right after each MeetsCriteria call.
 */
using System;
using Basis.Windows.Forms.Browser;
using System.Windows.Forms;
using System.Drawing;
using Basis.Tools;

namespace Daltetec.Pelriro.Fibu.ZM.Views
{
    public class ViewAppearanceRule : IAppearanceRule
    {
        /// <summary>
        /// View mode. 1 and 3 check only for a missing VAT ID. 2 combined with _Berichtigung also
        /// compares the amounts.
        /// </summary>
        private Int32 _Anzeige;
        private Boolean _Berichtigung;

        public ViewAppearanceRule(Int32 anzeige, Boolean berichtigung)
        {
            this._Anzeige = anzeige;
            this._Berichtigung = berichtigung;
        }

        #region IAppearanceRule Members

        public Nullable<Color> BackColor
        {
            get;
            private set;
        }

        public Nullable<Color> ForeColor
        {
            get { return null; }
        }

        public Nullable<Boolean> FontBold
        {
            get { return null; }
        }

        public Boolean MeetsCriteria(DataGridRow row)
        {
            // Without correction comparison, a row matches only when its VAT ID is missing.
            if (this._Anzeige == 1 || this._Anzeige == 3 || (this._Anzeige == 2 && !this._Berichtigung))
            {
                return this.OhneUStIdNr(row);
            }
            else if (this._Anzeige == 2 && this._Berichtigung)
            {
                // A missing VAT ID takes priority: the row gets that colour and Gemeldet is left
                // untouched.
                if (this.OhneUStIdNr(row))
                {
                    return true;
                }
                else
                {
                    // Both cells must hold Decimal values for this unboxing cast. For example,
                    // 1500.00 and 1500.00 give "Ja" and the first colour, while 1500.00 and
                    // 1200.00 give "Nein" and the second.
                    if (((Decimal)row.Cells["Betrag"].Value) == ((Decimal)row.Cells["Betrag gemeldet"].Value))
                    {
                        this.BackColor = Color.FromArgb(200, 253, 185);
                        row.Cells["Gemeldet"].Value = "Ja";
                        return true;
                    }
                    else
                    {
                        if (this._Anzeige == 2)
                        {
                            this.BackColor = Color.FromArgb(248, 162, 164);
                            row.Cells["Gemeldet"].Value = "Nein";
                        }
                        return true;
                    }
                }
            }
            else
            {
                // Any other mode never matches, so no colour is applied.
                return false;
            }
        }

        private Boolean OhneUStIdNr(DataGridRow row)
        {
            // Needs an exact match, including the leading space. Any other text, or null, counts
            // as present.
            if ((String)row.Cells["Umsatzsteuer-IdNr."].Value == " Fehlt!")
            {
                this.BackColor = Color.FromArgb(229, 203, 9);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The colour applies only to the cell named by ObjectiveCellKey, not to the whole row.
        /// </summary>
        public AppearanceObjective Objective
        {
            get { return AppearanceObjective.Cell; }
        }

        public String ObjectiveCellKey
        {
            get { return "Umsatzsteuer-IdNr."; }
        }

        public Nullable<Boolean> StrikeThrough
        {
            get { return null; }
        }

        #endregion
    }
}
