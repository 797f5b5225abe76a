// Stand-in helper for the DevExpress viewers: a scrollable panel that shows one image at a zoom factor
// (PictureBox with SizeMode.Zoom inside an auto-scrolling panel).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.StandIn
{
    internal class ZoomPicturePanel : Panel
    {
        private readonly PictureBox _Picture = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom, Location = Point.Empty };
        private double _ZoomPercent = 100;

        public ZoomPicturePanel()
        {
            AutoScroll = true;
            BackColor = SystemColors.ControlDark;
            Controls.Add(_Picture);
            _Picture.MouseUp += (sender, e) => OnMouseUp(e);
            _Picture.MouseClick += (sender, e) => OnMouseClick(e);
        }

        public Image Image
        {
            get => _Picture.Image;
            set
            {
                _Picture.Image = value;
                ApplyZoom();
            }
        }

        public double ZoomPercent
        {
            get => _ZoomPercent;
            set
            {
                _ZoomPercent = Math.Max(1, Math.Min(value, 2000));
                ApplyZoom();
            }
        }

        /// <summary>Zoom that fits the image's width (or whole image) into the visible area.</summary>
        public double FitPercent(bool wholeImage)
        {
            if (Image == null) return 100;
            int width = ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
            double byWidth = 100.0 * Math.Max(width, 1) / Image.Width;
            double byHeight = 100.0 * Math.Max(ClientSize.Height, 1) / Image.Height;
            return wholeImage ? Math.Min(byWidth, byHeight) : byWidth;
        }

        private void ApplyZoom()
        {
            if (Image == null)
            {
                _Picture.Size = Size.Empty;
                return;
            }
            AutoScrollPosition = Point.Empty;
            _Picture.Size = new Size((int)(Image.Width * _ZoomPercent / 100), (int)(Image.Height * _ZoomPercent / 100));
        }
    }
}
