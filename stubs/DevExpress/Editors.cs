// Stand-in for the DevExpress editor and utility types FormUStVA names (DevExpress.Utils tool tips,
// DefaultBoolean, FormatInfo; DevExpress.XtraEditors.XtraSaveFileDialog over the WinForms save
// dialog; the repository items, which FormUStVA only registers with its ribbon).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }

    public enum FormatType
    {
        None,
        Numeric,
        DateTime,
        Custom
    }

    /// <summary>How a column shows its values: FormatString applied when FormatType is not None.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }

        public string FormatString { get; set; } = string.Empty;

        public string Format(object value)
        {
            if (value == null || value is DBNull)
            {
                return string.Empty;
            }
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString) && value is IFormattable formattable)
            {
                return formattable.ToString(FormatString, System.Globalization.CultureInfo.CurrentCulture);
            }
            return Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
        }
    }

    public class ToolTipItem
    {
        public string Text { get; set; }

        public int LeftIndent { get; set; }
    }

    public class ToolTipTitleItem : ToolTipItem
    {
    }

    public class SuperToolTip
    {
        public List<ToolTipItem> Items { get; } = new List<ToolTipItem>();

        /// <summary>The items' texts, one per line.</summary>
        public override string ToString()
        {
            return string.Join(Environment.NewLine, Items.Select(i => i.Text).Where(t => !string.IsNullOrEmpty(t)));
        }
    }
}

namespace DevExpress.XtraEditors
{
    public class XtraSaveFileDialog : Component
    {
        public XtraSaveFileDialog()
        {
        }

        public XtraSaveFileDialog(IContainer container) : this()
        {
            container?.Add(this);
        }

        public string Title { get; set; }

        public string FileName { get; set; }

        public string Filter { get; set; }

        public string InitialDirectory { get; set; }

        public bool OverwritePrompt { get; set; } = true;

        public DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = Title;
                dialog.OverwritePrompt = OverwritePrompt;
                if (!string.IsNullOrEmpty(Filter))
                {
                    dialog.Filter = Filter;
                }
                if (!string.IsNullOrEmpty(InitialDirectory))
                {
                    dialog.InitialDirectory = InitialDirectory;
                }
                dialog.FileName = FileName;
                DialogResult result = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    FileName = dialog.FileName;
                }
                return result;
            }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Glyph,
        Close,
        Right,
        Left,
        Up,
        Down,
        OK,
        Plus,
        Minus,
        Ellipsis,
        Delete,
        Undo,
        Redo,
        Combo,
        DropDown,
        Search,
        Clear
    }

    public class EditorButton
    {
        public EditorButton()
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; set; }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of an in-place editor; FormUStVA only registers them with the ribbon.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public bool AutoHeight { get; set; } = true;

        public bool ReadOnly { get; set; }

        public Padding Padding { get; set; }

        /// <summary>
        /// Empty in this stub, as is EndInit, so property changes apply at once. DevExpress's
        /// RepositoryItem holds back change notifications between BeginInit and EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
    }

    public class RepositoryItemLookUpEdit : RepositoryItem
    {
        public DevExpress.XtraEditors.Controls.EditorButtonCollection Buttons { get; } = new DevExpress.XtraEditors.Controls.EditorButtonCollection();
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
    }
}
