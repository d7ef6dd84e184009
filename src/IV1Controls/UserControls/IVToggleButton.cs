using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IV1Controls.IVControls;
using static IV1Controls.MainColorVars;

namespace IV1Controls.UserControls
{
    /// <summary>
    /// A CheckBox drawn as a switch: checked, the track is filled with ON_BackBorderColor and the knob
    /// sits right in ON_ToggleColor; unchecked, the track is outlined in OFF_BackBorderColor and the knob
    /// sits left in OFF_ToggleColor. ON_Text / OFF_Text are written on the track. Rounded gives a pill
    /// and a round knob, Squared a rectangle and a square knob. Without Customizable the ON colour is
    /// the program's accent.
    /// </summary>
    public class IVToggleButton : CheckBox
    {
        public IVToggleButton()
        {
            MinimumSize = new Size(45, 22);
        }

        public Color ON_BackBorderColor { get; set; } = RGBColors.MouseHover;
        public Color ON_ToggleColor { get; set; } = Color.WhiteSmoke;
        public Color ON_TextColor { get; set; } = Color.White;
        public string ON_Text { get; set; } = "";
        public Color OFF_BackBorderColor { get; set; } = Color.Gray;
        public Color OFF_ToggleColor { get; set; } = Color.Gainsboro;
        public Color OFF_TextColor { get; set; } = Color.Gray;
        public string OFF_Text { get; set; } = "";
        public bool Customizable { get; set; }
        public ControlStyle Style { get; set; } = ControlStyle.Rounded;

        /// <summary>The switch position: another name for Checked.</summary>
        public bool Activated { get => Checked; set => Checked = value; }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            var g = pevent.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Parent?.BackColor ?? BackColor);
            var track = new RectangleF(1, 1, Width - 3, Height - 3);
            float knob = track.Height - 4;
            var knobRect = new RectangleF(Checked ? track.Right - knob - 2 : track.X + 2, track.Y + 2, knob, knob);
            Color back = Checked ? (Customizable ? ON_BackBorderColor : RGBColors.MouseHover) : OFF_BackBorderColor;
            using (var path = IVShapes.Outline(track, Style, track.Height / 2))
            using (var knobPath = IVShapes.Outline(knobRect, Style, knob / 2))
            using (var knobBrush = new SolidBrush(Checked ? ON_ToggleColor : OFF_ToggleColor))
            {
                if (Checked)
                    using (var brush = new SolidBrush(back))
                        g.FillPath(brush, path);
                else
                    using (var pen = new Pen(back, 2))
                        g.DrawPath(pen, path);
                g.FillPath(knobBrush, knobPath);
            }
            TextRenderer.DrawText(g, Checked ? ON_Text : OFF_Text, Font, Rectangle.Round(track), Checked ? ON_TextColor : OFF_TextColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
