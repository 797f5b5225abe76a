// Stand-in for the host's company codes (Tampa.Accounting.Data.Data CompanyCodeSource,
// Tampa.Accounting.Data.DataObjects CompanyCodeObject/Collection, Tampa.Forms.CompanyCode
// CompanyCodeView): the client's company codes (Buchungskreise) booked in a period, chosen for
// booking and for evaluation in a small grid; the choice is kept as text "id,booking,evaluation;...".
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Tampa.Accounting.Data.DataObjects;
using Tampa.Framework.Library.Services;

namespace Tampa.Accounting.Data.DataObjects
{
    public class CompanyCodeObject
    {
        public int Identity { get; set; }

        /// <summary>Bookings go to this company code.</summary>
        public bool Accounting { get; set; }

        /// <summary>The company code is evaluated.</summary>
        public bool Evaluation { get; set; }
    }

    public static class CompanyCodeCollection
    {
        /// <summary>Reads a serialized choice.</summary>
        public static IEnumerable<CompanyCodeObject> Create(string serialized)
        {
            foreach (string part in (serialized ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] values = part.Split(',');
                yield return new CompanyCodeObject
                {
                    Identity = int.Parse(values[0], CultureInfo.InvariantCulture),
                    Accounting = values.Length > 1 && values[1] == "1",
                    Evaluation = values.Length > 2 && values[2] == "1"
                };
            }
        }

        public static string Serialize(IEnumerable<CompanyCodeObject> codes)
        {
            return string.Join(";", codes.Select(c => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", c.Identity, c.Accounting ? 1 : 0, c.Evaluation ? 1 : 0)));
        }
    }
}

namespace Tampa.Accounting.Data.Data
{
    /// <summary>The company codes of a client with bookings between DateFrom and DateUntil.</summary>
    public class CompanyCodeSource
    {
        private readonly int _PersonId;
        private readonly Database _Database;

        public CompanyCodeSource(int personId, Database database)
        {
            _PersonId = personId;
            _Database = database;
        }

        public DateTime DateFrom { get; set; }

        public DateTime DateUntil { get; set; }

        public List<CompanyCodeObject> Load()
        {
            // The EU-sales view carries the company code of every journal line.
            DataTable table = _Database.Select("SELECT DISTINCT [BK] FROM RE_ZM_Meldung WHERE [PSId] = @PersonId AND [Datum] >= @Von AND [Datum] < @Bis ORDER BY [BK]",
                "@PersonId", _PersonId, "@Von", DateFrom.Date, "@Bis", DateUntil.Date.AddDays(1));
            return table.Rows.Cast<DataRow>().Where(r => r[0] != DBNull.Value)
                .Select(r => new CompanyCodeObject { Identity = Convert.ToInt32(r[0]) }).ToList();
        }
    }
}

namespace Tampa.Forms.CompanyCode
{
    using Tampa.Accounting.Data.Data;

    public class CompanyCodeItems : List<CompanyCodeObject>
    {
        public string Serialize()
        {
            return CompanyCodeCollection.Serialize(this);
        }

        /// <summary>Takes over the flags of a serialized choice for the codes that are listed.</summary>
        public void Merge(string serialized)
        {
            foreach (CompanyCodeObject stored in CompanyCodeCollection.Create(serialized))
            {
                CompanyCodeObject item = Find(c => c.Identity == stored.Identity);
                if (item != null)
                {
                    item.Accounting = stored.Accounting;
                    item.Evaluation = stored.Evaluation;
                }
            }
        }
    }

    /// <summary>Lists the company codes with a "Buchen" and an "Auswerten" check box each.</summary>
    public class CompanyCodeView : UserControl
    {
        private readonly System.Windows.Forms.DataGridView _Grid;
        private bool _Loading;

        public CompanyCodeView()
        {
            _Grid = new System.Windows.Forms.DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            _Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Nr", HeaderText = "Buchungskreis", ReadOnly = true });
            _Grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Buchen", HeaderText = "Buchen" });
            _Grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Auswerten", HeaderText = "Auswerten" });
            _Grid.CellValueChanged += OnCellValueChanged;
            _Grid.CurrentCellDirtyStateChanged += delegate { _Grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            Controls.Add(_Grid);
            Items = new CompanyCodeItems();
        }

        public CompanyCodeSource DataSource { get; set; }

        public CompanyCodeItems Items { get; private set; }

        /// <summary>Whether the buttons of the list are shown.</summary>
        public bool ButtonIsVisible { get; set; }

        /// <summary>Reads the company codes from the data source.</summary>
        public void BeginLoad()
        {
            _Loading = true;
            Items = new CompanyCodeItems();
            if (DataSource != null)
            {
                Items.AddRange(DataSource.Load());
            }
        }

        /// <summary>Every company code is evaluated; bookings go to the first.</summary>
        public void SetDefaults()
        {
            foreach (CompanyCodeObject item in Items)
            {
                item.Evaluation = true;
                item.Accounting = item == Items[0];
            }
        }

        /// <summary>Shows the items.</summary>
        public void EndLoad()
        {
            _Grid.Rows.Clear();
            foreach (CompanyCodeObject item in Items)
            {
                _Grid.Rows.Add(item.Identity, item.Accounting, item.Evaluation);
            }
            _Loading = false;
        }

        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_Loading || e.RowIndex < 0 || e.RowIndex >= Items.Count)
            {
                return;
            }
            CompanyCodeObject item = Items[e.RowIndex];
            bool value = Convert.ToBoolean(_Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            if (_Grid.Columns[e.ColumnIndex].Name == "Buchen")
            {
                // Only one company code takes the bookings.
                foreach (CompanyCodeObject other in Items)
                {
                    other.Accounting = false;
                }
                item.Accounting = value;
                EndLoad();
            }
            else if (_Grid.Columns[e.ColumnIndex].Name == "Auswerten")
            {
                item.Evaluation = value;
            }
        }
    }
}
