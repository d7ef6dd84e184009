using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IV1Controls.IVControls;

namespace IV1Controls.UserControls
{
    /// <summary>
    /// A ComboBox in the program's look: a label shows Texts (the chosen item) beside an arrow in
    /// IconColor; both open the list of the inner ComboBox, drawn in DropDownBackColor and
    /// DropDownTextColor. The control draws BorderSize pixels of BorderColor round it, rounded when
    /// Style is Rounded. OnSelectedIndexChanged is raised whenever the chosen index changes.
    /// </summary>
    public class IVComboBox : UserControl
    {
        private readonly ComboBox cmbList = new ComboBox();
        private readonly Label lblText = new Label();
        private readonly Button btnIcon = new Button();
        private Color borderColor = Color.MediumSlateBlue;
        private int borderSize = 1;
        private int borderRadius;
        private Color iconColor = Color.MediumSlateBlue;
        private ControlStyle style = ControlStyle.Squared;
        private List<ComboBoxItem> itemDataList;

        public event EventHandler OnSelectedIndexChanged;

        public IVComboBox()
        {
            ResizeRedraw = true;
            cmbList.FlatStyle = FlatStyle.Flat;
            cmbList.SelectedIndexChanged += (s, e) =>
            {
                lblText.Text = cmbList.GetItemText(cmbList.SelectedItem);
                OnSelectedIndexChanged?.Invoke(this, e);
            };

            btnIcon.Dock = DockStyle.Right;
            btnIcon.FlatStyle = FlatStyle.Flat;
            btnIcon.FlatAppearance.BorderSize = 0;
            btnIcon.Width = 30;
            btnIcon.Cursor = Cursors.Hand;
            btnIcon.Click += (s, e) => OpenList();
            btnIcon.Paint += PaintArrow;

            lblText.Dock = DockStyle.Fill;
            lblText.AutoSize = false;
            lblText.TextAlign = ContentAlignment.MiddleLeft;
            lblText.Padding = new Padding(8, 0, 0, 0);
            lblText.Click += (s, e) => OpenList();

            Controls.Add(lblText);
            Controls.Add(btnIcon);
            Controls.Add(cmbList);
            Padding = new Padding(borderSize);
            Size = new Size(200, 30);
        }

        public ComboBox.ObjectCollection Items => cmbList.Items;

        public int SelectedIndex
        {
            get => cmbList.SelectedIndex;
            set => cmbList.SelectedIndex = value;
        }

        public object DataSource
        {
            get => cmbList.DataSource;
            set => cmbList.DataSource = value;
        }

        /// <summary>Replaces the items by the given ones; null leaves the items as they are.</summary>
        public List<ComboBoxItem> ItemDataList
        {
            get => itemDataList;
            set
            {
                itemDataList = value;
                if (value == null) return;
                cmbList.Items.Clear();
                cmbList.Items.AddRange(value.ToArray());
            }
        }

        /// <summary>The text the label shows.</summary>
        public string Texts
        {
            get => lblText.Text;
            set => lblText.Text = value;
        }

        public ComboBoxStyle DropDownStyle { get => cmbList.DropDownStyle; set => cmbList.DropDownStyle = value; }
        public AutoCompleteMode AutoCompleteMode { get => cmbList.AutoCompleteMode; set => cmbList.AutoCompleteMode = value; }
        public AutoCompleteSource AutoCompleteSource { get => cmbList.AutoCompleteSource; set => cmbList.AutoCompleteSource = value; }
        public Color DropDownBackColor { get => cmbList.BackColor; set => cmbList.BackColor = value; }
        public Color DropDownTextColor { get => cmbList.ForeColor; set => cmbList.ForeColor = value; }
        public Color BorderColor { get => borderColor; set { borderColor = value; Invalidate(); } }
        public int BorderSize { get => borderSize; set { borderSize = value; Invalidate(); } }
        public int BorderRadius { get => borderRadius; set { borderRadius = value; Invalidate(); } }
        public Color IconColor { get => iconColor; set { iconColor = value; btnIcon.Invalidate(); } }
        public ControlStyle Style { get => style; set { style = value; Invalidate(); } }
        /// <summary>Kept for the designer: the combo box always draws in its own colours.</summary>
        public bool Customizable { get; set; }

        public override Color BackColor
        {
            get => base.BackColor;
            set { base.BackColor = value; lblText.BackColor = value; btnIcon.BackColor = value; }
        }

        public override Color ForeColor
        {
            get => base.ForeColor;
            set { base.ForeColor = value; lblText.ForeColor = value; }
        }

        /// <summary>Keeps the list under the label, so that it drops down below the control.</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            cmbList.SetBounds(Padding.Left, Height - Padding.Bottom - cmbList.Height, Width - Padding.Horizontal, cmbList.Height);
        }

        private void OpenList()
        {
            cmbList.Select();
            cmbList.DroppedDown = true;
        }

        private void PaintArrow(object sender, PaintEventArgs e)
        {
            int w = 12, h = 6;
            var x = (btnIcon.Width - w) / 2;
            var y = (btnIcon.Height - h) / 2;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (var pen = new Pen(IconColor, 2))
                e.Graphics.DrawLines(pen, new[] { new Point(x, y), new Point(x + w / 2, y + h), new Point(x + w, y) });
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderSize <= 0) return;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float half = BorderSize / 2f;
            using (var pen = new Pen(BorderColor, BorderSize))
            using (var path = IVShapes.Outline(new RectangleF(half, half, Width - BorderSize - 1, Height - BorderSize - 1), Style, BorderRadius))
                e.Graphics.DrawPath(pen, path);
        }
    }
}
