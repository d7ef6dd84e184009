using System.Drawing;
using System.Windows.Forms;

namespace IV1Controls.UserControls
{
    /// <summary>
    /// A CheckBox whose box is outlined in BorderColor and whose check mark is drawn in IconColor.
    /// </summary>
    public class IVCheckBox : CheckBox
    {
        public Color BorderColor { get; set; } = Color.Gainsboro;
        public Color IconColor { get; set; } = Color.Gainsboro;

        protected override void OnPaint(PaintEventArgs pevent)
        {
            var g = pevent.Graphics;
            g.Clear(Parent?.BackColor ?? BackColor);
            int size = Height - 6;
            var box = new Rectangle(1, (Height - size) / 2, size, size);
            using (var pen = new Pen(BorderColor, 1))
                g.DrawRectangle(pen, box);
            if (Checked)
                using (var pen = new Pen(IconColor, 2))
                    g.DrawLines(pen, new[] { new Point(box.X + 3, box.Y + size / 2), new Point(box.X + size / 2 - 1, box.Bottom - 3), new Point(box.Right - 3, box.Y + 3) });
            TextRenderer.DrawText(g, Text, Font, new Rectangle(box.Right + 4, 0, Width - box.Right - 4, Height), ForeColor, TextFormatFlags.VerticalCenter);
        }
    }
}
