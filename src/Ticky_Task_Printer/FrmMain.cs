/*
 * Runs the main window of the label tool: a borderless form that handles its own resizing and
 * dragging, reads and writes settings through MyFunctions, and fills a List & Label label project
 * with a QR-code URL. The constructor seeds defaults on first start, then restores the window
 * position, the toggle state and the last chosen mode. The combo box index drives both the entry
 * caption and how PrintDesign builds the URL. Print and Design share PrintDesign, which rebuilds
 * the data source and variables on every call. Closing writes the mode and form data back unless
 * the window is minimized.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using combit.ListLabel24.Preview;
using combit.ListLabel24;
using IV1Controls.UserControls;
using FontAwesome.Sharp;
using static IV1Controls.CustomMessageBox;
using combit.ListLabel24.DataProviders;
using static IV1Controls.MainColorVars;
using System.Windows.Forms.VisualStyles;
using IV1Controls.IVControls;
using Garlevex;
using Label = System.Windows.Forms.Label;


namespace Ticky_Task_Printer
{
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Mouse position inside the pressed title-bar control at left-button down; MyMouseMove
        /// measures every later move against it.
        /// </summary>
        Point startPoint;

        private const int RESIZE_HANDLE_SIZE = 16; // Breite der Griffzone für Größenänderung

        // WndProc zur Behandlung der klassischen Formrahmenverhalten (wie Größe ändern)
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x84) // WM_NCHITTEST
            {
                long lparam = m.LParam.ToInt64();
                // The lParam packs screen x in the low word and y in the high word; casting each
                // to short keeps negative coordinates on monitors left of or above the primary
                // one.
                int x = (short)(lparam & 0xFFFF);
                int y = (short)((lparam >> 16) & 0xFFFF);
                Point clientPoint = this.PointToClient(new Point(x, y));

                // Rechte untere Ecke
                if (clientPoint.X >= ClientSize.Width - RESIZE_HANDLE_SIZE && clientPoint.Y >= ClientSize.Height - RESIZE_HANDLE_SIZE)
                {
                    // On a mirrored form the client x axis runs the other way, so the left and
                    // right codes are swapped. Corners are tested before edges, so a point inside
                    // a corner square gets the diagonal cursor.
                    m.Result = (IntPtr)(IsMirrored ? 0x10 : 0x11); // HTBOTTOMRIGHT
                    return;
                }

                // Linke untere Ecke
                if (clientPoint.X < RESIZE_HANDLE_SIZE && clientPoint.Y >= ClientSize.Height - RESIZE_HANDLE_SIZE)
                {
                    m.Result = (IntPtr)(IsMirrored ? 0x11 : 0x10); // HTBOTTOMLEFT
                    return;
                }

                // Linke obere Ecke
                if (clientPoint.X < RESIZE_HANDLE_SIZE && clientPoint.Y < RESIZE_HANDLE_SIZE)
                {
                    m.Result = (IntPtr)(IsMirrored ? 0xE : 0xD); // HTTOPLEFT
                    return;
                }

                // Rechte obere Ecke
                if (clientPoint.X >= ClientSize.Width - RESIZE_HANDLE_SIZE && clientPoint.Y < RESIZE_HANDLE_SIZE)
                {
                    m.Result = (IntPtr)(IsMirrored ? 0xD : 0xE); // HTTOPRIGHT
                    return;
                }

                // Oben
                if (clientPoint.Y < RESIZE_HANDLE_SIZE)
                {
                    // Reached only outside the corner squares, for example at x = 100, y = 5 on
                    // the 398-pixel-wide form.
                    m.Result = (IntPtr)0xC; // HTTOP
                    return;
                }

                // Unten
                if (clientPoint.Y >= ClientSize.Height - RESIZE_HANDLE_SIZE)
                {
                    m.Result = (IntPtr)0xF; // HTBOTTOM
                    return;
                }

                // Links
                if (clientPoint.X < RESIZE_HANDLE_SIZE)
                {
                    m.Result = (IntPtr)0xA; // HTLEFT
                    return;
                }

                // Rechts
                if (clientPoint.X >= ClientSize.Width - RESIZE_HANDLE_SIZE)
                {
                    m.Result = (IntPtr)0xB; // HTRIGHT
                    return;
                }
            }

            // Every other message, and every hit in the client interior, gets the default
            // handling.
            base.WndProc(ref m);
        }

        /// <summary>
        /// True only between left-button down and left-button up on the title bar or the caption.
        /// </summary>
        private bool isDragging = false; // Statusvariable für Verschieben

        public static string PKTName = "Ticky-Task-Printer";

        public FrmMain()
        {
            InitializeComponent();
            // Without a system border, the form relies on WndProc for edge hit-testing and on the
            // title-bar mouse handlers for moving.
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;


            MyFunctions.PKtFolderName = PKTName;
            MyFunctions.PKtName = PKTName;

            MyFunctions.Load_MainVars(false, PKTName);

            var version = Assembly.GetExecutingAssembly().GetName();
            string s = version.Version.ToString();

            string[] vers = s.Split('.');


            LabelCaption.Text = PKTName + " Version " + vers[0] + "." + vers[1] + vers[2];

            this.Text = PKTName + " Version " + vers[0] + "." + vers[1] + vers[2];

            // An empty PrinterSelect marks a first start. The dialog is switched on and both URL
            // prefixes are seeded, so later reads of these keys find values.
            if (String.IsNullOrEmpty(MyFunctions.Get_InI("Main", "PrinterSelect", "", "")))
            {
                MyFunctions.Write_INI("Main", "PrinterSelect", "1", "");
                MyFunctions.Write_INI("Main", "URL", "https://service.example/Aufgabe/?id=", "");
                MyFunctions.Write_INI("Main", "URL-Geräteverwaltung", "https://service.example/Objekt/?id=", "");
            }


            MyFunctions.SetFormPositionFromIni(this, false);


            // Any stored value other than "1" leaves the toggle off.
            ToggleButtonPrinterSelect.Checked = MyFunctions.Get_InI("Main", "PrinterSelect", "0", "") == "1";
            // Item order is what SelectedIndex 0, 1 and 2 mean in PrintDesign and
            // ComboBoxMode_OnSelectedIndexChanged. The items must exist before the saved index is
            // applied.
            ComboBoxMode.Items.Add("Aufgabe");
            ComboBoxMode.Items.Add("Geräteverwaltung");
            ComboBoxMode.Items.Add("Url");
            // Unlike the other keys, the last mode is kept in the file named by IniUserFileName;
            // the default "0" selects the task mode.
            var last = MyFunctions.Get_InI("Main", "LastSelect", "0", MyFunctions.IniUserFileName);

            ComboBoxMode.SelectedIndex = Convert.ToInt16(last);

        }

        private void FrmMain_Load(object sender, EventArgs e)
        {
        }




            protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= 0x00020000; // CS_DROPSHADOW
                return cp;
            }
        }

        /// <summary>
        /// Shared by ButtonPrint and ButtonDesign. MouseOverBackColor is set as well so the flat
        /// button's own hover colour from the designer does not replace this one.
        /// </summary>
        private void Button_MouseHover(object sender, EventArgs e)
        {
            IVButton button = sender as IVButton;
            if (button != null)
            {
                button.BackColor = RGBColors.MouseHover;
                button.FlatAppearance.MouseOverBackColor = RGBColors.MouseHover;
            }
        }

        /// <summary>
        /// Resets both colours so the hover colour does not stay after the pointer leaves.
        /// </summary>
        private void Button_MouseLeave(object sender, EventArgs e)
        {
            IVButton button = sender as IVButton;
            if (button != null)
            {
                button.BackColor = RGBColors.ButtonBackColor;
                button.FlatAppearance.MouseOverBackColor = RGBColors.ButtonBackColor;
            }
        }

        private void IconButton_MouseHover(object sender, EventArgs e)
        {
            IconButton button = sender as IconButton;
            if (button != null)
            {
                button.IconColor = RGBColors.MouseHover;
            }
        }

        private void IconButton_MouseLeave(object sender, EventArgs e)
        {
            IconButton button = sender as IconButton;
            if (button != null)
            {
                button.IconColor = Color.Gainsboro;
            }
        }





        /// <summary>
        /// Wired to both PanelTitleBar and LabelCaption, so a drag can start on either.
        /// </summary>
        private void MyMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isDragging = true; // Aktivieren

                startPoint = new Point(e.X, e.Y);
            }
        }

        private void MyMouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                // e.X and e.Y are relative to the control, which moves with the form, so the
                // offset from startPoint is the pointer's movement since the last step. For
                // example, a start of (50,10) and a current position of (57,8) move the form 7
                // right and 2 up.
                int deltaX = e.X - startPoint.X;
                int deltaY = e.Y - startPoint.Y;
                Location = new Point(Location.X + deltaX, Location.Y + deltaY);
            }
        }

        private void MyMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isDragging = false; // Deaktivieren
            }
        }

        private void IconPictureBoxClose_Click(object sender, EventArgs e)
        {
            LabelFocus.Focus();
            Application.DoEvents();

            Close();
        }

        private void IconPictureBoxMinimize_Click(object sender, EventArgs e)
        {
            LabelFocus.Focus();
            Application.DoEvents();

            this.WindowState = FormWindowState.Minimized;
        }

        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While minimized nothing is written, so the saved position and mode keep their
            // earlier values.
            if (this.WindowState != FormWindowState.Minimized)
            {
                MyFunctions.Write_INI("Main", "LastSelect", ComboBoxMode.SelectedIndex.ToString(), MyFunctions.IniUserFileName);
                MyFunctions.Save_Form(this);
            }
        }

        private void ButtonDesign_Click(object sender, EventArgs e)
        {
            PrintDesign(false);
        }

        private void ButtonPrint_Click(object sender, EventArgs e)
        {
            PrintDesign(true);
        }

        /// <summary>
        /// True prints, false opens the designer on the same project. Only printing requires at
        /// least three characters, so the layout can be edited with an empty entry.
        /// </summary>
        void PrintDesign(bool Print)
        {
            if (Print)
            {
                if (TextBoxEntry.Text.Length < 3)
                {
                    IV1Controls.CustomMessageBox.Show("Bitte Aufgabennummer angeben", "");
                    TextBoxEntry.Focus();
                    return;
                }
            }

            var aufgaben = new LabelDataSource<string>(PKTName);


            // The data source is replaced on every call, so each print or design run starts from a
            // new provider.
            ListLabelQrCode.DataSource = new combit.ListLabel24.DataProviders.ObjectDataProvider(aufgaben);



            // Design edits and Print uses this same QrCode.lbl file under MainForm.BasisFolder.
            var MyPathConfigFile = Path.Combine(MainForm.BasisFolder, "QrCode.lbl");


            ListLabelQrCode.LicensingInfo = "YOUR_LICENSING_INFO";
            ListLabelQrCode.AutoProjectFile = MyPathConfigFile;

            ListLabelQrCode.AutoProjectType = LlProject.Label;
            // The project file is fixed, so no file-selection dialog is offered.
            ListLabelQrCode.AutoShowSelectFile = false;

            // Modes 0 and 1 append the entry to the stored prefix, so entry 4711 becomes the
            // prefix followed by 4711. Mode 2 uses the entry as the whole URL. An empty stored
            // prefix leaves only the entry.
            if (ComboBoxMode.SelectedIndex == 0) ListLabelQrCode.Variables.Add("Url", MyFunctions.Get_InI("Main", "URL", "", "") + TextBoxEntry.Text, LlFieldType.Barcode_QRCode);
            else if (ComboBoxMode.SelectedIndex == 1) ListLabelQrCode.Variables.Add("Url", MyFunctions.Get_InI("Main", "URL-Geräteverwaltung", "", "") + TextBoxEntry.Text, LlFieldType.Barcode_QRCode);
            else ListLabelQrCode.Variables.Add("Url", TextBoxEntry.Text??"", LlFieldType.Barcode_QRCode);


            // Fixed title text, available to the layout as the variable Titel.
            ListLabelQrCode.Variables.Add("Titel", "Nordwerk Service", LlFieldType.Text);

            try
            {


                if (Print)
                {
                    // Preview files go to the user's temp folder.
                    ListLabelQrCode.Core.LlPreviewSetTempPath(System.IO.Path.GetTempPath());

                    // Read from the INI at print time with a default of "1", so the toggle's last
                    // write decides whether the print options dialog appears.
                    if (MyFunctions.Get_InI("Main","PrinterSelect","1","")=="1")    ListLabelQrCode.AutoShowPrintOptions = true;
                    else ListLabelQrCode.AutoShowPrintOptions = false;
                    ListLabelQrCode.Print();
                }
                else
                {
                    ListLabelQrCode.Design();
                }

            }
            catch (Exception ex)
            {
                // A user cancel is recognised by its exception message text and ends silently; any
                // other failure is shown with its message. Because the match is on exact text, it
                // depends on the message language.
                if (ex.Message != "Der Benutzer hat den Vorgang abgebrochen.")
                {
                    IV1Controls.CustomMessageBox.Show("Ein Fehler ist aufgetreten: " + ex.Message, "");
                }
            }
        }

        private void IconButtonSettings_Click(object sender, EventArgs e)
        {
            LabelFocus.Focus();
            // Show opens the settings form modeless, so this window stays usable.
            FrmSettings.Instance.Show();
        }

        private void ToggleButtonPrinterSelect_CheckedChanged(object sender, EventArgs e)
        {
            // The choice is written at once rather than on close, so the next print already reads
            // it.
            if (ToggleButtonPrinterSelect.Checked)
            {
                LabelPrinterSelect.Text = "mit Druckerauswahl";
                MyFunctions.Write_INI("Main", "PrinterSelect", "1", "");
            }
            else
            {
                LabelPrinterSelect.Text = "ohne Druckerauswahl";
                MyFunctions.Write_INI("Main", "PrinterSelect", "0", "");
            }
        }

        private void TextBoxEntry_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter runs the same path as the print button, including the three-character
                // check.
                e.SuppressKeyPress = true; // Verhindert den Ton
                PrintDesign(true); // Einfaches Ausführen der Methode bei Drücken von Enter
            }
        }

        private void TextBoxEntry_KeyPress(object sender, KeyPressEventArgs e)
        {
            
        }

        private void ComboBoxMode_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the caption changes here; PrintDesign reads SelectedIndex again when it builds
            // the URL.
            if (ComboBoxMode.SelectedIndex == 0) LabelEntry.Text = "Aufgaben-Nummer:";
            else if (ComboBoxMode.SelectedIndex == 1) LabelEntry.Text = "Geräteverwaltungs-Nummer:";
            else LabelEntry.Text = "Url:";
            TextBoxEntry.Focus();
        }
    }
}
