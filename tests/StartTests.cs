/*
 * Checks what a first start of FrmMain writes to the INI files and what a second start reads back.
 */
using Xunit;

namespace Ticky_Task_Printer.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartSeedsTheIniAndASecondStartReadsItBack()
        {
            App.FirstStart();
            using (var form = App.Start())
            {
                Assert.Equal("Ticky-Task-Printer Version 1.61", form.Text);
                // The first start seeds the defaults: printer selection "1" and both URL prefixes.
                Assert.Equal("1", App.Ini("Main", "PrinterSelect"));
                Assert.Equal("https://service.example/Aufgabe/?id=", App.Ini("Main", "URL"));
                Assert.Equal("https://service.example/Objekt/?id=", App.Ini("Main", "URL-Geräteverwaltung"));
                // URL is changed while the form is open. After the close and a new start it still
                // holds the new value, so closing does not write the old URL back.
                Garlevex.MyFunctions.Write_INI("Main", "URL", "https://other.example/?a=");
                form.Close();
            }

            using (var form = App.Start())
            {
                Assert.Equal("https://other.example/?a=", App.Ini("Main", "URL"));
                Assert.True(App.Get<IV1Controls.UserControls.IVToggleButton>(form, "ToggleButtonPrinterSelect").Checked);
            }
        }
    }
}
