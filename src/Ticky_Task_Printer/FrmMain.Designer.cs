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
            this.IconPictureBoxClose = new FontAwesome.Sharp.IconPictureBox();
            this.IconPictureBoxMinimize = new FontAwesome.Sharp.IconPictureBox();
            this.LabelCaption = new System.Windows.Forms.Label();
            this.LabelEntry = new System.Windows.Forms.Label();
            this.BackgroundWorker_ExcelImport = new System.ComponentModel.BackgroundWorker();
            this.LabelFocus = new System.Windows.Forms.Label();
            this.IconButtonSettings = new FontAwesome.Sharp.IconButton();
            this.LabelPrinterSelect = new System.Windows.Forms.Label();
            this.ListLabelQrCode = new combit.ListLabel24.ListLabel(this.components);
            this.ToggleButtonPrinterSelect = new IV1Controls.UserControls.IVToggleButton();
            this.ButtonPrint = new IV1Controls.UserControls.IVButton();
            this.ButtonDesign = new IV1Controls.UserControls.IVButton();
            this.TextBoxEntry = new IV1Controls.UserControls.IVTextBox();
            this.ComboBoxMode = new IV1Controls.UserControls.IVComboBox();
            this.PanelTitleBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IconPictureBoxClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.IconPictureBoxMinimize)).BeginInit();
            this.SuspendLayout();
            // 
            // PanelTitleBar
            // 
            this.PanelTitleBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(7)))), ((int)(((byte)(17)))));
            this.PanelTitleBar.Controls.Add(this.IconPictureBoxClose);
            this.PanelTitleBar.Controls.Add(this.IconPictureBoxMinimize);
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
            // IconPictureBoxClose
            // 
            this.IconPictureBoxClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.IconPictureBoxClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(7)))), ((int)(((byte)(17)))));
            this.IconPictureBoxClose.ForeColor = System.Drawing.Color.Gainsboro;
            this.IconPictureBoxClose.IconChar = FontAwesome.Sharp.IconChar.RectangleXmark;
            this.IconPictureBoxClose.IconColor = System.Drawing.Color.Gainsboro;
            this.IconPictureBoxClose.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.IconPictureBoxClose.IconSize = 20;
            this.IconPictureBoxClose.Location = new System.Drawing.Point(368, 8);
            this.IconPictureBoxClose.Name = "IconPictureBoxClose";
            this.IconPictureBoxClose.Size = new System.Drawing.Size(20, 20);
            this.IconPictureBoxClose.TabIndex = 89;
            this.IconPictureBoxClose.TabStop = false;
            this.IconPictureBoxClose.Click += new System.EventHandler(this.IconPictureBoxClose_Click);
            // 
            // IconPictureBoxMinimize
            // 
            this.IconPictureBoxMinimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.IconPictureBoxMinimize.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(7)))), ((int)(((byte)(17)))));
            this.IconPictureBoxMinimize.ForeColor = System.Drawing.Color.Gainsboro;
            this.IconPictureBoxMinimize.IconChar = FontAwesome.Sharp.IconChar.WindowMinimize;
            this.IconPictureBoxMinimize.IconColor = System.Drawing.Color.Gainsboro;
            this.IconPictureBoxMinimize.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.IconPictureBoxMinimize.IconSize = 20;
            this.IconPictureBoxMinimize.Location = new System.Drawing.Point(342, 8);
            this.IconPictureBoxMinimize.Name = "IconPictureBoxMinimize";
            this.IconPictureBoxMinimize.Size = new System.Drawing.Size(20, 20);
            this.IconPictureBoxMinimize.TabIndex = 88;
            this.IconPictureBoxMinimize.TabStop = false;
            this.IconPictureBoxMinimize.Click += new System.EventHandler(this.IconPictureBoxMinimize_Click);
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
            // LabelEntry
            // 
            this.LabelEntry.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.LabelEntry.AutoSize = true;
            this.LabelEntry.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelEntry.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.LabelEntry.Location = new System.Drawing.Point(13, 54);
            this.LabelEntry.Name = "LabelEntry";
            this.LabelEntry.Size = new System.Drawing.Size(123, 16);
            this.LabelEntry.TabIndex = 234;
            this.LabelEntry.Text = "Aufgaben-Nummer:";
            // 
            // BackgroundWorker_ExcelImport
            // 
            this.BackgroundWorker_ExcelImport.WorkerReportsProgress = true;
            this.BackgroundWorker_ExcelImport.WorkerSupportsCancellation = true;
            // 
            // LabelFocus
            // 
            this.LabelFocus.AutoSize = true;
            this.LabelFocus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(23)))), ((int)(((byte)(23)))));
            this.LabelFocus.Location = new System.Drawing.Point(373, 97);
            this.LabelFocus.Name = "LabelFocus";
            this.LabelFocus.Size = new System.Drawing.Size(35, 13);
            this.LabelFocus.TabIndex = 242;
            this.LabelFocus.Text = "label1";
            // 
            // IconButtonSettings
            // 
            this.IconButtonSettings.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.IconButtonSettings.FlatAppearance.BorderSize = 0;
            this.IconButtonSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.IconButtonSettings.ForeColor = System.Drawing.Color.Gainsboro;
            this.IconButtonSettings.IconChar = FontAwesome.Sharp.IconChar.Gear;
            this.IconButtonSettings.IconColor = System.Drawing.Color.Gainsboro;
            this.IconButtonSettings.IconFont = FontAwesome.Sharp.IconFont.Regular;
            this.IconButtonSettings.IconSize = 22;
            this.IconButtonSettings.Location = new System.Drawing.Point(0, 189);
            this.IconButtonSettings.Name = "IconButtonSettings";
            this.IconButtonSettings.Size = new System.Drawing.Size(24, 24);
            this.IconButtonSettings.TabIndex = 241;
            this.IconButtonSettings.UseVisualStyleBackColor = true;
            this.IconButtonSettings.Click += new System.EventHandler(this.IconButtonSettings_Click);
            // 
            // LabelPrinterSelect
            // 
            this.LabelPrinterSelect.AutoSize = true;
            this.LabelPrinterSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelPrinterSelect.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.LabelPrinterSelect.Location = new System.Drawing.Point(73, 115);
            this.LabelPrinterSelect.Name = "LabelPrinterSelect";
            this.LabelPrinterSelect.Size = new System.Drawing.Size(136, 16);
            this.LabelPrinterSelect.TabIndex = 244;
            this.LabelPrinterSelect.Text = "ohne Druckerauswahl";
            // 
            // ListLabelQrCode
            // 
            this.ListLabelQrCode.AutoPrinterSettingsStream = null;
            this.ListLabelQrCode.AutoProjectStream = null;
            this.ListLabelQrCode.DataBindingMode = combit.ListLabel24.DataBindingMode.BasicObject;
            this.ListLabelQrCode.DrilldownAvailable = true;
            this.ListLabelQrCode.EMFResolution = ((short)(100));
            this.ListLabelQrCode.FileRepository = null;
            this.ListLabelQrCode.GenericMaximumRecordCount = -1;
            this.ListLabelQrCode.LockNextChar = 8288;
            this.ListLabelQrCode.MaxRTFVersion = 65280;
            this.ListLabelQrCode.PhantomSpace = 8203;
            this.ListLabelQrCode.PreviewControl = null;
            this.ListLabelQrCode.Unit = combit.ListLabel24.LlUnits.SysDefault;
            this.ListLabelQrCode.UseHardwareCopiesForLabels = false;
            this.ListLabelQrCode.UseTableSchemaForDesignMode = false;
            // 
            // ToggleButtonPrinterSelect
            // 
            this.ToggleButtonPrinterSelect.Activated = false;
            this.ToggleButtonPrinterSelect.AutoSize = true;
            this.ToggleButtonPrinterSelect.Customizable = true;
            this.ToggleButtonPrinterSelect.Location = new System.Drawing.Point(17, 110);
            this.ToggleButtonPrinterSelect.MinimumSize = new System.Drawing.Size(50, 25);
            this.ToggleButtonPrinterSelect.Name = "ToggleButtonPrinterSelect";
            this.ToggleButtonPrinterSelect.OFF_BackBorderColor = System.Drawing.Color.LightGray;
            this.ToggleButtonPrinterSelect.OFF_Text = "";
            this.ToggleButtonPrinterSelect.OFF_TextColor = System.Drawing.Color.Gray;
            this.ToggleButtonPrinterSelect.OFF_ToggleColor = System.Drawing.Color.Gray;
            this.ToggleButtonPrinterSelect.ON_BackBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(19)))), ((int)(((byte)(84)))));
            this.ToggleButtonPrinterSelect.ON_Text = "";
            this.ToggleButtonPrinterSelect.ON_TextColor = System.Drawing.Color.White;
            this.ToggleButtonPrinterSelect.ON_ToggleColor = System.Drawing.Color.White;
            this.ToggleButtonPrinterSelect.Size = new System.Drawing.Size(50, 25);
            this.ToggleButtonPrinterSelect.Style = IV1Controls.IVControls.ControlStyle.Squared;
            this.ToggleButtonPrinterSelect.TabIndex = 243;
            this.ToggleButtonPrinterSelect.Text = "#";
            this.ToggleButtonPrinterSelect.UseVisualStyleBackColor = true;
            this.ToggleButtonPrinterSelect.CheckedChanged += new System.EventHandler(this.ToggleButtonPrinterSelect_CheckedChanged);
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
            // ComboBoxMode
            // 
            this.ComboBoxMode.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            this.ComboBoxMode.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.None;
            this.ComboBoxMode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(23)))), ((int)(((byte)(23)))));
            this.ComboBoxMode.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(129)))), ((int)(((byte)(132)))));
            this.ComboBoxMode.BorderRadius = 0;
            this.ComboBoxMode.BorderSize = 1;
            this.ComboBoxMode.Customizable = true;
            this.ComboBoxMode.DataSource = null;
            this.ComboBoxMode.DropDownBackColor = System.Drawing.SystemColors.Window;
            this.ComboBoxMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.ComboBoxMode.DropDownTextColor = System.Drawing.SystemColors.WindowText;
            this.ComboBoxMode.IconColor = System.Drawing.Color.Gainsboro;
            this.ComboBoxMode.ItemDataList = ((System.Collections.Generic.List<IV1Controls.UserControls.ComboBoxItem>)(resources.GetObject("ComboBoxMode.ItemDataList")));
            this.ComboBoxMode.Location = new System.Drawing.Point(212, 40);
            this.ComboBoxMode.Name = "ComboBoxMode";
            this.ComboBoxMode.Padding = new System.Windows.Forms.Padding(2);
            this.ComboBoxMode.SelectedIndex = -1;
            this.ComboBoxMode.Size = new System.Drawing.Size(174, 32);
            this.ComboBoxMode.Style = IV1Controls.IVControls.ControlStyle.Squared;
            this.ComboBoxMode.TabIndex = 245;
            this.ComboBoxMode.Texts = "";
            this.ComboBoxMode.OnSelectedIndexChanged += new System.EventHandler(this.ComboBoxMode_OnSelectedIndexChanged);
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(23)))), ((int)(((byte)(23)))));
            this.ClientSize = new System.Drawing.Size(398, 214);
            this.Controls.Add(this.ComboBoxMode);
            this.Controls.Add(this.LabelPrinterSelect);
            this.Controls.Add(this.ToggleButtonPrinterSelect);
            this.Controls.Add(this.PanelTitleBar);
            this.Controls.Add(this.ButtonPrint);
            this.Controls.Add(this.LabelEntry);
            this.Controls.Add(this.LabelFocus);
            this.Controls.Add(this.IconButtonSettings);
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
            ((System.ComponentModel.ISupportInitialize)(this.IconPictureBoxClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.IconPictureBoxMinimize)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel PanelTitleBar;
        private FontAwesome.Sharp.IconPictureBox IconPictureBoxClose;
        private FontAwesome.Sharp.IconPictureBox IconPictureBoxMinimize;
        private System.Windows.Forms.Label LabelCaption;
        private IV1Controls.UserControls.IVButton ButtonPrint;
        private System.Windows.Forms.Label LabelEntry;
        private System.ComponentModel.BackgroundWorker BackgroundWorker_ExcelImport;
        private System.Windows.Forms.Label LabelFocus;
        private FontAwesome.Sharp.IconButton IconButtonSettings;
        private IV1Controls.UserControls.IVButton ButtonDesign;
        private IV1Controls.UserControls.IVTextBox TextBoxEntry;
        private System.Windows.Forms.Label LabelPrinterSelect;
        private IV1Controls.UserControls.IVToggleButton ToggleButtonPrinterSelect;
        private combit.ListLabel24.ListLabel ListLabelQrCode;
        private IV1Controls.UserControls.IVComboBox ComboBoxMode;
    }
}
