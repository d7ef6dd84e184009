/*
 * Draws a circular percentage gauge as a filled pie slice that grows clockwise from the top, and
 * defines a ComboBoxItem that pairs a displayed value with a hidden tag. Every gauge property
 * setter stores its field and calls Invalidate, so the next OnPaint redraws entirely from the
 * current fields. OnPaint switches to the warning colour once Value passes the threshold and
 * centres the label text over the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IV1Controls.UserControls
{
    public class IVGaugeControl : UserControl
    {
        private float _value = 0f; // Default value
        private string _label = "CPU"; // Default label
        private bool _textVisible = true; // Default to visible
        private Color _gaugeColor = Color.Red;
        private Color _warningColor = Color.Red;
        private float _warningThreshold = 90f;

        public IVGaugeControl()
        {
            InitializeComponent();
            // Double buffering plus ResizeRedraw repaints the whole control on resize without
            // flicker, which matters because the circle's size is derived from the current client
            // size.
            DoubleBuffered = true;
            ResizeRedraw = true;
            this.BackColor = Color.Transparent;
            this.Load += IVGaugeControl_Load; // Attach Load event
        }

        public Color WarningColor
        {
            get => _warningColor;
            set
            {
                _warningColor = value;
                Invalidate();
            }
        }

        public float WarningThreshold
        {
            get => _warningThreshold;
            set
            {
                _warningThreshold = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Read as a percentage; the setter does not clamp it, so values outside 0 to 100 go
        /// straight into the sweep angle.
        /// </summary>
        public float Value
        {
            get => _value;
            set
            {
                _value = value;
                Invalidate();
            }
        }

        public string Label
        {
            get => _label;
            set
            {
                _label = value;
                Invalidate();
            }
        }
        public bool TextVisible
        {
            get => _textVisible;
            set
            {
                _textVisible = value;
                Invalidate();
            }
        }
        public Color GaugeColor
        {
            get => _gaugeColor;
            set
            {
                _gaugeColor = value;
                Invalidate();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Worked example: a 100 by 80 control gives diameter 74 and a rectangle at (15, 5), so
            // the circle is centred with a two-pixel offset.
            int diameter = Math.Min(Width, Height) - 6; // Leave a small margin
            Rectangle rect = new Rectangle(
                (Width - diameter) / 2 + 2,
                (Height - diameter) / 2 + 2,
                diameter,
                diameter
            );

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Draw background circle
            e.Graphics.DrawEllipse(Pens.Gray, rect);

            // Draw the gauge as an arc based on Value
            float angle = 360f * (_value / 100f);
            // The sweep is 360 times Value/100 starting at -90 (the top), so Value 25 fills the
            // upper right quarter. The comparison is strictly greater-than, so at exactly the
            // threshold the normal gauge colour is still used.
            Color gaugeColor = _value > _warningThreshold ? _warningColor : _gaugeColor;
            using (var gaugeBrush = new SolidBrush(gaugeColor))
                e.Graphics.FillPie(gaugeBrush, rect, -90, angle);
            if (_textVisible)
            {
                // Draw the label with the percentage value
                string text = $"{_label}: {_value}%";
                // The text is measured with the control's Font and centred on the whole control,
                // not on the gauge rectangle.
                SizeF textSize = e.Graphics.MeasureString(text, Font);
                PointF textPos = new PointF(
                    (Width - textSize.Width) / 2,
                    (Height - textSize.Height) / 2
                );
                e.Graphics.DrawString(text, Font, Brushes.Black, textPos);
            }
        }

        private void IVGaugeControl_Load(object sender, EventArgs e)
        {
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "IVGaugeControl";
            this.Load += IVGaugeControl_Load;
            this.ResumeLayout(false);
        }
    }

    [Serializable]
    public class ComboBoxItem
    {
        public ComboBoxItem(object value, object tag)
        {
            Value = value;
            Tag = tag;
        }

        public object Value { get; set; }
        public object Tag { get; set; }

        /// <summary>
        /// Value must be non-null when the item is displayed, because this calls Value.ToString()
        /// directly.
        /// </summary>
        public override string ToString()
        {
            // Display the value in the ComboBox
            return Value.ToString();
        }
    }
}
