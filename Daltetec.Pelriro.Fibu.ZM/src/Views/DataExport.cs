/*
 * Modal dialog that asks for the output file and, for XML output, the participant number. The
 * constructor stores its arguments, then lays out the controls and proposes a default path. OK
 * validates the input, may create the target folder, and closes with DialogResult.OK. The caller
 * then reads AusgabeDatei and TeilnehmerNr.
 */
using System;
using Basis.Windows.Forms;
using Daltetec.Pelriro.Sys.Common.Resources;

namespace Daltetec.Pelriro.Fibu.ZM.Views
{

    /// <summary>
    /// Dialog zur Auswahl der Ausgabedatei und der Teilnehmernummer
    /// </summary>
    public class DataExport : System.Windows.Forms.Form
    {
        private Basis.Windows.Forms.Button buttonAusgabePfad;
        private Basis.Windows.Forms.TextBox textBoxAusgabePfad;
        private Basis.Windows.Forms.Label lblAusgabePfad;
        private Basis.Windows.Forms.TextBox textBoxTeilnehmerNr;
        private Basis.Windows.Forms.Label lblTeilnehmernr;
        private System.Windows.Forms.Button buttonAbbrechen;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Both are set only by CheckAusgabedatei, so AusgabeDatei is meaningful only after OK has
        /// succeeded.
        /// </summary>
        private string _AusgabePfad;
        private string _AusgabeDatei;
        /// <summary>
        /// 3 means CSV and 4 means XML. Any other value gets the XML extension but skips the
        /// participant number check.
        /// </summary>
        private int _OnlineAusgabe;
        private int _MandantNr;
        private int _KanzleiNr;
        private int _Jahr;
        /// <summary>
        /// Period code translated by ZeitraumDatei into the file name part.
        /// </summary>
        private int _Zeitraum;
        private bool _Berichtigung;
        private bool _IstKanzlei;


        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        public DataExport(int OnlineAusgabe, int MandantNr, int KanzleiNr, int Jahr, int Zeitraum, bool Berichtigung, bool istKanzlei)
        {

            _OnlineAusgabe = OnlineAusgabe;
            _MandantNr = MandantNr;
            _KanzleiNr = KanzleiNr;
            _Jahr = Jahr;
            _Zeitraum = Zeitraum;
            _Berichtigung = Berichtigung;
            _IstKanzlei = istKanzlei;

            // Must come before SetzenControls, which moves and reads the controls created here.
            InitializeComponent();

            SetzenControls();
            this.Icon = Daltetec.Pelriro.Sys.Common.Resources.ResourceManager.GetIcon(ImageConst._Allgemein_OnlineAusgabe, IconSize.Small);
        }

        #region Methoden
        private void SetzenControls()
        {
            // For CSV the participant row is hidden, the path row moves into its place, and the
            // buttons and form height shrink to match.
            if (_OnlineAusgabe == 3) // csv Datei
            {
                this.lblTeilnehmernr.Visible = false;
                this.textBoxTeilnehmerNr.Visible = false;
                this.lblAusgabePfad.Location = this.lblTeilnehmernr.Location;
                this.textBoxAusgabePfad.Location = this.textBoxTeilnehmerNr.Location;
                this.buttonAusgabePfad.Location = new System.Drawing.Point(397, 10);
                this.buttonOk.Location = new System.Drawing.Point(266, 44);
                this.buttonAbbrechen.Location = new System.Drawing.Point(350, 44);
                this.Height = 105;
            }

            if (_Berichtigung)
            {
                buttonOk.Text = "&Berichtigung";
            }
            else
            {
                buttonOk.Text = "&Erstmeldung";
            }

            // For example, MandantNr 42 and Zeitraum 20 give "ZM_42_02_" followed by the year and
            // ".XML".
            saveFileDialog.FileName = "ZM_" + _MandantNr.ToString() + ZeitraumDatei() + _Jahr.ToString() +
                "." + DateiErwerweiterung();

            // The office folder uses the plain number with a "Kanzlei_" prefix. Other clients use
            // the nine-digit padded number from MandantNrPfad.
            if (_IstKanzlei)
            {
                String Mandant = "Kanzlei_" + _MandantNr.ToString();
                textBoxAusgabePfad.Text = System.IO.Path.Combine(new Daltetec.Pelriro.Utils.SrpConfiguration().BewegungsdatenPfad, "Daten", "ZM_Online", Mandant, saveFileDialog.FileName);
            }
            else
            {
                textBoxAusgabePfad.Text = System.IO.Path.Combine(new Daltetec.Pelriro.Utils.SrpConfiguration().BewegungsdatenPfad, "Daten", "ZM_Online", MandantNrPfad(), saveFileDialog.FileName);
            }

        }

