using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FontAwesome.Sharp;
using IV1Controls.IVControls;

namespace IV1Controls.UserControls
{
    /// <summary>
    /// Flat icon button of the program's look: filled with BackColor inside its outline (rounded by
    /// BorderRadius when Style is Rounded), outlined with BorderSize pixels of BorderColor, text centred, its icon at the left.
    /// </summary>
    public class IVButton : IconButton
    {
        private Color borderColor = Color.PaleVioletRed;
        private int borderRadius = 20;
        private int borderSize;
        private ControlStyle style = ControlStyle.Rounded;

        public IVButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        public Color BorderColor { get => borderColor; set { borderColor = value; Invalidate(); } }
        public int BorderRadius { get => borderRadius; set { borderRadius = value; Invalidate(); } }
        public int BorderSize { get => borderSize; set { borderSize = value; Invalidate(); } }
        public ButtonDesign Design { get; set; }
        public ControlStyle Style { get => style; set { style = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            var g = pevent.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Parent?.BackColor ?? BackColor);
            var rect = new RectangleF(0, 0, Width - 1, Height - 1);
            using (var path = IVShapes.Outline(rect, Style, BorderRadius))
            using (var brush = new SolidBrush(BackColor))
            {
                g.FillPath(brush, path);
                if (BorderSize > 0)
                    using (var pen = new Pen(BorderColor, BorderSize))
                        g.DrawPath(pen, path);
            }
            TextRenderer.DrawText(g, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            if (Image != null)
                g.DrawImage(Image, (Height - Image.Height) / 2, (Height - Image.Height) / 2);
        }
    }
}
