/*
 * Turns PDFs and images into documents that carry OCR text. It uses Tesseract with English and
 * German data for recognition, PdfSharp to build PDFs, and the SautinSoft document library to
 * rasterize, load and save. Each entry point first asks MyFunctions.Search_For_TessData_Files for
 * the tessdata folder. The two PDF converters draw the recognized text on a PdfSharp page and then
 * paint the page image over it. PNG_To_OCR_DOCX lets SautinSoft load the image and hands
 * recognition to PerformOCRTesseract, which returns a searchable PDF as bytes that SautinSoft then
 * reads as formatted text.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using SautinSoft.Document;
using SkiaSharp;
using Tesseract;

namespace Garlevex
{
    public static class Convert_PDF
    {
        /// <summary>
        /// Replaces the PDF at InputFile with an image-plus-text PDF and returns the same path.
        /// Pages are rasterized at 300 DPI to temporary PNGs, and all of them are recognized in one
        /// Tesseract session. Page i of the new PDF gets ocrTexts[i] and imagePaths[i], so both
        /// lists must stay in page order. Any failure is rethrown wrapped, with the original as the
        /// inner exception.
        /// </summary>
        public static string Convert_PDF_To_OCR_PDF(string InputFile)
        {
            try
            {
                var originalPdf = PdfReader.Open(InputFile, PdfDocumentOpenMode.Import);
                DocumentCore.SetLicense("YOUR_LICENSE_KEY");

                // SautinSoft loads the same file again, and its paginator supplies the pages that
                // are rasterized below.
                var doc = DocumentCore.Load(InputFile);
                var paginator = doc.GetPaginator(new PaginatorOptions());

                var imageSaveOptions = new ImageSaveOptions
                {
                    DpiX = 300,
                    DpiY = 300
                };

                var imagePaths = new System.Collections.Generic.List<string>();

                for (int i = 0; i < paginator.Pages.Count; i++)
                {
                    // GetTempFileName creates an empty file under the name it returns. The PNG is
                    // written under that name plus .png, and both files are removed at the end.
                    var tempImagePath = Path.GetTempFileName() + ".png";
                    // Renders page i on a white background at the 300 DPI set above; the bitmap is
                    // then encoded as PNG at quality 100.
                    var bitmap = paginator.Pages[i].Rasterize(imageSaveOptions, SautinSoft.Document.Color.White);

                    // Save image as PNG for Tesseract
                    using (var fileStream = new FileStream(tempImagePath, FileMode.Create))
                    {
                        bitmap.Encode(fileStream, SKEncodedImageFormat.Png, 100);
                    }

                    imagePaths.Add(tempImagePath);
                }

                // OCR each image with Tesseract (multi-language support)
                var tessDataPath = MyFunctions.Search_For_TessData_Files();
                var ocrTexts = new System.Collections.Generic.List<string>();

                // One engine serves every page, and "eng+deu" needs both the English and the
                // German trained data in the tessdata folder.
                using (var engine = new TesseractEngine(tessDataPath, "eng+deu", EngineMode.Default))
                {
                    foreach (var image in imagePaths)
                    {
                        using (var pix = Pix.LoadFromFile(image))
                        using (var page = engine.Process(pix))
                        {
                            // Extract text and add to the list
                            ocrTexts.Add(page.GetText());
                        }
                    }
                }

                // Embed the page images in a new PDF document, each over its recognized text
                var newPdf = new PdfDocument();
                for (int i = 0; i < imagePaths.Count; i++)
                {
                    var page = newPdf.AddPage();
                    var gfx = XGraphics.FromPdfPage(page);
                    // The text is laid out in 10 pt Arial across the whole page rectangle. The
                    // image drawn next starts at the top-left corner and covers it, so the text
                    // lies beneath the picture.
                    new XTextFormatter(gfx).DrawString(ocrTexts[i], new XFont("Arial", 10), XBrushes.Black, new XRect(0, 0, page.Width.Point, page.Height.Point));
                    using (var image = XImage.FromFile(imagePaths[i]))
                    {
                        gfx.DrawImage(image, 0, 0);
                    }
                }

                // Saving to InputFile overwrites the source PDF with the rebuilt one.
                newPdf.Save(InputFile);

                // Remove the temporary page images and the empty files that GetTempFileName created
                foreach (var image in imagePaths)
                {
                    File.Delete(image);
                    // Cuts off the appended suffix to reach the empty file that GetTempFileName
                    // made, so tmpA1.tmp.png becomes tmpA1.tmp.
                    File.Delete(image.Substring(0, image.Length - ".png".Length));
                }

                return InputFile;
            }
            catch (Exception ex)
            {
                throw new Exception("Error while converting PDF to OCR PDF: " + ex.Message, ex);
            }
        }
        /// <summary>
        /// Recognizes a single image and writes a one-page PDF beside it with the same name and a
        /// .pdf extension, then returns that path. Unlike the PDF variant it does not throw. An
        /// empty string means either that no tessdata folder was found or that an exception
        /// occurred, whose message goes to the console.
        /// </summary>
        public static string Convert_PNG_To_OCR_PDF(string InputFile)
        {
            string newFilePath = FileSystem.GetFullPathWithoutExtension(InputFile) + ".pdf";

            try
            {
                string tessDataPath = MyFunctions.Search_For_TessData_Files();
                if (tessDataPath != "")
                {
                    // Create Tesseract engine
                    using (var engine = new TesseractEngine(tessDataPath, "eng+deu", EngineMode.Default))
                    using (var img = Pix.LoadFromFile(InputFile))
                    using (var page = engine.Process(img)) // Process the image directly
                    {
                        string ocrText = page.GetText();

                        // Create PDF document
                        var doc = new PdfDocument();
                        var page1 = doc.AddPage();
                        var gfx = XGraphics.FromPdfPage(page1);

                        // Embed image onto the PDF page, over its recognized text
                        new XTextFormatter(gfx).DrawString(ocrText, new XFont("Arial", 10), XBrushes.Black, new XRect(0, 0, page1.Width.Point, page1.Height.Point));
                        // PdfSharp opens the source image a second time for drawing, while the Pix
                        // loaded above serves only Tesseract.
                        using (var image = XImage.FromFile(InputFile))
                        {
                            gfx.DrawImage(image, 0, 0);
                        }

                        doc.Save(newFilePath);

                        return newFilePath;
                    }
                }
                else
                {
                    return ""; // TessData not found, return empty string
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return ""; // Error during OCR, return empty string
            }
        }

        /// <summary>
        /// Takes image bytes, possibly holding several page frames, and returns a PDF whose text
        /// comes from Tesseract; PNG_To_OCR_DOCX assigns it as its OCR method. A Tesseract PDF
        /// renderer first writes a temporary searchable PDF into the tessdata folder. SautinSoft
        /// then reads that file back and saves it again as PDF into memory.
        /// </summary>
        public static byte[] PerformOCRTesseract(byte[] image)
        {
            // TessDataPath
            string tessDataPath = MyFunctions.Search_For_TessData_Files();

            // temporary file path
            var tempFile = Path.Combine(tessDataPath, Path.GetRandomFileName() + ".pdf");
            try
            {
                // Create temporary file
                using (var renderer = ResultRenderer.CreatePdfRenderer(tempFile, tessDataPath, true)) // Specify tessDataPath
                {
                    using (renderer.BeginDocument("Serachablepdf"))
                    {
                        try
                        {
                            using (var engine = new TesseractEngine(tessDataPath, "eng+deu"))
                            {
                                engine.DefaultPageSegMode = PageSegMode.Auto;

                                // Convert byte[] image to MemoryStream
                                using (var memoryStream = new MemoryStream(image))
                                {
                                    var pageImage = Image.FromStream(memoryStream);

                                    // Each frame along the page dimension becomes one renderer
                                    // page, so a single-frame image gives one pass and a
                                    // three-page TIFF gives three.
                                    for (int i = 0; i < pageImage.GetFrameCount(FrameDimension.Page); i++)
                                    {
                                        pageImage.SelectActiveFrame(FrameDimension.Page, i);

                                        using (var pageMemoryStream = new MemoryStream())
                                        {
                                            // The active frame is re-encoded as PNG so that
                                            // Pix.LoadFromMemory receives exactly one page in a
                                            // format it can read.
                                            pageImage.Save(pageMemoryStream, ImageFormat.Png);
                                            byte[] tempImageBytes = pageMemoryStream.ToArray();

                                            using (var img = Pix.LoadFromMemory(tempImageBytes))
                                            {
                                                using (var page = engine.Process(img, "Serachablepdf"))
                                                {
                                                    renderer.AddPage(page);
                                                }
                                            }
                                        }
                                    }
                                    pageImage.Dispose();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Error: " + ex.Message);
                            Console.WriteLine(ex.ToString());
                            // The error is logged here and rethrown, so the outer handler still
                            // sees it.
                            throw;
                        }
                    }
                } // Close Renderer
                // ShowInvisibleText lets the loader pick up the hidden OCR text layer that the
                // renderer wrote, and ExactAppearance keeps the page layout.
                var loadOptions = new PdfLoadOptions
                {
                    ShowInvisibleText = true,
                    PreserveEmbeddedFonts = PropertyState.False,
                    ConversionMode = PdfConversionMode.ExactAppearance
                };

                DocumentCore.SetLicense("YOUR_LICENSE_KEY");
                DocumentCore doc;
                // The file read back is tempFile with a further ".pdf" appended, and the finally
                // block deletes that same name.
                using (var pdfStream = File.OpenRead(tempFile + ".pdf"))
                {
                    doc = DocumentCore.Load(pdfStream, loadOptions);
                }

                using (var outputStream = new MemoryStream())
                {
                    SautinSoft.Document.PdfSaveOptions pdfSaveOptions = new SautinSoft.Document.PdfSaveOptions();
                    doc.Save(outputStream, pdfSaveOptions);
                    return outputStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                // Any failure in rendering, OCR or reloading ends here. The hint about traineddata
                // files is printed for every kind of failure before a new exception is thrown.
                Console.WriteLine();
                Console.WriteLine(
                    "Please be sure that you have Language data files (*.traineddata) in your folder \"tessdata\"");
                Console.WriteLine("The Language data files can be download from here: https://github.com/tesseract-ocr/tessdata_fast");
                throw new Exception("Error Tesseract: " + ex.Message);
            }
            finally
            {
                // Runs after success and after failure alike, so the temporary PDF in the tessdata
                // folder does not stay behind once it exists.
                if (File.Exists(tempFile + ".pdf"))
                    File.Delete(tempFile + ".pdf");
            }
        }

        /// <summary>
        /// Converts an image to a DOCX beside it with the same name and returns that path, or an
        /// empty string when no tessdata folder is found; errors are logged and rethrown wrapped.
        /// SautinSoft loads the image with OCR in FormattedText mode and calls PerformOCRTesseract
        /// for recognition. The resulting runs and first section are then normalized before saving.
        /// </summary>
        public static string PNG_To_OCR_DOCX(string InputFile)
        {
            try
            {
                string tessDataPath = MyFunctions.Search_For_TessData_Files();
                if (tessDataPath != "")
                {
                    // Image load options
                    ImageLoadOptions iLO = new ImageLoadOptions();

                    var inputFile = InputFile;
                    var newFilePath = FileSystem.GetFullPathWithoutExtension(InputFile) + ".docx";

                    //  Enable OCR with a custom OCR-delegate
                    iLO.OCROptions.OCRMode = OCRMode.FormattedText;
                    iLO.OCROptions.Method = PerformOCRTesseract;
                    DocumentCore.SetLicense("YOUR_LICENSE_KEY");

                    // Load text from an image
                    DocumentCore dc = DocumentCore.Load(inputFile, iLO);
                    // Check, all letters are in BLACK
                    foreach (Run r in dc.GetChildElements(true, ElementType.Run).Cast<Run>())
                    {
                        // Every run in the loaded document, found by a recursive search, gets
                        // black 12 pt text at 100% scaling with no extra spacing, whatever the OCR
                        // layout produced.
                        r.CharacterFormat.FontColor = SautinSoft.Document.Color.Black;
                        r.CharacterFormat.Scaling = 100;
                        r.CharacterFormat.Spacing = 0;
                        r.CharacterFormat.Size = 12;
                    }

                    // Only the first section receives the page setup, and a document with no
                    // sections would fail here and end in the catch. Its A4 landscape page gets 50
                    // mm margins on all four sides, because 5 cm converts to 50 mm.
                    Section s = dc.Sections[0];
                    // Set the page size A4
                    s.PageSetup.PaperType = PaperType.A4;
                    // Page orientation is landscape
                    s.PageSetup.Orientation = SautinSoft.Document.Orientation.Landscape;
                    // Cm to millimeters
                    double m = LengthUnitConverter.Convert(5, LengthUnit.Centimeter, LengthUnit.Millimeter);
                    // Top, left, right and bottom margins
                    s.PageSetup.PageMargins = new PageMargins
                    {
                        Top = m, Left = m, Right = m, Bottom = m
                    };
                    dc.Save(newFilePath);
                    return newFilePath;
                }

                // Reached only when no tessdata folder was found.
                return "";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw new Exception("Error while converting PDF to OCR DOCX: " + ex.Message, ex);
            }
        }
    }
}