        /// <summary>
        /// XML output first requires a participant number, then checks the file. Other outputs
        /// check only the file.
        /// </summary>
        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            bool ok = true;


            if (_OnlineAusgabe == 4) //xml Datei
            {
                // Only an empty box is rejected; spaces count as an entry.
                if (textBoxTeilnehmerNr.Text == String.Empty)
                {
                    System.Windows.Forms.MessageBox.Show("Es wurde keine Teilnehmernummer angegeben." + '\n' +
                                                         "Geben Sie hier die von Ihnen beim Bundeszentralamt" + '\n' +
                                                         "für Steuern beantragte Teilnehmernummer ein.",
                        "Online Ausgabe Zusammenfassende Meldung");
                    ok = false;
                }
                else
                {
                    ok = CheckAusgabedatei();
                }
            }
            else
            {
                ok = CheckAusgabedatei();
            }

            // On failure the dialog stays open so the user can correct the input.
            if (ok)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Left-pads the client number with zeros to nine characters. For example, 42 becomes
        /// "000000042", and numbers already nine or more characters long are unchanged.
        /// </summary>
        private string MandantNrPfad()
        {
            {
                string ret = _MandantNr.ToString();

                if (ret.Length < 9)
                {
                    for (int index = ret.Length + 1; index <= 9; ++index)
                    {
                        ret = "0" + ret;
                    }
                }

                return ret;
            }
        }

        private String DateiErwerweiterung()
        {
            if (_OnlineAusgabe == 3) //csv Datei
            {
                return "CSV";
            }
            else
            {
                return "XML";
            }

        }

        /// <summary>
        /// Codes 10 to 120 in steps of 10 map to "01" to "12", codes 1 to 4 to Roman numerals, and
        /// 11 to 14 to paired values. 0 and unknown codes give no text.
        /// </summary>
        private String ZeitraumDatei()
        {
            String zraumDatei = String.Empty;

            switch (_Zeitraum)
            {
                case 0:
                    zraumDatei = "";
                    break;
                case 10:
                    zraumDatei = "01";
                    break;
                case 20:
                    zraumDatei = "02";
                    break;
                case 30:
                    zraumDatei = "03";
                    break;
                case 40:
                    zraumDatei = "04";
                    break;
                case 50:
                    zraumDatei = "05";
                    break;
                case 60:
                    zraumDatei = "06";
                    break;
                case 70:
                    zraumDatei = "07";
                    break;
                case 80:
                    zraumDatei = "08";
                    break;
                case 90:
                    zraumDatei = "09";
                    break;
                case 100:
                    zraumDatei = "10";
                    break;
                case 110:
                    zraumDatei = "11";
                    break;
                case 120:
                    zraumDatei = "12";
                    break;


                case 1:
                    zraumDatei = "I";
                    break;
                case 2:
                    zraumDatei = "II";
                    break;
                case 3:
                    zraumDatei = "III";
                    break;
                case 4:
                    zraumDatei = "IV";

                    break;
                case 11:
                    zraumDatei = "01_02";
                    break;
                case 12:
                    zraumDatei = "04_05";
                    break;
                case 13:
                    zraumDatei = "07_08";
                    break;
                case 14:
                    zraumDatei = "10_11";
                    break;
                default:
                    zraumDatei = "";
                    break;
            }

            // Wraps the text in underscores, so 30 becomes "_03_". An empty text still yields a
            // single "_", keeping one separator between number and year.
            if (zraumDatei.Length == 0)
            {
                zraumDatei = "_";
            }
            else
            {
                zraumDatei = "_" + zraumDatei + "_";
            }

            return zraumDatei;
        }

