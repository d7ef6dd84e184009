/*
 * Settings of the label tool: the two URL prefixes that PrintDesign puts before the entry, read from
 * and written to the program's INI ([Main] URL and [Main] URL-Geräteverwaltung). The form is shown
 * modeless from the gear button of the main window; Instance gives the open form or, once it has been
 * closed, a new one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Garlevex;

namespace Ticky_Task_Printer
{
    public partial class FrmSettings : Form
    {
        private static FrmSettings instance;

        /// <summary>Mouse position inside the title bar at left-button down, while dragging.</summary>
        private Point? dragStart;

        public static FrmSettings Instance
        {
            get
            {
                if (instance == null || instance.IsDisposed)
                {
                    instance = new FrmSettings();
                }
                return instance;
            }
        }

        public FrmSettings()
        {
            InitializeComponent();
            TextBoxUrl.Text = MyFunctions.Get_InI("Main", "URL", "", "");
            TextBoxUrlGeraete.Text = MyFunctions.Get_InI("Main", "URL-Geräteverwaltung", "", "");
        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            MyFunctions.Write_INI("Main", "URL", TextBoxUrl.Text, "");
            MyFunctions.Write_INI("Main", "URL-Geräteverwaltung", TextBoxUrlGeraete.Text, "");
            Close();
        }

        private void IconPictureBoxClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void TitleBar_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) dragStart = e.Location;
        }

        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragStart.HasValue)
                Location = new Point(Location.X + e.X - dragStart.Value.X, Location.Y + e.Y - dragStart.Value.Y);
        }

        private void TitleBar_MouseUp(object sender, MouseEventArgs e)
        {
            dragStart = null;
        }
    }
}
