/*
 * Drives a real FrmMain through App.Start, reaches its private controls by reflection, and calls
 * protected event methods directly. It then checks the result on screen and in the INI files. Most
 * tests begin with App.FirstStart so that files from an earlier test don't leak in. Many tests
 * close one form and start another to see what the second start reads back. Any action that opens
 * a modal window runs inside App.WithDialogs, whose timer answers the window.
 */
using System.Drawing;
using System.Windows.Forms;
using FontAwesome.Sharp;
using IV1Controls.UserControls;
using Xunit;
using static IV1Controls.MainColorVars;

namespace Ticky_Task_Printer.Tests
{
    /// <summary>The main window's jobs besides printing: mode, toggle, settings, window, message box.</summary>
    public class MainWindowTests
    {
        [Fact]
        public void TheModeSetsTheCaptionFocusesTheEntryAndIsChosenAgainAtTheNextStart()
        {
            App.FirstStart();
            using (var form = App.Start())
            {
                var label = App.Get<Label>(form, "LabelEntry");
                var combo = App.Get<IVComboBox>(form, "ComboBoxMode");
                // Each change of SelectedIndex is expected to relabel LabelEntry at once and put
                // the focus into TextBoxEntry.
                combo.SelectedIndex = 1;
                Assert.Equal("Geräteverwaltungs-Nummer:", label.Text);
                Assert.True(App.Get<IVTextBox>(form, "TextBoxEntry").ContainsFocus);
                combo.SelectedIndex = 2;
                Assert.Equal("Url:", label.Text);
                form.Close();
            }
            // After Close, the user's INI rather than the default file holds the last index as
            // text, here "2".
            Assert.Equal("2", App.Ini("Main", "LastSelect", App.UserIni));
            using (var form = App.Start())
            {
                Assert.Equal(2, App.Get<IVComboBox>(form, "ComboBoxMode").SelectedIndex);
                Assert.Equal("Url:", App.Get<Label>(form, "LabelEntry").Text);
            }
        }

        [Fact]
        public void TheToggleIsWrittenAtOnceAndShownAtTheNextStart()
        {
            App.FirstStart();
            using (var form = App.Start())
            {
                // The toggle writes PrinterSelect at once, before any close, as "0" for off, and
                // changes LabelPrinterSelect.
                App.Get<IVToggleButton>(form, "ToggleButtonPrinterSelect").Checked = false;
                Assert.Equal("0", App.Ini("Main", "PrinterSelect"));
                Assert.Equal("ohne Druckerauswahl", App.Get<Label>(form, "LabelPrinterSelect").Text);
            }
            // The second form is a new instance, so its unchecked toggle can only come from the
            // stored "0".
            using (var form = App.Start())
                Assert.False(App.Get<IVToggleButton>(form, "ToggleButtonPrinterSelect").Checked);
        }

        /// <summary>
        /// A stored "1" turns the toggle on while "yes" leaves it off, so the value is not read as
        /// a general yes/no.
        /// </summary>
        [Theory]
        [InlineData("1", true)]
        [InlineData("yes", false)]
        public void OnlyAStoredOneSwitchesTheToggleOn(string stored, bool on)
        {
            App.FirstStart();
            // One start and dispose lets the program seed its INI before PrinterSelect is
            // overwritten, so the next start reads the overwritten value.
            App.Start().Dispose();
            Garlevex.MyFunctions.Write_INI("Main", "PrinterSelect", stored);
            using (var form = App.Start())
                Assert.Equal(on, App.Get<IVToggleButton>(form, "ToggleButtonPrinterSelect").Checked);
        }

        [Fact]
        public void SettingsOpenModelessAndTheSavedPrefixIsUsedByTheNextPrint()
        {
            App.FirstStart();
            using (var form = App.Start())
            {
                // Design with OK first saves the label project; without it, the print below would
                // show the missing-project error.
                App.WithDialogs(() => App.Get<IVButton>(form, "ButtonDesign").PerformClick(), DialogResult.OK);
                // With printer selection off, Print opens no options dialog, so the prints below
                // need no dialog handling.
                App.Get<IVToggleButton>(form, "ToggleButtonPrinterSelect").Checked = false;
                App.Get<IconButton>(form, "IconButtonSettings").PerformClick();
                var settings = FrmSettings.Instance;
                Assert.True(settings.Visible);
                // The settings window is modeless, so PerformClick returns while it stays open and
                // the test can edit its controls.
                Assert.False(settings.Modal);
                var url = App.Get<IVTextBox>(settings, "TextBoxUrl");
                Assert.Equal("https://service.example/Aufgabe/?id=", url.Text);
                Assert.Equal("https://service.example/Objekt/?id=", App.Get<IVTextBox>(settings, "TextBoxUrlGeraete").Text);

                url.Text = "https://neu.example/t/";
                App.Get<IVButton>(settings, "ButtonSave").PerformClick();
                // Save writes URL to the default INI and disposes the settings window.
                Assert.True(settings.IsDisposed);
                Assert.Equal("https://neu.example/t/", App.Ini("Main", "URL"));

                App.Get<IVTextBox>(form, "TextBoxEntry").Text = "4711";
                App.Get<IVButton>(form, "ButtonPrint").PerformClick();
                Assert.Equal("https://neu.example/t/4711", App.ReadPrintedQrCode());

                App.Get<IconButton>(form, "IconButtonSettings").PerformClick();
                // Opening again after Save builds a new instance, and a second print still uses
                // the saved prefix.
                Assert.NotSame(settings, FrmSettings.Instance);
                Assert.True(FrmSettings.Instance.Visible);
                App.Get<IVTextBox>(form, "TextBoxEntry").Text = "4712";
                App.Get<IVButton>(form, "ButtonPrint").PerformClick();
                Assert.Equal("https://neu.example/t/4712", App.ReadPrintedQrCode());
                FrmSettings.Instance.Close();
            }
        }