        private void buttonAusgabeDatei_Click(object sender, EventArgs e)
        {
            // For CSV this builds "CSV-Dateien (*.CSV)|*.CSV|Alle Dateien (*.*)|*.*".
            saveFileDialog.Filter = DateiErwerweiterung() + "-Dateien (*." + DateiErwerweiterung() + ")|*." +
                DateiErwerweiterung() + "|Alle Dateien (*.*)|*.*";

            // Cancelling keeps the previous path text.
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.textBoxAusgabePfad.Text = saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Returns true when the path can be used; otherwise it shows one message and returns
        /// false. The checks run in order: empty text, missing folder, missing name or extension,
        /// wrong extension. After a missing folder is created, the name and extension checks are
        /// not run.
        /// </summary>
        private Boolean CheckAusgabedatei()
        {
            String message = String.Empty;
            Boolean ret = true;

            if (textBoxAusgabePfad.Text == String.Empty)
            {
                message = "Sie haben keine Ausgabedatei gewählt.";
            }
            else
            {
                try
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(textBoxAusgabePfad.Text);
                    _AusgabePfad = fileInfo.DirectoryName;
                    _AusgabeDatei = fileInfo.Name;

                    if (!System.IO.Directory.Exists(_AusgabePfad))
                    {
                        message = "Der ausgewählte Datenpfad \n\n'" + _AusgabePfad + "'\n\nist nicht vorhanden.\n\nSoll das Verzeichnis angelegt werden?";
                        if (System.Windows.Forms.MessageBox.Show(message, "Online Ausgabe Zusammenfassende Meldung", System.Windows.Forms.MessageBoxButtons.YesNo,
                            System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                        {
                            System.IO.Directory.CreateDirectory(_AusgabePfad.ToString());
                        }
                        else
                        {
                            ret = false;
                        }
                        // Cleared so the closing message box does not repeat the question. If the user
                        // declined, the method returns false without a further message.
                        message = String.Empty;
                    }
                    else if (_AusgabeDatei == String.Empty || fileInfo.Extension == String.Empty)
                    {
                        message = "Sie haben keine Datei angegeben." + '\n' +
                                  "Geben Sie einen vollständigen Pfad" + '\n' +
                                  "einschließlich Dateinamen an.";
                    }
                    else if (fileInfo.Extension.ToLower() != '.' + DateiErwerweiterung().ToLower())
                    {
                        message = "Die Dateierweiterung '" + fileInfo.Extension + "' ist ungültig." + '\n' +
                                  "Es wird '." + DateiErwerweiterung() + "' erwartet.";
                    }
                }
                catch (Exception ex)
                {
                    // An unusable path text or a folder that cannot be created.
                    message = "Der Ausgabepfad '" + textBoxAusgabePfad.Text + "' kann nicht verwendet werden." + '\n' + ex.Message;
                }
            }

            if (!String.IsNullOrEmpty(message))
            {
                System.Windows.Forms.MessageBox.Show(message, "Online Ausgabe Zusammenfassende Meldung");
                ret = false;
            }
            return ret;
        }

        #endregion

        #region eigene Eigenschaften
        public string AusgabeDatei
        {
            // Joins the folder and file name from the last check with a backslash.
            get { return _AusgabePfad + "\\" + _AusgabeDatei; }
        }

        /// <summary>
        /// Read live from the text box, so it reflects the entry at the moment it is read.
        /// </summary>
        public string TeilnehmerNr
        {
            get { return textBoxTeilnehmerNr.Text; }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonAusgabePfad = new Basis.Windows.Forms.Button();
            this.textBoxAusgabePfad = new Basis.Windows.Forms.TextBox();
            this.lblAusgabePfad = new Basis.Windows.Forms.Label();
            this.textBoxTeilnehmerNr = new Basis.Windows.Forms.TextBox();
            this.lblTeilnehmernr = new Basis.Windows.Forms.Label();
            this.buttonAbbrechen = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // buttonAusgabePfad
            // 
            this.buttonAusgabePfad.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.buttonAusgabePfad.Location = new System.Drawing.Point(396, 36);
            this.buttonAusgabePfad.Name = "buttonAusgabePfad";
            this.buttonAusgabePfad.Size = new System.Drawing.Size(32, 23);
            this.buttonAusgabePfad.TabIndex = 8;
            this.buttonAusgabePfad.Text = "...";
            this.buttonAusgabePfad.UseVisualStyleBackColor = true;
            this.buttonAusgabePfad.Click += new System.EventHandler(this.buttonAusgabeDatei_Click);
            // 
            // textBoxAusgabePfad
            // 
            this.textBoxAusgabePfad.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxAusgabePfad.Location = new System.Drawing.Point(113, 38);
            this.textBoxAusgabePfad.MaxLength = 32767;
            this.textBoxAusgabePfad.Multiline = false;
            this.textBoxAusgabePfad.Name = "textBoxAusgabePfad";
            this.textBoxAusgabePfad.NullText = null;
            this.textBoxAusgabePfad.PasswordChar = '\0';
            this.textBoxAusgabePfad.ReadOnly = false;
            this.textBoxAusgabePfad.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.textBoxAusgabePfad.Size = new System.Drawing.Size(277, 20);
            this.textBoxAusgabePfad.TabIndex = 7;
            this.textBoxAusgabePfad.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // lblAusgabePfad
            // 
            this.lblAusgabePfad.Location = new System.Drawing.Point(3, 41);
            this.lblAusgabePfad.Name = "lblAusgabePfad";
            this.lblAusgabePfad.Size = new System.Drawing.Size(79, 23);
            this.lblAusgabePfad.TabIndex = 6;
            this.lblAusgabePfad.Text = "Ausgabepfad";
            // 
            // textBoxTeilnehmerNr
            // 
            this.textBoxTeilnehmerNr.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxTeilnehmerNr.Location = new System.Drawing.Point(113, 12);
            this.textBoxTeilnehmerNr.MaxLength = 32767;
            this.textBoxTeilnehmerNr.Multiline = false;
            this.textBoxTeilnehmerNr.Name = "textBoxTeilnehmerNr";
            this.textBoxTeilnehmerNr.NullText = null;
            this.textBoxTeilnehmerNr.PasswordChar = '\0';
            this.textBoxTeilnehmerNr.ReadOnly = false;
            this.textBoxTeilnehmerNr.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.textBoxTeilnehmerNr.Size = new System.Drawing.Size(277, 20);
            this.textBoxTeilnehmerNr.TabIndex = 5;
            this.textBoxTeilnehmerNr.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            // 
            // lblTeilnehmernr
            // 
            this.lblTeilnehmernr.Location = new System.Drawing.Point(3, 15);
            this.lblTeilnehmernr.Name = "lblTeilnehmernr";
            this.lblTeilnehmernr.Size = new System.Drawing.Size(104, 23);
            this.lblTeilnehmernr.TabIndex = 4;
            this.lblTeilnehmernr.Text = "Teilnehmernummer";
            // 
            // buttonAbbrechen
            // 
            this.buttonAbbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonAbbrechen.Location = new System.Drawing.Point(350, 74);
            this.buttonAbbrechen.Name = "buttonAbbrechen";
            this.buttonAbbrechen.Size = new System.Drawing.Size(78, 23);
            this.buttonAbbrechen.TabIndex = 10;
            this.buttonAbbrechen.Text = "&Abbrechen";
            this.buttonAbbrechen.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(266, 74);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(78, 23);
            this.buttonOk.TabIndex = 9;
            this.buttonOk.Text = "&Berichtigung";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // DataExport
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonAbbrechen;
            this.ClientSize = new System.Drawing.Size(436, 102);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonAbbrechen);
            this.Controls.Add(this.textBoxTeilnehmerNr);
            this.Controls.Add(this.lblTeilnehmernr);
            this.Controls.Add(this.buttonAusgabePfad);
            this.Controls.Add(this.textBoxAusgabePfad);
            this.Controls.Add(this.lblAusgabePfad);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataExport";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Online Ausgabe";
            this.ResumeLayout(false);
        }
    }
}
