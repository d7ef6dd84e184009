/*
 * Checks, without opening a window, how MainForm and MainFunction turn the text of a QR code into
 * a file name and path, and how CheckQRCode records a page that has no code. These are static
 * calls into the shared code base.
 */
using System.Drawing;
using System.IO;
using Garlevex;
using Xunit;

namespace Ticky_Task_Printer.Tests
{
    /// <summary>The shared code base's rules that turn a QR code's text into a file name and path.</summary>
    public class DocumentRulesTests
    {
        [Fact]
        public void AQrCodeWithAFileNameButNoPathGivesAnEmptyPath()
        {
            // The same text gives "" for index 1 and "Rechnung" for index 2, so a code with only a
            // file name yields an empty path.
            Assert.Equal("", MainForm.FileParameter("filename:Rechnung", 1));
            Assert.Equal("Rechnung", MainForm.FileParameter("filename:Rechnung", 2));
        }

        [Fact]
        public void ANewFileNameWithoutAPathIsTheFileName()
        {
            Assert.Equal("Rechnung", MainFunction.GenerateNewFileName("scan.pdf", "fn:Rechnung", null));
            // Both "fn:" and "filename:"-style keys are accepted. A "filepath:" part separated by
            // a semicolon is joined in front of the name with a backslash.
            Assert.Equal(@"C:\Daten\Rechnung", MainFunction.GenerateNewFileName("scan.pdf", @"filepath:C:\Daten;fn:Rechnung", null));
        }

        [Fact]
        public void APathKeepsItsDriveAndWordsThatHoldDateOrTimeStay()
        {
            Assert.Equal(@"C:\Daten\Rechnung", MainFunction.ConvertFileData("scan.pdf", @"fp:C:\Daten;fn:Rechnung"));
            // "Update_Runtime" holds "date" and "time" inside its words and must come back
            // unchanged.
            Assert.Equal("Update_Runtime", MainFunction.ConvertFileData("scan.pdf", "fn:Update_Runtime"));
        }

        [Fact]
        public void APageWithoutQrCodeBeforeAnyCodeUsesNoRule()
        {
            var page = Path.Combine(Path.GetTempPath(), "leere-seite.png");
            using (var bitmap = new Bitmap(200, 200))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(Color.White);
                bitmap.Save(page);
            }
            // The QR state is static and shared between tests, so it is reset first.
            MainForm.ResettmpQR();

            MainForm.CheckQRCode(page);

            // A plain white 200x200 page has no code, so the rule index stays -1 while
            // tmpQRLast[0] becomes 1.
            Assert.Equal(-1, MainForm.tmpQRToUseIndex[0]);
            Assert.Equal(1, MainForm.tmpQRLast[0]);
            File.Delete(page);
        }
    }
}
