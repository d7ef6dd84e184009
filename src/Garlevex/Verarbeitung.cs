using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Ionic.Zip;
using ZXing;

namespace Garlevex
{
    /// <summary>
    /// Processing steps of the document pipeline: reading QR codes from a page image and packing a
    /// file into a zip archive.
    /// </summary>
    public static class Verarbeitung
    {
        /// <summary>Every QR code text found on the image; none when the image holds no QR code.</summary>
        public static string[] Get_ZXing_QRCode(Bitmap bitmap)
        {
            var reader = new BarcodeReader
            {
                AutoRotate = true,
                Options = { PossibleFormats = new[] { BarcodeFormat.QR_CODE }, TryHarder = true }
            };
            var results = reader.DecodeMultiple(bitmap);
            return results == null ? new string[0] : results.Select(r => r.Text).ToArray();
        }

        /// <summary>
        /// The second reading of a page; the QRCodeDecoderLibrary is not to be had, so it reads with
        /// ZXing.Net as well.
        /// </summary>
        public static string[] Get_QRCodeDecoderLibrary_QRCode(Bitmap bitmap)
        {
            return Get_ZXing_QRCode(bitmap);
        }

        /// <summary>Packs the file into a zip beside it; the zip's path, or "" when that fails.</summary>
        public static string CompressFile(string path)
        {
            try
            {
                var zipPath = Path.ChangeExtension(path, ".zip");
                using (var zip = new ZipFile())
                {
                    zip.AddFile(path, "");
                    zip.Save(zipPath);
                }
                return zipPath;
            }
            catch (Exception ex)
            {
                MyFunctions.AddPurMessage("Fehler beim Komprimieren: " + ex.Message);
                return "";
            }
        }
    }
}
