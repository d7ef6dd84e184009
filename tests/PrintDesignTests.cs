/*
 * Exercises FrmMain's Design and Print buttons and checks what they leave on disk: the project
 * QrCode.lbl in the program folder, and the printed QrCode.png in the temp folder, whose code
 * App.ReadPrintedQrCode decodes. StartDesigned prepares most tests with a first start, printer
 * selection off, and a design confirmed with OK. Print then sets the mode and entry and clicks the
 * button. Modal windows are answered through App.WithDialogs.
 */
using System.IO;
using System.Windows.Forms;
using IV1Controls.UserControls;
using Xunit;

namespace Ticky_Task_Printer.Tests
{
    /// <summary>Print and Design of FrmMain through the List &amp; Label stand-in.</summary>
    public class PrintDesignTests
    {
        private static string Project => Path.Combine(App.Folder, "QrCode.lbl");

        /// <summary>A first start with the printer selection off and the label designed (OK).</summary>
        private static FrmMain StartDesigned()
        {
            App.FirstStart();
            // The printed label is deleted too, so tests that expect no print can check that the
            // file is absent.
            File.Delete(App.PrintedLabel);
            var form = App.Start();
            // With selection off, Print opens no options dialog and needs no dialog handling.
            App.Get<IVToggleButton>(form, "ToggleButtonPrinterSelect").Checked = false;
            // Design opens a modal window, and OK saves the project file that Print needs.
            App.WithDialogs(() => App.Get<IVButton>(form, "ButtonDesign").PerformClick(), DialogResult.OK);
            return form;
        }

        private static void Print(FrmMain form, int mode, string entry)
        {
            // The mode index chooses the prefix that is put before the entry text.
            App.Get<IVComboBox>(form, "ComboBoxMode").SelectedIndex = mode;
            App.Get<IVTextBox>(form, "TextBoxEntry").Text = entry;
            App.Get<IVButton>(form, "ButtonPrint").PerformClick();
        }

        [Fact]
        public void DesignWithAnEmptyEntrySavesTheDefaultLayoutOnOk()
        {
            using (var form = StartDesigned())
            {
                var lines = File.ReadAllLines(Project);
                // With an empty entry, the saved default layout holds a QR code line named Url and
                // a text line named Titel.
                Assert.Contains(lines, l => l.StartsWith("QRCode Url "));
                Assert.Contains(lines, l => l.StartsWith("Text Titel "));
            }
        }

        [Fact]
        public void DesignCancelSavesNothing()
        {
            App.FirstStart();
            using (var form = App.Start())
            {
                var shown = App.WithDialogs(() => App.Get<IVButton>(form, "ButtonDesign").PerformClick(), DialogResult.Cancel);
                // The single dialog names the project path, and Cancel leaves no project file
                // behind.
                Assert.Contains(Project, Assert.Single(shown));
                Assert.False(File.Exists(Project));
            }
        }

        [Fact]
        public void PrintWritesTheLabelWithTheTaskUrl()
        {
            using (var form = StartDesigned())
            {
                Print(form, 0, "4711");
                Assert.Equal("https://service.example/Aufgabe/?id=4711", App.ReadPrintedQrCode());
            }
        }

        [Theory]
        [InlineData(1, "https://service.example/Objekt/?id=0815")]
        [InlineData(2, "0815")]
        public void TheModeChoosesThePrefix(int mode, string expected)
        {
            using (var form = StartDesigned())
            {
                // Mode 1 puts the device prefix before the entry, while mode 2 uses none, so the
                // code holds the bare "0815".
                Print(form, mode, "0815");
                Assert.Equal(expected, App.ReadPrintedQrCode());
            }
        }

        [Fact]
        public void AShortEntryByEnterAsksForTheNumberAndPrintsNothing()
        {
            using (var form = StartDesigned())
            {
                var entry = App.Get<IVTextBox>(form, "TextBoxEntry");
                entry.Text = "12";
                // "12" counts as too short. Enter through OnKeyDown triggers the check, which
                // shows one message and prints no label.
                var shown = App.WithDialogs(() => App.Invoke(entry, "OnKeyDown", new KeyEventArgs(Keys.Enter)), DialogResult.OK);
                Assert.Contains("Bitte Aufgabennummer angeben", Assert.Single(shown));
                Assert.False(File.Exists(App.PrintedLabel));
            }
        }

        [Fact]
        public void WithPrinterSelectionTheOptionsComeFirstAndCancelEndsSilently()
        {
            using (var form = StartDesigned())
            {
                // With selection on, Print opens the print options first. Cancel there ends
                // without a message or a label, and OK prints as usual.
                App.Get<IVToggleButton>(form, "ToggleButtonPrinterSelect").Checked = true;
                var shown = App.WithDialogs(() => Print(form, 0, "4711"), DialogResult.Cancel);
                Assert.Contains("Druckoptionen", Assert.Single(shown));
                Assert.False(File.Exists(App.PrintedLabel));

                App.WithDialogs(() => Print(form, 0, "4711"), DialogResult.OK);
                Assert.Equal("https://service.example/Aufgabe/?id=4711", App.ReadPrintedQrCode());
            }
        }

        [Fact]
        public void AMissingProjectFileIsShownAsAnError()
        {
            App.FirstStart();
            using (var form = App.Start())
            {
                // There is no Design step here, so QrCode.lbl is missing after FirstStart, and the
                // error box must name that path.
                App.Get<IVToggleButton>(form, "ToggleButtonPrinterSelect").Checked = false;
                var shown = App.WithDialogs(() => Print(form, 0, "4711"), DialogResult.OK);
                Assert.Contains("Ein Fehler ist aufgetreten: ", Assert.Single(shown));
                Assert.Contains(Project, shown[0]);
            }
        }
    }
}