        [Fact]
        public void DraggingTheTitleBarOrTheCaptionMovesTheWindow()
        {
            App.FirstStart();
            using (var form = App.Start())
            {
                // Both the title panel and the caption label are checked, each starting from the
                // window's current location.
                foreach (var name in new[] { "PanelTitleBar", "LabelCaption" })
                {
                    var bar = App.Get<Control>(form, name);
                    var start = form.Location;
                    // Pressing at (50,10) and moving to (57,8) shifts the window by (+7,-2). After
                    // the release, a move to (90,90) without a button must not move it, so the end
                    // is start plus (7,-2).
                    App.Invoke(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, 10, 0));
                    App.Invoke(bar, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 57, 8, 0));
                    App.Invoke(bar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 57, 8, 0));
                    App.Invoke(bar, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 90, 90, 0));
                    Assert.Equal(new Point(start.X + 7, start.Y - 2), form.Location);
                }
            }
        }

        [Fact]
        public void ClosingByTheIconWritesThePositionThatTheNextStartRestores()
        {
            App.FirstStart();
            using (var form = App.Start())
            {
                form.Location = new Point(40, 30);
                // OnClick is protected, so it is invoked by reflection. The click must close and
                // dispose the form and store its position.
                App.Invoke(App.Get<IconPictureBox>(form, "IconPictureBoxClose"), "OnClick", System.EventArgs.Empty);
                Assert.True(form.IsDisposed);
            }
            // The position goes to the user's INI under section FrmMain, and the next start
            // restores (40,30).
            Assert.Equal("40", App.Ini("FrmMain", "PositionLeft", App.UserIni));
            using (var form = App.Start())
                Assert.Equal(new Point(40, 30), form.Location);
        }

        [Fact]
        public void AStoredPositionOffEveryScreenIsCentred()
        {
            App.FirstStart();
            App.Start().Dispose();
            // A left value of 20000 is taken to lie off every screen, so the start falls back to
            // CenterScreen instead of the stored point.
            Garlevex.MyFunctions.Write_INI("FrmMain", "PositionLeft", "20000", App.UserIni);
            Garlevex.MyFunctions.Write_INI("FrmMain", "PositionTop", "30", App.UserIni);
            using (var form = App.Start())
                Assert.Equal(FormStartPosition.CenterScreen, form.StartPosition);
        }

        [Fact]
        public void MinimizedTheWindowWritesNothingOnClose()
        {
            App.FirstStart();
            using (var form = App.Start())
            {
                App.Invoke(App.Get<IconPictureBox>(form, "IconPictureBoxMinimize"), "OnClick", System.EventArgs.Empty);
                // Minimizing takes effect later, so the loop pumps messages every 50 ms for at
                // most 40 rounds, about two seconds, until the state turns Minimized.
                for (int i = 0; i < 40 && form.WindowState != FormWindowState.Minimized; i++)
                {
                    System.Threading.Thread.Sleep(50);
                    Application.DoEvents();
                }
                Assert.Equal(FormWindowState.Minimized, form.WindowState);
                form.Close();
            }
            // A close while minimized writes neither the position nor the last mode, so both keys
            // read as the empty default.
            Assert.Equal("", App.Ini("FrmMain", "PositionLeft", App.UserIni));
            Assert.Equal("", App.Ini("Main", "LastSelect", App.UserIni));
        }

        [Fact]
        public void PrintAndDesignTakeTheHoverColourWhileThePointerIsOverThem()
        {
            App.FirstStart();
            using (var form = App.Start())
            {
                foreach (var name in new[] { "ButtonPrint", "ButtonDesign" })
                {
                    var button = App.Get<IVButton>(form, name);
                    // Hover and leave are invoked by reflection because no real pointer is
                    // present. Each button must go back to ButtonBackColor when the pointer
                    // leaves.
                    App.Invoke(button, "OnMouseHover", System.EventArgs.Empty);
                    Assert.Equal(RGBColors.MouseHover, button.BackColor);
                    App.Invoke(button, "OnMouseLeave", System.EventArgs.Empty);
                    Assert.Equal(RGBColors.ButtonBackColor, button.BackColor);
                }
            }
        }

        [Fact]
        public void TheMessageBoxShowsTheTextAndClosesWithItsButton()
        {
            // The message box is modal, so it runs inside WithDialogs. Assert.Single checks that
            // exactly one window opened, and that window's texts must contain the message.
            var shown = App.WithDialogs(() => IV1Controls.CustomMessageBox.Show("Hallo Welt", ""), DialogResult.OK);
            Assert.Contains("Hallo Welt", Assert.Single(shown));
        }
    }
}
