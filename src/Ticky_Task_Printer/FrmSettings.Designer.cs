namespace Ticky_Task_Printer
{
    partial class FrmSettings
    {
        private System.ComponentModel.IContainer components = null;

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
            this.PanelTitleBar = new System.Windows.Forms.Panel();
            this.IconPictureBoxClose = new FontAwesome.Sharp.IconPictureBox();
            this.LabelCaption = new System.Windows.Forms.Label();
            this.LabelUrl = new System.Windows.Forms.Label();
            this.TextBoxUrl = new IV1Controls.UserControls.IVTextBox();
            this.LabelUrlGeraete = new System.Windows.Forms.Label();
            this.TextBoxUrlGeraete = new IV1Controls.UserControls.IVTextBox();
            this.ButtonSave = new IV1Controls.UserControls.IVButton();
            this.PanelTitleBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelTitleBar
            // 
            this.PanelTitleBar.BackColor = IV1Controls.MainColorVars.RGBColors.TitleBar;
            this.PanelTitleBar.Controls.Add(this.IconPictureBoxClose);
            this.PanelTitleBar.Controls.Add(this.LabelCaption);
            this.PanelTitleBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelTitleBar.Size = new System.Drawing.Size(398, 35);
            this.PanelTitleBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TitleBar_MouseDown);
            this.PanelTitleBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TitleBar_MouseMove);
            this.PanelTitleBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TitleBar_MouseUp);
            // 
            // IconPictureBoxClose
            // 
            this.IconPictureBoxClose.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.IconPictureBoxClose.BackColor = IV1Controls.MainColorVars.RGBColors.TitleBar;
            this.IconPictureBoxClose.IconChar = FontAwesome.Sharp.IconChar.RectangleXmark;
            this.IconPictureBoxClose.IconColor = System.Drawing.Color.Gainsboro;
            this.IconPictureBoxClose.IconSize = 20;
            this.IconPictureBoxClose.Location = new System.Drawing.Point(368, 8);
            this.IconPictureBoxClose.Name = "IconPictureBoxClose";
            this.IconPictureBoxClose.Size = new System.Drawing.Size(20, 20);
            this.IconPictureBoxClose.Click += new System.EventHandler(this.IconPictureBoxClose_Click);
            // 
            // LabelCaption
            // 
            this.LabelCaption.AutoSize = true;
            this.LabelCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F);
            this.LabelCaption.ForeColor = System.Drawing.Color.White;
            this.LabelCaption.Location = new System.Drawing.Point(12, 10);
            this.LabelCaption.Text = "Einstellungen";
            this.LabelCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TitleBar_MouseDown);
            this.LabelCaption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TitleBar_MouseMove);
            this.LabelCaption.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TitleBar_MouseUp);
            // 
            // LabelUrl
            // 
            this.LabelUrl.AutoSize = true;
            this.LabelUrl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.LabelUrl.Location = new System.Drawing.Point(13, 47);
            this.LabelUrl.Text = "URL Aufgabe:";
            // 
            // TextBoxUrl
            // 
            this.TextBoxUrl.BackColor = IV1Controls.MainColorVars.RGBColors.FormBackColor;
            this.TextBoxUrl.BorderColor = System.Drawing.Color.FromArgb(132, 129, 132);
            this.TextBoxUrl.BorderFocusColor = IV1Controls.MainColorVars.RGBColors.MouseHover;
            this.TextBoxUrl.BorderSize = 2;
            this.TextBoxUrl.Customizable = true;
            this.TextBoxUrl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.TextBoxUrl.ForeColor = System.Drawing.Color.Gainsboro;
            this.TextBoxUrl.Location = new System.Drawing.Point(16, 67);
            this.TextBoxUrl.Name = "TextBoxUrl";
            this.TextBoxUrl.Size = new System.Drawing.Size(366, 31);
            // 
            // LabelUrlGeraete
            // 
            this.LabelUrlGeraete.AutoSize = true;
            this.LabelUrlGeraete.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.LabelUrlGeraete.Location = new System.Drawing.Point(13, 107);
            this.LabelUrlGeraete.Text = "URL Geräteverwaltung:";
            // 
            // TextBoxUrlGeraete
            // 
            this.TextBoxUrlGeraete.BackColor = IV1Controls.MainColorVars.RGBColors.FormBackColor;
            this.TextBoxUrlGeraete.BorderColor = System.Drawing.Color.FromArgb(132, 129, 132);
            this.TextBoxUrlGeraete.BorderFocusColor = IV1Controls.MainColorVars.RGBColors.MouseHover;
            this.TextBoxUrlGeraete.BorderSize = 2;
            this.TextBoxUrlGeraete.Customizable = true;
            this.TextBoxUrlGeraete.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.TextBoxUrlGeraete.ForeColor = System.Drawing.Color.Gainsboro;
            this.TextBoxUrlGeraete.Location = new System.Drawing.Point(16, 127);
            this.TextBoxUrlGeraete.Name = "TextBoxUrlGeraete";
            this.TextBoxUrlGeraete.Size = new System.Drawing.Size(366, 31);
            // 
            // ButtonSave
            // 
            this.ButtonSave.BackColor = IV1Controls.MainColorVars.RGBColors.ButtonBackColor;
            this.ButtonSave.BorderRadius = 5;
            this.ButtonSave.BorderSize = 0;
            this.ButtonSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.ButtonSave.ForeColor = System.Drawing.Color.White;
            this.ButtonSave.Location = new System.Drawing.Point(223, 172);
            this.ButtonSave.Name = "ButtonSave";
            this.ButtonSave.Size = new System.Drawing.Size(159, 36);
            this.ButtonSave.Style = IV1Controls.IVControls.ControlStyle.Rounded;
            this.ButtonSave.Text = "Speichern";
            this.ButtonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // FrmSettings
            // 
            this.BackColor = IV1Controls.MainColorVars.RGBColors.FormBackColor;
            this.ClientSize = new System.Drawing.Size(398, 220);
            this.Controls.Add(this.ButtonSave);
            this.Controls.Add(this.TextBoxUrlGeraete);
            this.Controls.Add(this.LabelUrlGeraete);
            this.Controls.Add(this.TextBoxUrl);
            this.Controls.Add(this.LabelUrl);
            this.Controls.Add(this.PanelTitleBar);
            this.ForeColor = System.Drawing.Color.Gainsboro;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Einstellungen";
            this.PanelTitleBar.ResumeLayout(false);
            this.PanelTitleBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel PanelTitleBar;
        private FontAwesome.Sharp.IconPictureBox IconPictureBoxClose;
        private System.Windows.Forms.Label LabelCaption;
        private System.Windows.Forms.Label LabelUrl;
        private IV1Controls.UserControls.IVTextBox TextBoxUrl;
        private System.Windows.Forms.Label LabelUrlGeraete;
        private IV1Controls.UserControls.IVTextBox TextBoxUrlGeraete;
        private IV1Controls.UserControls.IVButton ButtonSave;
    }
}
