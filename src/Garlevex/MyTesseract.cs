/*
 * Runs text recognition with German and English language data on images. Two methods return plain
 * text, one from an in-memory bitmap and one from an image file. The third turns every page frame
 * of an image byte array into a searchable PDF: it writes a temporary PDF next to the tessdata
 * files, reloads it with a document library and returns it re-saved as bytes. Each call locates
 * the tessdata folder through MyFunctions.Search_For_TessData_Files and builds its own engine, so
 * the calls share no state.
 */
using System;
using System.Drawing;
using System.Linq;
using System.IO;
using Tesseract;
using SautinSoft.Document;
using Path = System.IO.Path;
using File = System.IO.File;
using Bitmap = System.Drawing.Bitmap;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.Drawing.Imaging;

namespace Garlevex
{
    class MyTesseract
    {
        /// <summary>
        /// Converts the bitmap to a Pix in memory, recognizes it and returns the page text; the
        /// page, image and engine are disposed in reverse order before the text is returned.
        /// </summary>
        public static string GetTextFromFicture(Bitmap captureBitmap)
        {
            string TEXTFull = string.Empty;
            string datapath = MyFunctions.Search_For_TessData_Files();

            // "deu+eng" requests both language files, so both must be present in the found data
            // folder.
            using (TesseractEngine engine = new TesseractEngine(datapath, "deu+eng", EngineMode.Default))
            {

                using (Pix image = PixConverter.ToPix(captureBitmap))
                {
                    using (var page = engine.Process(image))
                    {
                        TEXTFull = page.GetText();
                    }
                }

            }

            return TEXTFull;
        }

        /// <summary>
        /// Works like GetTextFromFicture, except that Pix reads the image straight from the given
        /// path.
        /// </summary>
        public static string GetTextFromFile(string FileName)
        {

            string TEXTFull = string.Empty;
            string datapath = MyFunctions.Search_For_TessData_Files();

            using (TesseractEngine engine = new TesseractEngine(datapath, "deu+eng", EngineMode.Default))
            {

                using (Pix image = Pix.LoadFromFile(FileName))
                {
                    using (var page = engine.Process(image))
                    {
                        TEXTFull = page.GetText();
                    }
                }

            }

            return TEXTFull;
        }

        public static byte[] PerformOCRTesseract(byte[] image)
        {
            var language = "deu+eng";
            string datafolder = MyFunctions.Search_For_TessData_Files();
            // The random name has no extension; the code later reads and deletes filename +
            // ".pdf", the file the renderer produces.
            var filename = System.IO.Path.Combine(datafolder, Path.GetRandomFileName());

            try
            {
                
          
                using (var renderer = ResultRenderer.CreatePdfRenderer(filename, datafolder, true))
                using (renderer.BeginDocument("Serachablepdf"))
                {
                    using (var engine = new TesseractEngine(
                    datafolder,
                    language,
                    EngineMode.Default))
                    {
                        engine.DefaultPageSegMode = PageSegMode.Auto;

                        using (var stream = new MemoryStream(image))
                        {
                            var tiff = System.Drawing.Image.FromStream(stream);
                            // Each page frame is selected, re-encoded as PNG in memory and loaded
                            // as a Pix, so a three-page TIFF becomes a three-page PDF in the same
                            // order.
                            for (var i = 0; i < tiff.GetFrameCount(FrameDimension.Page); i++)
                            {
                                //https://stackoverflow.com/questions/11216506/ocr-tesseract-iterating-tiffframesimage-properties-frames-by-frame

                                tiff.SelectActiveFrame(FrameDimension.Page, i);
                                using (var memorystream = new MemoryStream())
                                {
                                    tiff.Save(memorystream, ImageFormat.Png);
                                    var bytePng = memorystream.ToArray();
                                    using (var pix = Pix.LoadFromMemory(bytePng))
                                    using (var page = engine.Process(pix, "Serachablepdf"))
                                    {
                                        // The page is handed to the renderer while it is still
                                        // undisposed, before the using block releases it.
                                        renderer.AddPage(page);
                                    }
                                }
                            }
                            tiff.Dispose();
                        }
                    }
                }

                // The renderer has ended the document, so the PDF file is complete.
                PdfLoadOptions loadOptions = new PdfLoadOptions
                {
                    ShowInvisibleText = true, 
                    PreserveEmbeddedFonts = PropertyState.True, 
                    ConversionMode = PdfConversionMode.Native
                };

                // Load the PDF file from the file system.
                DocumentCore pdf;
                // The read happens after the renderer's using block has closed, so the file is
                // read only once it is complete.
                using (var pdfStream = File.OpenRead(filename + ".pdf"))
                {
                    pdf = DocumentCore.Load(pdfStream, loadOptions);
                }

                // The loaded document is saved again with default PDF options into memory, and
                // that byte array is the result.
                using (var ms1 = new MemoryStream())
                {
                    PdfSaveOptions options = new PdfSaveOptions();
                    pdf.Save(ms1, options);
                    byte[] pdf1 = ms1.ToArray();
                    return pdf1;
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported with a hint about language data files, then rethrown as
                // a new Exception whose message carries the original one.
                MyFunctions.AddPurMessage("Please be sure that you have Language data files (*.traineddata) in your folder \"tessdata\"");
                MyFunctions.AddPurMessage("The Language data files can be download from here: https://github.com/tesseract-ocr/tessdata_fast");
                throw new Exception("Error Tesseract: " + ex.Message);
            }
            finally
            {
                // The temporary PDF is removed on success and on failure alike, after the result
                // bytes are already in memory.
                if (File.Exists(filename + ".pdf")) File.Delete(filename + ".pdf");
            }

        }
    }
}
