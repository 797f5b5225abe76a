// Stand-in for the small controls of Basis.Windows.Forms (Button, TextBox, Label, SeparationBar):
// the WinForms controls with the few extra members the parts set.
using System.Drawing;
using System.Windows.Forms;

namespace Basis.Windows.Forms
{
    public class Button : System.Windows.Forms.Button
    {
    }

    public class Label : System.Windows.Forms.Label
    {
    }

    public class TextBox : System.Windows.Forms.TextBox
    {
        private string _NullText;

        /// <summary>Grey hint shown while the box is empty and has no focus.</summary>
        public string NullText
        {
            get { return _NullText; }
            set { _NullText = value; Invalidate(); }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            const int WM_PAINT = 0x000F;
            if (m.Msg == WM_PAINT && !string.IsNullOrEmpty(_NullText) && TextLength == 0 && !Focused)
            {
                using (Graphics g = CreateGraphics())
                {
                    TextRenderer.DrawText(g, _NullText, Font, ClientRectangle, SystemColors.GrayText, BackColor,
                                          TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
            }
        }
    }

    /// <summary>A caption with a line to its right that separates groups of controls.</summary>
    public class SeparationBar : Control
    {
        public SeparationBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                     | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            TabStop = false;
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Size textSize = TextRenderer.MeasureText(e.Graphics, Text ?? string.Empty, Font);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, (Height - textSize.Height) / 2), ForeColor);
            int lineY = Height / 2;
            int lineX = string.IsNullOrEmpty(Text) ? 0 : textSize.Width + 4;
            if (lineX < Width)
            {
                e.Graphics.DrawLine(SystemPens.ControlDark, lineX, lineY, Width, lineY);
                e.Graphics.DrawLine(SystemPens.ControlLightLight, lineX, lineY + 1, Width, lineY + 1);
            }
        }
    }
}
