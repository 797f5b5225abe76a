// Stand-in for the product's resource assembly (Daltetec.Pelriro.Sys.Common.Resources): its icons and
// strings are not here. GetIcon gives a blank icon of the asked size (the check states get a plain box,
// with a tick for CheckOn, so that marking shows); GetString gives no text, licence strings included.
using System.Drawing;

namespace Daltetec.Pelriro.Sys.Common.Resources
{
    public enum ImageConst
    {
        menu_fibu_belegvorschau,
        folder_open,
        info_16x16,
        CheckOn,
        CheckOff,
        _Allgemein_OnlineAusgabe,
        Print_16x16,
    }

    public enum IconSize
    {
        _16x16,
        Icon16 = _16x16,
        Small = _16x16,
        Icon_32x32,
    }

    public enum StringConst
    {
        GDViewer,
        UNI,
    }

    public static class ResourceManager
    {
        public static Icon GetIcon(ImageConst image, IconSize size)
        {
            int length = size == IconSize.Icon_32x32 ? 32 : 16;
            return GetIcon(image, new Size(length, length));
        }

        public static Icon GetIcon(ImageConst image, Size size)
        {
            using (var bitmap = new Bitmap(size.Width, size.Height))
            {
                if (image == ImageConst.CheckOn || image == ImageConst.CheckOff)
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    using (var pen = new Pen(Color.DarkGreen, 2))
                    {
                        graphics.DrawRectangle(Pens.Gray, 1, 1, size.Width - 3, size.Height - 3);
                        if (image == ImageConst.CheckOn)
                        {
                            graphics.DrawLines(pen, new[] { new Point(size.Width / 5, size.Height / 2), new Point(size.Width * 2 / 5, size.Height * 3 / 4), new Point(size.Width * 4 / 5, size.Height / 4) });
                        }
                    }
                }
                return Icon.FromHandle(bitmap.GetHicon());
            }
        }

        public static string GetString(StringConst text)
        {
            return string.Empty;
        }
    }
}
