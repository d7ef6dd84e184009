namespace Ticky_Task_Printer
{
    partial class FrmMain
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.PanelTitleBar = new System.Windows.Forms.Panel();
            this.IconPictureBox2 = new FontAwesome.Sharp.IconPictureBox();
            this.IconPictureBox1 = new FontAwesome.Sharp.IconPictureBox();
            this.LabelCaption = new System.Windows.Forms.Label();
            this.Label12 = new System.Windows.Forms.Label();
            this.BackgroundWorker_ExcelImport = new System.ComponentModel.BackgroundWorker();
            this.label1 = new System.Windows.Forms.Label();
            this.iconButton2 = new FontAwesome.Sharp.IconButton();
            this.label2 = new System.Windows.Forms.Label();
            this.listLabel1 = new combit.ListLabel24.ListLabel(this.components);
            this.ivToggleButton1 = new IV1Controls.UserControls.IVToggleButton();
            this.ButtonPrint = new IV1Controls.UserControls.IVButton();
            this.ButtonDesign = new IV1Controls.UserControls.IVButton();
            this.TextBoxEntry = new IV1Controls.UserControls.IVTextBox();
            this.ivComboBox1 = new IV1Controls.UserControls.IVComboBox();
            this.PanelTitleBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IconPictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.IconPictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // PanelTitleBar
            // 
            this.PanelTitleBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(7)))), ((int)(((byte)(17)))));
            this.PanelTitleBar.Controls.Add(this.IconPictureBox2);
            this.PanelTitleBar.Controls.Add(this.IconPictureBox1);
            this.PanelTitleBar.Controls.Add(this.LabelCaption);
            this.PanelTitleBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelTitleBar.Location = new System.Drawing.Point(0, 0);
            this.PanelTitleBar.Name = "PanelTitleBar";
            this.PanelTitleBar.Size = new System.Drawing.Size(398, 35);
            this.PanelTitleBar.TabIndex = 240;
            this.PanelTitleBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MyMouseDown);
            this.PanelTitleBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MyMouseMove);
            this.PanelTitleBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MyMouseUp);
            // 
            // IconPictureBox2
            // 
            this.IconPictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.IconPictureBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(7)))), ((int)(((byte)(17)))));
            this.IconPictureBox2.ForeColor = System.Drawing.Color.Gainsboro;
            this.IconPictureBox2.IconChar = FontAwesome.Sharp.IconChar.RectangleXmark;
            this.IconPictureBox2.IconColor = System.Drawing.Color.Gainsboro;
            this.IconPictureBox2.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.IconPictureBox2.IconSize = 20;
            this.IconPictureBox2.Location = new System.Drawing.Point(368, 8);
            this.IconPictureBox2.Name = "IconPictureBox2";
            this.IconPictureBox2.Size = new System.Drawing.Size(20, 20);
            this.IconPictureBox2.TabIndex = 89;
            this.IconPictureBox2.TabStop = false;
            this.IconPictureBox2.Click += new System.EventHandler(this.IconPictureBox2_Click);
            // 
            // IconPictureBox1
            // 
            this.IconPictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.IconPictureBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(7)))), ((int)(((byte)(17)))));
            this.IconPictureBox1.ForeColor = System.Drawing.Color.Gainsboro;
            this.IconPictureBox1.IconChar = FontAwesome.Sharp.IconChar.WindowMinimize;
            this.IconPictureBox1.IconColor = System.Drawing.Color.Gainsboro;
            this.IconPictureBox1.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.IconPictureBox1.IconSize = 20;
            this.IconPictureBox1.Location = new System.Drawing.Point(342, 8);
            this.IconPictureBox1.Name = "IconPictureBox1";
            this.IconPictureBox1.Size = new System.Drawing.Size(20, 20);
            this.IconPictureBox1.TabIndex = 88;
            this.IconPictureBox1.TabStop = false;
            this.IconPictureBox1.Click += new System.EventHandler(this.IconPictureBox1_Click);
            // 
            // LabelCaption
            // 
            this.LabelCaption.AutoSize = true;
            this.LabelCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelCaption.ForeColor = System.Drawing.Color.White;
            this.LabelCaption.Location = new System.Drawing.Point(12, 10);
            this.LabelCaption.Name = "LabelCaption";
            this.LabelCaption.Size = new System.Drawing.Size(43, 18);
            this.LabelCaption.TabIndex = 85;
            this.LabelCaption.Text = "v1.61";
            this.LabelCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MyMouseDown);
            this.LabelCaption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MyMouseMove);
            this.LabelCaption.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MyMouseUp);
            // 
            // Label12
            // 
            this.Label12.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Label12.AutoSize = true;
            this.Label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Label12.Location = new System.Drawing.Point(13, 54);
            this.Label12.Name = "Label12";
            this.Label12.Size = new System.Drawing.Size(123, 16);
            this.Label12.TabIndex = 234;
            this.Label12.Text = "Aufgaben-Nummer:";
            // 
            // BackgroundWorker_ExcelImport
            // 
            this.BackgroundWorker_ExcelImport.WorkerReportsProgress = true;
            this.BackgroundWorker_ExcelImport.WorkerSupportsCancellation = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(23)))), ((int)(((byte)(23)))));
            this.label1.Location = new System.Drawing.Point(373, 97);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 242;
            this.label1.Text = "label1";
            // 
            // iconButton2
            // 
            this.iconButton2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.iconButton2.FlatAppearance.BorderSize = 0;
            this.iconButton2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.iconButton2.ForeColor = System.Drawing.Color.Gainsboro;
            this.iconButton2.IconChar = FontAwesome.Sharp.IconChar.Gear;
            this.iconButton2.IconColor = System.Drawing.Color.Gainsboro;
            this.iconButton2.IconFont = FontAwesome.Sharp.IconFont.Regular;
            this.iconButton2.IconSize = 22;
            this.iconButton2.Location = new System.Drawing.Point(0, 189);
            this.iconButton2.Name = "iconButton2";
            this.iconButton2.Size = new System.Drawing.Size(24, 24);
            this.iconButton2.TabIndex = 241;
            this.iconButton2.UseVisualStyleBackColor = true;
            this.iconButton2.Click += new System.EventHandler(this.IconButton2_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.label2.Location = new System.Drawing.Point(73, 115);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(136, 16);
            this.label2.TabIndex = 244;
            this.label2.Text = "ohne Druckerauswahl";
            // 
            // listLabel1
            // 
            this.listLabel1.AutoPrinterSettingsStream = null;
            this.listLabel1.AutoProjectStream = null;
            this.listLabel1.DataBindingMode = combit.ListLabel24.DataBindingMode.BasicObject;
            this.listLabel1.DrilldownAvailable = true;
            this.listLabel1.EMFResolution = ((short)(100));
            this.listLabel1.FileRepository = null;
            this.listLabel1.GenericMaximumRecordCount = -1;
            this.listLabel1.LockNextChar = 8288;
            this.listLabel1.MaxRTFVersion = 65280;
            this.listLabel1.PhantomSpace = 8203;
            this.listLabel1.PreviewControl = null;
            this.listLabel1.Unit = combit.ListLabel24.LlUnits.SysDefault;
            this.listLabel1.UseHardwareCopiesForLabels = false;
            this.listLabel1.UseTableSchemaForDesignMode = false;
            // 
            // ivToggleButton1
            // 
            this.ivToggleButton1.Activated = false;
            this.ivToggleButton1.AutoSize = true;
            this.ivToggleButton1.Customizable = true;
            this.ivToggleButton1.Location = new System.Drawing.Point(17, 110);
            this.ivToggleButton1.MinimumSize = new System.Drawing.Size(50, 25);
            this.ivToggleButton1.Name = "ivToggleButton1";
            this.ivToggleButton1.OFF_BackBorderColor = System.Drawing.Color.LightGray;
            this.ivToggleButton1.OFF_Text = "";
            this.ivToggleButton1.OFF_TextColor = System.Drawing.Color.Gray;
            this.ivToggleButton1.OFF_ToggleColor = System.Drawing.Color.Gray;
            this.ivToggleButton1.ON_BackBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(19)))), ((int)(((byte)(84)))));
            this.ivToggleButton1.ON_Text = "";
            this.ivToggleButton1.ON_TextColor = System.Drawing.Color.White;
            this.ivToggleButton1.ON_ToggleColor = System.Drawing.Color.White;
            this.ivToggleButton1.Size = new System.Drawing.Size(50, 25);
            this.ivToggleButton1.Style = IV1Controls.IVControls.ControlStyle.Squared;
            this.ivToggleButton1.TabIndex = 243;
            this.ivToggleButton1.Text = "#";
            this.ivToggleButton1.UseVisualStyleBackColor = true;
            this.ivToggleButton1.CheckedChanged += new System.EventHandler(this.IvToggleButton1_CheckedChanged);
            // 
            // ButtonPrint
            // 
            this.ButtonPrint.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ButtonPrint.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.ButtonPrint.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.ButtonPrint.BorderRadius = 5;
            this.ButtonPrint.BorderSize = 0;
            this.ButtonPrint.Design = IV1Controls.IVControls.ButtonDesign.BorderOnly;
            this.ButtonPrint.FlatAppearance.BorderSize = 0;
            this.ButtonPrint.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(19)))), ((int)(((byte)(84)))));
            this.ButtonPrint.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(19)))), ((int)(((byte)(84)))));
            this.ButtonPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ButtonPrint.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonPrint.ForeColor = System.Drawing.Color.White;
            this.ButtonPrint.IconChar = FontAwesome.Sharp.IconChar.None;
            this.ButtonPrint.IconColor = System.Drawing.Color.White;
            this.ButtonPrint.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.ButtonPrint.IconSize = 24;
            this.ButtonPrint.Location = new System.Drawing.Point(223, 145);
            this.ButtonPrint.Name = "ButtonPrint";
            this.ButtonPrint.Size = new System.Drawing.Size(163, 40);
            this.ButtonPrint.Style = IV1Controls.IVControls.ControlStyle.Rounded;
            this.ButtonPrint.TabIndex = 238;
            this.ButtonPrint.Text = "Drucken";
            this.ButtonPrint.UseVisualStyleBackColor = false;
            this.ButtonPrint.Click += new System.EventHandler(this.ButtonPrint_Click);
            this.ButtonPrint.MouseLeave += new System.EventHandler(this.Button_MouseLeave);
            this.ButtonPrint.MouseHover += new System.EventHandler(this.Button_MouseHover);
            // 
            // ButtonDesign
            // 
            this.ButtonDesign.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ButtonDesign.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.ButtonDesign.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.ButtonDesign.BorderRadius = 5;
            this.ButtonDesign.BorderSize = 0;
            this.ButtonDesign.Design = IV1Controls.IVControls.ButtonDesign.BorderOnly;
            this.ButtonDesign.FlatAppearance.BorderSize = 0;
            this.ButtonDesign.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(19)))), ((int)(((byte)(84)))));
            this.ButtonDesign.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(19)))), ((int)(((byte)(84)))));
            this.ButtonDesign.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ButtonDesign.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ButtonDesign.ForeColor = System.Drawing.Color.White;
            this.ButtonDesign.IconChar = FontAwesome.Sharp.IconChar.None;
            this.ButtonDesign.IconColor = System.Drawing.Color.White;
            this.ButtonDesign.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.ButtonDesign.IconSize = 24;
            this.ButtonDesign.Location = new System.Drawing.Point(16, 145);
            this.ButtonDesign.Name = "ButtonDesign";
            this.ButtonDesign.Size = new System.Drawing.Size(153, 40);
            this.ButtonDesign.Style = IV1Controls.IVControls.ControlStyle.Rounded;
            this.ButtonDesign.TabIndex = 239;
            this.ButtonDesign.Text = "Design";
            this.ButtonDesign.UseVisualStyleBackColor = false;
            this.ButtonDesign.Click += new System.EventHandler(this.ButtonDesign_Click);
            this.ButtonDesign.MouseLeave += new System.EventHandler(this.Button_MouseLeave);
            this.ButtonDesign.MouseHover += new System.EventHandler(this.Button_MouseHover);
            // 
            // TextBoxEntry
            // 
            this.TextBoxEntry.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.TextBoxEntry.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(23)))), ((int)(((byte)(23)))));
            this.TextBoxEntry.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(129)))), ((int)(((byte)(132)))));
            this.TextBoxEntry.BorderFocusColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(19)))), ((int)(((byte)(84)))));
            this.TextBoxEntry.BorderRadius = 0;
            this.TextBoxEntry.BorderSize = 2;
            this.TextBoxEntry.Customizable = true;
            this.TextBoxEntry.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.TextBoxEntry.ForeColor = System.Drawing.Color.Gainsboro;
            this.TextBoxEntry.Location = new System.Drawing.Point(16, 74);
            this.TextBoxEntry.MultiLine = false;
            this.TextBoxEntry.Name = "TextBoxEntry";
            this.TextBoxEntry.Padding = new System.Windows.Forms.Padding(10, 7, 10, 7);
            this.TextBoxEntry.PasswordChar = false;
            this.TextBoxEntry.PlaceHolderColor = System.Drawing.Color.DarkGray;
            this.TextBoxEntry.PlaceHolderText = "";
            this.TextBoxEntry.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.TextBoxEntry.Size = new System.Drawing.Size(372, 31);
            this.TextBoxEntry.Style = IV1Controls.IVControls.TextBoxStyle.Default;
            this.TextBoxEntry.TabIndex = 237;
            this.TextBoxEntry.TextAlignment = IV1Controls.UserControls.TextAlignment.Left;
            this.TextBoxEntry.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxEntry_KeyDown);
            this.TextBoxEntry.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxEntry_KeyPress);
            // 
            // ivComboBox1
            // 
            this.ivComboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            this.ivComboBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.None;
            this.ivComboBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(23)))), ((int)(((byte)(23)))));
            this.ivComboBox1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(129)))), ((int)(((byte)(132)))));
            this.ivComboBox1.BorderRadius = 0;
            this.ivComboBox1.BorderSize = 1;
            this.ivComboBox1.Customizable = true;
            this.ivComboBox1.DataSource = null;
            this.ivComboBox1.DropDownBackColor = System.Drawing.SystemColors.Window;
            this.ivComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.ivComboBox1.DropDownTextColor = System.Drawing.SystemColors.WindowText;
            this.ivComboBox1.IconColor = System.Drawing.Color.Gainsboro;
            this.ivComboBox1.ItemDataList = ((System.Collections.Generic.List<IV1Controls.UserControls.ComboBoxItem>)(resources.GetObject("ivComboBox1.ItemDataList")));
            this.ivComboBox1.Location = new System.Drawing.Point(212, 40);
            this.ivComboBox1.Name = "ivComboBox1";
            this.ivComboBox1.Padding = new System.Windows.Forms.Padding(2);
            this.ivComboBox1.SelectedIndex = -1;
            this.ivComboBox1.Size = new System.Drawing.Size(174, 32);
            this.ivComboBox1.Style = IV1Controls.IVControls.ControlStyle.Squared;
            this.ivComboBox1.TabIndex = 245;
            this.ivComboBox1.Texts = "";
            this.ivComboBox1.OnSelectedIndexChanged += new System.EventHandler(this.IvComboBox1_OnSelectedIndexChanged);
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(23)))), ((int)(((byte)(23)))));
            this.ClientSize = new System.Drawing.Size(398, 214);
            this.Controls.Add(this.ivComboBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ivToggleButton1);
            this.Controls.Add(this.PanelTitleBar);
            this.Controls.Add(this.ButtonPrint);
            this.Controls.Add(this.Label12);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.iconButton2);
            this.Controls.Add(this.ButtonDesign);
            this.Controls.Add(this.TextBoxEntry);
            this.ForeColor = System.Drawing.Color.Gainsboro;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(398, 214);
            this.MinimumSize = new System.Drawing.Size(398, 214);
            this.Name = "FrmMain";
            this.Text = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.PanelTitleBar.ResumeLayout(false);
            this.PanelTitleBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IconPictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.IconPictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel PanelTitleBar;
        private FontAwesome.Sharp.IconPictureBox IconPictureBox2;
        private FontAwesome.Sharp.IconPictureBox IconPictureBox1;
        private System.Windows.Forms.Label LabelCaption;
        private IV1Controls.UserControls.IVButton ButtonPrint;
        private System.Windows.Forms.Label Label12;
        private System.ComponentModel.BackgroundWorker BackgroundWorker_ExcelImport;
        private System.Windows.Forms.Label label1;
        private FontAwesome.Sharp.IconButton iconButton2;
        private IV1Controls.UserControls.IVButton ButtonDesign;
        private IV1Controls.UserControls.IVTextBox TextBoxEntry;
        private System.Windows.Forms.Label label2;
        private IV1Controls.UserControls.IVToggleButton ivToggleButton1;
        private combit.ListLabel24.ListLabel listLabel1;
        private IV1Controls.UserControls.IVComboBox ivComboBox1;
    }
}
