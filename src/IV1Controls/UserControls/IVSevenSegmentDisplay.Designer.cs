using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IV1Controls.UserControls
{
    public class IVSevenSegmentDisplay : UserControl
    {
        private int _digit = 0;
        private IContainer components = null;
        private static readonly bool[,] SegmentMapping = new bool[,]
        {
            { true,  true,  true,  true,  true,  true, false }, // 0
            { false, true,  true, false, false, false, false }, // 1
            { true,  true, false,  true,  true, false,  true }, // 2
            { true,  true,  true,  true, false, false,  true }, // 3
            { false, true,  true, false, false,  true,  true }, // 4
            { true, false,  true,  true, false,  true,  true }, // 5
            { true, false,  true,  true,  true,  true,  true }, // 6
            { true,  true,  true, false, false, false, false }, // 7
            { true,  true,  true,  true,  true,  true,  true }, // 8
            { true,  true,  true,  true, false,  true,  true }  // 9
        };

        public IVSevenSegmentDisplay()
        {
        }

        public int Digit
        {
            get { return _digit; }
            set
            {
                if (value < -1 || value > 9)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Digit must be between -1 and 9.");
                }
                _digit = value;
                Invalidate(); // Redraw the control
            }
        }

        private void IVSevenSegmentDisplay_Load(object sender, EventArgs e)
        {

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawSegments(e.Graphics);
        }

        private void DrawSegments(Graphics g)
        {
            if (_digit == -1) return; // Draw nothing for -1, as all segments are off

            int segmentWidth = Width / 15;
            int segmentHeight = Height / 20;

            Point[][] segments = new Point[][]
            {
                new Point[] { new Point(segmentWidth * 2, 0), new Point(segmentWidth * 11, 0), new Point(segmentWidth * 10, segmentHeight), new Point(segmentWidth * 3, segmentHeight) }, // Top a
                new Point[] { new Point(segmentWidth * 12, segmentHeight), new Point(segmentWidth * 11, segmentHeight * 2), new Point(segmentWidth * 11, segmentHeight * 8), new Point(segmentWidth * 12, segmentHeight * 9) }, // Upper Right b
                new Point[] { new Point(segmentWidth * 12, segmentHeight * 10), new Point(segmentWidth * 11, segmentHeight * 11), new Point(segmentWidth * 11, segmentHeight * 17), new Point(segmentWidth * 12, segmentHeight * 18) }, // Lower Right c
                new Point[] { new Point(segmentWidth * 2, segmentHeight * 19), new Point(segmentWidth * 11, segmentHeight * 19), new Point(segmentWidth * 10, segmentHeight * 18), new Point(segmentWidth * 3, segmentHeight * 18) }, // Bottom d
                new Point[] { new Point(segmentWidth, segmentHeight * 10), new Point(segmentWidth * 2, segmentHeight * 11), new Point(segmentWidth * 2, segmentHeight * 17), new Point(segmentWidth, segmentHeight * 18) }, // Lower Left e
                new Point[] { new Point(segmentWidth, segmentHeight), new Point(segmentWidth * 2, segmentHeight * 2), new Point(segmentWidth * 2, segmentHeight * 8), new Point(segmentWidth, segmentHeight * 9) }, // Upper Left f
                new Point[] { new Point(segmentWidth * 3, segmentHeight * 9), new Point(segmentWidth * 10, segmentHeight * 9), new Point(segmentWidth * 9, segmentHeight * 10), new Point(segmentWidth * 4, segmentHeight * 10) }  // Middle g
            };

            for (int i = 0; i < 7; i++)
            {
                Brush brush = SegmentMapping[_digit, i] ? Brushes.Red : new SolidBrush(BackColor);
                g.FillPolygon(brush, segments[i]);
                if (brush != Brushes.Red) brush.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // IVSevenSegmentDisplay
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "IVSevenSegmentDisplay";
            Load += IVSevenSegmentDisplay_Load;
            ResumeLayout(false);
        }
    }
}
