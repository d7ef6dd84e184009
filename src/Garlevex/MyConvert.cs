/*
 * Converts documents between DOCX, PDF, PDF/A and page images with SautinSoft.Document, and runs
 * an external Tesseract executable to OCR page images before merging its PDFs with PdfSharp. Every
 * method is static and keeps no state between calls; they share only file-system locations, such
 * as the input file's folder and a system folder that holds a batch file, a VBS launcher and a
 * marker file. Several conversions write their result next to the input under a new extension and
 * then open it through the shell. Many methods catch their own exceptions and signal failure by
 * returning an empty string or false.
 */
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using SautinSoft.Document;
using SautinSoft.Document.Drawing;
using SkiaSharp;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Garlevex
{
    public class MyConvert
    {
        /// <summary>
        /// Loads inpFile as DOCX and writes a PDF with the same base name in the same folder, so
        /// report.docx in dir becomes report.pdf in dir, replacing any file of that name. The
        /// source is read fully into a byte array, and the conversion then runs from memory
        /// streams. The method returns "" when the file does not exist or any step throws; in the
        /// second case the message goes to MyFunctions.AddPurMessage.
        /// </summary>
        public static string ConvertDOCtoPDF(string inpFile)
        {
            string result = "";
            if (File.Exists(inpFile))
            {
                try
                {
                    string dir = Path.GetDirectoryName(inpFile);
                    string outputFilePDF = Path.Combine(dir, Path.GetFileNameWithoutExtension(inpFile) + ".pdf");

                    // Datei als Byte-Array lesen
                    byte[] content = File.ReadAllBytes(inpFile);

                    // Verwende MemoryStream, um den gesamten Prozess im Speicher abzuwickeln
                    byte[] pdfBytes = null;
                    using (MemoryStream inputStream = new MemoryStream(content))
                    {
                        var document = DocumentCore.Load(inputStream, new DocxLoadOptions());
                        using (MemoryStream ms = new MemoryStream())
                        {
                            document.Save(ms, new PdfSaveOptions());
                            pdfBytes = ms.ToArray();
                        }
                        if (pdfBytes != null)
                        {
                            // Schreibe die PDF-Datei auf die Festplatte
                            File.WriteAllBytes(outputFilePDF, pdfBytes);

                            // Öffne die PDF-Datei im Standard-Anwendungsfenster
                            Process.Start(new ProcessStartInfo(outputFilePDF) { UseShellExecute = true });
                        }
                        // This line runs only after the viewer has been launched, so if the shell
                        // cannot open the PDF, the exception skips it and "" is returned even
                        // though the PDF was written.
                        result = outputFilePDF;
                    }
                }
                catch (Exception ex)
                {
                    MyFunctions.AddPurMessage("Fehler: " + ex.Message);
                }         
            }
            return result;
        }

        /// <summary>
        /// Uses no explicit load or save options. Any exception is discarded, so the caller gets no
        /// sign of success or failure.
        /// </summary>
        public static void ConvertDocxToPDF(string inpFile, string outFile)
        {
            try
            {
                var document = DocumentCore.Load(inpFile);
                document.Save(outFile);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Mirrors ConvertDOCtoPDF in the other direction: the PDF is parsed with PdfLoadOptions
        /// and written as a same-named .docx beside it, which is then opened. The method returns
        /// that path, or "" on a missing file or any exception.
        /// </summary>
        public static string ConvertPDFtoDOCX(string inpFile)
        {
            string result = "";
            if (File.Exists(inpFile))
            {
                try
                {
                    string dir = Path.GetDirectoryName(inpFile);
                    string outputFileDOCX = Path.Combine(dir, Path.GetFileNameWithoutExtension(inpFile) + ".docx");
                    byte[] content = File.ReadAllBytes(inpFile);
                    byte[] docxBytes = null;
                    using (MemoryStream inputStream = new MemoryStream(content))
                    {
                        var document = DocumentCore.Load(inputStream, new PdfLoadOptions());
                        using (MemoryStream ms = new MemoryStream())
                        {
                            document.Save(ms, new DocxSaveOptions());
                            docxBytes = ms.ToArray();
                        }
                        if (docxBytes != null)
                        {
                            File.WriteAllBytes(outputFileDOCX, docxBytes);

                            Process.Start(new ProcessStartInfo(outputFileDOCX) { UseShellExecute = true });
                        }
                        result = outputFileDOCX;
                    }
                }
                catch(Exception ex)
                {
                    // An exception whose message is exactly "Invalid RTF content." is not
                    // reported, while every other message is passed on; in both cases the method
                    // returns "".
                    if(ex.Message == "Invalid RTF content.")
                    {
                        //nothing
                    }
                    else
                    {
                        MyFunctions.AddPurMessage("Fehler: " + ex.Message);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the whole job on a thread-pool task. Each page becomes the path from
        /// FileSystem.GetFullPathWithoutExtension followed by " (n).png", with n counted from 1, so
        /// a three-page file yields names ending " (1).png", " (2).png" and " (3).png". A missing
        /// file is only reported on the console. Load or render exceptions reach the awaiting
        /// caller.
        /// </summary>
        public static async Task ConvertPDFtoImagesAsync(string fileName)
        {
            await Task.Run(() =>
            {
                if (!File.Exists(fileName))
                {
                    Console.WriteLine($"File '{fileName}' does not exist.");
                    return;
                }

                string outputFileName = FileSystem.GetFullPathWithoutExtension(fileName);
                // pageNumber rises with the loop and always equals pageCount + 1, which gives the
                // 1-based suffix.
                int pageNumber = 1;

                DocumentCore dc = DocumentCore.Load(fileName);
                DocumentPaginator dp = dc.GetPaginator(new PaginatorOptions());

                ImageSaveOptions iso = new ImageSaveOptions()
                {
                    DpiX = MainForm.PNGDPI,
                    DpiY = MainForm.PNGDPI,
                };

                for (int pageCount = 0; pageCount < dp.Pages.Count; pageCount++)
                {
                    DocumentPage page = dp.Pages[pageCount];

                    string imageName = $"{outputFileName} ({pageNumber}).png";

                    // When no image exists, delres stays true and the page is written. An existing
                    // image is replaced only if FileSystem.SafeFileDelete reports success;
                    // otherwise the page is skipped with a console message.
                    bool delres = true;

                    if (File.Exists(imageName))
                    {
                        //delete existing image
                        delres = FileSystem.SafeFileDelete(imageName);
                    }
                    //save (only a new one)
                    if (delres)
                    {
                        // The page is rendered at MainForm.PNGDPI on a white background and
                        // encoded straight into a new file.
                        var skbitmap = page.Rasterize(iso, SautinSoft.Document.Color.White);
                        using (var imageStream = new FileStream(imageName, FileMode.Create))
                        {
                            skbitmap.Encode(imageStream, SKEncodedImageFormat.Png, 100);
                        }
                    }
                    else
                    {
                        Console.WriteLine($"File '{imageName}' already exists. Skipping.");
                    }
                    pageNumber++;

                }

            });
        }

        /// <summary>
        /// Writes a PDF/A-2a copy of inpFile to outFile. On loading, vector graphics stay vectors,
        /// table detection is off and embedded fonts are kept. The method returns true only when
        /// both the load and the save finish; any exception leaves it false and is not reported.
        /// </summary>
        public static bool ConvertPDFToPDFA(string inpFile, string outFile)
        {
            bool result = false;
            try
            {
                PdfLoadOptions loadOptions = new PdfLoadOptions();
                loadOptions.RasterizeVectorGraphics = false;
                loadOptions.DetectTables = false;
                loadOptions.PreserveEmbeddedFonts = PropertyState.Enabled;

                DocumentCore dc = DocumentCore.Load(inpFile, loadOptions);

                PdfSaveOptions pso = new PdfSaveOptions();
                pso.Compliance = PdfCompliance.Pdf_A_2a;
                dc.Save(outFile, pso);
                result = true;
            }
            catch
            {

            }

            return result;
        }

        public static bool CreateOCRPDF(string inpFile, string outFile)
        {
            // Each ".pdf" in the path is replaced case-sensitively, so "scan.pdf" becomes
            // "scan.docx" while "scan.PDF" stays unchanged; the saved document takes the resulting
            // name.
            outFile = outFile.Replace(".pdf", ".docx");
            bool result = false;
            try
            {
                PdfLoadOptions loadOptions = new PdfLoadOptions();
                // OCR runs on every page regardless of existing text, and
                // MyTesseract.PerformOCRTesseract performs the recognition.
                loadOptions.OCROptions.OCRMode = OCRMode.Always;
                loadOptions.PreserveEmbeddedFonts = PropertyState.Enabled;

                loadOptions.OCROptions.Method = MyTesseract.PerformOCRTesseract;

                DocumentCore dc = DocumentCore.Load(inpFile, loadOptions);
                // The deep search visits every run in the document and resets its colour,
                // horizontal scaling and letter spacing, so recognized text shows in black at
                // normal width.
                foreach(Run run in dc.GetChildElements(true, ElementType.Run).Cast<Run>())
                {
                    run.CharacterFormat.FontColor = SautinSoft.Document.Color.Black;
                    run.CharacterFormat.Scaling = 100;
                    run.CharacterFormat.Spacing = 0;
                }

                dc.Save(outFile);
                // result becomes true only after the save and the shell launch; an exception from
                // either leaves it false.
                Process.Start(new ProcessStartInfo(outFile) { UseShellExecute = true });
                result = true;
            }
            catch (Exception ex)
            {

            }

            return result;
        }

        /// <summary>
        /// Writes launch_bat.vbs only if it is absent, so an existing launcher is never rewritten.
        /// The script starts Start.bat wrapped in quotes (chr(34)) with window style 0, which hides
        /// the console. The name is relative, so the process must start with systemFolder as its
        /// working directory. Write errors are logged through MyFunctions.LogError.
        /// </summary>
        public static void Create_VBS_Script(string systemFolder)
        {
            string filePathLaunch = Path.Combine(systemFolder, "launch_bat.vbs");
            if (!File.Exists(filePathLaunch))
            {
                //Create Launch Code
                try
                {
                    using (TextWriter tw = new StreamWriter(filePathLaunch))
                    {
                        tw.WriteLine("Set WshShell = CreateObject(\"WScript.Shell\")");
                        tw.WriteLine("WshShell.Run chr(34) & \"Start.bat\" & Chr(34), 0");
                        tw.WriteLine("Set WshShell = Nothing");
                    }
                }
                catch (Exception ex)
                {
                    MyFunctions.LogError(ex.Message, "Create_VBS_Script");
                }
            }
        }

        /// <summary>
        /// Doubles every % so cmd does not read it as variable expansion inside the batch file, for
        /// example "50%.png" becomes "50%%.png". null is returned unchanged.
        /// </summary>
        private static string EscapeForBatch(string value)
        {
            return value == null ? value : value.Replace("%", "%%");
        }

        /// <summary>
        /// OCRs pages Von to Bis inclusive, counted from 1, of TempFilePNG. Von=2 and Bis=4 use
        /// indexes 1 to 3, and countPages is 3. For each PNG that exists, a batch run of tesseract
        /// with German language and PDF output writes outputPathFile + ".pdf". Those PDFs are then
        /// merged into targetPath.
        /// </summary>
        public static bool ExecuteTesseractOCR(string[] TempFilePNG, int Von, int Bis, string targetPath)
        {
            bool result = false;

            string systemFolder = FileSystem.Create_System_Folder(MyFunctions.PKtFolderName);

            string exePath = MyFunctions.TesseractPath;
            string outputPathFromTesserract = Path.Combine(systemFolder, "CacheOCR");
            if (!Directory.Exists(outputPathFromTesserract))
            {
                Directory.CreateDirectory(outputPathFromTesserract);
            }

            string filePathExe = Path.Combine(exePath, "tesseract.exe");
            string filePathBatch = Path.Combine(systemFolder, "Start.bat");
            
            string filePathCheckProcess = Path.Combine(systemFolder, "Finished.txt");

            string allCreatedFiles = "";
            int countPages = Bis - Von + 1;

            // Emptying the cache first keeps files left by an earlier run under the same names out
            // of this run's results.
            MyFunctions.ClearDirectory(outputPathFromTesserract);
            for (int TempCount = Von; TempCount <= Bis; TempCount += 1)
            {
                string finalTempPath = TempFilePNG[TempCount - 1];
                if (File.Exists(finalTempPath))
                {
                    // The marker is removed before each page, so the wait loop below can only see
                    // the marker written by this page's batch run.
                    if (File.Exists(filePathCheckProcess))
                    {
                        File.Delete(filePathCheckProcess);
                    }
                    string outputPathFile = Path.Combine(outputPathFromTesserract, Path.GetFileNameWithoutExtension(finalTempPath));

                    ProcessStartInfo StartInfo = new ProcessStartInfo();

                    //Create a batch file to call tesseract command
                    if (File.Exists(filePathBatch))
                    {
                        File.Delete(filePathBatch);
                    }
                    //Try to hide terminal
                    TextWriter tw = new StreamWriter(filePathBatch);

                    // The first batch line is the quoted tesseract call; tesseract itself appends
                    // ".pdf" to the output base given here.
                    tw.WriteLine("\"" + EscapeForBatch(filePathExe) + "\" \"" + EscapeForBatch(finalTempPath) + "\" \"" + EscapeForBatch(outputPathFile) + "\" -l deu PDF");
                    // The "\n" puts break on its own line, and break>"Finished.txt" creates an
                    // empty marker in the working directory, systemFolder. It runs after tesseract
                    // returns, so its appearance signals that the page is done.
                    tw.WriteLine("@echo off\n break>\"Finished.txt\"");
                    tw.Close();

                    Create_VBS_Script(systemFolder);

                    StartInfo.WorkingDirectory = systemFolder;
                    StartInfo.FileName = Path.Combine(systemFolder, "launch_bat.vbs");
                    StartInfo.UseShellExecute = true; // ein Skript startet nur über die Shell


                    // WaitForExit waits only for the VBS host. WshShell.Run is called without its
                    // wait flag and returns at once, so the end of the batch is detected through
                    // the marker instead.
                    Process proc = new Process() { StartInfo = StartInfo, EnableRaisingEvents = true };
                    proc.Start();
                    proc.WaitForExit();

                    bool stopwhile = true;
                    // Checks for the marker about once per second and deletes it when found. There
                    // is no time limit: the loop ends only once the marker appears.
                    while (stopwhile)
                    {
                        if (File.Exists(filePathCheckProcess))
                        {
                            File.Delete(filePathCheckProcess);
                            stopwhile = false;
                        }
                        //Wait 1s
                        System.Threading.Thread.Sleep(1000);
                    }

                    System.Threading.Thread.Sleep(1000);

                    // Output paths are joined with ';' and split again before merging. If no PNG
                    // existed, the string stays "", and the single empty entry it splits into
                    // fails the File.Exists check.
                    if (string.IsNullOrEmpty(allCreatedFiles))
                    {
                        allCreatedFiles = outputPathFile + ".pdf";
                    }
                    else
                    {
                        allCreatedFiles += ";" + outputPathFile + ".pdf";
                    }
                }
            }

            //Merge PDFs together
            int countPagesMerged = 0;
            using (PdfDocument outputDocument = new PdfDocument())
            {             
                string[] allFiles = allCreatedFiles.Split(new string[] { ";" }, StringSplitOptions.None);
                foreach (string file in allFiles)
                {                
                    if (File.Exists(file))
                    {
                        // PdfSharp can copy pages into another document only from a document
                        // opened in Import mode.
                        using (PdfDocument inputDocument = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                        {
                            for (int idx = 0; idx < inputDocument.PageCount; idx++)
                            {
                                PdfPage page = inputDocument.Pages[idx];
                                outputDocument.AddPage(page);
                                countPagesMerged += 1;
                            }
                        }
                    }
                }
                outputDocument.Save(targetPath);
                // Three requested pages with one PNG missing merge only two pages, so the method
                // returns false even though targetPath has already been saved.
                if (countPagesMerged >= countPages)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one floating 200×40 pt shape placed 30 pt from the page's left and 150 pt from
        /// its top, rotated -45°, holding "Watermark!" in 100 pt black Arial behind the text with
        /// no outline. It adds that shape to each section's default header and saves a same-named
        /// .docx beside the input, which replaces inpFile itself when inpFile is already that
        /// .docx, and then opens it. Exceptions are not caught.
        /// </summary>
        public static void InsertTextAsWatermark(string inpFile)
        {
            string dir = Path.GetDirectoryName(inpFile);
            string outputFileDOCX = Path.Combine(dir, Path.GetFileNameWithoutExtension(inpFile) + ".docx");

            var document = DocumentCore.Load(inpFile);

            // This is a 45-degree angle turned upwards.
            float rotation = -45;

            float hpos = 30;
            float vpos = 150;

            Size size = new Size(200, 40, LengthUnit.Point);

            // Create a page-based layout.
            Shape shape;

            shape = new Shape(document, new FloatingLayout(
                new HorizontalPosition((double)hpos, LengthUnit.Point, HorizontalPositionAnchor.Page), // HorizontalPosition
                new VerticalPosition((double)vpos, LengthUnit.Point, VerticalPositionAnchor.Page),     // Vertical position
                size)); // Shape size

            // Create TextBox with Text as 'Watermark'. Set angle degree for labels.            
            shape.Rotation = rotation;


            // Fill the shape with text.
            shape.Text.Blocks.Add(new Paragraph(document, new Run(document, "Watermark!", new CharacterFormat()
            {
                Size = 100,
                FontColor = SautinSoft.Document.Color.Black,
                FontName = "Arial",
            })));


            (shape.Layout as FloatingLayout).WrappingStyle = WrappingStyle.BehindText;

            // Remove border.
            shape.Outline.Fill.SetEmpty();

            // Insert the Watermark into the same place for each page (header or footer)
            foreach (Section section in document.Sections)
            {
                // Sections without a default header get a new one, so the watermark reaches every
                // section.
                var headerFooter = section.HeadersFooters[HeaderFooterType.HeaderDefault];

                if (headerFooter == null)
                {
                    headerFooter = new HeaderFooter(document, HeaderFooterType.HeaderDefault);
                    section.HeadersFooters.Add(headerFooter);
                }

                // The shape content goes after whatever the header already contains.
                headerFooter.Content.End.Insert(shape.Content);

            }


            document.Save(outputFileDOCX);
            Process.Start(new ProcessStartInfo(outputFileDOCX) { UseShellExecute = true });
        }

        /// <summary>
        /// Renders each page at 300 DPI and saves it twice, as "Page (PNG) - n.png" and "Page
        /// (Jpeg) - n.jpg" with n counted from 1. The files go into "Result-files", resolved
        /// against the current working directory. The folder is opened in the shell afterwards, and
        /// exceptions are not caught.
        /// </summary>
        public static void Separate_Docx_ToImagePages(string filePath)
        {
            var document = DocumentCore.Load(filePath);

            // 1. Path where to save result pages images.
            string path = Path.GetFullPath("Result-files");

            // 2. Use the DocumentPaginator class to work with each page of the DocumentCore as with a single document.
            DocumentPaginator paginator = document.GetPaginator();

            ImageSaveOptions iso = new ImageSaveOptions()
            {
                DpiX = 300,
                DpiY = 300,
            };


            // 3. Saving each page as an image.
            for (int i = 0; i < paginator.Pages.Count; i++)
            {
                DocumentPage page = paginator.Pages[i];
                // The resulting image size will be equal to size of the DocumentPage.

                System.IO.Directory.CreateDirectory(path);

                // The page is rasterized once and the same bitmap is encoded into both formats.
                var skbitmap = page.Rasterize(iso, SautinSoft.Document.Color.White);

                // The hard-coded "\\" separator builds Windows-style paths, and FileMode.Create
                // overwrites images left from earlier runs.
                using (var pngStream = new FileStream(path + "\\" + "Page (PNG) - " + (i + 1).ToString() + ".png", FileMode.Create))
                {
                    skbitmap.Encode(pngStream, SKEncodedImageFormat.Png, 100);
                }

                using (var jpegStream = new FileStream(path + "\\" + "Page (Jpeg) - " + (i + 1).ToString() + ".jpg", FileMode.Create))
                {
                    // For JPEG, 100 is the highest quality setting of the lossy encoder.
                    skbitmap.Encode(jpegStream, SKEncodedImageFormat.Jpeg, 100);
                }
            }



            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }                
}
