// Stand-in for FontAwesome.Sharp (an icon-font control library, not served): the icon button and icon
// picture box that the program's windows use. Each keeps its icon, drawn as a simple shape in IconColor,
// IconSize pixels square, as its Image.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FontAwesome.Sharp
{
    /// <summary>
    /// Only these five glyphs exist here, whereas the library's enum names its whole icon set.
    /// </summary>
    public enum IconChar { None, RectangleXmark, WindowClose, WindowMinimize, Gear }

    public enum IconFont { Auto, Regular }

    public enum FlipOrientation { Normal }

    internal static class IconPainter
    {
        /// <summary>The icon as a bitmap of size by size pixels; none for IconChar.None.</summary>
        public static Bitmap Render(IconChar icon, Color color, int size)
        {
            // Each icon is drawn as a few lines and an ellipse instead of the library's font
            // glyph, so icons look different, and IconFont and Flip have no effect on them.
            if (icon == IconChar.None || size <= 0) return null;
            var bitmap = new Bitmap(size, size);
            var r = new Rectangle(0, 0, size - 1, size - 1);
            r.Inflate(-size / 6, -size / 6);
            using (var g = Graphics.FromImage(bitmap))
            using (var pen = new Pen(color, System.Math.Max(2f, size / 10f)))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                switch (icon)
                {
                    case IconChar.RectangleXmark:
                        g.DrawRectangle(pen, r);
                        r.Inflate(-size / 6, -size / 6);
                        goto case IconChar.WindowClose;
                    case IconChar.WindowClose:
                        g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                        g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Top);
                        break;
                    case IconChar.WindowMinimize:
                        g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Bottom);
                        break;
                    case IconChar.Gear:
                        var c = new PointF(r.X + r.Width / 2f, r.Y + r.Height / 2f);
                        for (int i = 0; i < 8; i++)
                        {
                            double a = i * System.Math.PI / 4;
                            g.DrawLine(pen, c.X + (float)System.Math.Cos(a) * r.Width * 0.3f, c.Y + (float)System.Math.Sin(a) * r.Height * 0.3f,
                                c.X + (float)System.Math.Cos(a) * r.Width * 0.5f, c.Y + (float)System.Math.Sin(a) * r.Height * 0.5f);
                        }
                        var inner = r;
                        inner.Inflate(-r.Width / 5, -r.Height / 5);
                        g.DrawEllipse(pen, inner);
                        break;
                }
            }
            return bitmap;
        }
    }

    public class IconButton : Button
    {
        private IconChar iconChar = IconChar.None;
        private Color iconColor = Color.Black;
        private int iconSize = 48;

        public IconChar IconChar { get => iconChar; set { iconChar = value; UpdateIcon(); } }
        public Color IconColor { get => iconColor; set { iconColor = value; UpdateIcon(); } }
        public IconFont IconFont { get; set; }
        public int IconSize { get => iconSize; set { iconSize = value; UpdateIcon(); } }

        private void UpdateIcon() => Image = IconPainter.Render(iconChar, iconColor, iconSize);
    }

    public class IconPictureBox : PictureBox
    {
        private IconChar iconChar = IconChar.None;
        private Color iconColor = Color.Black;
        private int iconSize = 32;

        public IconChar IconChar { get => iconChar; set { iconChar = value; UpdateIcon(); } }
        public Color IconColor { get => iconColor; set { iconColor = value; UpdateIcon(); } }
        public IconFont IconFont { get; set; }
        public int IconSize { get => iconSize; set { iconSize = value; UpdateIcon(); } }
        public FlipOrientation Flip { get; set; }

        private void UpdateIcon() => Image = IconPainter.Render(iconChar, iconColor, iconSize);
    }
}
