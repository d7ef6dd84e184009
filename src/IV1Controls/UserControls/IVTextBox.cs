using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IV1Controls.IVControls;
using static IV1Controls.MainColorVars;

namespace IV1Controls.UserControls
{
    /// <summary>
    /// A borderless TextBox inside a UserControl that draws the border: BorderSize pixels of
    /// BorderColor, BorderFocusColor while the box has the focus, all round (Default) or only the
    /// bottom line (MatteLine), with rounded corners when BorderRadius is above 0. An empty box that
    /// has not the focus shows PlaceHolderText in PlaceHolderColor. KeyDown and KeyPress of the inner
    /// box are raised on this control with the same arguments.
    /// </summary>
    public class IVTextBox : UserControl
    {
        private readonly TextBox textBox = new TextBox();
        private Color borderColor = Color.MediumSlateBlue;
        private Color borderFocusColor = RGBColors.MouseHover;
        private int borderSize = 2;
        private int borderRadius;
        private TextBoxStyle style = TextBoxStyle.Default;
        private bool isFocused;
        private bool isPasswordChar;
        private bool isPlaceholder;
        private string placeHolderText = "";
        private Color placeHolderColor = Color.DarkGray;

        public IVTextBox()
        {
            ResizeRedraw = true;
            textBox.BorderStyle = BorderStyle.None;
            textBox.Dock = DockStyle.Fill;
            Controls.Add(textBox);
            Padding = new Padding(10, 7, 10, 7);
            Size = new Size(250, 30);
            textBox.Enter += (s, e) => { isFocused = true; RemovePlaceholder(); Invalidate(); };
            textBox.Leave += (s, e) => { isFocused = false; SetPlaceholder(); Invalidate(); };
            textBox.KeyDown += (s, e) => OnKeyDown(e);
            textBox.KeyPress += (s, e) => OnKeyPress(e);
        }

        public Color BorderColor { get => borderColor; set { borderColor = value; Invalidate(); } }
        public Color BorderFocusColor { get => borderFocusColor; set { borderFocusColor = value; Invalidate(); } }
        public int BorderSize { get => borderSize; set { borderSize = value; Invalidate(); } }
        public int BorderRadius { get => borderRadius; set { borderRadius = value; Invalidate(); } }
        public TextBoxStyle Style { get => style; set { style = value; Invalidate(); } }

        /// <summary>Without it the focus border takes the program's accent colour.</summary>
        public bool Customizable { get; set; }

        public bool MultiLine
        {
            get => textBox.Multiline;
            set => textBox.Multiline = value;
        }

        public ScrollBars ScrollBars
        {
            get => textBox.ScrollBars;
            set => textBox.ScrollBars = value;
        }

        public bool PasswordChar
        {
            get => isPasswordChar;
            set { isPasswordChar = value; textBox.UseSystemPasswordChar = value && !isPlaceholder; }
        }

        public TextAlignment TextAlignment
        {
            get => textBox.TextAlign == HorizontalAlignment.Center ? TextAlignment.Center : textBox.TextAlign == HorizontalAlignment.Right ? TextAlignment.Right : TextAlignment.Left;
            set => textBox.TextAlign = value == TextAlignment.Center ? HorizontalAlignment.Center : value == TextAlignment.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        }

        public Color PlaceHolderColor { get => placeHolderColor; set { placeHolderColor = value; if (isPlaceholder) textBox.ForeColor = value; } }

        public string PlaceHolderText
        {
            get => placeHolderText;
            set { RemovePlaceholder(); placeHolderText = value ?? ""; SetPlaceholder(); }
        }

        public override string Text
        {
            get => isPlaceholder ? "" : textBox.Text;
            set { RemovePlaceholder(); textBox.Text = value ?? ""; SetPlaceholder(); }
        }

        public override Color BackColor
        {
            get => base.BackColor;
            set { base.BackColor = value; textBox.BackColor = value; }
        }

        public override Color ForeColor
        {
            get => base.ForeColor;
            set { base.ForeColor = value; if (!isPlaceholder) textBox.ForeColor = value; }
        }

        public override Font Font
        {
            get => base.Font;
            set { base.Font = value; textBox.Font = value; }
        }

        /// <summary>Gives the focus to the inner text box.</summary>
        public new bool Focus() => textBox.Focus();

        private void SetPlaceholder()
        {
            if (isFocused || placeHolderText == "" || textBox.Text != "") return;
            isPlaceholder = true;
            textBox.Text = placeHolderText;
            textBox.ForeColor = placeHolderColor;
            textBox.UseSystemPasswordChar = false;
        }

        private void RemovePlaceholder()
        {
            if (!isPlaceholder) return;
            isPlaceholder = false;
            textBox.Text = "";
            textBox.ForeColor = ForeColor;
            textBox.UseSystemPasswordChar = isPasswordChar;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Color color = isFocused ? (Customizable ? BorderFocusColor : RGBColors.MouseHover) : BorderColor;
            float half = BorderSize / 2f;
            var rect = new RectangleF(half, half, Width - BorderSize - 1, Height - BorderSize - 1);
            using (var pen = new Pen(color, BorderSize))
            {
                if (Style == TextBoxStyle.MatteLine)
                    g.DrawLine(pen, 0, rect.Bottom, Width, rect.Bottom);
                else
                    using (var path = IVShapes.Outline(rect, BorderRadius > 0 ? ControlStyle.Rounded : ControlStyle.Squared, BorderRadius))
                        g.DrawPath(pen, path);
            }
        }
    }
}
