/*
 * Erfassungsdialog der manuellen ZM (Zustand "Erfassung / Import"): eine Zeile mit USt-IdNr. des
 * Erwerbers samt Länderkennzeichen, Betrag in vollen Euro und Umsatzart. CheckUStID weist leere und
 * ungültige Nummern, Länderkennzeichen außerhalb der EU und die in InvalidCountryCodes genannten
 * zurück und prüft über die ZMDataBase, ob die Nummer mit dieser Umsatzart schon erfasst ist.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Daltetec.Pelriro.Fibu.ZM.Data;
using Tampa.Framework.Library.UI;

namespace Daltetec.Pelriro.Fibu.ZM.Views
{
    /// <summary>
    /// Call InitData before reading Data or calling CheckUStID, because the Data getter writes into
    /// _Data and would otherwise hit a null reference. SetDataBase is needed only if CheckUStID
    /// should look for duplicates.
    /// </summary>
    public class ManualInputDialog : BaseEditView
    {
        /// <summary>
        /// Länderkennzeichen der Mitgliedstaaten, die in der ZM gemeldet werden können (EL = Griechenland, XI = Nordirland).
        /// </summary>
        private static readonly string[] EULaender = { "AT", "BE", "BG", "CY", "CZ", "DK", "EE", "EL", "ES", "FI", "FR", "GB", "HR", "HU",
                                                       "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK", "XI" };

        /// <summary>
        /// This is the row handed to InitData. Every read of Data writes the current control values
        /// back into this same object, so the caller's row changes even when CheckUStID then
        /// rejects the input.
        /// </summary>
        private ZMDataObject _Data;
        /// <summary>
        /// When this stays null, CheckUStID skips the duplicate check.
        /// </summary>
        private ZMDataBase _DataBase;

        private Label lblUStID;
        private TextBox txtUStID;
        private Label lblBetrag;
        private TextBox txtBetrag;
        private Label lblTyp;
        private ComboBox cboTyp;

        public ManualInputDialog()
        {
            // The list is created empty here so that Contains in CheckUStID never meets null;
            // callers fill it through the property.
            InvalidCountryCodes = new List<string>();
            InitializeComponent();
            // The combo's item indexes double as dictionary keys in InitData and Data. This relies
            // on the keys being 0 to n-1 in enumeration order.
            foreach (KeyValuePair<Int32, String> typ in Dictionaries.ZMTypeDictionary)
            {
                cboTyp.Items.Add(typ.Value);
            }
        }

        /// <summary>
        /// Länderkennzeichen, die nicht (mehr) gemeldet werden dürfen.
        /// </summary>
        public List<string> InvalidCountryCodes { get; private set; }

        public void InitData(ZMDataObject data)
        {
            _Data = data;
            txtUStID.Text = data.UmsatzsteuerID;
            // Truncate drops cents without rounding, and format "0" writes no group separators:
            // 1234.99 is shown as "1234".
            txtBetrag.Text = Decimal.Truncate(data.Betrag).ToString("0", CultureInfo.CurrentCulture);
            // A key outside the item range makes the ComboBox throw ArgumentOutOfRangeException.
            cboTyp.SelectedIndex = data.Type.Key;
        }

        public void SetDataBase(ref ZMDataBase dataBase)
        {
            _DataBase = dataBase;
        }

        /// <summary>
        /// Die Zeile mit den Eingaben des Dialogs.
        /// </summary>
        public ZMDataObject Data
        {
            get
            {
                // Input is normalized before it is stored: " de 123 456 789 " becomes
                // "DE123456789".
                _Data.UmsatzsteuerID = txtUStID.Text.Trim().ToUpperInvariant().Replace(" ", "");
                Decimal betrag;
                // With German culture, "1.234,56" parses to 1234.56 and is stored as 1234. Text
                // that does not parse leaves the previous Betrag in place, and CheckUStID reports
                // it.
                if (Decimal.TryParse(txtBetrag.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out betrag))
                {
                    _Data.Betrag = Decimal.Truncate(betrag);
                }
                // With no selection, the first type (index 0) is used.
                int typ = cboTyp.SelectedIndex < 0 ? 0 : cboTyp.SelectedIndex;
                _Data.Type = new KeyValuePair<Int32, String>(typ, Dictionaries.ZMTypeDictionary[typ]);
                return _Data;
            }
        }

        /// <summary>
        /// Prüft USt-IdNr. und Betrag; meldet den ersten Fehler und gibt dann false zurück.
        /// </summary>
        public bool CheckUStID()
        {
            string ustId = Data.UmsatzsteuerID;
            // Input shorter than two characters is compared as a whole, so "D" falls through to
            // the non-EU message.
            string land = ustId.Length >= 2 ? ustId.Substring(0, 2) : ustId;
            string fehler = null;
            Control feld = txtUStID;
            Decimal betrag;

            // The checks run in order and only the first failure is reported. InvalidCountryCodes
            // is tested before EULaender, so a listed code such as "GB" gets its own message.
            if (ustId.Length == 0)
            {
                fehler = "Bitte geben Sie die Umsatzsteuer-Identifikationsnummer des Erwerbers ein.";
            }
            else if (InvalidCountryCodes.Contains(land))
            {
                fehler = "Das Länderkennzeichen '" + land + "' kann in der Zusammenfassenden Meldung nicht gemeldet werden.";
            }
            else if (Array.IndexOf(EULaender, land) < 0)
            {
                fehler = "Das Länderkennzeichen '" + land + "' ist kein gültiges Länderkennzeichen eines anderen EU-Mitgliedstaates.";
            }
            else if (!Regex.IsMatch(ustId.Substring(2), "^[A-Z0-9+*]{2,12}$"))
            {
                // Reaching this test means the country code matched EULaender, so the length is at
                // least two and Substring(2) is in range. The rest must be 2 to 12 characters from
                // A–Z, digits, '+' or '*': "DE12" passes, "DE1" fails.
                fehler = "Die Umsatzsteuer-Identifikationsnummer '" + ustId + "' ist ungültig.";
            }
            else if (!Decimal.TryParse(txtBetrag.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out betrag))
            {
                fehler = "Bitte geben Sie den Betrag in vollen Euro ein.";
                // An amount error moves the focus to the amount box instead of the ID box.
                feld = txtBetrag;
            }
            else
            {
                int vorhanden = 0;
                // The duplicate lookup runs only after every format check has passed, and it reads
                // Data again, so it sees the normalized ID and the chosen type.
                if (_DataBase != null && !_DataBase.CheckUStIDAndTypeOK(Data, ref vorhanden))
                {
                    fehler = "Die Umsatzsteuer-Identifikationsnummer '" + ustId + "' ist mit der Umsatzart '" + Data.Type.Value + "' bereits erfasst.";
                }
            }

            if (fehler != null)
            {
                MessageBox.Show(fehler, "Zusammenfassende Meldung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // The field in error gets the focus, so the user can correct it right after
                // closing the message.
                feld.Focus();
                return false;
            }
            return true;
        }

        private void InitializeComponent()
        {
            this.lblUStID = new Label();
            this.txtUStID = new TextBox();
            this.lblBetrag = new Label();
            this.txtBetrag = new TextBox();
            this.lblTyp = new Label();
            this.cboTyp = new ComboBox();
            this.SuspendLayout();
            // 
            // lblUStID
            // 
            this.lblUStID.Location = new Point(8, 15);
            this.lblUStID.Name = "lblUStID";
            this.lblUStID.Size = new Size(150, 18);
            this.lblUStID.Text = "USt-IdNr. des Erwerbers";
            // 
            // txtUStID
            // 
            this.txtUStID.CharacterCasing = CharacterCasing.Upper;
            this.txtUStID.Location = new Point(165, 12);
            this.txtUStID.MaxLength = 16;
            this.txtUStID.Name = "txtUStID";
            this.txtUStID.Size = new Size(180, 20);
            this.txtUStID.TabIndex = 0;
            // 
            // lblBetrag
            // 
            this.lblBetrag.Location = new Point(8, 43);
            this.lblBetrag.Name = "lblBetrag";
            this.lblBetrag.Size = new Size(150, 18);
            this.lblBetrag.Text = "Betrag (volle Euro)";
            // 
            // txtBetrag
            // 
            this.txtBetrag.Location = new Point(165, 40);
            this.txtBetrag.Name = "txtBetrag";
            this.txtBetrag.Size = new Size(100, 20);
            this.txtBetrag.TabIndex = 1;
            this.txtBetrag.TextAlign = HorizontalAlignment.Right;
            // 
            // lblTyp
            // 
            this.lblTyp.Location = new Point(8, 71);
            this.lblTyp.Name = "lblTyp";
            this.lblTyp.Size = new Size(150, 18);
            this.lblTyp.Text = "Umsatzart";
            // 
            // cboTyp
            // 
            this.cboTyp.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboTyp.Location = new Point(165, 68);
            this.cboTyp.Name = "cboTyp";
            this.cboTyp.Size = new Size(180, 21);
            this.cboTyp.TabIndex = 2;
            // 
            // ManualInputDialog
            // 
            this.Controls.Add(this.lblUStID);
            this.Controls.Add(this.txtUStID);
            this.Controls.Add(this.lblBetrag);
            this.Controls.Add(this.txtBetrag);
            this.Controls.Add(this.lblTyp);
            this.Controls.Add(this.cboTyp);
            this.Name = "ManualInputDialog";
            this.Size = new Size(360, 100);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
