/*
 * Runs document intake as one static class. Public arrays indexed by a configuration slot hold
 * per-folder and per-entry settings, and the tmpQR* arrays hold the page groups of the document in
 * progress. For local folders, ConvertPDFQRtoPNGLocal renders each page and CheckQRCodeLocal
 * records its codes. ExportQRPDF or ExportQRPDFParamter then cut the document into parts,
 * optionally run OCR or PDF/A conversion, file the parts and call ResettmpQR. For SharePoint,
 * ConvertPDFtoPNG and ConvertPDFQRtoPNG render pages to JPEG, optionally run external OCR,
 * classify the text with CheckPDFType and hand the result to the Upload* methods. Because all of
 * this state is shared, one document must finish before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Tesseract;
using File = System.IO.File;
using Task = System.Threading.Tasks.Task;

namespace Garlevex
{
    public static class MainForm
    {
        /// <summary>
        /// Number of leading slots of DocumentTypeNames and WordsCollectionNames that CheckPDFType
        /// compares. LoadOtherWebsite reads a count from the save file twice, and the second value,
        /// the keyword count, is the one that stays.
        /// </summary>
        public static int AutoDocCount = 0;
        public static bool Autorestart = true;
        /// <summary>
        /// Root for the temp folder that CreateNewPDF writes intermediate PDFs into. When it is
        /// left empty, Path.Combine yields the relative path 'temp', which is resolved against the
        /// current working directory.
        /// </summary>
        public static string BasisFolder = "";
        /// <summary>
        /// Relative prefix that ConvertToOCR puts before its file-name argument when copying the
        /// image into the OCR folder. Callers therefore pass only a name such as 'scan0.jpg', and
        /// the file must sit in Cache under the working directory.
        /// </summary>
        public static string CacheFolderPath = @"Cache/";
        /// <summary>
        /// Relative cache folder that ends in a backslash, so code can write base + "\\" +
        /// CacheLocalFolderPath + name without adding another separator. ExportQRPDF and
        /// ExportQRPDFParamter delete every file in it after each document.
        /// </summary>
        public static readonly string CacheLocalFolderPath = @"LocalCache\";
        public static bool CloseApp = false;
        public static bool ConvertAlltypes = false;

        public static int ctxAccountCount = 0;
        /// <summary>
        /// Like every array field here, this is fixed at 100 slots, some with a separate count
        /// field. An index of 100 or more throws IndexOutOfRangeException; the array does not grow.
        /// </summary>
        public static Microsoft.SharePoint.Client.ClientContext[] ctxAccounts = new Microsoft.SharePoint.Client.ClientContext[100];

        public static int CurrentSession = 0;
        public static string DebugMessages = "...";

        /// <summary>
        /// Filled by LoadOtherWebsite: DirectoryNamesCount is read first from the save file, and
        /// that many names follow it.
        /// </summary>
        public static string[] DirectoryNames = new string[100];
        public static int DirectoryNamesCount = 0;

        /// <summary>
        /// Title of the SharePoint list that receives page preview JPEGs (UploadFile,
        /// UploadNoPreviewFile and the preview step of UploadOCRFile). The single-space default is
        /// replaced when LoadOtherWebsite reads a save file.
        /// </summary>
        public static string DMSCacheNames = " ";

        /// <summary>
        /// Loaded by LoadOtherWebsite in the same count-then-entries layout as DirectoryNames.
        /// </summary>
        public static string[] DMSEntryNames = new string[100];
        public static int DMSEntryNamesCount = 0;

        /// <summary>
        /// Per local-folder slot, chooses how QR text becomes output. Value 0 turns the text into a
        /// file name and exports through ExportQRPDF. Value 1 parses filepath/filename fields
        /// through ExportQRPDFParamter. Any other value makes ConvertPDFQRtoPNGLocal skip the
        /// export.
        /// </summary>
        public static int[] DMSLocalAnalyzeType = new int[100];

        public static string[] DMSLocalFolderArchiv = new string[100];

        public static int DMSLocalFolderCount = 0;

        /// <summary>
        /// Recipient and sender per slot for the failure mails in ExportQRPDF, ExportQRPDFParamter
        /// and DateiUnverarbeitet. The two Export methods turn a null entry into an empty string
        /// before sending.
        /// </summary>
        public static string[] DMSLocalFolderEmailReciver = new string[100];
        public static string[] DMSLocalFolderEmailSender = new string[100];

        public static string[] DMSLocalFolderInput = new string[100];

        /// <summary>
        /// Output root per slot; Get_ExportFileName builds its target names inside this folder.
        /// </summary>
        public static string[] DMSLocalFolderOutput = new string[100];

        /// <summary>
        /// Text a QR code must contain to count when DMSLocalFolderUsePrefix is set for the slot.
        /// GetQRCodeInformation drops codes without it, and CheckQRCodeLocal records for each code
        /// whether it matched.
        /// </summary>
        public static string[] DMSLocalFolderPrefix = new string[100];

        public static string[] DMSLocalFolderSMTPPassword = new string[100];
        public static string[] DMSLocalFolderSMTPPort = new string[100];
        public static string[] DMSLocalFolderSMTPServer = new string[100];
        public static bool[] DMSLocalFolderSMTPUseCustom = new bool[100];
        public static string[] DMSLocalFolderSMTPUsername = new string[100];
        public static bool[] DMSLocalFolderSMTPUseSSL = new bool[100];

        /// <summary>
        /// Folder that receives a copy of a document whose first group has no usable code. It is
        /// used only when DMSLocalFolderUseUnprocessed is set for the slot.
        /// </summary>
        public static string[] DMSLocalFolderUnprocessed = new string[100];

        /// <summary>
        /// Per-slot switches that share the slot ID with the DMSLocalFolder string arrays. They
        /// default to false, so a slot that was never configured skips archiving, OCR, PDF/A,
        /// upscaling and the other optional steps.
        /// </summary>
        public static bool[] DMSLocalFolderUseArchiv = new bool[100];
        public static bool[] DMSLocalFolderUseAutoDocument = new bool[100];
        public static bool[] DMSLocalFolderUseBarCode = new bool[100];
        public static bool[] DMSLocalFolderUseConfiguration = new bool[100];
        public static bool[] DMSLocalFolderUseEmail = new bool[100];
        public static bool[] DMSLocalFolderUseOCR = new bool[100];
        public static bool[] DMSLocalFolderUsePDFA = new bool[100];
        public static bool[] DMSLocalFolderUsePrefix = new bool[100];
        public static bool[] DMSLocalFolderUseQR = new bool[100];
        public static bool[] DMSLocalFolderUseUnprocessed = new bool[100];
        /// <summary>
        /// Chooses the rendering path for each page. When set, pages are rasterized and passed
        /// through an external upscaler before QR reading or OCR; otherwise they are rendered
        /// directly at a fixed DPI.
        /// </summary>
        public static bool[] DMSLocalFolderUseUpscale = new bool[100];

        public static bool[] DMSLocalFoldeUseArchiv = new bool[100];

        public static string[] DMSLocalName = new string[100];
        public static int[] DMSLocalOutputType = new int[100];
        public static bool[] DMSLocalUseGrayScale = new bool[100];
        public static bool[] DMSLocalUseZoom = new bool[100];

        /// <summary>
        /// Title of the SharePoint list that UploadOCRFile writes finished documents to; a file of
        /// the same name already in that list is deleted first.
        /// </summary>
        public static string DMSTargetPath = "";

        /// <summary>
        /// Per SharePoint entry, indexed by DMSEntryIndex. Of these, DMSUseOCR chooses OCR over
        /// plain page splitting and DMSUsePDFA chooses PDF/A output.
        /// </summary>
        public static bool[] DMSUseArchiv = new bool[100];
        public static bool[] DMSUseAutoDocument = new bool[100];
        public static bool[] DMSUseBarCode = new bool[100];
        public static bool[] DMSUseConfiguration = new bool[100];
        public static bool[] DMSUseOCR = new bool[100];
        public static bool[] DMSUsePDFA = new bool[100];
        public static bool[] DMSUseQR = new bool[100];
        /// <summary>
        /// Selects which rule arrays GetResultQRText reads, 'QR' or 'BARCODE'; any other value
        /// makes it return an empty name. ConvertPDFQRtoPNGLocal sets it per page, and BARCODE wins
        /// when both QR and barcode detection are enabled.
        /// </summary>
        public static string DMSValidationType = "QR";

        /// <summary>
        /// Document type names, parallel to WordsCollectionNames: the type at index w is chosen
        /// when the text matches the keyword spec at index w.
        /// </summary>
        public static string[] DocumentTypeNames = new string[100];

        /// <summary>
        /// Number of valid entries in ExisitingData. UploadFile, UploadNoPreviewFile, UploadOCRFile
        /// and GetResultQRText only look at indices below it, so 0 means no name counts as already
        /// uploaded.
        /// </summary>
        public static int Ecount = 0;

        public static int exec = 0;

        /// <summary>
        /// File names already present on SharePoint. An upload is skipped when its file name equals
        /// one of the first Ecount entries, and GetResultQRText counts past names found here.
        /// </summary>
        public static string[] ExisitingData = new string[100];

        /// <summary>
        /// Result of CheckPDFType for the current document. It is reset to 'Not Found' before each
        /// page loop and overwritten by every later match, so the last matching type in list order
        /// wins.
        /// </summary>
        public static string FinalDocumentType = "";

        public static int IsBold = 0;

        public static int LastSession = -1;

        public static string Password = "";

        public static int PictureDelay = 5;

        /// <summary>
        /// Resolution of the PNG that Get_QRCodes keeps for each page in the non-upscale path. That
        /// PNG is also used for a last QR read when the 600 DPI attempt found nothing.
        /// </summary>
        public static int PNGDPI = 300;

        public static string[] ScriptCode = new string[100];

        public static int ScriptCodeCount = 0;

        public static int SelectedAccountIndex = -1;
        public static int SelectedLocalFolderIndex = -1;
        public static int SelectedQRIndex = -1;
        public static int SelectedWebsiteIndex = -1;
        // Global Variable
        public static bool StartServerAutomatically = false; 

        public static bool StopServer = false;

        public static int TesseractDelay = 45;

        public static bool Tesseract_Installed = false;

        /// <summary>
        /// Index of the current page group, not a count. Groups run from 0 to tmpQRCount inclusive,
        /// which is why the export loops use tmpQRCount + 1. ResettmpQR sets it back to 0.
        /// </summary>
        public static int tmpQRCount = 0;
        /// <summary>
        /// Incremented by CheckQRCode for each page that carries a code and by CheckQRCodeLocal
        /// once per page. ResettmpQR sets it back to zero.
        /// </summary>
        public static int tmpQRCountChanged = 0;
        /// <summary>
        /// Per group, the names found, each followed by '|', so two codes give 'A|B|'. Splitting on
        /// '|' then yields a trailing empty part, which the export loops skip by stopping at Length
        /// - 1.
        /// </summary>
        public static string[] tmpQRDecodeName = new string[100];
        /// <summary>
        /// Parallel to tmpQRDecodeName: 'true|' for a decoded code and 'false|' where the file name
        /// stood in. The export code reads entry 0 of a group to decide whether the document counts
        /// as unprocessed.
        /// </summary>
        public static string[] tmpQRDecodeNameFound = new string[100];
        /// <summary>
        /// Per found code, bool.ToString() of the prefix match, so entries read 'True|' or
        /// 'False|'; Convert.ToBoolean accepts that casing. The export methods delete the file they
        /// wrote for an entry that reads False.
        /// </summary>
        public static string[] tmpQRFileNotUse = new string[100];
        /// <summary>
        /// Number of pages per group. The export methods copy tmpQRLast[a] pages starting at
        /// tmpQRStartIndex[a], and ConvertOCRQrToPDF sums the earlier groups to find where group a
        /// begins.
        /// </summary>
        public static int[] tmpQRLast = new int[100];
        /// <summary>
        /// Zero-based index of the page where the group's code was found, set by CheckQRCodeLocal
        /// from its CurrentSite argument.
        /// </summary>
        public static int[] tmpQRStartIndex = new int[100];
        /// <summary>
        /// Rule index from GetMD5Hash for each group, or -1 when no code was recognized. A value of
        /// -1 makes GetResultQRText fall back to the plain file name and makes QRToPDFA_Upload
        /// upload to SharePoint.
        /// </summary>
        public static int[] tmpQRToUseIndex = new int[100];
        public static bool[] tmpQRvalid = new bool[100];
        public static bool UseQRPrefix = false;
        public static string UseQRUnprocessedPATH = "";
        public static string Username = "";
        public static string UserQrPrefixName = "";

        /// <summary>
        /// Current site address; LoadOtherWebsite overwrites it with WebsiteNames[Index].
        /// </summary>
        public static string Website = "https://garlevex.sharepoint.com/sites/IV-30-Development/";

        public static string[] WebsiteNames = new string[100];
        public static int WebsiteNamesCount = 0;

        /// <summary>
        /// Keyword spec per document type, matched word by word in CheckPDFType: ',' separates
        /// alternatives and '&amp;' joins parts inside one alternative.
        /// </summary>
        public static string[] WordsCollectionNames = new string[100];

        public static string[] _AccountType = new string[100];

        public static string[] _ID = new string[100];
        public static string[] _Password = new string[100];

        public static int _UserCount = 0;

        public static string[] _Username = new string[100];

        /// <summary>
        /// Classifies OCR text by setting FinalDocumentType. It never clears that field, so a text
        /// with no match leaves whatever the caller set, usually 'Not Found'.
        /// </summary>
        public static void CheckPDFType(string Text)
        {
            try
            {
                string tmpString = "";
                tmpString = Text;
                MyFunctions.AddPurMessage("Step 4.1");
                // Outer loop over document types. Each type is checked against every word, so when
                // several types match, the highest index wins. Text that has no space once line
                // breaks are removed is skipped entirely; for example 'Rechnung\r\nNr' becomes
                // 'RechnungNr' and matches nothing.
                for (int w = 0; w < AutoDocCount; w++)
                    if (tmpString.ToLower().Replace(Environment.NewLine, "").Contains(" "))
                    {
                        // Words come from the lowercased text with line breaks turned into spaces
                        // and split on single spaces, so a double space yields an empty word. The
                        // text is split again on every access, but the result is the same each
                        // time.
                        for (int i = 0;
                            i < tmpString.ToLower().Replace(Environment.NewLine, " ").Split(' ').Length;
                            i++)
                        {
                            if (tmpString.ToLower().Replace(Environment.NewLine, " ").Split(' ')[i] != null &&
                                tmpString.ToLower().Replace(Environment.NewLine, " ").Split(' ')[i] != " ")
                            {
                                // Three spec shapes are handled: containing both ',' and '&', only
                                // ',', or neither. A spec with '&' but no ',' falls to the last
                                // branch, where it must equal the whole word including the '&'.
                                if (WordsCollectionNames[w].ToLower().Contains(',') &&
                                    WordsCollectionNames[w].ToLower().Contains('&'))
                                {
                                    // Each comma-separated alternative is checked in turn; an
                                    // alternative without '&' matches when it equals the current
                                    // word.
                                    for (int a = 0; a < WordsCollectionNames[w].ToLower().Split(',').Length; a++)
                                        if (WordsCollectionNames[w].ToLower().Split(',')[a]
                                            .Contains('&')) //check if we need more then once
                                        {
                                            // tmpCount counts how many '&' parts equal the one
                                            // current word, and the type is set only when that
                                            // count reaches the number of parts. For the word
                                            // 'rechnung', 'rechnung&rechnung' gives 2 > 1 and
                                            // matches, while 'rechnung&nummer' gives 1 > 1 and
                                            // does not.
                                            int tmpCount = 0;
                                            for (int b = 0;
                                                b < WordsCollectionNames[w].ToLower().Split(',')[a].Split('&')
                                                    .Length;
                                                b++)
                                                if (tmpString.ToLower().Replace(Environment.NewLine, " ")
                                                    .Split(' ')[i] ==
                                                    WordsCollectionNames[w].ToLower().Split(',')[a].Split('&')[b])
                                                {
                                                    tmpCount++;
                                                    MyFunctions.AddPurMessage("Execute");
                                                }

                                            if (tmpCount >
                                                WordsCollectionNames[w].ToLower().Split(',')[a].Split('&').Length -
                                                1)
                                            {
                                                MyFunctions.AddPurMessage("tmpCount: " + tmpCount +
                                                                          "&Length" +
                                                                          (WordsCollectionNames[w].ToLower()
                                                                              .Split(',')[a].Split('&').Length - 1));
                                                FinalDocumentType = DocumentTypeNames[w];
                                            }
                                        }
                                        else
                                        {
                                            if (tmpString.ToLower().Replace(Environment.NewLine, " ").Split(' ')[i] ==
                                                WordsCollectionNames[w].ToLower().Split(',')[a])
                                                FinalDocumentType = DocumentTypeNames[w];
                                        }
                                }
                                else if (WordsCollectionNames[w].ToLower().Contains(','))
                                {
                                    // Comma-only spec: any alternative equal to the word sets the
                                    // type, so 'rechnung,invoice' matches either word.
                                    for (int a = 0; a < WordsCollectionNames[w].ToLower().Split(',').Length; a++)
                                    {
                                        if (tmpString.ToLower().Replace(Environment.NewLine, " ").Split(' ')[i] ==
                                            WordsCollectionNames[w].ToLower().Split(',')[a])
                                            FinalDocumentType = DocumentTypeNames[w];
                                    }
                                }
                                else
                                {
                                    // Single-word spec: the whole lowercased spec must equal the
                                    // word.
                                    if (tmpString.ToLower().Replace(Environment.NewLine, " ").Split(' ')[i] ==
                                        WordsCollectionNames[w].ToLower())
                                        FinalDocumentType = DocumentTypeNames[w];
                                }
                            }
                        }
                    }
            }
            catch
            {
                // Any exception, such as a null WordsCollectionNames entry below AutoDocCount,
                // ends classification for this text. Types after the failing one are not checked,
                // and the text itself is logged.
                MyFunctions.AddPurMessage("ERROR::CheckPDFType::Text:" + Text);
            }

            MyFunctions.AddPurMessage("Step 4.3");
        }

        /// <summary>
        /// Decodes at most one code from the page image with ZXing and advances the SharePoint-path
        /// grouping. A page with a code opens a new group once group 0 already has a page, and
        /// every page, with or without a code, adds one to the current group's page count.
        /// </summary>
        public static void CheckQRCode(string filepath)
        {
            try
            {
                Bitmap bmp = new Bitmap(filepath);
                ZXing.BarcodeReader reader = new ZXing.BarcodeReader();
                ZXing.Result result = reader.Decode(bmp);
                if (result != null)
                {
                    // While group 0 is still empty, the first code stays in group 0. After that,
                    // each code page increments tmpQRCount, so the pages before the next code
                    // belong to the previous group.
                    if (tmpQRLast[0] < 1)
                    {
                    }
                    else
                    {
                        tmpQRCount++;
                    }

                    // GetMD5Hash returns the key plus the matching number, or the key plus '-1'.
                    // This key ends with its only ';', so Split(';')[1] is exactly that number,
                    // giving a rule index such as 7 or -1.
                    tmpQRToUseIndex[tmpQRCount] =
                        Convert.ToInt32(GetMD5Hash(result.ToString(), "DMS!!()Zv7l,;").Split(';')[1]);
                    tmpQRDecodeName[tmpQRCount] = result.ToString();
                    tmpQRLast[tmpQRCount] = tmpQRLast[tmpQRCount] + 1;
                    tmpQRCountChanged = tmpQRCountChanged + 1;
                    bmp.Dispose();
                }
                else
                {
                    // A page without a code marks the group as unmatched only if no name was
                    // stored for it yet, so a group started by a code keeps its rule index for the
                    // pages that follow.
                    if (string.IsNullOrEmpty(tmpQRDecodeName[tmpQRCount]))
                        tmpQRToUseIndex[tmpQRCount] = -1;

                    tmpQRLast[tmpQRCount] = tmpQRLast[tmpQRCount] + 1;

                }
            }
            catch (Exception ex)
            {
                MyFunctions.AddPurMessage("error" + ex);
            }
        }

        /// <summary>
        /// Reads all codes on one rendered page and appends them to the current tmpQR slot.
        /// tmpQRCount is not changed here, so every page of the document adds into the same slot.
        /// Each code adds one name and one found flag, a read code overwrites the start index with
        /// CurrentSite, and the page count grows by one.
        /// </summary>
        public static void CheckQRCodeLocal(string filepath, string FileNameAlternative, int ID, int CurrentSite)
        {
            try
            {
                // A missing image, for example one removed by an upscaler run that produced no
                // output, is logged. The page is then neither counted nor recorded.
                if (!File.Exists(filepath))
                {
                    MyFunctions.AddPurMessage("Datei " + filepath + " wurde nicht gefunden.");
                    return;
                }

                using (Bitmap bmp = new Bitmap(filepath))
                {
                    // Task 1: QRCodeDecoderLibrary (findet alle QR-Codes)
                    string[] qrCodesFromDecoder = Verarbeitung.Get_QRCodeDecoderLibrary_QRCode(bmp);

                    // Falls kein QR-Code gefunden wurde, verwende ZXing als Alternative
                    if (qrCodesFromDecoder == null || qrCodesFromDecoder.Length == 0 || string.IsNullOrEmpty(qrCodesFromDecoder[0]))
                    {
                        // Falls back to the ZXing helper when the first helper gives nothing
                        // usable. If neither finds a code, a single empty entry keeps the loop
                        // running once, so the page is still counted under FileNameAlternative.
                        string[] qrCodesFromZXing = Verarbeitung.Get_ZXing_QRCode(bmp);
                        qrCodesFromDecoder = qrCodesFromZXing != null && qrCodesFromZXing.Length > 0 ? qrCodesFromZXing : new string[] { "" };
                    }

                    // Anzahl der gefundenen QR-Codes
                    int qrCount = qrCodesFromDecoder.Length;
                    MyFunctions.AddPurMessage($"Anzahl gefundener QR-Codes: {qrCount}");
                    for (int i = 0; i < qrCount; i++)
                    {
                        MyFunctions.AddPurMessage($"QR-Code [{i}]: {qrCodesFromDecoder[i]}");
                    }
                    // Schleife über alle gefundenen QR-Codes
                    for (int qrIndex = 0; qrIndex < qrCount; qrIndex++)
                    {
                        string currentQR = qrCodesFromDecoder[qrIndex];

                        // Recorded per found code into tmpQRFileNotUse. It is true only when the
                        // prefix option is on and the code contains the slot's prefix text.
                        bool tmpuse = DMSLocalFolderUsePrefix[ID] && currentQR.Contains(DMSLocalFolderPrefix[ID]);

                        bool qrFound = !string.IsNullOrEmpty(currentQR);

                        if (qrFound)
                        {
                            string tmptext = currentQR;
                            // For analyze type 0 the text becomes a file name, so the path and
                            // wildcard characters listed here are replaced with '_': 'Kunde/12:A'
                            // becomes 'Kunde_12_A'. '|' is not replaced, so a code containing it
                            // later splits into extra entries. Type 1 keeps the raw text, whose
                            // ':' and '\' ExportQRPDFParamter needs for its fields and subfolders.
                            if (DMSLocalAnalyzeType[ID] == 0)
                            {
                                tmptext = tmptext.Replace("\\", "_").Replace("\"", "_").Replace("/", "_")
                                    .Replace(":", "_").Replace("*", "_").Replace("?", "_").Replace("<", "_")
                                    .Replace(">", "_");
                            }

                            // Verarbeitung des QR-Codes...
                            int hash = Convert.ToInt32(GetMD5Hash(currentQR, "DMS!!()Zv7l,;").Split(';')[1]);
                            // The rule index comes from the raw code, not the sanitized name, so
                            // sanitizing never changes which rule applies. With several codes on a
                            // page, the index of the last one stays.
                            tmpQRToUseIndex[tmpQRCount] = hash;
                            tmpQRDecodeName[tmpQRCount] += tmptext + "|";
                            tmpQRDecodeNameFound[tmpQRCount] += "true" + "|";
                            tmpQRStartIndex[tmpQRCount] = CurrentSite;
                            tmpQRFileNotUse[tmpQRCount] += tmpuse.ToString() + "|";
                        }
                        else
                        {
                            // No code: the alternative name, the file's base name, is recorded
                            // with 'false'. At position 0 of a slot, this marks the whole document
                            // as unprocessed in the export step.
                            tmpQRDecodeName[tmpQRCount] += FileNameAlternative + "|";
                            tmpQRDecodeNameFound[tmpQRCount] += "false" + "|";
                            tmpQRToUseIndex[tmpQRCount] = -1;
                        }

                        // Am Ende der ersten Iteration (qrIndex == 0), 
                        // werden Abhängigkeiten aktualisiert:
                        if (qrIndex == 0)
                        {
                            // Only the first iteration counts the page, so a page with three codes
                            // still adds one page to tmpQRLast.
                            tmpQRLast[tmpQRCount]++;
                            tmpQRCountChanged++;
                        }
                    }

                    MyFunctions.AddPurMessage($"Seite: {CurrentSite}");
                    MyFunctions.AddPurMessage("Gefundene Ergebnisse: " + tmpQRDecodeName[tmpQRCount]);
                }

            }
            catch (Exception ex)
            {
                MyFunctions.AddPurMessage("Fehler bei der QR-Code-Verarbeitung: " + ex.Message);
            }

        }

        /// <summary>
        /// Converts a Word document to PDF through Office automation. Both paths are combined with
        /// the executable's folder, so relative inputs resolve there, while an absolute path passes
        /// through Path.Combine unchanged.
        /// </summary>
        public static void ConvertDOCXtoPDF(string PdfPath, string destinationPath)
        {
            string executable = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string baseAppPath = Path.Combine(executable, PdfPath);

            object paramMissing = Type.Missing;

            object pathdocx = baseAppPath;
            object pathpdf = destinationPath;
            // Creates the COM object from its class ID and casts it to the Word Application
            // interface; this needs Word to be installed and registered on the machine.
            Microsoft.Office.Interop.Word.Application application =
                (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
            Microsoft.Office.Interop.Word.Documents documents = application.Documents;
            // The interop Open and SaveAs2 signatures take every optional argument by ref, so
            // Type.Missing is passed in object variables to leave those arguments at their
            // defaults.
            Microsoft.Office.Interop.Word.Document document = documents.Open(ref pathdocx, ref paramMissing, ref paramMissing,
                ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing,
                ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing,
                ref paramMissing, ref paramMissing, ref paramMissing);
            var wrdDoc = document;
            object outputPath = Path.Combine(executable, destinationPath);
            object format = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatPDF;
            object notrequire1 = paramMissing;
            object notrequire2 = paramMissing;
            object notrequire3 = paramMissing;
            object notrequire4 = paramMissing;
            object notrequire5 = paramMissing;
            object notrequire6 = paramMissing;
            object notrequire7 = paramMissing;
            object notrequire8 = paramMissing;
            object notrequire9 = paramMissing;
            object notrequire10 = paramMissing;
            object notrequire11 = paramMissing;
            object notrequire12 = paramMissing;
            object notrequire13 = paramMissing;
            object notrequire14 = paramMissing;
            object notrequire15 = paramMissing;
            ((Microsoft.Office.Interop.Word._Document)wrdDoc).SaveAs2(ref outputPath, ref format, ref notrequire1, ref notrequire2, ref notrequire3,
                ref notrequire4, ref notrequire5, ref notrequire6, ref notrequire7, ref notrequire8, ref notrequire9,
                ref notrequire10, ref notrequire11, ref notrequire12, ref notrequire13, ref notrequire14, ref notrequire15);

            document = wrdDoc;
            paramMissing = Type.Missing;
            pathdocx = Type.Missing;
            object pathpdf2 = Type.Missing;
            ((Microsoft.Office.Interop.Word._Document)document).Close(ref paramMissing, ref pathdocx, ref pathpdf2);
            object paramMissing1 = Type.Missing;
            pathdocx = Type.Missing;
            paramMissing = Type.Missing;
            ((Microsoft.Office.Interop.Word._Application)application).Quit(ref paramMissing1, ref pathdocx, ref paramMissing);
            // Closing the document and quitting Word before releasing the COM references is what
            // lets the Word process exit. If SaveAs2 throws, these steps are not reached.
            ReleaseObject(document);
            ReleaseObject(application);
        }

        /// <summary>
        /// Reassembles the OCR page PDFs of one document into one PDF per QR group and hands each
        /// to QRToPDFA_Upload. It then uploads a placeholder preview and clears the group state.
        /// </summary>
        public static void ConvertOCRQrToPDF(string FileName, Microsoft.SharePoint.Client.ClientContext ctx,
            int DMSEntryIndex)
        {
            string CurrentPath = FileSystem.LocalFilePath("", "");
            string[] tmpPDFToConvert = new string[200];
            int tmpCountt = 0;
            // Collects CacheOCR\<name><i>.pdf for i from 0 to 199 in order, skipping missing
            // numbers, so the list is dense: files 0, 1 and 3 become positions 0, 1 and 2.
            for (int i = 0; i < 200; i++)
                if (System.IO.File.Exists(CurrentPath + @"\" + "CacheOCR" + @"\" + FileName + i + ".pdf"))
                {
                    tmpPDFToConvert[tmpCountt] = CurrentPath + @"\" + "CacheOCR" + @"\" + FileName + i + ".pdf";
                    tmpCountt++;
                }

            // tmpqr sums the page counts of all earlier groups to find where group e starts in the
            // dense list. With tmpQRLast = {2, 3}, group 0 takes files 0 and 1 and group 1 takes
            // files 2, 3 and 4.
            for (int e = 0; e < tmpQRCount + 1; e++)
            {
                PdfSharp.Pdf.PdfDocument output = new PdfSharp.Pdf.PdfDocument();
                output.PageLayout = PdfSharp.Pdf.PdfPageLayout.TwoColumnLeft;

                for (int d = 0; d < tmpQRLast[e]; d++)
                {
                    int tmpqr = 0;
                    PdfSharp.Pdf.PdfDocument inputDocument;
                    PdfSharp.Pdf.PdfPage page;
                    for (int k = 0; k < e; k++) tmpqr += tmpQRLast[k];

                    inputDocument =
                        PdfSharp.Pdf.IO.PdfReader.Open(tmpPDFToConvert[d + tmpqr],
                            PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                    // Each page file holds a single page, so only page 0 is imported.
                    page = inputDocument.Pages[0];
                    output.AddPage(page);
                }

                // The group's rule index picks the output name. The merged file is written as
                // <name>_tmp.pdf because QRToPDFA_Upload reads that suffix and writes <name>.pdf.
                string resulttext = GetResultQRText(tmpQRToUseIndex[e], FileName, e);

                output.Save(CurrentPath + @"\" + "CacheOCR" + @"\" + resulttext + "_tmp.pdf");
                output.Close();

                QRToPDFA_Upload(CurrentPath + @"\" + "CacheOCR" + @"\" + resulttext, ctx, tmpQRToUseIndex[e], DMSEntryIndex);
            }

            // After all groups, a placeholder preview is uploaded under the document's name and
            // the group state is reset for the next document.
            UploadNoPreviewFile(FileName, ctx);
            ResettmpQR();
        }

        /// <summary>
        /// Merges whichever of the single-page PDFs FileName0.pdf to FileName99.pdf exist into
        /// FileName.pdf, as PDF/A-3b when UsePDFA is set. It then deletes the page files and the
        /// intermediate FileNametmp.pdf.
        /// </summary>
        public static void ConvertOCRToPDF(string FileName, bool UsePDFA)
        {
            string[] tmpPDFToConvert = new string[100];
            int tmpCount = 0;
            // Numbers may have gaps, and the existing files are taken in ascending order, so
            // 'C:\x\scan' with scan0.pdf and scan2.pdf gives a two-page result.
            for (int i = 0; i < 100; i++)
                if (System.IO.File.Exists(FileName + i + ".pdf"))
                {
                    tmpPDFToConvert[tmpCount] = FileName + i + ".pdf";
                    tmpCount++;
                }

            var output = new PdfSharp.Pdf.PdfDocument();
            output.PageLayout = PdfSharp.Pdf.PdfPageLayout.TwoColumnLeft;

            // A page file that fails to open is logged and ends the merge; the pages added so far
            // are still saved.
            try
            {
                for (int d = 0; d < tmpCount; d++)
                {
                    var inputDocument =
                        PdfSharp.Pdf.IO.PdfReader.Open(tmpPDFToConvert[d], PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                    var page = inputDocument.Pages[0];
                    output.AddPage(page);
                }
            }
            catch (Exception ex)
            {
                MyFunctions.AddPurMessage("exception:" + ex);
            }

            // The intermediate is a sibling named FileName + 'tmp.pdf', so it never collides with
            // the numbered page files or with the final FileName.pdf.
            output.Save(FileName + "tmp.pdf");
            output.Close();

            if (UsePDFA)
            {
                var loadOptions = new SautinSoft.Document.PdfLoadOptions();

                // Setting 3 options below may change input PDF pages.
                loadOptions.RasterizeVectorGraphics = false;
                loadOptions.DetectTables = false;
                loadOptions.PreserveEmbeddedFonts = SautinSoft.Document.PropertyState.False;

                // Invisible text prevents TEXT OVERLAPING after conversion to PDFA.
                // Please remove this line only if you want to produce PDFA but 
                // text after result will be invisible (PDF/A-3b doesn't support invisible text).  
                // It it usable if you want to make selectable and searchable text only.
                loadOptions.ShowInvisibleText = true;

                // Load PDF document
                var dc = SautinSoft.Document.DocumentCore.Load(FileName + "tmp.pdf", loadOptions);

                // Save to PDFA format.
                // About PDF/A-3: https://en.wikipedia.org/wiki/PDF/A#PDF.2FA-3
                // About PDF/A-3 compliance in .Net projects (C#, VB.NET, etc.): http://www.sautinsoft.com/products/document/help/net/developer-guide/export-pdf-pdfa-compliance.php
                var saveOptions = new SautinSoft.Document.PdfSaveOptions();
                saveOptions.Compliance = SautinSoft.Document.PdfCompliance.PDF_A3b;
                dc.Save(FileName + ".pdf", saveOptions);
            }
            else
            {
                // File.Copy without overwrite throws if FileName.pdf already exists, so the final
                // name must be free when this runs.
                File.Copy(FileName + "tmp.pdf", FileName + ".pdf");
            }

            // Page files are deleted only after the final PDF exists; an exception earlier in the
            // method leaves them in place.
            for (int i = 0; i < tmpCount; i++) File.Delete(tmpPDFToConvert[i]);
            File.Delete(FileName + "tmp.pdf");
        }

        /// <summary>
        /// SharePoint path for QR-separated scans. It renders each page to JPEG and produces a
        /// one-page PDF per page, either by OCR or by splitting. It then classifies the text and
        /// groups the pages by QR code, and ends by building and uploading one PDF per group
        /// through ConvertOCRQrToPDF.
        /// </summary>
        public static void ConvertPDFQRtoPNG(string PdfPath, string destinationPath,
            Microsoft.SharePoint.Client.ClientContext ctx, string FileName, int DMSEntryIndex)
        {
            string CacheFilePath = FileSystem.LocalFilePath("", "");

            bool nextPage = false;
            var imageNo = 0;

            MyFunctions.AddPurMessage("ConvertPath: " + PdfPath);
            MyFunctions.AddPurMessage("destinationPath: " + destinationPath);
            MyFunctions.AddPurMessage("Step 0");
            var document = SautinSoft.Document.DocumentCore.Load(PdfPath);
            var paginator = document.GetPaginator(new SautinSoft.Document.PaginatorOptions());

            FinalDocumentType = "Not Found";
            MyFunctions.AddPurMessage("Step 1");

            var opt = new SautinSoft.Document.ImageSaveOptions();
            opt.DpiX = 190;
            opt.DpiY = 190;

            // Up to 200 pages are tried. Past the last page, Pages[i] throws and the empty catch
            // swallows the exception. It swallows any other failure within a page too, which skips
            // that page's remaining steps without advancing imageNo.
            for (int i = 0; i < 200; i++) // Seite max 200
                try
                {
                    if (!nextPage)
                    {
                        // 190 DPI JPEG named destinationPath plus the page number, so
                        // 'Cache/report' gives 'Cache/report0.jpg'.
                        using (var bitmap = paginator.Pages[i].Rasterize(opt, SautinSoft.Document.Color.White))
                        using (var outputStream = new FileStream(destinationPath + imageNo + ".jpg", FileMode.Create))
                        {
                            // Save as JPEG format.
                            bitmap.Encode(outputStream, SkiaSharp.SKEncodedImageFormat.Jpeg, 100);
                        }

                        MyFunctions.AddPurMessage("Step 2-a");

                        if (DMSUseOCR[DMSEntryIndex])
                        {
                            MyFunctions.AddPurMessage("Step 2-a");
                            // destinationPath.Split('/')[1] expects the form 'Cache/<name>', so
                            // ConvertToOCR receives 'report0.jpg', which it looks up under
                            // CacheFolderPath.
                            ConvertToOCR(destinationPath.Split('/')[1] + imageNo + ".jpg");
                        }
                        else
                        {
                            // Without OCR, page i of the cached original is copied to
                            // CacheOCR\<name><i>.pdf. That is the same naming ConvertToOCR
                            // produces, so the merge step finds the pages either way.
                            SplitDocuments(CacheFilePath + @"\" + "Cache" + @"\" + FileName.Split('.')[0] + ".pdf",
                                CacheFilePath + @"\" + "CacheOCR" + @"\" + FileName.Split('.')[0] + ".pdf", i);
                        }

                        MyFunctions.AddPurMessage("Step 3");
                        // Classification runs on the JPEG even when OCR is off, since PDFGetText
                        // does its own text recognition on the image.
                        CheckPDFType(PDFGetText(destinationPath + imageNo + ".jpg"));
                        MyFunctions.AddPurMessage("Step 4");
                        // Grouping runs after classification; its page counts decide how
                        // ConvertOCRQrToPDF slices the page PDFs into documents.
                        CheckQRCode(destinationPath + imageNo + ".jpg");
                        MyFunctions.AddPurMessage("Step 5");
                        imageNo++;
                        nextPage = false;
                    }
                }
                catch
                {
                }


            MyFunctions.AddPurMessage("Final DocumentType: " + FinalDocumentType);

            MyFunctions.AddPurMessage("Step 0");

            ConvertOCRQrToPDF(destinationPath.Split('/')[1], ctx, DMSEntryIndex);
        }

        /// <summary>
        /// Local-folder path. It splits PdfPath\&lt;name&gt;.pdf into single-page PDFs in the local
        /// cache and renders each page to PNG, upscaled or not. It records QR codes per page
        /// through CheckQRCodeLocal and then exports with the method that DMSLocalAnalyzeType
        /// selects.
        /// </summary>
        public static void ConvertPDFQRtoPNGLocal(string PdfPath, string FileName, string destinationPath,
            string ArchivPath, int ID)
        {
            string CurrentFilePath = FileSystem.LocalFilePath("", "");
            if (!Directory.Exists(destinationPath)) Directory.CreateDirectory(destinationPath);

            if (!Directory.Exists(Path.Combine(CurrentFilePath, CacheLocalFolderPath)))
                Directory.CreateDirectory(Path.Combine(CurrentFilePath, CacheLocalFolderPath));

            MyFunctions.AddPurMessage("ConvertPath: " + PdfPath);
            MyFunctions.AddPurMessage("DestinationPath: " + destinationPath);
            MyFunctions.AddPurMessage("Step 0");

            FinalDocumentType = "Not Found";
            MyFunctions.AddPurMessage("Step 1");

            var nextPage = false;
            var imageNo = 0;

            // The name is cut at its first '.', so 'scan.v2.pdf' is opened as 'scan.pdf'; the same
            // cut names every cache file below.
            var inputDocument = PdfSharp.Pdf.IO.PdfReader.Open(PdfPath + "\\" + FileName.Split('.')[0] + ".pdf",
                PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);

            // Pages are visited until Pages[i] throws past the last one, at most 200 times. The
            // empty catch also hides per-page failures such as a rendering error, and such a page
            // stays uncounted.
            for (int i = 0; i < 200; i++) // Seite max 200
                try
                {
                    if (!nextPage)
                    {

                        var tmpname = PdfPath + "\\" + FileName.Split('.')[0];
                        PdfSharp.Pdf.PdfDocument outputDocument = new PdfSharp.Pdf.PdfDocument();
                        outputDocument.Version = inputDocument.Version;
                        outputDocument.Info.Title =
                            string.Format("Page {0} of {1}", (i + 1), inputDocument.Info.Title);
                        outputDocument.Info.Creator = inputDocument.Info.Creator;

                        // The page is saved on its own so that the renderer loads a one-page
                        // document and paginator page 0 is always the current page.
                        outputDocument.AddPage(inputDocument.Pages[i]);

                        outputDocument.Save(CurrentFilePath + "\\" + CacheLocalFolderPath + FileName.Split('.')[0] + imageNo + ".pdf");

                        MyFunctions.AddPurMessage("Step 2 Einzel PDF erstelt: " + CurrentFilePath + "\\" +
                              CacheLocalFolderPath + FileName.Split('.')[0] + imageNo + ".pdf");

                        MyFunctions.AddPurMessage("Step 3 Import PDF " + CurrentFilePath + "\\" +
                                                  CacheLocalFolderPath + FileName.Split('.')[0] + imageNo + ".pdf");
                        var document = SautinSoft.Document.DocumentCore.Load(CurrentFilePath + "\\" +
                            CacheLocalFolderPath + FileName.Split('.')[0] + imageNo + ".pdf");
                        var paginator = document.GetPaginator(new SautinSoft.Document.PaginatorOptions());
                        var opt = new SautinSoft.Document.ImageSaveOptions();

                        // Upscaled pages are rendered at 170 DPI and then enlarged; the plain path
                        // renders straight at 240 DPI.
                        if (DMSLocalFolderUseUpscale[ID])
                        {
                            opt.DpiX = 170;
                            opt.DpiY = 170;
                            using (var bitmap = paginator.Pages[0].Rasterize(opt, SautinSoft.Document.Color.White))
                            using (var outputStream = new FileStream(CurrentFilePath + "\\" +
                                                                     CacheLocalFolderPath + FileName.Split('.')[0] + imageNo +
                                                                     ".png", FileMode.Create))
                            {
                                // Save as PNG format.
                                bitmap.Encode(outputStream, SkiaSharp.SKEncodedImageFormat.Png, 100);
                            }

                            MyFunctions.AddPurMessage("StartUpscale AIs");
                            // UpscaleAI reads LocalCache\<name><n>.png relative to the working
                            // directory and replaces the PNG at the absolute Output path. When the
                            // working directory is the program folder, these are the same file.
                            UpscaleAI(FileName.Split('.')[0] + imageNo + ".png",
                                CurrentFilePath + "\\" + CacheLocalFolderPath + FileName.Split('.')[0] + imageNo + ".png",
                                CacheLocalFolderPath);
                        }
                        else
                        {
                            // Set the desired output properties, here set image dpi. Increase DpiX and DpiY to enhance image quality
                            opt.DpiX = 240;
                            opt.DpiY = 240;


                            MyFunctions.AddPurMessage("Kein Hochskalieren");
                            using (var bitmap = paginator.Pages[0].Rasterize(opt, SautinSoft.Document.Color.White))
                            using (var outputStream = new FileStream(CurrentFilePath + "\\" +
                                                                     CacheLocalFolderPath + FileName.Split('.')[0] + imageNo +
                                                                     ".png", FileMode.Create))
                            {
                                // Save as PNG format.
                                bitmap.Encode(outputStream, SkiaSharp.SKEncodedImageFormat.Png, 100);
                            }
                        }


                        MyFunctions.AddPurMessage("Step 4 PNG erstellt: " + CurrentFilePath + "\\" +
                            CacheLocalFolderPath + FileName.Split('.')[0] + imageNo + ".png");

                        // Page index i is passed as the start index, and the file's base name as
                        // the fallback text for pages without a code.
                        if (DMSLocalFolderUseQR[ID] || DMSLocalFolderUseBarCode[ID])
                        {
                            MyFunctions.AddPurMessage("Export PDF Seite " + i);
                            CheckQRCodeLocal(
                                CurrentFilePath + "\\" + CacheLocalFolderPath + FileName.Split('.')[0] + imageNo +
                                ".png", FileName.Split('.')[0], ID, i);
                        }

                        // Set per page after detection; with both flags on, BARCODE is the final
                        // value that GetResultQRText sees.
                        if (DMSLocalFolderUseQR[ID])
                            DMSValidationType = "QR";

                        if (DMSLocalFolderUseBarCode[ID])
                            DMSValidationType = "BARCODE";

                        MyFunctions.AddPurMessage("Step 5");
                        imageNo++;
                        nextPage = false;
                    }
                }
                catch
                {
                }

            inputDocument.Close();
            MyFunctions.AddPurMessage("Finished Stage 1");
            MyFunctions.AddPurMessage("OriginalInput: " + PdfPath + "\\" + FileName.Split('.')[0] + ".pdf");
            MyFunctions.AddPurMessage("FileName: " + CurrentFilePath + "\\" + CacheLocalFolderPath +
                                      FileName.Split('.')[0]);
            MyFunctions.AddPurMessage("DestinationPath: " + destinationPath);
            MyFunctions.AddPurMessage("FileName.Split('.')[0]: " + FileName.Split('.')[0]);
            MyFunctions.AddPurMessage("FileName.Split('.')[0]: " + ArchivPath);

            // Export runs only when QR mode is on, so barcode-only slots stop after detection. The
            // second argument is the cache path plus the base name without extension, from which
            // the export derives its OCR file names.
            if (DMSLocalFolderUseQR[ID])
            {
                if (DMSLocalAnalyzeType[ID] == 0)
                    ExportQRPDF(PdfPath + "\\" + FileName.Split('.')[0] + ".pdf",
                        CurrentFilePath + "\\" + CacheLocalFolderPath + FileName.Split('.')[0], destinationPath,
                        FileName.Split('.')[0], ArchivPath, ID);
                else if (DMSLocalAnalyzeType[ID] == 1)
                    ExportQRPDFParamter(PdfPath + "\\" + FileName.Split('.')[0] + ".pdf",
                        CurrentFilePath + "\\" + CacheLocalFolderPath + FileName.Split('.')[0], destinationPath,
                        FileName.Split('.')[0], ArchivPath, ID);
            }

            MyFunctions.AddPurMessage("Finished Stage 1");
        }

        /// <summary>
        /// SharePoint path without QR grouping. It renders each page to JPEG, keeps a copy in the
        /// OCR folder, and makes one PDF per page by OCR or by splitting. It uploads each JPEG as a
        /// preview and classifies the text, then merges the page PDFs and uploads the result
        /// without a preview.
        /// </summary>
        public static void ConvertPDFtoPNG(string PdfPath, string destinationPath,
            Microsoft.SharePoint.Client.ClientContext ctx, string FileName, int DMSEntryIndex)
        {
            string CurrentFilePath = FileSystem.LocalFilePath("", "");
            var nextPage = false;
            var imageNo = 0;
            MyFunctions.AddPurMessage("ConvertPath: " + PdfPath);

            MyFunctions.AddPurMessage("destinationPath: " + destinationPath);

            MyFunctions.AddPurMessage("Step 0");

            string convert = PdfPath.Replace(@"\", "/");
            SautinSoft.Document.DocumentCore document;

            // The first Load only logs a failure. The second Load, outside any try, throws that
            // failure to the caller, so an unreadable file stops the method here.
            try
            {
                document = SautinSoft.Document.DocumentCore.Load(convert);
            }
            catch (Exception ex)
            {
                MyFunctions.AddPurMessage("erro_" + ex);
            }

            document = SautinSoft.Document.DocumentCore.Load(convert);

            var paginator = document.GetPaginator(new SautinSoft.Document.PaginatorOptions());


            FinalDocumentType = "Not Found";
            MyFunctions.AddPurMessage("Step 1");

            for (int i = 0; i < 200; i++) // Seite max 200
                try
                {
                    if (!nextPage)
                    {
                        var opt = new SautinSoft.Document.ImageSaveOptions();

                        // Set the desired output properties, here set image dpi. Increase DpiX and DpiY to enhance image quality
                        opt.DpiX = 190;
                        opt.DpiY = 190;

                        // Convert source document into image
                        using (var bitmap = paginator.Pages[i].Rasterize(opt, SautinSoft.Document.Color.White))
                        {
                            using (var outputStream = new FileStream(destinationPath + imageNo + ".jpg", FileMode.Create))
                            {
                                // Save as JPEG format.
                                bitmap.Encode(outputStream, SkiaSharp.SKEncodedImageFormat.Jpeg, 100);
                            }

                            // A second copy of each page goes into the Tesseract-OCR folder under
                            // FileName plus the page number.
                            using (var outputStreamBig = new FileStream(
                                CurrentFilePath + @"\" + "Tesseract-OCR" + @"\" + FileName + imageNo + ".jpg",
                                FileMode.Create))
                            {
                                // Save as JPEG format.
                                bitmap.Encode(outputStreamBig, SkiaSharp.SKEncodedImageFormat.Jpeg, 100);
                            }
                        }

                        if (DMSUseOCR[DMSEntryIndex])
                        {
                            MyFunctions.AddPurMessage("Step 2-a");
                            ConvertToOCR(destinationPath.Split('/')[1] + imageNo + ".jpg");
                        }
                        else
                        {
                            SplitDocuments(CurrentFilePath + @"\" + "Cache" + @"\" + FileName.Split('.')[0] + ".pdf",
                                CurrentFilePath + @"\" + "CacheOCR" + @"\" + FileName.Split('.')[0] + ".pdf", i);
                        }


                        MyFunctions.AddPurMessage("Step 3");
                        // The preview upload uses the absolute path so that UploadFile can check
                        // the file's size in its folder.
                        UploadFile(CurrentFilePath + "\\" + destinationPath + imageNo + ".jpg", ctx);
                        MyFunctions.AddPurMessage("Step 4");
                        CheckPDFType(PDFGetText(destinationPath + imageNo + ".jpg"));
                        MyFunctions.AddPurMessage("Step 5");
                        imageNo++;
                        nextPage = false;
                    }
                }
                catch
                {
                }

            MyFunctions.AddPurMessage("Final DocumentType: " + FinalDocumentType);

            MyFunctions.AddPurMessage("Fehler Finished stage 0");
            // The merge base is the last '/' segment of destinationPath under CacheOCR, matching
            // the names that ConvertToOCR and SplitDocuments wrote; PDF/A follows the entry's
            // setting.
            ConvertOCRToPDF(
                CurrentFilePath + @"\" + "CacheOCR" + @"\" +
                destinationPath.Split('/')[destinationPath.Split('/').Length - 1], DMSUsePDFA[DMSEntryIndex]);
            MyFunctions.AddPurMessage("Fehler Finished stage 1");

            // QRTypeL is false, so no placeholder preview is uploaded; the page JPEGs were already
            // uploaded in the loop.
            UploadOCRFile(
                CurrentFilePath + @"\" + "CacheOCR" + @"\" +
                destinationPath.Split('/')[destinationPath.Split('/').Length - 1] + ".pdf", ctx, false);
        }

        /// <summary>
        /// Runs the external Tesseract OCR on one image in Cache and leaves a searchable PDF at
        /// CacheOCR\&lt;name&gt;.pdf, where &lt;name&gt; is the argument before its first '.'. It
        /// works through fixed files in the Tesseract-OCR folder (Start.bat, Delete.bat, out.pdf,
        /// Finished.txt), so calls must not overlap.
        /// </summary>
        public static void ConvertToOCR(string tmpFilename)
        {
            MyFunctions.AddPurMessage("2.2" + tmpFilename);
            string PdfPath = tmpFilename;
            string startupPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            ProcessStartInfo start = new ProcessStartInfo();

            String tmppath = "";
            string[] TempInput = new string[200];
            // Builds the working-copy name: each character whose code equals one of the seven
            // values tested below becomes 'x', and all others are copied, so the batch file never
            // sees those characters.
            for (int i = 0; i < PdfPath.Length; i++)
            {
                if (PdfPath[i] == 246)
                {
                    TempInput[i] = "ö";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 214)
                {
                    TempInput[i] = "Ö";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 228)
                {
                    TempInput[i] = "ä";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 196)
                {
                    TempInput[i] = "Ä";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 252)
                {
                    TempInput[i] = "ü";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 220)
                {
                    TempInput[i] = "Ü";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 223)
                {
                    TempInput[i] = "ß";
                    tmppath += "x";
                }
                else
                {
                    tmppath += PdfPath[i];
                }
            }

            MyFunctions.AddPurMessage("2.3" + tmpFilename);
            // The copy uses relative paths, while the batch files use the assembly folder. Both
            // refer to the same Tesseract-OCR folder only when the working directory is the
            // program folder. An existing copy is overwritten.
            File.Copy(CacheFolderPath + PdfPath, "Tesseract-OCR/" + tmppath, true);
            Thread.Sleep(2000);

            MyFunctions.AddPurMessage("2.4" + tmpFilename);
            TextWriter tw3 = new StreamWriter(
                Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                @"\Tesseract-OCR\Start.bat");
            // Start.bat changes into the OCR folder and runs tesseract with the bundled tessdata,
            // the 'deu' language and PDF output into out.pdf. It then creates Finished.txt as a
            // completion marker.
            tw3.WriteLine("cd \"" +
                          Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                          @"\Tesseract-OCR""");
            tw3.WriteLine("tesseract --tessdata-dir \"" +
                          Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                          "\\Tesseract-OCR\\tessdata\" \"" + tmppath + "\" out -l deu PDF\n @echo off\n break>\"Finished.txt\"");
            tw3.Close();

            start.WorkingDirectory = startupPath + @"\Tesseract-OCR\";
            start.FileName = startupPath + @"\Tesseract-OCR\launch_bat.vbs";
            Process proc = new Process {StartInfo = start, EnableRaisingEvents = true};
            // launch_bat.vbs is started from the OCR folder. WaitForExit covers only that process,
            // so completion is taken from the marker file instead.
            proc.Start();
            proc.WaitForExit();

            MyFunctions.AddPurMessage("2.5" + tmpFilename);
            bool tmpIsExist = true;
            // Polls once per second until Finished.txt appears, then deletes it so the next call
            // waits again. If the batch never writes the marker, this loop does not end.
            while (tmpIsExist)
            {
                if (File.Exists(startupPath + @"\Tesseract-OCR\Finished.txt"))
                {
                    File.Delete(startupPath + @"\Tesseract-OCR\Finished.txt");
                    tmpIsExist = false;
                }

                Thread.Sleep(1000);
            }

            Thread.Sleep(1000);

            // Delete.bat removes the working copy of the image so the next call starts with a
            // clean folder.
            tw3 = new StreamWriter(startupPath + "\\Tesseract-OCR\\Delete.bat");
            tw3.WriteLine("cd " + Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                          "\\Tesseract-OCR\\");
            tw3.WriteLine("del \"" + tmppath + "\" /s /f /q \n");
            tw3.Close();
            start.WorkingDirectory = startupPath + @"\Tesseract-OCR\";
            start.FileName = startupPath + @"\Tesseract-OCR\Delete.bat";
            proc = new Process {StartInfo = start, EnableRaisingEvents = true};
            proc.Start();
            proc.WaitForExit();

            MyFunctions.AddPurMessage("2.6" + startupPath);
            MyFunctions.AddPurMessage("2.6.1 " + startupPath + @"\Tesseract-OCR\out.pdf");
            MyFunctions.AddPurMessage("2.6.2 " + startupPath + @"\CacheOCR\" + PdfPath.Split('.')[0] + ".pdf");
            // out.pdf is copied with overwrite to CacheOCR under the original name before the
            // first '.', so 'scan0.jpg' yields CacheOCR\scan0.pdf, the page naming that
            // ConvertOCRToPDF collects.
            File.Copy(startupPath + @"\Tesseract-OCR\out.pdf",
                startupPath + @"\CacheOCR\" + PdfPath.Split('.')[0] + ".pdf", true);
            Thread.Sleep(1000);

            // Removing out.pdf means a later run that produces no output fails at its copy instead
            // of reusing this page's result.
            tw3 = new StreamWriter(startupPath + @"\Tesseract-OCR\Delete.bat");
            tw3.WriteLine("cd " + Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                          @"\Tesseract-OCR\");
            tw3.WriteLine("del out.pdf/s /f /q \n");
            tw3.Close();
            start.WorkingDirectory = startupPath + @"\Tesseract-OCR\";
            start.FileName = startupPath + @"\Tesseract-OCR\Delete.bat";
            proc = new Process {StartInfo = start, EnableRaisingEvents = true};
            proc.Start();
            proc.WaitForExit();

            MyFunctions.AddPurMessage("2.7" + tmpFilename);
        }

        /// <summary>
        /// With UsePDFA, rewrites FileName in place as PDF/A-3b, using the same load options as the
        /// other PDF/A conversions in this class.
        /// </summary>
        public static void ConvertToPDFASimple(string FileName, bool UsePDFA)
        {
            if (UsePDFA)
            {
                var loadOptions = new SautinSoft.Document.PdfLoadOptions();

                // Setting 3 options below may change input PDF pages.
                loadOptions.RasterizeVectorGraphics = false;
                loadOptions.DetectTables = false;
                loadOptions.PreserveEmbeddedFonts = SautinSoft.Document.PropertyState.False;

                // Invisible text prevents TEXT OVERLAPING after conversion to PDFA.
                // Please remove this line only if you want to produce PDFA but 
                // text after result will be invisible (PDF/A-3b doesn't support invisible text).  
                // It it usable if you want to make selectable and searchable text only.
                loadOptions.ShowInvisibleText = true;

                // Load PDF document
                var dc = SautinSoft.Document.DocumentCore.Load(FileName, loadOptions);

                // Save to PDFA format.
                // About PDF/A-3: https://en.wikipedia.org/wiki/PDF/A#PDF.2FA-3
                // About PDF/A-3 compliance in .Net projects (C#, VB.NET, etc.): http://www.sautinsoft.com/products/document/help/net/developer-guide/export-pdf-pdfa-compliance.php
                var saveOptions = new SautinSoft.Document.PdfSaveOptions();
                saveOptions.Compliance = SautinSoft.Document.PdfCompliance.PDF_A3b;
                dc.Save(FileName, saveOptions);
            }
            else
            {
                File.Copy(FileName, FileName);
            }

            // The file removed here is FileName + 'tmp.pdf', so 'a.pdf' gives 'a.pdftmp.pdf'.
            // File.Delete does not throw for a missing file, so the catch logs only real failures
            // such as a locked file.
            try
            {
                File.Delete(FileName + "tmp.pdf");
            }
            catch (Exception ex)
            {
                MyFunctions.AddPurMessage("ConvertToPDFASimple: " + ex);
            }
        }

        /// <summary>
        /// Excel-to-PDF conversion through Office automation. Failures are logged and swallowed, so
        /// callers must check for the output file themselves.
        /// </summary>
        public static void ConvertXLSXtoPDF(string PdfPath, string destinationPath)
        {
            ExcelInteropToPdfConvertor excelToPdfConverterInteropUsage = new ExcelInteropToPdfConvertor();

            try
            {
                excelToPdfConverterInteropUsage.ConvertToPdf(PdfPath, destinationPath);
            }
            catch (Exception ex)
            {
                MyFunctions.AddPurMessage("Error Excel Convertor: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies pages Von to Bis (1-based, inclusive) of OrginalFile into FileName, running OCR
        /// or PDF/A conversion through a temp file when the slot asks for it. It returns true once
        /// the page copy is saved, even if the later OCR or PDF/A step fails. Names of 256
        /// characters or more are skipped and return false.
        /// </summary>
        public static bool CreateNewPDF(string OrginalFile, string FileName, int ID, string[] FileNames,
            string[] TempFilePNG, int Von, int Bis)
        {
            bool copyFinished = false;
            if (FileName.Length < 256)
            {
                // Get the directory & filename independently, allowing the full path to
                // be reconstructed by recombining its independent parts.
                string sPath = Path.GetDirectoryName(FileName);
                string sFile = Path.GetFileName(FileName);
                FileName = Path.Combine(sPath, sFile);

                // The intermediate file lives in BasisFolder\temp under the same file name, and
                // any leftover from an earlier run is deleted first.
                string tempFolder = Path.Combine(BasisFolder, "temp");
                if (!Directory.Exists(tempFolder))
                    Directory.CreateDirectory(tempFolder);

                string tempFile = Path.Combine(tempFolder, sFile);

                if (File.Exists(tempFile))
                    File.Delete(tempFile);

                try
                {
                    MyFunctions.AddPurMessage("Open OriginalInput: " + OrginalFile);

                    var inputDocument = PdfSharp.Pdf.IO.PdfReader.Open(OrginalFile,
                        PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                    var outputDocument = new PdfSharp.Pdf.PdfDocument();
                    outputDocument.Version = inputDocument.Version;
                    outputDocument.Info.Title = string.Format("Page {0} of {1}", 1, inputDocument.Info.Title);
                    outputDocument.Info.Creator = inputDocument.Info.Creator;

                    // FileNames must hold at least Bis entries; otherwise the lookup throws and
                    // the catch returns false. With Von = 2 and Bis = 3, zero-based pages 1 and 2
                    // are copied.
                    for (int i = Von; i <= Bis; i++)
                    {
                        string FilePath = FileNames[i - 1];

                        outputDocument.AddPage(inputDocument.Pages[i - 1]);
                    }

                    // OCR counts only when MyFunctions.TesseractPath is not empty. Either
                    // conversion needs the page copy in the temp file first, so that the converter
                    // can write the final name.
                    if (DMSLocalFolderUsePDFA[ID] ||
                        (DMSLocalFolderUseOCR[ID] && MyFunctions.TesseractPath != ""))
                    {
                        MyFunctions.AddPurMessage("Create New: " + tempFile);
                        outputDocument.Save(tempFile);
                    }
                    else
                    {
                        MyFunctions.AddPurMessage("Create New: " + FileName);
                        outputDocument.Save(FileName);
                    }

                    outputDocument.Close();
                    outputDocument.Dispose();
                    inputDocument.Close();
                    inputDocument.Dispose();
                    copyFinished = true;
                    // OCR takes precedence over PDF/A. If the converter reports failure, the
                    // unconverted temp copy is moved to FileName so that a usable file still
                    // exists. File.Move throws if FileName already exists, and the catch logs
                    // that.
                    if (DMSLocalFolderUseOCR[ID] && MyFunctions.TesseractPath != "")
                    {
                        MyFunctions.AddPurMessage("Use OCR for: " + tempFile);
                        // Receives the page PNGs with the same 1-based range, so TempFilePNG must
                        // line up with the PDF pages.
                        bool resultOCR =
                            MyConvert.ExecuteTesseractOCR(TempFilePNG, Von, Bis, FileName);

                        if (resultOCR)
                        {
                            MyFunctions.AddPurMessage("OCR create for: " + FileName);
                            File.Delete(tempFile);
                        }
                        else
                        {
                            MyFunctions.AddPurMessage("OCR failed for: " + FileName);
                            File.Move(tempFile, FileName);
                        }
                    }
                    else if (DMSLocalFolderUsePDFA[ID])
                    {
                        MyFunctions.AddPurMessage("Use PDFA for: " + tempFile);
                        bool resultPDFA = MyConvert.ConvertPDFToPDFA(tempFile, FileName);

                        if (resultPDFA)
                        {
                            MyFunctions.AddPurMessage("PDFA for: " + FileName);
                            File.Delete(tempFile);
                        }
                        else
                        {
                            MyFunctions.AddPurMessage("PDFA failed for: " + FileName);
                            File.Move(tempFile, FileName);
                        }
                    }
                }
                catch
                {
                    MyFunctions.AddPurMessage("Fehler Orginaldokument: " + OrginalFile);
                }
            }

            return copyFinished;
        }

        /// <summary>
        /// Disposes of a file that could not be processed. With the unprocessed option on and its
        /// folder present, the file is moved there under a new name and a mail reports the move; a
        /// failed move does nothing else. Otherwise a mail about deletion goes out before the
        /// delete is even attempted.
        /// </summary>
        private static void DateiUnverarbeitet(string FileName, int ID)
        {
            if (DMSLocalFolderUseUnprocessed[ID] && System.IO.Directory.Exists(DMSLocalFolderUnprocessed[ID]))
            {
                string tmpname = MainFunction.Get_NewFileName(FileName,
                    DMSLocalFolderUnprocessed[ID]);
                if (FileSystem.SafeFileMove(FileName, tmpname))
                {
                    MainFunction.SendErrorEmailMove(DMSLocalFolderEmailReciver[ID], DMSLocalFolderEmailSender[ID],
                        System.IO.Path.GetFileName(FileName), System.IO.Path.GetDirectoryName(FileName), tmpname,
                        tmpname);
                    MyFunctions.AddPurMessage("Uverabeitet Datei: " + FileName + " verschoben");
                    MyFunctions.WriteLog(tmpname + " verschoben");
                }
            }
            else
            {
                MainFunction.SendErrorEmailDelete(DMSLocalFolderEmailReciver[ID], DMSLocalFolderEmailSender[ID],
                    System.IO.Path.GetFileName(FileName), System.IO.Path.GetDirectoryName(FileName), FileName);
                if (FileSystem.SafeFileDelete(FileName))
                    MyFunctions.AddPurMessage("Unverarbeitet Datei: " + FileName + " gelöscht");
            }
        }

        /// <summary>
        /// Cuts the original PDF into one file per QR group in Output, named from the sanitized
        /// code or the configured rule, and optionally OCR- or PDF/A-converts each part. It then
        /// files the original as an unprocessed copy, archives it or deletes it, and mails about
        /// failures when the INI enables that. Finally it resets the group state and empties the
        /// local cache.
        /// </summary>
        public static void ExportQRPDF(string OriginalInput,string FileName, string Output,
            string FileNameNoExtension, string ArchivDirectory, int ID)
        {
            string CurrentFilePath = FileSystem.LocalFilePath("", "");

            if (!Directory.Exists(Path.Combine(CurrentFilePath, CacheLocalFolderPath)))
                Directory.CreateDirectory(Path.Combine(CurrentFilePath, CacheLocalFolderPath));

            PdfSharp.Pdf.PdfDocument inputDocument;

            MyFunctions.AddPurMessage("OriginalInput: " + OriginalInput);
            inputDocument =
                PdfSharp.Pdf.IO.PdfReader.Open(OriginalInput, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
            MyFunctions.AddPurMessage("OriginalInput2: " + OriginalInput);
            var haserror = false;


            // One output document is built per group, 0 to tmpQRCount. It holds tmpQRLast[a] pages
            // from tmpQRStartIndex[a] and is saved once for every found code name of the group, so
            // a group with two codes yields two identical files under different names.
            for (int a = 0; a < tmpQRCount + 1; a++)
            {
                PdfSharp.Pdf.PdfDocument outputDocument;

                outputDocument = new PdfSharp.Pdf.PdfDocument();
                outputDocument.Version = inputDocument.Version;
                outputDocument.Info.Title =
                    string.Format("Page {0} of {1}", (1), inputDocument.Info.Title);
                outputDocument.Info.Creator = inputDocument.Info.Creator;

                MyFunctions.AddPurMessage("tmpQRLast[a]: " + tmpQRLast[a]);

                for (int i = 0; i < tmpQRLast[a]; i++) outputDocument.AddPage(inputDocument.Pages[tmpQRStartIndex[a] + i]);

                // Counts the '|'-terminated entries. The last split part is the empty text after
                // the final '|', hence the loop bound tmpArraySize - 1. A null entry or one
                // without '|' gives size 1 and no files.
                int tmpArraySize = 1;
                if (tmpQRDecodeName[a] != null)
                {
                    if (tmpQRDecodeName[a].Contains("|"))
                    {
                        tmpArraySize = tmpQRDecodeName[a].Split('|').Length;
                    }
                }

                for (int s = 0; s < tmpArraySize - 1; s++)
                {
                    string FilePath = Output + "\\" + tmpQRDecodeName[a].Split('|')[s];
                    // haserror is set when a group's first entry is a fallback name, and it is
                    // never cleared. From then on no further file is written for this document,
                    // and the document counts as unprocessed.
                    if (s == 0)
                        if (!Convert.ToBoolean(tmpQRDecodeNameFound[a].Split('|')[s]))
                            haserror = true;

                    if (Convert.ToBoolean(tmpQRDecodeNameFound[a].Split('|')[s]) && !haserror)
                    {
                        // With the configuration option set, the name comes from the rule
                        // addressed by the group's hash index instead of from the code text.
                        if (DMSLocalFolderUseConfiguration[ID])
                            FilePath = Output + "\\" +
                                       GetResultQRText(tmpQRToUseIndex[a], tmpQRDecodeName[a].Split('|')[s],
                                           a);

                        // Finds a free name: 'Out\A.pdf' is tried first, then 'Out\A-0.pdf',
                        // 'Out\A-1.pdf' and so on.
                        string Exstension = ".pdf";
                        string Detail = "";
                        int Counter = -1;
                        string CounterText = "";
                        while (File.Exists(FilePath + Detail + CounterText + Exstension))
                        {
                            Counter++;
                            if (string.IsNullOrEmpty(Detail))
                            {
                                Detail = "-";
                                CounterText = Counter.ToString();
                            }
                            else
                            {
                                CounterText = Counter.ToString();
                            }
                        }

                        // Names longer than 255 characters are skipped with no file and no log
                        // entry, and the later OCR and delete steps are skipped with them.
                        if ((FilePath + Detail + CounterText + Exstension).Length > 255) continue;
                        outputDocument.Save(FilePath + Detail + CounterText + Exstension);
                        MyFunctions.WriteLog(FilePath + Detail + CounterText + Exstension + " erstellt");

                        // OCR route: the saved part is rendered page by page at 300 DPI into
                        // program\Cache as <base><i>.jpg, run through OCR, merged back and moved
                        // over the saved file. <base> is FileName cut at its first '.' and then
                        // reduced to its last '\' segment, so a dot anywhere in the path cuts it
                        // there.
                        if (DMSLocalFolderUseOCR[ID])
                        {
                            var document =
                                SautinSoft.Document.DocumentCore.Load(FilePath + Detail + CounterText + Exstension);
                            var paginator = document.GetPaginator(new SautinSoft.Document.PaginatorOptions());
                            var opt = new SautinSoft.Document.ImageSaveOptions();

                            // Set the desired output properties, here set image dpi. Increase DpiX and DpiY to enhance image quality
                            opt.DpiX = 300;
                            opt.DpiY = 300;

                            // Convert source document into image
                            for (int i = 0; i < paginator.Pages.Count; i++)
                            {
                                if (DMSLocalFolderUseUpscale[ID])
                                {
                                    using (var bitmap = paginator.Pages[i].Rasterize(opt, SautinSoft.Document.Color.White))
                                    using (var outputStream = new FileStream(CurrentFilePath + "\\" + "Cache" + "\\" +
                                                                             FileName.Split('.')[0].Split('\\')[
                                                                                 FileName.Split('.')[0].Split('\\')
                                                                                     .Length - 1] + i + ".png",
                                               FileMode.Create))
                                    {
                                        // Save as PNG format.
                                        bitmap.Encode(outputStream, SkiaSharp.SKEncodedImageFormat.Png, 100);
                                    }

                                    // Upscaling renders a PNG first and lets UpscaleAI write the
                                    // .jpg name that ConvertToOCR then reads.
                                    UpscaleAI(FileName.Split('.')[0].Split('\\')[FileName.Split('.')[0].Split('\\').Length - 1] +
                                              i + ".png",
                                        CurrentFilePath + "\\" + "Cache" + "\\" + FileName.Split('.')[0].Split('\\')[
                                            FileName.Split('.')[0].Split('\\').Length - 1] + i + ".jpg", "Cache\\");
                                }
                                else
                                {
                                    using (var bitmap = paginator.Pages[i].Rasterize(opt, SautinSoft.Document.Color.White))
                                    using (var outputStream = new FileStream(CurrentFilePath + "\\" + "Cache" + "\\" +
                                                                             FileName.Split('.')[0].Split('\\')[
                                                                                 FileName.Split('.')[0].Split('\\')
                                                                                     .Length - 1] + i + ".jpg",
                                               FileMode.Create))
                                    {
                                        // Save as JPEG format.
                                        bitmap.Encode(outputStream, SkiaSharp.SKEncodedImageFormat.Jpeg, 100);
                                    }
                                }

                                if (DMSLocalFolderUseOCR[ID])
                                    ConvertToOCR(
                                        FileName.Split('.')[0].Split('\\')[FileName.Split('.')[0].Split('\\').Length - 1]
                                        + i + ".jpg");
                            }

                            // Merges CacheOCR\<base><i>.pdf into CacheOCR\<base>.pdf. The saved
                            // part is deleted first because File.Move does not overwrite.
                            ConvertOCRToPDF(
                                CurrentFilePath + "\\" + "CacheOCR" + "\\" + FileName.Split('.')[0].Split('\\')[
                                    FileName.Split('.')[0].Split('\\').Length - 1],DMSLocalFolderUsePDFA[ID]);

                            if (File.Exists(FilePath + Detail + CounterText + Exstension))
                                File.Delete(FilePath + Detail + CounterText + Exstension);

                            File.Move(
                                CurrentFilePath + "\\" + "CacheOCR" + "\\" + FileName.Split('.')[0].Split('\\')[
                                    FileName.Split('.')[0].Split('\\').Length - 1] + ".pdf",
                                FilePath + Detail + CounterText + Exstension);
                        }
                        else
                        {
                            // Without OCR, the PDF/A conversion rewrites the saved part in place.
                            if (DMSLocalFolderUsePDFA[ID])
                            {
                                ConvertToPDFASimple(FilePath + Detail + CounterText + Exstension, true);
                            }
                        }

                        try
                        {
                            // A written file is removed when its tmpQRFileNotUse entry reads
                            // False; a null entry keeps every file of the group.
                            if (File.Exists(FilePath + Detail + CounterText + Exstension))
                                if (tmpQRFileNotUse[a] != null)
                                    if (!Convert.ToBoolean(tmpQRFileNotUse[a].Split('|')[s]))
                                        File.Delete(FilePath + Detail + CounterText + Exstension);
                        }
                        catch (Exception ex)
                        {
                            MyFunctions.AddPurMessage(ex + "");
                        }
                    }
                }

                outputDocument.Close();
                outputDocument.Dispose();
            }

            inputDocument.Close();
            inputDocument.Dispose();
            string originalFileDetail = "";
            int originalFileCounter = -1;
            string originalFileCounterText = "";
            while (File.Exists(Output + "\\" + FileNameNoExtension + originalFileDetail + originalFileCounterText +
                               ".pdf"))
            {
                originalFileCounter++;
                if (string.IsNullOrEmpty(originalFileDetail))
                {
                    originalFileDetail = "-";
                    originalFileCounterText = originalFileCounter.ToString();
                }
                else
                {
                    originalFileCounterText = originalFileCounter.ToString();
                }
            }

            string UnprocessedFileDetail = "";
            int UnprocessedFileCounter = -1;
            string UnprocessedFileCounterText = "";
            // Finds a free '<name>', '<name>-0', '<name>-1' and so on against ArchivDirectory. The
            // same suffix is reused for the unprocessed copy and in the mail text.
            while (File.Exists(ArchivDirectory + "\\" + FileNameNoExtension + UnprocessedFileDetail +
                               UnprocessedFileCounterText + ".pdf"))
            {
                UnprocessedFileCounter++;
                if (string.IsNullOrEmpty(UnprocessedFileDetail))
                {
                    UnprocessedFileDetail = "-";
                    UnprocessedFileCounterText = UnprocessedFileCounter.ToString();
                }
                else
                {
                    UnprocessedFileCounterText = UnprocessedFileCounter.ToString();
                }
            }

            // A document counts as unprocessed when haserror was set. If the copy fails, it is
            // retried once after deleting a target of the same name.
            if (haserror && DMSLocalFolderUseUnprocessed[ID])
            {
                try
                {
                    File.Copy(OriginalInput, DMSLocalFolderUnprocessed[ID] + "\\" + FileNameNoExtension +
                                              UnprocessedFileDetail + UnprocessedFileCounterText + ".pdf");
                }
                catch (Exception ex)
                {
                    MyFunctions.AddPurMessage("NoQRonfirstSide Exception: " + ex);
                    try
                    {
                        File.Delete(DMSLocalFolderUnprocessed[ID] + "\\" + FileNameNoExtension +
                                    UnprocessedFileDetail + UnprocessedFileCounterText + ".pdf");
                        File.Copy(OriginalInput, DMSLocalFolderUnprocessed[ID] + "\\" + FileNameNoExtension +
                                                  UnprocessedFileDetail + UnprocessedFileCounterText + ".pdf");
                    }
                    catch (Exception ex2)
                    {
                        MyFunctions.AddPurMessage("Delete File in unprocessed:" + DMSLocalFolderUnprocessed[ID] +
                                                  "\\" + FileNameNoExtension + UnprocessedFileDetail +
                                                  UnprocessedFileCounterText + ".pdf");
                        MyFunctions.AddPurMessage("OriginalInput" + OriginalInput);
                        MyFunctions.AddPurMessage("Delete File in unprocessed Exception:" + ex2);
                    }
                }

                // MyFunctions.Write_Missing_INI is called with the default '0' before the value is
                // read, and mail goes out only when the value reads '1'.
                MyFunctions.Write_Missing_INI("EmailSettings", "Enabled", "0", "");
                if (MyFunctions.Get_InI("EmailSettings", "Enabled", "0", "") == "1")
                {
                    MyFunctions.AddPurMessage("Das Emailversand ist aktiviert: Ja");

                    string emailBasis = "<html><head><title>Dokument Verarbeitung</title></head><body>";
                    // Table, email body text
                    emailBasis += "<table border=\"0\" width=\"100%\" cellpadding=\"5\" cellspacing=\"0\"><tr><td>";

                    // Closing table markup, closing body - html tags
                    string emailEnd = "</td></tr></table></body></html>";

                    string emailTo = DMSLocalFolderEmailReciver[ID] ?? "";
                    string emailFrom = DMSLocalFolderEmailSender[ID] ?? "";

                    // Email Subject
                    string emailSubject = "Dokument Verarbeitung Fehlgeschlagen";

                    // Message
                    string emailBody = "DMS Server Software<br>Das Dokument mit den Namen " + FileNameNoExtension +
                                       " unter dem Pfad „" + DMSLocalFolderUnprocessed[ID] + "\\" +
                                       FileNameNoExtension + UnprocessedFileDetail + UnprocessedFileCounterText + ".pdf";
                    emailBody +=
                        "<br>konnte nicht verarbeitet werden“.<br>Gründe hierfür sind:<ul><li>die erste Seite des Dokumentes hat keinen QR-Code</li><li>die Datei ist nicht lesbar</li></ul><br>";

                    emailBody += "Die Datei wurde verschoben nach " + DMSLocalFolderUnprocessed[ID] + "\\" +
                                 FileNameNoExtension + UnprocessedFileDetail + UnprocessedFileCounterText + ".pdf“.";

                    string tmpbody = emailBasis + emailBody + emailEnd;
                    bool emailFinished = true;

                    // Up to four send attempts. Each failure waits five seconds, and after the
                    // fourth attempt EmailError reaches 4 and the loop stops, whether or not a
                    // mail went out.
                    int EmailError = 0;
                    while (emailFinished)
                    {
                        bool returnisTrue =
                            MyFunctions.SendeEmailWithAttachmant(emailTo, emailSubject, tmpbody, true, "");
                        if (returnisTrue)
                        {
                            emailFinished = false;
                            MyFunctions.AddPurMessage("Email wurde erfolgreich gesendet: von " + emailFrom + " zu " +
                                                      emailTo);
                        }
                        else
                        {
                            MyFunctions.AddPurMessage("Keine Internet Verbindung zu Email Provider");

                            System.Threading.Thread.Sleep(5000);
                        }

                        EmailError++;
                        if (EmailError > 3)
                        {
                            //Email versand abgebrochen...
                            emailFinished = false;
                        }
                    }
                }
            }

            // The original is moved into the archive under the free name found above, or deleted
            // when archiving is off. A failed move is logged, and the original stays in the input
            // folder.
            if (DMSLocalFolderUseArchiv[ID])
            {
                MyFunctions.AddPurMessage("DMSLocalFolderUseArchiv[ID] from : $" + OriginalInput);
                MyFunctions.AddPurMessage("DMSLocalFolderUseArchiv[ID] to : $" + ArchivDirectory + "\\" +
                                          FileNameNoExtension + UnprocessedFileDetail + UnprocessedFileCounterText +
                                          ".pdf");
                try
                {
                    File.Move(OriginalInput, ArchivDirectory + "\\" + FileNameNoExtension + UnprocessedFileDetail +
                                             UnprocessedFileCounterText + ".pdf");
                }
                catch (Exception ex)
                {
                    MyFunctions.AddPurMessage("File Move Local Error: " + ex);
                }
            }
            else
            {
                File.Delete(OriginalInput);
            }

            // Group state is cleared before the cache is emptied, so the next document starts from
            // slot 0; files that are still locked are skipped silently.
            ResettmpQR();

            if (!Directory.Exists(CurrentFilePath + "\\" + CacheLocalFolderPath))
                Directory.CreateDirectory(CurrentFilePath + "\\" + CacheLocalFolderPath);

            string[] fileEntries =
                Directory.GetFiles(CurrentFilePath + "\\" + CacheLocalFolderPath);

            MyFunctions.AddPurMessage("fileEntries PATH: " + CurrentFilePath + "\\" + CacheLocalFolderPath);
            foreach (string fileName in fileEntries)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Variant of ExportQRPDF for codes that carry fields such as 'filepath:' and 'filename:'.
        /// Each part is saved under Output\&lt;path&gt;\&lt;name&gt; and refused when it would
        /// resolve outside Output. Mail about unprocessed documents follows the slot's own email
        /// switch instead of the INI value.
        /// </summary>
        public static void ExportQRPDFParamter(string OriginalInput, string FileName, string Output,
            string FileNameNoExtension, string ArchivDirectory, int ID)
        {
            string CurrentFilePath = FileSystem.LocalFilePath("", "");

            if (!Directory.Exists(Path.Combine(CurrentFilePath, CacheLocalFolderPath)))
                Directory.CreateDirectory(Path.Combine(CurrentFilePath, CacheLocalFolderPath));

            PdfSharp.Pdf.PdfDocument inputDocument;

            inputDocument =
                PdfSharp.Pdf.IO.PdfReader.Open(OriginalInput, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
            var haserror = false;


            for (int a = 0; a < tmpQRCount + 1; a++)
            {
                PdfSharp.Pdf.PdfDocument outputDocument;

                outputDocument = new PdfSharp.Pdf.PdfDocument();
                outputDocument.Version = inputDocument.Version;
                outputDocument.Info.Title =
                    string.Format("Page {0} of {1}", (1), inputDocument.Info.Title);
                outputDocument.Info.Creator = inputDocument.Info.Creator;

                MyFunctions.AddPurMessage("tmpQRLast[a]: " + tmpQRLast[a]);

                for (int i = 0; i < tmpQRLast[a]; i++) outputDocument.AddPage(inputDocument.Pages[tmpQRStartIndex[a] + i]);

                int tmpArraySize = 1;
                // Unlike ExportQRPDF, this method does not check for a null entry, so one throws
                // NullReferenceException, which nothing in this method catches.
                if (tmpQRDecodeName[a].Contains("|"))  
                {
                    tmpArraySize = tmpQRDecodeName[a].Split('|').Length;
                }

                // The first group must contain at least one field marker, otherwise the document
                // is flagged as unprocessed. The markers are matched case-sensitively, in lower
                // case.
                if (tmpQRDecodeName[a].Contains("filepath:") || tmpQRDecodeName[a].Contains("filename:") ||
                    tmpQRDecodeName[a].Contains("präfix:"))
                {
                }
                else
                {
                    if (a == 0)
                        haserror = true;
                }

                for (int s = 0; s < tmpArraySize - 1; s++)
                {
                    // Entries without a marker are skipped, and no file is written for them.
                    if (tmpQRDecodeName[a].Split('|')[s].Contains("filepath:") ||
                        tmpQRDecodeName[a].Split('|')[s].Contains("filename:") ||
                        tmpQRDecodeName[a].Split('|')[s].Contains("präfix:"))
                    {
                        // The path comes from 'Dateiname' or 'filepath' and the name from
                        // 'filename'; each value is the text after the field's first ':'. A code
                        // without a 'filename' field makes FileParameter throw. For
                        // 'filepath:Kunden;filename:Rechnung+date', the path is 'Kunden' and the
                        // name is 'Rechnung_' plus the current date.
                        string path = FileParameter(tmpQRDecodeName[a].Split('|')[s], 1);
                        string name = FileParameter(tmpQRDecodeName[a].Split('|')[s], 2);
                        // A leading '_' is stripped from both parts, and '\_' collapses to '\', so
                        // 'Kunden\_A' becomes 'Kunden\A'. An empty name throws at name[0].
                        path = path.Replace(@"\_", @"\");
                        if (path.StartsWith("_"))
                            path = path.Remove(0, 1);
                        if (name[0] == '_')
                            name = name.Remove(0, 1);

                        // The subfolder is created only when it resolves inside Output; a path
                        // such as '..\x' resolves outside and is not created.
                        if (IsPathInsideFolder(Output, Path.Combine(Output, path)) &&
                            !Directory.Exists(Path.Combine(Output, path)))
                            Directory.CreateDirectory(Path.Combine(Output, path));

                        string FilePath = Path.Combine(Output, path) + "\\" + name;
                        if (s == 0)
                            if (!Convert.ToBoolean(tmpQRDecodeNameFound[a].Split('|')[s]))
                                haserror = true;

                        if (Convert.ToBoolean(tmpQRDecodeNameFound[a].Split('|')[s]) && !haserror)
                        {
                            if (DMSLocalFolderUseConfiguration[ID])
                                FilePath = Output + "\\" +
                                           GetResultQRText(tmpQRToUseIndex[a], tmpQRDecodeName[a].Split('|')[s],
                                               a);

                            string Exstension = ".pdf";
                            string Detail = "";
                            int Counter = -1;
                            string CounterText = "";
                            while (File.Exists(FilePath + Detail + CounterText + Exstension))
                            {
                                Counter++;
                                if (string.IsNullOrEmpty(Detail))
                                {
                                    Detail = "-";
                                    CounterText = Counter.ToString();
                                }
                                else
                                {
                                    CounterText = Counter.ToString();
                                }
                            }

                            // A second guard on the full file name, which also catches names that
                            // climb out of Output through the name field.
                            if (!IsPathInsideFolder(Output, FilePath + Detail + CounterText + Exstension))
                            {
                                MyFunctions.AddPurMessage("Zielpfad liegt außerhalb des Ausgabeordners: " +
                                                          FilePath + Detail + CounterText + Exstension);
                                continue;
                            }

                            string tmpfolder = Path.GetDirectoryName(FilePath + Detail + CounterText + Exstension);

                            if (!Directory.Exists(tmpfolder)) Directory.CreateDirectory(tmpfolder);

                            string tmpFilename = Path.GetFileName(FilePath + Detail + CounterText + Exstension);
                            string path2 = Path.Combine(tmpfolder, tmpFilename);


                            // Path.Combine rebuilds the same path from its parts; anything longer
                            // than 255 characters is skipped.
                            if (path2.Length > 255) continue;
                            outputDocument.Save(path2);
                            MyFunctions.WriteLog(path2 + " erstellt");

                            // Same OCR route as in ExportQRPDF, but the pages are rendered at 190
                            // DPI.
                            if (DMSLocalFolderUseOCR[ID])
                            {
                                var document = SautinSoft.Document.DocumentCore.Load(path2);
                                var paginator = document.GetPaginator(new SautinSoft.Document.PaginatorOptions());
                                var opt = new SautinSoft.Document.ImageSaveOptions();

                                // Set the desired output properties, here set image dpi. Increase DpiX and DpiY to enhance image quality
                                opt.DpiX = 190;
                                opt.DpiY = 190;

                                // Convert source document into image
                                for (int i = 0; i < paginator.Pages.Count; i++)
                                {
                                    if (DMSLocalFolderUseUpscale[ID])
                                    {
                                        MyFunctions.AddPurMessage("Upscale");
                                        using (var bitmap = paginator.Pages[i].Rasterize(opt, SautinSoft.Document.Color.White))
                                        using (var outputStream = new FileStream(CurrentFilePath + "\\" + "Cache" + "\\" +
                                                                                 FileName.Split('.')[0].Split('\\')[
                                                                                     FileName.Split('.')[0].Split('\\')
                                                                                         .Length - 1] + i + ".png",
                                                   FileMode.Create))
                                        {
                                            // Save as PNG format.
                                            bitmap.Encode(outputStream, SkiaSharp.SKEncodedImageFormat.Png, 100);
                                        }

                                        UpscaleAI(
                                            FileName.Split('.')[0].Split('\\')[FileName.Split('.')[0].Split('\\').Length - 1] +
                                            i + ".png",
                                            CurrentFilePath + "\\" + "Cache" + "\\" + FileName.Split('.')[0].Split('\\')[
                                                FileName.Split('.')[0].Split('\\').Length - 1] + i + ".jpg", "Cache\\");
                                    }
                                    else
                                    {
                                        MyFunctions.AddPurMessage("No Upscale");
                                        using (var bitmap = paginator.Pages[i].Rasterize(opt, SautinSoft.Document.Color.White))
                                        using (var outputStream = new FileStream(CurrentFilePath + "\\" + "Cache" + "\\" +
                                                                                 FileName.Split('.')[0].Split('\\')[
                                                                                     FileName.Split('.')[0].Split('\\')
                                                                                         .Length - 1] + i + ".jpg",
                                                   FileMode.Create))
                                        {
                                            // Save as JPEG format.
                                            bitmap.Encode(outputStream, SkiaSharp.SKEncodedImageFormat.Jpeg, 100);
                                        }
                                    }

                                    if (DMSLocalFolderUseOCR[ID])
                                    {
                                        MyFunctions.AddPurMessage("Use OCR");
                                        ConvertToOCR(
                                            FileName.Split('.')[0].Split('\\')[FileName.Split('.')[0].Split('\\').Length - 1] +
                                            i + ".jpg");
                                    }
                                }

                                ConvertOCRToPDF(
                                    CurrentFilePath + "\\" + "CacheOCR" + "\\" + FileName.Split('.')[0].Split('\\')[
                                        FileName.Split('.')[0].Split('\\').Length - 1],DMSLocalFolderUsePDFA[ID]);

                                if (File.Exists(path2))
                                    File.Delete(path2);

                                File.Move(
                                    CurrentFilePath + "\\" + "CacheOCR" + "\\" + FileName.Split('.')[0].Split('\\')[
                                        FileName.Split('.')[0].Split('\\').Length - 1] + ".pdf", path2);
                            }
                            else
                            {
                                if (DMSLocalFolderUsePDFA[ID])
                                {
                                    // PDF/A without OCR converts the saved file in place; FilePath
                                    // plus its suffix names the same file as path2.
                                    ConvertToPDFASimple(FilePath + Detail + CounterText + Exstension, true);
                                }
                            }

                            try
                            {
                                if (File.Exists(FilePath + Detail + CounterText + Exstension))
                                    if (tmpQRFileNotUse[a] != null)
                                        if (!Convert.ToBoolean(tmpQRFileNotUse[a].Split('|')[s]))
                                            File.Delete(FilePath + Detail + CounterText + Exstension);
                            }
                            catch (Exception ex)
                            {
                                MyFunctions.AddPurMessage(ex + "");
                            }
                        }
                    }
                }

                outputDocument.Close();
                outputDocument.Dispose();
            }

            inputDocument.Close();
            inputDocument.Dispose();

            string originalFileDetail = "";
            int originalFileCounter = -1;
            string originalFileCounterText = "";
            while (File.Exists(Output + "\\" + FileNameNoExtension + originalFileDetail + originalFileCounterText +
                               ".pdf"))
            {
                originalFileCounter++;
                if (string.IsNullOrEmpty(originalFileDetail))
                {
                    originalFileDetail = "-";
                    originalFileCounterText = originalFileCounter.ToString();
                }
                else
                {
                    originalFileCounterText = originalFileCounter.ToString();
                }
            }

            string UnprocessedFileDetail = "";
            int UnprocessedFileCounter = -1;
            string UnprocessedFileCounterText = "";
            while (File.Exists(ArchivDirectory + "\\" + FileNameNoExtension + UnprocessedFileDetail +
                               UnprocessedFileCounterText + ".pdf"))
            {
                UnprocessedFileCounter++;
                if (string.IsNullOrEmpty(UnprocessedFileDetail))
                {
                    UnprocessedFileDetail = "-";
                    UnprocessedFileCounterText = UnprocessedFileCounter.ToString();
                }
                else
                {
                    UnprocessedFileCounterText = UnprocessedFileCounter.ToString();
                }
            }

            if (haserror && DMSLocalFolderUseUnprocessed[ID])
            {
                try
                {
                    File.Copy(OriginalInput, DMSLocalFolderUnprocessed[ID] + "\\" + FileNameNoExtension +
                                              UnprocessedFileDetail + UnprocessedFileCounterText + ".pdf");
                }
                catch (Exception ex)
                {
                    MyFunctions.AddPurMessage("NoQRonfirstSide Exception: " + ex);
                    try
                    {
                        File.Delete(DMSLocalFolderUnprocessed[ID] + "\\" + FileNameNoExtension +
                                    UnprocessedFileDetail + UnprocessedFileCounterText + ".pdf");
                        File.Copy(OriginalInput, DMSLocalFolderUnprocessed[ID] + "\\" + FileNameNoExtension +
                                                  UnprocessedFileDetail + UnprocessedFileCounterText + ".pdf");
                    }
                    catch (Exception ex2)
                    {
                        MyFunctions.AddPurMessage("Delete File in unprocessed:" + DMSLocalFolderUnprocessed[ID] +
                                                  "\\" + FileNameNoExtension + UnprocessedFileDetail +
                                                  UnprocessedFileCounterText + ".pdf");
                        MyFunctions.AddPurMessage("OriginalInput" + OriginalInput);
                        MyFunctions.AddPurMessage("Delete File in unprocessed Exception:" + ex2);
                    }
                }

                // Mail here depends on the slot's DMSLocalFolderUseEmail flag and uses the same
                // four-attempt loop as ExportQRPDF.
                if (DMSLocalFolderUseEmail[ID])
                {
                    MyFunctions.AddPurMessage("Das Emailversand ist aktiviert: Ja");
                    string emailBasis = "<html><head><title>Dokument Verarbeitung</title></head><body>";
                    // Table, email body text
                    emailBasis += "<table border=\"0\" width=\"100%\" cellpadding=\"5\" cellspacing=\"0\"><tr><td>";

                    // Closing table markup, closing body - html tags
                    string emailEnd = "</td></tr></table></body></html>";

                    string emailTo = DMSLocalFolderEmailReciver[ID] ?? "";
                    string emailFrom = DMSLocalFolderEmailSender[ID] ?? "";

                    // Email Subject
                    string emailSubject = "Dokument Verarbeitung Fehlgeschlagen";

                    // Message
                    string emailBody = "DMS Server Software<br>Das Dokument mit den Namen " + FileNameNoExtension +
                                       " unter dem Pfad „" + DMSLocalFolderUnprocessed[ID] + "\\" +
                                       FileNameNoExtension + UnprocessedFileDetail + UnprocessedFileCounterText + ".pdf";
                    emailBody +=
                        "<br>konnte nicht verarbeitet werden“.<br>Gründe hierfür sind:<ul><li>die erste Seite des Dokumentes hat keinen QR-Code</li><li>die Datei ist nicht lesbar</li></ul><br>";

                    emailBody += "Die Datei wurde verschoben nach " + DMSLocalFolderUnprocessed[ID] + "\\" +
                                 FileNameNoExtension + UnprocessedFileDetail + UnprocessedFileCounterText + ".pdf“.";

                    string tmpbody = emailBasis + emailBody + emailEnd;
                    bool emailFinished = true;


                    int EmailError = 0;
                    while (emailFinished)
                    {
                        bool returnisTrue =
                            MyFunctions.SendeEmailWithAttachmant(emailTo, emailSubject, tmpbody, true, "");
                        if (returnisTrue)
                        {
                            emailFinished = false;
                            MyFunctions.AddPurMessage("Email wurde erfolgreich gesendet: von " + emailFrom + " zu " +
                                                      emailTo);
                        }
                        else
                        {
                            MyFunctions.AddPurMessage("Keine Internet Verbindung zu Email Provider");

                            System.Threading.Thread.Sleep(5000);
                        }

                        EmailError++;
                        if (EmailError > 3)
                        {
                            //Email versand abgebrochen...
                            emailFinished = false;
                        }
                    }
                }
            }


            // The original is archived or deleted as in ExportQRPDF, using the free archive name
            // found above.
            if (DMSLocalFolderUseArchiv[ID])
            {
                MyFunctions.AddPurMessage("DMSLocalFolderUseArchiv[ID] from : $" + OriginalInput);
                MyFunctions.AddPurMessage("DMSLocalFolderUseArchiv[ID] to : $" + ArchivDirectory + "\\" +
                                          FileNameNoExtension + UnprocessedFileDetail + UnprocessedFileCounterText +
                                          ".pdf");
                try
                {
                    File.Move(OriginalInput, ArchivDirectory + "\\" + FileNameNoExtension + UnprocessedFileDetail +
                                             UnprocessedFileCounterText + ".pdf");
                }
                catch (Exception ex)
                {
                    MyFunctions.AddPurMessage("File Move Local Error: " + ex);
                }
            }
            else
            {
                File.Delete(OriginalInput);
            }

            ResettmpQR();

            string[] fileEntries =
                Directory.GetFiles(CurrentFilePath + "\\" + CacheLocalFolderPath);

            MyFunctions.AddPurMessage("fileEntries PATH: " + CurrentFilePath + "\\" + CacheLocalFolderPath);
            foreach (string fileName in fileEntries)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reports whether the file can be opened. The FileStream constructor used here asks for
        /// read and write access, so once the stream opens both flags are true, and the answer
        /// depends on whether opening throws. That happens, for example, for a missing or read-only
        /// file, or one that another process holds with conflicting sharing.
        /// </summary>
        public static bool FileAccessiable(string FilePath)
        {
            bool accessiable = true;

            try
            {
                using (FileStream stream = new FileStream(FilePath, FileMode.Open))
                {
                    bool canread = stream.CanRead;
                    bool canwrite = stream.CanWrite;
                    if (!canread || !canwrite)
                    {
                        accessiable = false;
                        MyFunctions.AddPurMessage("No Access");
                        MyFunctions.AddPurMessage("Kein Zugriff Auf Datei : " + FilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                accessiable = false;
                MyFunctions.AddPurMessage("No Access");
                MyFunctions.AddPurMessage("Kein Zugriff Auf Datei : " + ex);
            }

            return accessiable;
        }

        /// <summary>
        /// Pulls one value out of ';'-separated 'key:value' text. TypeID 0 reads the 'Präfix'
        /// field, 1 the 'Dateiname' field or else the 'filepath' field, 2 the 'filename' field, and
        /// any other TypeID gives ''. The value is the part after the first ':', run through
        /// FilterParamter, so 'filepath:C:\x' yields 'C'.
        /// </summary>
        public static string FileParameter(string Text, int TypeID)
        {
            var tmpText = "";
            if (TypeID == 0)
            {
                tmpText = FilterParamter(Text.Split(';')[GetStringIndex(Text, "Präfix", ';')].Split(':')[1]);
            }
            else if (TypeID == 1)
            {
                // 'Dateiname' is used only when it occurs after position 0, so text that starts
                // with it falls back to 'filepath'. When neither field exists, the result stays
                // ''.
                int tmpInt = Text.IndexOf("Dateiname", 0);
                if (tmpInt > 0)
                {
                    tmpText = FilterParamter(
                        Text.Split(';')[GetStringIndex(Text, "Dateiname", ';')]
                            .Split(':')[1]);
                }
                else if (GetStringIndex(Text, "filepath", ';') >= 0)
                {
                    tmpText = FilterParamter(
                        Text.Split(';')[GetStringIndex(Text, "filepath", ';')]
                            .Split(':')[1]);
                }
            }
            else if (TypeID == 2) //Output
            {
                // A text with no segment containing 'filename' gives index -1, and Split(';')[-1]
                // throws IndexOutOfRangeException to the caller.
                tmpText =
                    FilterParamter(
                        Text.Split(';')[GetStringIndex(Text, "filename", ';')]
                            .Split(':')[1]);
            }

            return tmpText;
        }

        /// <summary>
        /// Expands '+date' and '+time' into '_' plus the current date or time from
        /// DateTime.Now.ToString(), taken as the parts before and after the first space of that
        /// culture-dependent text. Dots and colons in them become '-'. Quotes, spaces and any
        /// remaining '+' are then removed, and a null input is treated as ''.
        /// </summary>
        public static string FilterParamter(string Text)
        {
            string tmpText = Text ?? "";
            tmpText = tmpText.Replace("+date", "_" + DateTime.Now.ToString().Split(' ')[0].Replace(".", "-"));
            tmpText = tmpText.Replace("+time", "_" + DateTime.Now.ToString().Split(' ')[1].Replace(":", "-"));

            tmpText = tmpText.Replace("\"", "");
            tmpText = tmpText.Replace(" ", "");
            tmpText = tmpText.Replace("+", "");

            return tmpText;
        }

        /// <summary>
        /// Checks containment on fully resolved paths. The base gets a trailing separator, so
        /// 'C:\Out' does not accept 'C:\Output2\a.pdf', and the comparison ignores case. An empty
        /// base means the current directory, and any path that GetFullPath rejects counts as
        /// outside.
        /// </summary>
        private static bool IsPathInsideFolder(string baseFolder, string candidatePath)
        {
            try
            {
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    basePath += Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(candidatePath);
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Makes text printable. Characters from space to '~' and from code 160 upward are kept,
        /// '\r', '\n' and '\r\n' each become '\r\n', and anything else becomes '¿'; for example,
        /// 'a\nb\tc' becomes 'a\r\nb¿c'. Text that needs no change is returned as the same
        /// instance.
        /// </summary>
        private static string ForDisplay(String Result)
        {
            int iIndex = 0;
            while (iIndex < Result.Length &&
                   ((Result[iIndex] >= ' ' && Result[iIndex] <= '~') || Result[iIndex] >= 160))
                iIndex++;
            if (iIndex == Result.Length) return Result;
            var s = new StringBuilder(Result.Substring(0, iIndex));

            while (iIndex < Result.Length)
            {
                var c = Result[iIndex];
                if ((c >= ' ' && c <= '~') || c >= 160)
                {
                    s.Append(c);
                }
                else if (c == '\r')
                {
                    s.Append("\r\n");
                    if (iIndex + 1 < Result.Length && Result[iIndex + 1] == '\n')
                        iIndex++;
                }
                else if (c == '\n')
                {
                    s.Append("\r\n");
                }
                else
                {
                    s.Append("¿"); //unprintable character
                }

                iIndex++;
            }

            return s.ToString();
        }

        /// <summary>
        /// Builds a 256-character key from the 62 letters and digits. Each character comes from
        /// four cryptographic random bytes reduced modulo 62. The log line shows only as many '*'
        /// as the key has characters.
        /// </summary>
        public static string GenerateAccessKey(Random Zufall)
        {
            var tmpResult = "";
            var tmpText = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890";
            using (var rng = RandomNumberGenerator.Create())
            {
                var tmpBytes = new byte[4];
                for (int i = 0; i < 256; i++)
                {
                    rng.GetBytes(tmpBytes);
                    var tmpRand = (int)(BitConverter.ToUInt32(tmpBytes, 0) % (uint)tmpText.Length);
                    tmpResult = tmpResult + tmpText[tmpRand];
                }
            }

            MyFunctions.AddPurMessage("PS." + new string('*', tmpResult.Length));
            return tmpResult;
        }

        /// <summary>
        /// Does not hash inputHash. It searches i from 0 to 999 for the number whose uppercase hex
        /// MD5 of DecodeKey + i, in ASCII, equals inputHash. It returns DecodeKey + i, or DecodeKey
        /// + '-1' when no number matches. The comparison is case-sensitive, so lowercase hex never
        /// matches, and all 1000 hashes are computed on every call.
        /// </summary>
        public static string GetMD5Hash(string inputHash, string DecodeKey)
        {
            string tmpResult = DecodeKey + "-1";

            for (int i = 0; i < 1000; i++)
            {
                var sb = new StringBuilder();
                MD5 md5Hash = MD5.Create();
                byte[] data =
                    md5Hash.ComputeHash(Encoding.ASCII.GetBytes(
                        DecodeKey + i));

                // In Hex-String umwandeln
                for (int i2 = 0; i2 < data.Length; i2++) sb.Append(data[i2].ToString("X2"));

                if (sb.ToString() == inputHash) tmpResult = DecodeKey + i;
            }

            return tmpResult;
        }

        /// <summary>
        /// Returns all codes on an image joined by Delimiter, or '' for a missing file or when no
        /// code is accepted. With the prefix option on, only codes that contain a non-empty prefix
        /// count. ZXing is tried only when the first helper yields no accepted code.
        /// </summary>
        private static string GetQRCodeInformation(string filepath, int ID, string Delimiter = "<|>")
        {
            string returnResult = "";
            if (!System.IO.File.Exists(filepath))
            {
                return returnResult;
            }
            using (Bitmap bmp = new Bitmap(filepath))
            {
                // Versuch mit QRCodeDecoderLibrary mehrere QR-Codes zu erkennen
                string[] decoderResults = Verarbeitung.Get_QRCodeDecoderLibrary_QRCode(bmp);
                if (decoderResults != null && decoderResults.Length > 0)
                {
                    foreach (var decoderResult in decoderResults)
                    {
                        if (!String.IsNullOrEmpty(decoderResult))
                        {
                            if (DMSLocalFolderUsePrefix[ID])
                            {
                                string prefix = DMSLocalFolderPrefix[ID]?.ToString() ?? "";
                                if (!String.IsNullOrEmpty(prefix) && decoderResult.Contains(prefix))
                                {
                                    returnResult = MyFunctions.AppendString(returnResult, decoderResult, Delimiter);
                                }
                            }
                            else
                            {
                                returnResult = MyFunctions.AppendString(returnResult, decoderResult, Delimiter);
                            }
                        }
                    }
                }

                // Falls QRCodeDecoderLibrary kein Ergebnis liefert, als Fallback ZXing verwenden
                if (!String.IsNullOrEmpty(returnResult))
                {
                    // TrimEnd removes any trailing run of the delimiter's characters, not a single
                    // delimiter, so with '<|>' a code that itself ends in '>' or '|' loses those
                    // characters.
                    return returnResult.TrimEnd(Delimiter.ToCharArray());
                }
                else
                {
                    string[] zxingResults = Verarbeitung.Get_ZXing_QRCode(bmp);
                    if (zxingResults != null && zxingResults.Length > 0)
                    {
                        foreach (var zxingResult in zxingResults)
                        {
                            if (!String.IsNullOrEmpty(zxingResult))
                            {
                                if (DMSLocalFolderUsePrefix[ID])
                                {
                                    string prefix = DMSLocalFolderPrefix[ID]?.ToString() ?? "";
                                    if (!String.IsNullOrEmpty(prefix) && zxingResult.Contains(prefix))
                                    {
                                        returnResult = MyFunctions.AppendString(returnResult, zxingResult,
                                            Delimiter);
                                    }
                                }
                                else
                                {
                                    returnResult = MyFunctions.AppendString(returnResult, zxingResult, Delimiter);
                                }
                            }
                        }
                    }

                    return returnResult.TrimEnd(Delimiter.ToCharArray());
                }
            }
        }

        /// <summary>
        /// Builds an output name from the rule at Index for the current DMSValidationType. Index -1
        /// gives FileName unchanged; otherwise the rule's fixed name or FileName is followed by
        /// optional '_' date, '_' time and '_' counter parts. An unknown validation type yields ''.
        /// </summary>
        public static string GetResultQRText(int Index, string FileName, int alternativeIndex)
        {
            string result = "";
            if (DMSValidationType == "QR")
            {
                if (Index == -1)
                {
                    result = FileName;
                }
                else
                {
                    // result starts empty, so += here simply assigns the configured name.
                    if (MainVars.RuleFileNameRename[Index])
                        result += MainVars.RuleFileNameRenameName[Index];
                    else
                        result = FileName;

                    // Date and time use the culture's short formats with '.' or ':' turned into
                    // '_'; other separators, such as '/', stay in the name.
                    if (MainVars.RuleFileNameDate[Index])
                    {
                        DateTime dt = DateTime.Now;
                        result = result + "_" + dt.ToString("d").Replace(".", "_");
                    }

                    if (MainVars.RuleFileNameTime[Index])
                    {
                        DateTime dt = DateTime.Now;
                        result = result + "_" + dt.ToString("t").Replace(":", "_");
                    }

                    // Counter for file moves: the first i for which <move folder>\<result>_<i>.pdf
                    // does not exist. The folder is looked up through tmpQRToUseIndex[Index], not
                    // through Index itself.
                    if (MainVars.RuleFileNameCount[Index] && MainVars.RuleMoveFile[Index])
                    {
                        bool isFind = false;
                        int i = 0;
                        while (!isFind)
                            if (File.Exists(MainVars.RuleMoveFileName[tmpQRToUseIndex[Index]] + "\\" + result +
                                            "_" + i +
                                            ".pdf"))
                                i++;
                            else
                                isFind = true;
                        result = result + "_" + i;
                    }

                    // Counter for SharePoint: the first i whose '<result>_<i>' is not among the
                    // first Ecount names of ExisitingData. With 'Rechnung_0' and 'Rechnung_1'
                    // present, the name becomes 'Rechnung_2'. When both rules are on, both
                    // counters run and two suffixes are appended.
                    if (MainVars.RuleFileNameCount[Index] && MainVars.RuleSharePoint[Index])
                    {
                        bool isFind = false;
                        int i = 0;
                        while (!isFind)
                        {
                            bool isfind_SP = false;
                            for (int e = 0; e < Ecount; e++)
                            {
                                if (!isfind_SP)
                                {
                                    if (ExisitingData[e] == result + "_" + i)
                                        isfind_SP = true;
                                }
                            }

                            if (isfind_SP)
                                i++;
                            else
                                isFind = true;
                        }

                        result = result + "_" + i;
                    }
                }

                try
                {
                    if (tmpQRDecodeName.Length < alternativeIndex)
                    {
                        if (tmpQRDecodeName[alternativeIndex].Length > 1)
                        {
                            result = tmpQRDecodeName[alternativeIndex];
                        }
                    }
                }
                catch
                {
                }
            }
            else if (DMSValidationType == "BARCODE")
            {
                if (Index == -1)
                {
                    result = FileName;
                }
                else
                {
                    if (MainVars.BarCodeRuleFileNameRename[Index])
                        result += MainVars.BarCodeRuleFileNameRenameName[Index];
                    else
                        result = FileName;

                    if (MainVars.BarCodeRuleFileNameDate[Index])
                    {
                        DateTime dt = DateTime.Now;
                        result = result + "_" + dt.ToString("d").Replace(".", "_");
                    }

                    if (MainVars.BarCodeRuleFileNameTime[Index])
                    {
                        DateTime dt = DateTime.Now;
                        result = result + "_" + dt.ToString("t").Replace(":", "_");
                    }

                    // The barcode counter tests FileName_<i>.pdf relative to the working
                    // directory, not inside a rule folder.
                    if (MainVars.BarCodeRuleFileNameCount[Index])
                    {
                        bool isFind = false;
                        int i = 0;
                        while (!isFind)
                            if (File.Exists(FileName + "_" + i + ".pdf"))
                                i++;
                            else
                                isFind = true;
                        result = result + "_" + i;
                    }
                }

                try
                {
                    if (tmpQRDecodeName.Length < alternativeIndex)
                    {
                        if (tmpQRDecodeName[alternativeIndex].Length > 1)
                        {
                            result = tmpQRDecodeName[alternativeIndex];
                        }
                    }
                }
                catch
                {
                }
            }

            MyFunctions.AddPurMessage("tmpName:" + result);
            return result;
        }

        /// <summary>
        /// Returns the index of the last Seperator-separated segment that contains ToSearch, or -1
        /// if none does; 'a:1;filename:x;b' searched for 'filename' gives 1. Matching is a
        /// case-sensitive substring test, so 'myfilename' also matches.
        /// </summary>
        public static int GetStringIndex(string Text, string ToSearch, char Seperator)
        {
            var tmpInt = -1;
            for (int i = 0; i < Text.Split(Seperator).Length;
                i++)
                if (Text.Split(Seperator)[i].Contains(ToSearch))
                    tmpInt = i;

            return tmpInt;
        }

        /// <summary>
        /// Derives a free target file name in the slot's output folder. Type 0 adjusts MyValue into
        /// a name directly under that folder. Type 1 maps the original file name through
        /// MainFunction.ConvertFileData and creates the needed subfolders. It returns '' when the
        /// mapping gives '', when the folder cannot be created, and for any other analyze type.
        /// </summary>
        private static string Get_ExportFileName(string OrgFile, int ID, string MyValue, string MyExstension = ".pdf")
        {
            String result = "";
            string FileName = Path.GetFileName(OrgFile);
            if (DMSLocalAnalyzeType[ID] == 0)
            {
                result = MainFunction.Get_NewFileName(
                    MainFunction.AdjustPath(MyValue) + MyExstension
                    , DMSLocalFolderOutput[ID]);
            }
            else if (DMSLocalAnalyzeType[ID] == 1)
            {
                string tmpString = MainFunction.ConvertFileData(FileName, MyValue);
                if (tmpString != "")
                {
                    result = DMSLocalFolderOutput[ID] + "\\" + tmpString + MyExstension;
                    string tmpFileFolder = Path.GetDirectoryName(result);
                    string tmpFileName = Path.GetFileName(result);
                    if (MyFunctions.CreateFolder(tmpFileFolder))
                    {
                        result = MainFunction.Get_NewFileName(tmpFileName, tmpFileFolder);
                    }
                    else
                    {
                        result = "";
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Splits every page of inputDocument into cache files '&lt;TmpFileName&gt;(n).pdf' and
        /// '(n).png', with n starting at 1, and stores each page's codes in QRCodeInPut[i]. The
        /// three arrays are indexed by zero-based page and must be at least as long as the page
        /// count. The method closes inputDocument at the end. Any exception stops the scan silently
        /// and leaves later entries empty.
        /// </summary>
        private static void Get_QRCodes(PdfSharp.Pdf.PdfDocument inputDocument, string TmpFileName, int ID,
            string[] QRCodeInPut, string[] TempFilePDF, string[] TempFilePNG)
        {
            string CacheFilePath = FileSystem.LocalFilePath(CacheLocalFolderPath, "");
            string Delimiter = "<|>";
            try
            {
                MyFunctions.AddPurMessage("Schritt 1 PDF zerlegen");

                int tmpCountP = inputDocument.Pages.Count;
                for (int i = 0; i < tmpCountP; i++)
                {
                    int cur = i + 1;
                    TempFilePDF[i] = Path.Combine(CacheFilePath,
                        TmpFileName + "(" + cur + ")" + ".pdf");
                    TempFilePNG[i] = Path.Combine(CacheFilePath,
                        TmpFileName + "(" + cur + ")" + ".png");
                    PdfSharp.Pdf.PdfDocument outputDocument;

                    outputDocument = new PdfSharp.Pdf.PdfDocument();
                    outputDocument.Version = inputDocument.Version;
                    outputDocument.Info.Title = string.Format("Page {0} of {1}", cur, inputDocument.Info.Title);
                    outputDocument.Info.Creator = inputDocument.Info.Creator;

                    outputDocument.AddPage(inputDocument.Pages[i]);
                    outputDocument.Save(TempFilePDF[i]);
                    outputDocument.Close();
                    MyFunctions.AddPurMessage("Temp PDF erstellt: " + TempFilePDF[i]);

                    var document =
                        SautinSoft.Document.DocumentCore.Load(TempFilePDF[i]);
                    var paginator = document.GetPaginator(new SautinSoft.Document.PaginatorOptions());


                    bool deleted;
                    // Upscale path: a 300 DPI PNG goes through UpscaleAINew, and the codes are
                    // read from the enlarged file when one was produced, otherwise from the plain
                    // PNG. Nothing happens for the page unless FileSystem.FileExistAndDelete
                    // returns true.
                    if (DMSLocalFolderUseUpscale[ID])
                    {
                        deleted = FileSystem.FileExistAndDelete(TempFilePNG[i]);
                        if (deleted)
                        {
                            var opt = new SautinSoft.Document.ImageSaveOptions();

                            // Set the desired output properties, here set image dpi. Increase DpiX and DpiY to enhance image quality
                            opt.DpiX = 300;
                            opt.DpiY = 300;
                            // Convert source document into image
                            var bitmap = paginator.Pages[0].Rasterize(opt, SautinSoft.Document.Color.White);
                            using (var outputStream = new FileStream(TempFilePNG[i], FileMode.Create))
                            {
                                // Save as PNG format.
                                bitmap.Encode(outputStream, SkiaSharp.SKEncodedImageFormat.Png, 100);
                            }

                            MyFunctions.AddPurMessage("Temp PNG (" + PNGDPI + " DPI) erstellt: " + TempFilePNG[i]);
                            // Untersuche QR Code im PNG
                            string UpscaleFile = UpscaleAINew(TempFilePNG[i]);
                            if (File.Exists(UpscaleFile))
                                QRCodeInPut[i] = GetQRCodeInformation(UpscaleFile,ID,Delimiter);
                            else
                                QRCodeInPut[i] = GetQRCodeInformation(TempFilePNG[i], ID, Delimiter);
                        }
                    }
                    else
                    {
                        // Starts at 600 DPI, writing '<TmpFileName>(D600).png'. After one attempt
                        // DPIInt becomes 700, exceeds 600 and the loop breaks, so only one
                        // high-resolution try is made per page.
                        int DPIInt = 600;
                        while (string.IsNullOrEmpty(QRCodeInPut[i]) ||
                               string.IsNullOrEmpty(QRCodeInPut[i]))
                        {
                            var opt = new SautinSoft.Document.ImageSaveOptions();

                            // Set the desired output properties, here set image dpi. Increase DpiX and DpiY to enhance image quality
                            opt.DpiX = DPIInt;
                            opt.DpiY = DPIInt;
                            string tmpString = Path.Combine(CacheFilePath,
                                TmpFileName + "(D" + DPIInt + ")" + ".png"
                            );

                            deleted = FileSystem.FileExistAndDelete(tmpString);
                            if (deleted)
                            {
                                // Convert source document into image
                                var bitmapBig = paginator.Pages[0].Rasterize(opt, SautinSoft.Document.Color.White);
                                using (var outputStream = new FileStream(tmpString, FileMode.Create))
                                {
                                    // Save as PNG format.
                                    bitmapBig.Encode(outputStream, SkiaSharp.SKEncodedImageFormat.Png, 100);
                                }

                                MyFunctions.AddPurMessage("Temp PNG (" + DPIInt + " DPI) erstellt: " +
                                                          tmpString);
                                // Untersuche QR Code im PNG
                                QRCodeInPut[i] = GetQRCodeInformation(tmpString, ID, Delimiter);
                            }

                            DPIInt += 100;
                            if (DPIInt > 600) break;
                        }

                        // The kept PNG is rendered at PNGDPI and read again only if the 600 DPI
                        // try found nothing.
                        var opt2 = new SautinSoft.Document.ImageSaveOptions();

                        // Set the desired output properties, here set image dpi. Increase DpiX and DpiY to enhance image quality
                        opt2.DpiX = PNGDPI;
                        opt2.DpiY = PNGDPI;
                        var bitmap = paginator.Pages[0].Rasterize(opt2, SautinSoft.Document.Color.White);
                        using (var outputStream = new FileStream(TempFilePNG[i], FileMode.Create))
                        {
                            // Save as PNG format.
                            bitmap.Encode(outputStream, SkiaSharp.SKEncodedImageFormat.Png, 100);
                        }

                        if (string.IsNullOrEmpty(QRCodeInPut[i]))
                            QRCodeInPut[i] = GetQRCodeInformation(TempFilePNG[i], ID, Delimiter);

                        MyFunctions.AddPurMessage("Temp PNG (" + PNGDPI + " DPI) erstellt: " + TempFilePNG[i]);
                    }
                }
                inputDocument.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads stored settings for site Index from SaveData&lt;Index&gt;.txt, one
        /// SimpleDecryptFiles-encoded value per line. The order is user name, password, a line that
        /// is read but not kept, and the cache list name. Count-prefixed lists of entries and
        /// directories follow, then the optional document types and keywords. Website comes from
        /// WebsiteNames[Index]. A failure anywhere keeps the values read so far and is only logged.
        /// </summary>
        public static void LoadOtherWebsite(int Index)
        {
            try
            {
                string tmpString = "";
                string path = FileSystem.LocalFileName("DMS_Save_Data", "SaveData" + Index + ".txt", true);
                TextReader tr = new StreamReader(path);

                Username = SimpleDecryptFiles(tr);
                Password = SimpleDecryptFiles(tr);

                tmpString = SimpleDecryptFiles(tr);
                Website = WebsiteNames[Index];
                DMSCacheNames = SimpleDecryptFiles(tr);
                DMSEntryNamesCount = Convert.ToInt32(SimpleDecryptFiles(tr));

                for (int i = 0; i < DMSEntryNamesCount; i++) DMSEntryNames[i] = SimpleDecryptFiles(tr);

                DirectoryNamesCount = Convert.ToInt32(SimpleDecryptFiles(tr));
                for (int i = 0; i < DirectoryNamesCount; i++) DirectoryNames[i] = SimpleDecryptFiles(tr);

                // A file without the document-type block ends before it, and the inner catch then
                // closes the reader while the method keeps what it loaded. Counts above 100
                // overflow the fixed arrays and end in the outer catch.
                try
                {
                    AutoDocCount = Convert.ToInt32(SimpleDecryptFiles(tr));
                    for (int i = 0; i < AutoDocCount; i++) DocumentTypeNames[i] = SimpleDecryptFiles(tr);

                    AutoDocCount = Convert.ToInt32(SimpleDecryptFiles(tr));
                    for (int i = 0; i < AutoDocCount; i++) WordsCollectionNames[i] = SimpleDecryptFiles(tr);
                }
                catch
                {
                    tr.Close();
                }

                tr.Close();
            }
            catch
            {
                MyFunctions.AddPurMessage("ERROR Loading Local Website data");
            }
        }

        /// <summary>
        /// Runs OCR on an image file with the Tesseract .NET engine, using German and English data
        /// from ./tessdata under the working directory. Any failure, including a missing data
        /// folder, gives ''.
        /// </summary>
        public static string PDFGetText(string FilePath)
        {
            var tmpResult = "";
            try
            {
                string tessDataPath = Path.GetFullPath(@"./tessdata");
                Bitmap img = new Bitmap(FilePath);
                TesseractEngine ocr = new TesseractEngine(tessDataPath, "deu+eng", EngineMode.Default);
                Page result = ocr.Process(img, PageSegMode.Auto);

                tmpResult = result.GetText();
            }
            catch (Exception)
            {
            }

            return tmpResult;
        }

        /// <summary>
        /// Same recognition as PDFGetText, but the image is loaded as a Pix, and the engine, image
        /// and page are disposed after use.
        /// </summary>
        private static string PNGGetText(string filename)
        {
            var tmpResult = "";

            try
            {
                string tessDataPath = Path.GetFullPath(@"./tessdata");


                using (var engine = new TesseractEngine(tessDataPath, "deu+eng", EngineMode.Default))
                {
                    using (var pix = Pix.LoadFromFile(filename))
                    {
                        using (var page = engine.Process(pix))
                        {
                            var text = page.GetText();

                            tmpResult = text;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return tmpResult;
        }

        /// <summary>
        /// Turns &lt;FilePath&gt;_tmp.pdf into &lt;FilePath&gt;.pdf, as PDF/A-3b when the entry
        /// asks for it, and routes the result. QRIndex -1 uploads to SharePoint. Otherwise the rule
        /// found through tmpQRToUseIndex[QRIndex] chooses a SharePoint upload, a local move or
        /// both, and SharePoint when neither is set.
        /// </summary>
        public static void QRToPDFA_Upload(string FilePath, Microsoft.SharePoint.Client.ClientContext ctx, int QRIndex, int DMSEntryIndex)
        {
            if (DMSUsePDFA[DMSEntryIndex])
            {
                var loadOptions = new SautinSoft.Document.PdfLoadOptions();

                // Setting 3 options below may change input PDF pages.
                loadOptions.RasterizeVectorGraphics = false;
                loadOptions.DetectTables = false;
                loadOptions.PreserveEmbeddedFonts = SautinSoft.Document.PropertyState.False;

                // Invisible text prevents TEXT OVERLAPING after conversion to PDFA.
                // Please remove this line only if you want to produce PDFA but 
                // text after result will be invisible (PDF/A-3b doesn't support invisible text).  
                // It it usable if you want to make selectable and searchable text only.
                loadOptions.ShowInvisibleText = true;

                // Load PDF document
                var dc = SautinSoft.Document.DocumentCore.Load(FilePath + "_tmp.pdf", loadOptions);

                // Save to PDFA format.
                // About PDF/A-3: https://en.wikipedia.org/wiki/PDF/A#PDF.2FA-3
                // About PDF/A-3 compliance in .Net projects (C#, VB.NET, etc.): http://www.sautinsoft.com/products/document/help/net/developer-guide/export-pdf-pdfa-compliance.php
                var saveOptions = new SautinSoft.Document.PdfSaveOptions();
                saveOptions.Compliance = SautinSoft.Document.PdfCompliance.PDF_A3b;
                dc.Save(FilePath + ".pdf", saveOptions);
            }
            else
            {
                // File.Copy without overwrite throws if <FilePath>.pdf is already there.
                File.Copy(FilePath + "_tmp.pdf", FilePath + ".pdf");
            }

            System.Threading.Thread.Sleep(200);

            if (QRIndex != -1)
            {
                if (MainVars.RuleSharePoint[tmpQRToUseIndex[QRIndex]])
                    UploadOCRFile(FilePath + ".pdf", ctx, true);

                if (MainVars.RuleMoveFile[tmpQRToUseIndex[QRIndex]])
                    UploadToLocalFile(FilePath + ".pdf", QRIndex);

                if (!MainVars.RuleSharePoint[tmpQRToUseIndex[QRIndex]] &&
                    !MainVars.RuleMoveFile[tmpQRToUseIndex[QRIndex]]) UploadOCRFile(FilePath + ".pdf", ctx, true);
            }
            else
            {
                UploadOCRFile(FilePath + ".pdf", ctx, true);
            }
        }


        /// <summary>
        /// Releases a COM reference and forces a garbage collection so that the interop wrappers
        /// are finalized; release errors are ignored.
        /// </summary>
        private static void ReleaseObject(object obj)
        {
            try
            {
                Marshal.ReleaseComObject(obj);
            }
            catch
            {
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// Returns a copy of word with position i set to value; an i outside the string throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static string ReplaceAtIndex(int i, char value, string word)
        {
            char[] chars = word.ToCharArray();
            chars[i] = value;
            return string.Join("", chars);
        }

        /// <summary>
        /// Clears the grouping state by allocating fresh 100-slot arrays, so references taken
        /// before the reset still see the old values. tmpQRCount returns to 0, so the next document
        /// starts in group 0.
        /// </summary>
        public static void ResettmpQR()
        {
            tmpQRvalid = new bool[100];
            tmpQRLast = new int[100];
            tmpQRToUseIndex = new int[100];
            tmpQRStartIndex = new int[100];
            tmpQRFileNotUse = new string[100];
            tmpQRDecodeName = new string[100];
            tmpQRDecodeNameFound = new string[100];
            tmpQRvalid = new bool[100];

            tmpQRCount = 0;
            tmpQRCountChanged = 0;
        }

        /// <summary>
        /// Decodes one line of a save file. It swaps the characters at positions 1 and 2, 3 and 4,
        /// and so on, leaving position 0 and an unpaired last character in place, then reverses the
        /// string. 'abcde' becomes 'acbed' and then 'debca'. At the end of the file it returns ''.
        /// </summary>
        public static string SimpleDecryptFiles(TextReader tr)
        {
            string tmpResult = "";
            string tmpString = "";
            string tmpLine = tr.ReadLine();

            if (tmpLine != null)
            {
                var data = new StringBuilder(tmpLine);
                var counter = 0;
                // The loop runs up to Length inclusive; the access past the end throws and the
                // empty catch ignores it, which is how the last index is handled.
                for (int i = 0; i < tmpLine.Length + 1; i++)
                    try
                    {
                        if (counter > 1)
                        {
                            data[i] = tmpLine[i - 1];
                            data[i - 1] = tmpLine[i];
                            counter = 0;
                        }

                        counter++;
                    }
                    catch
                    {
                    }

                string NewText = data.ToString();

                // At i = 0 the read is one past the end and the catch skips it; i = 1 to Length
                // then reads from the last character down to the first.
                for (int i = 0; i < tmpLine.Length + 1; i++)
                    try
                    {
                        tmpResult += NewText[tmpLine.Length - i];
                    }
                    catch
                    {
                    }

                tmpString = tmpResult;
            }

            return tmpString;
        }

        public static void SimpleEncryptFiles()
        {
        }

        /// <summary>
        /// Writes zero-based page ID of PATHInput as a one-page PDF named PATHOutput cut at its
        /// first '.', plus ID, plus '.pdf'. 'C:\App\CacheOCR\scan.pdf' with ID 3 becomes
        /// 'C:\App\CacheOCR\scan3.pdf', and a '.' earlier in the path cuts the name there.
        /// </summary>
        public static void SplitDocuments(string PATHInput, string PATHOutput, int ID)
        {
            var outDocument = new PdfSharp.Pdf.PdfDocument();
            outDocument.PageLayout = PdfSharp.Pdf.PdfPageLayout.TwoColumnLeft;

            var inDocument = PdfSharp.Pdf.IO.PdfReader.Open(PATHInput, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);

            //PDF bauen
            var page = inDocument.Pages[ID];
            outDocument.AddPage(page);
            outDocument.Save(PATHOutput.Split('.')[0] + ID + ".pdf");
            outDocument.Close();
        }

        /// <summary>
        /// Uploads a file to the list's root folder in slices with StartUpload, ContinueUpload and
        /// FinishUpload under one upload ID, replacing a file of the same name. The slice size is
        /// half the file length, so a file goes up in two or three slices: 1000 bytes as 500 + 500,
        /// and 1001 bytes as 500 + 500 + 1.
        /// </summary>
        public static void UploadChuncked(string filepath, Microsoft.SharePoint.Client.ClientContext ctx,
            Microsoft.SharePoint.Client.List list)
        {
            int fileChunkSize = 597152;
            var filePath = filepath;
            var fileName = string.Empty;
            long fileSize;
            Microsoft.SharePoint.Client.File uploadFile = null;

            // Each sliced upload requires a unique ID.
            var uploadId = Guid.NewGuid();

            // Get the server relative path where the document should be added.
            ctx.Load(list.RootFolder, folder => folder.ServerRelativeUrl);
            Microsoft.SharePoint.Client.ClientResult<long> bytesUploaded = null;

            bool run = true;
            // Every ExecuteQuery in this method is retried every five seconds until it succeeds,
            // with no attempt limit and no distinction between network and server errors.
            while (run)
            {
                try
                {
                    ctx.ExecuteQuery();
                    run = false;
                }
                catch
                {
                    MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                    System.Threading.Thread.Sleep(5000);
                }
            }

            FileStream fs = null;

            fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // Convert.ToInt32 throws OverflowException for files over 2 GB, and this happens
            // outside the try. A file of 0 or 1 byte gives a zero-length buffer, so the read loop
            // ends at once and nothing is uploaded.
            fileChunkSize = System.Convert.ToInt32(fs.Length) / 2;
            fs.Close();
            try
            {
                // File to upload to SharePoint.
                fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                fileSize = fs.Length;
                fileName = Path.GetFileName(fs.Name);

                using (var br = new BinaryReader(fs))
                {
                    var buffer = new byte[fileChunkSize];
                    byte[] lastBuffer = null;
                    long fileoffset = 0;
                    long totalBytesRead = 0;
                    int bytesRead;
                    var first = true;
                    var last = false;

                    // Read data from filesystem in chunks.
                    while ((bytesRead = br.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // The last slice is detected by the running total and copied into an
                        // exactly sized buffer, because FinishUpload sends the whole stream it is
                        // given.
                        totalBytesRead = totalBytesRead + bytesRead;

                        // You've reached the end of the file.
                        if (totalBytesRead == fileSize)
                        {
                            last = true;
                            // Copy to a new buffer that has the correct size.
                            lastBuffer = new byte[bytesRead];
                            Array.Copy(buffer, 0, lastBuffer, 0, bytesRead);
                        }

                        // The first read always fills the buffer, since a slice is half the file,
                        // so sending the whole buffer sends exactly the bytes read.
                        if (first)
                        {
                            using (var contentStream = new MemoryStream())
                            {
                                // Add an empty file.
                                var fci = new Microsoft.SharePoint.Client.FileCreationInformation();
                                fci.ContentStream = contentStream;
                                fci.Url = fileName;
                                fci.Overwrite = true;
                                uploadFile = list.RootFolder.Files.Add(fci);

                                using (var fileContent = new MemoryStream(buffer))
                                {
                                    // Start upload by uploading the first slice. 
                                    bytesUploaded = uploadFile.StartUpload(uploadId, fileContent);

                                    // Execute the upload.
                                    bool run2 = true;
                                    while (run2)
                                    {
                                        try
                                        {
                                            ctx.ExecuteQuery();
                                            run2 = false;
                                        }
                                        catch
                                        {
                                            MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                                            System.Threading.Thread.Sleep(5000);
                                        }
                                    }

                                    // Get the offset ID on the file in Sharepoint, where the next slice will be uploaded.
                                    fileoffset = bytesUploaded.Value;
                                }
                            }

                            first = false;
                        }
                        else

                        {
                            // Get a reference to your file.
                            uploadFile = ctx.Web.GetFileByServerRelativeUrl(
                                list.RootFolder.ServerRelativeUrl + Path.AltDirectorySeparatorChar + fileName);

                            if (last)
                            {
                                // Is this the last slice of data?
                                using (var fileContent = new MemoryStream(lastBuffer))
                                {
                                    // End sliced upload by calling FinishUpload.
                                    uploadFile = uploadFile.FinishUpload(uploadId, fileoffset, fileContent);
                                    bool run2 = true;
                                    while (run2)
                                    {
                                        try
                                        {
                                            ctx.ExecuteQuery();
                                            run2 = false;
                                        }
                                        catch
                                        {
                                            MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                                            System.Threading.Thread.Sleep(5000);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                using (var fileContent = new MemoryStream(buffer))
                                {
                                    // Continue sliced upload.
                                    bytesUploaded = uploadFile.ContinueUpload(uploadId, fileoffset, fileContent);
                                    // Execute the upload.
                                    bool run2 = true;
                                    while (run2)
                                    {
                                        try
                                        {
                                            ctx.ExecuteQuery();
                                            run2 = false;
                                        }
                                        catch
                                        {
                                            MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                                            System.Threading.Thread.Sleep(5000);
                                        }
                                    }

                                    // Get the offset ID on the file in Sharepoint, where the next slice will be uploaded.
                                    fileoffset = bytesUploaded.Value;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure disposes the stream and rethrows, so callers such as UploadFileScans
                // see the error.
                MyFunctions.AddPurMessage("Exception: " + ex);
                fs?.Dispose();
                throw; // der Aufrufer darf die lokale Datei nicht löschen
            }

            fs?.Dispose();
        }

        /// <summary>
        /// Uploads a preview image to the DMSCacheNames list unless its file name is among the
        /// first Ecount names of ExisitingData. Files under 2 MB (2097152 bytes) are sent whole;
        /// for larger ones, Content and Url stay unset before the Add.
        /// </summary>
        public static void UploadFile(string filepath, Microsoft.SharePoint.Client.ClientContext ctx)
        {
            bool isUploaded = false;

            Microsoft.SharePoint.Client.List projects = ctx.Web.Lists.GetByTitle(DMSCacheNames);
            Microsoft.SharePoint.Client.FileCollection fileCol = projects.RootFolder.Files;
            ctx.Load(fileCol);

            bool run = true;
            // Loading the list's files is retried every five seconds, without limit, before
            // anything else happens.
            while (run)
            {
                try
                {
                    ctx.ExecuteQuery();
                    run = false;
                }
                catch
                {
                    MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                    System.Threading.Thread.Sleep(5000);
                }
            }

            for (int i = 0; i < Ecount; i++)
                if (Path.GetFileName(filepath.Replace("/", @"\") ?? "") == ExisitingData[i])
                    isUploaded = true;
            if (!isUploaded)
            {
                try
                {
                    bool uploadtype = false;
                    var dir = new DirectoryInfo(Path.GetDirectoryName(filepath) ?? "");

                    // The size comes from listing the file's folder; a missing file leaves
                    // uploadtype false.
                    var fileList2 = dir.GetFiles();
                    foreach (var f in fileList2)
                        if (f.Name == Path.GetFileName(filepath ?? ""))
                            if (f.Length < 2097152) // 2mb
                            {
                                MyFunctions.AddPurMessage("Smaller than 2mb:" + f.Length);
                                uploadtype = true;
                            }
                            else
                            {
                                MyFunctions.AddPurMessage("Bigger than 2mb:" + f.Length);
                                uploadtype = false;
                            }

                    var fileCreationInformation = new Microsoft.SharePoint.Client.FileCreationInformation();
                    if (uploadtype)
                    {
                        //Assign to content byte[] i.e. documentStream
                        fileCreationInformation.Content = File.ReadAllBytes(filepath ?? "");

                        //Upload URL
                        fileCreationInformation.Url = Path.GetFileName(filepath ?? "");
                    }

                    try
                    {
                        var uploadFile = projects.RootFolder.Files.Add(fileCreationInformation);
                        ctx.Load(uploadFile);
                        bool run2 = true;
                        while (run2)
                        {
                            try
                            {
                                ctx.ExecuteQuery();
                                run2 = false;
                            }
                            catch
                            {
                                MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                                System.Threading.Thread.Sleep(5000);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MyFunctions.AddPurMessage("Error: Die Datei " + filepath.Split('/')[filepath.Split('/').Length - 1] +
                                                  " ist entweder nich vorhanden oder sie ist größer als 2mb");
                        MyFunctions.AddPurMessage("SP Exception: " + ex);
                    }
                }
                catch (Exception ex)
                {
                    MyFunctions.AddPurMessage("Upload previww jpg Sharepoint: " + ex);
                }
            }
        }

        /// <summary>
        /// Uploads a local file to the list titled tmpDMSPath and then deletes the local copy.
        /// Loading the list gets four tries, five seconds apart; if all of them fail, nothing is
        /// uploaded. A name already in the list skips the upload and keeps the local file, and an
        /// upload error is logged and also keeps it.
        /// </summary>
        public static void UploadFileScans(string filepath, Microsoft.SharePoint.Client.ClientContext ctx, string tmpDMSPath)
        {
            var projects = ctx.Web.Lists.GetByTitle(tmpDMSPath);

            Microsoft.SharePoint.Client.FileCollection fileCol = projects.RootFolder.Files;
            ctx.Load(fileCol);

            var tmpint = 0;

            var uploadfinish = true;
            bool laststate = false;
            while (uploadfinish)
            {
                try
                {
                    ctx.ExecuteQuery();
                    uploadfinish = false;
                    laststate = true;
                }
                catch (Exception ex)
                {
                    MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint: " + ex);

                    System.Threading.Thread.Sleep(5000);
                    tmpint++;
                    if (tmpint > 3)
                        uploadfinish = false;
                }
            }

            if (laststate)
            {
                var isUploaded = false;
                foreach (var file in fileCol.ToList())
                    if (file.Name == filepath.Split('\\')[filepath.Split('\\').Length - 1])
                        isUploaded = true;
                try
                {
                    if (!isUploaded) UploadChuncked(filepath, ctx, projects);
                }
                catch (Exception ex)
                {
                    MyFunctions.AddPurMessage("Fehler beim Hochladen: " + ex);
                    return;
                }

                if (!isUploaded)
                {
                    // The read-only attribute is cleared first because File.Delete refuses a
                    // read-only file.
                    File.SetAttributes(filepath, FileAttributes.Normal);
                    File.Delete(filepath);
                }
            }
        }

        /// <summary>
        /// Uploads the shared Preview\preview.jpg to the cache list as '&lt;filepath before its
        /// first '.'&gt;0.jpg', so 'report.pdf' gives 'report0.jpg', the name the first page image
        /// would have. Nothing is uploaded when filepath's name is among ExisitingData.
        /// </summary>
        public static void UploadNoPreviewFile(string filepath, Microsoft.SharePoint.Client.ClientContext ctx)
        {
            bool isUploaded = false;
            string CurrentPath = FileSystem.LocalFilePath("","");
            Microsoft.SharePoint.Client.List projects =
                ctx.Web.Lists.GetByTitle(DMSCacheNames);
            Microsoft.SharePoint.Client.FileCollection fileCol = projects.RootFolder.Files;
            ctx.Load(fileCol);
            bool run = true;
            while (run)
            {
                try
                {
                    ctx.ExecuteQuery();
                    run = false;
                }
                catch
                {
                    MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                    System.Threading.Thread.Sleep(5000);
                }
            }

            for (int i = 0; i < Ecount; i++)
                if (Path.GetFileName(filepath ?? "") == ExisitingData[i])
                    isUploaded = true;


            if (!isUploaded)
            {
                var fileCreationInformation = new Microsoft.SharePoint.Client.FileCreationInformation();

                //Assign to content byte[] i.e. documentStream
                fileCreationInformation.Content = File.ReadAllBytes(CurrentPath +@"/Preview/preview.jpg");

                //Upload URL
                fileCreationInformation.Url = Path.GetFileName(filepath.Split('.')[0] + "0.jpg");

                // Upload file
                var uploadFile = projects.RootFolder.Files.Add(fileCreationInformation);
                ctx.Load(uploadFile);
                bool run2 = true;
                while (run2)
                {
                    try
                    {
                        ctx.ExecuteQuery();
                        run2 = false;
                    }
                    catch
                    {
                        MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                        System.Threading.Thread.Sleep(5000);
                    }
                }
            }
        }

        /// <summary>
        /// Uploads a finished PDF to the DMSTargetPath list, replacing a file of the same name
        /// there, and with QRTypeL also uploads a placeholder preview to the cache list. Afterwards
        /// it deletes the local file, unless the first upload attempt threw.
        /// </summary>
        public static void UploadOCRFile(string filepath, Microsoft.SharePoint.Client.ClientContext ctx, bool QRTypeL)
        {
            bool isUploaded = false;
            bool SharepointUploaded = false;
            Microsoft.SharePoint.Client.List projects = ctx.Web.Lists.GetByTitle(DMSTargetPath);
            Microsoft.SharePoint.Client.FileCollection fileCol = projects.RootFolder.Files;
            ctx.Load(fileCol);
            var uploadfinish = true;
            var tmpint = 0;
            bool laststate = false;
            // Four tries to load the list, five seconds apart; the method continues even if all of
            // them fail.
            while (uploadfinish)
            {
                try
                {
                    ctx.ExecuteQuery();
                    uploadfinish = false;
                    laststate = true;
                }
                catch
                {
                    MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                    System.Threading.Thread.Sleep(5000);
                    tmpint++;
                    if (tmpint > 3)
                        uploadfinish = false;
                }
            }

            // A file with the same name, the text after the last '\', is deleted on the server
            // before the upload, so the new version replaces it.
            foreach (var file in fileCol.ToList())
            {
                if (file.Name == filepath.Split('\\')[filepath.Split('\\').Length - 1])
                {
                    file.DeleteObject();
                    bool run = true;
                    while (run)
                    {
                        try
                        {
                            ctx.ExecuteQuery();
                            run = false;
                        }
                        catch
                        {
                            MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                            System.Threading.Thread.Sleep(5000);
                        }
                    }

                    System.Threading.Thread.Sleep(400);
                }

                MyFunctions.AddPurMessage("FILENAME: " + filepath.Split('/')[filepath.Split('/').Length - 1].Split('.')[0] +
                                          ".png");
            }

            string CurrentPath = FileSystem.LocalFilePath("", "");

            // The already-uploaded check and the local reads use the text after the last '/',
            // which for a Windows path containing only '\' is the whole path.
            for (int i = 0; i < Ecount; i++)
                if (Path.GetFileName(filepath.Split('/')[filepath.Split('/').Length - 1] ?? "") == ExisitingData[i])
                    isUploaded = true;
            if (!isUploaded)
            {
                var uploadtype = false;
                MyFunctions.AddPurMessage("ffp:" +
                                          Path.GetDirectoryName(filepath.Split('/')[filepath.Split('/').Length - 1]));
                var dir = new DirectoryInfo(Path.GetDirectoryName(filepath.Split('/')[filepath.Split('/').Length - 1]) ?? "");

                var fileList2 = dir.GetFiles();
                foreach (var f in fileList2)
                    if (f.Name == Path.GetFileName(filepath.Split('/')[filepath.Split('/').Length - 1] ?? ""))
                        if (f.Length < 2097152) // 2mb
                        {
                            MyFunctions.AddPurMessage("Smaller than 2mb:" + f.Length);
                            uploadtype = true;
                        }
                        else
                        {
                            MyFunctions.AddPurMessage("Bigger than 2mb:" + f.Length);
                            uploadtype = false;
                        }

                var fileCreationInformation = new Microsoft.SharePoint.Client.FileCreationInformation();

                MyFunctions.AddPurMessage("FileSize: " +
                                          File.ReadAllBytes(
                                              filepath.Split('/')[filepath.Split('/').Length - 1] ?? "").Length);
                fileCreationInformation.Content =
                    File.ReadAllBytes(filepath.Split('/')[filepath.Split('/').Length - 1] ?? "");

                //Upload URL
                fileCreationInformation.Url = Path.GetFileName(filepath.Split('/')[filepath.Split('/').Length - 1] ?? "");

                try
                {
                    bool run2 = true;
                    while (run2)
                    {
                        try
                        {
                            ctx.ExecuteQuery();
                            run2 = false;
                        }
                        catch
                        {
                            MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                            System.Threading.Thread.Sleep(5000);
                        }
                    }

                    // The chunked upload does the real transfer. On an exception whose text
                    // contains 'Bytes' it is tried once more, and either way SharepointUploaded is
                    // set.
                    UploadChuncked(filepath, ctx, projects);
                }
                catch (Exception ex)
                {
                    MyFunctions.AddPurMessage("Error: Die Datei " + filepath.Split('/')[filepath.Split('/').Length - 1] +
                                              " ist entweder nich vorhanden oder sie ist größer als 2mb");
                    MyFunctions.AddPurMessage("SP Exception: " + ex);
                    string exText = ex + "";
                    try
                    {
                        if (exText.Contains("Bytes"))
                        {
                            fileCreationInformation.Content =
                                File.ReadAllBytes(filepath.Split('/')[filepath.Split('/').Length - 1] ?? "");

                            //Upload URL
                            fileCreationInformation.Url =
                                Path.GetFileName(filepath.Split('/')[filepath.Split('/').Length - 1] ?? "");

                            bool run2 = true;
                            while (run2)
                            {
                                try
                                {
                                    ctx.ExecuteQuery();
                                    run2 = false;
                                }
                                catch
                                {
                                    MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                                    System.Threading.Thread.Sleep(5000);
                                }
                            }

                            UploadChuncked(filepath, ctx, projects);
                        }

                        MyFunctions.AddPurMessage("Dokument wurde erfolgreich hochgeladen");
                    }
                    catch (Exception ex3)
                    {
                        MyFunctions.AddPurMessage("Problem Lösungs System Fehleschlagen: " + ex3);
                    }

                    SharepointUploaded = true;
                }

                // The placeholder preview is named after the PDF before its first '.', plus
                // '0.jpg'; a failed Add is logged and does not stop the method.
                if (QRTypeL)
                {
                    //Upload Preview File
                    projects =
                        ctx.Web.Lists.GetByTitle(DMSCacheNames);
                    fileCol = projects.RootFolder.Files;
                    ctx.Load(fileCol);
                    bool run = true;
                    while (run)
                    {
                        try
                        {
                            ctx.ExecuteQuery();
                            run = false;
                        }
                        catch
                        {
                            MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                            System.Threading.Thread.Sleep(5000);
                        }
                    }

                    var fileCreationInformation2 = new Microsoft.SharePoint.Client.FileCreationInformation();

                    //Assign to content byte[] i.e. documentStream
                    fileCreationInformation2.Content = File.ReadAllBytes(CurrentPath + "/Preview/preview.jpg");

                    //Upload URL
                    fileCreationInformation2.Url =
                        Path.GetFileName(filepath.Split('/')[filepath.Split('/').Length - 1].Split('.')[0] + "0.jpg");

                    try
                    {
                        // Upload file
                        var uploadFile = projects.RootFolder.Files.Add(fileCreationInformation2);
                        ctx.Load(uploadFile);
                        bool run2 = true;
                        while (run2)
                        {
                            try
                            {
                                ctx.ExecuteQuery();
                                run2 = false;
                            }
                            catch
                            {
                                MyFunctions.AddPurMessage("Keine Internet Verbindung zu Sharepoint");
                                System.Threading.Thread.Sleep(5000);
                            }
                        }
                    }
                    catch
                    {
                        MyFunctions.AddPurMessage("Error: Die Datei " + filepath.Split('/')[filepath.Split('/').Length - 1] +
                                                  " ist entweder nich vorhanden oder sie ist bereits in der Sharepoint Cloud vorhanden, kann nicht überschrieben werden");
                    }
                }
            }

            // SharepointUploaded is set only in the exception path. The local file is therefore
            // deleted after a first-try upload or a skipped one, and kept, with a support message,
            // when the first attempt threw.
            if (!SharepointUploaded)
                File.Delete(filepath.Split('/')[filepath.Split('/').Length - 1]);
            else
                MyFunctions.AddPurMessage(
                    "Bitte Kontaktieren Sie den Support der Entwickelten Software, Fehler Aufgetreten");
        }

        /// <summary>
        /// Moves the file into the rule's target folder, found through tmpQRToUseIndex[QRIndex],
        /// replacing a file of the same name there.
        /// </summary>
        public static void UploadToLocalFile(string filepath, int QRIndex)
        {
            if (File.Exists(MainVars.RuleMoveFileName[tmpQRToUseIndex[QRIndex]] + "\\" +
                            filepath.Split('\\')[filepath.Split('\\').Length - 1]))
                File.Delete(MainVars.RuleMoveFileName[tmpQRToUseIndex[QRIndex]] + "\\" +
                            filepath.Split('\\')[filepath.Split('\\').Length - 1]);
            File.Move(filepath,
                MainVars.RuleMoveFileName[tmpQRToUseIndex[QRIndex]] + "\\" +
                filepath.Split('\\')[filepath.Split('\\').Length - 1]);
            File.Delete(filepath);
        }

        /// <summary>
        /// Enlarges one image with the external upscaler in the waifu2x-ncnn folder, using the same
        /// batch-and-marker steps as ConvertToOCR. The image at CachePath + tmpFilename is copied
        /// in under a name with the listed characters replaced by 'x'. The result,
        /// '000OUT&lt;name&gt;', is produced in that folder and moved to Output. Start.bat,
        /// Delete.bat and Finished.txt are fixed names, so calls must not overlap.
        /// </summary>
        public static void UpscaleAI(string tmpFilename, string Output, string CachePath)
        {
            MyFunctions.AddPurMessage("2.2" + tmpFilename);
            string PdfPath = tmpFilename;
            string startupPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            ProcessStartInfo start = new ProcessStartInfo();

            String tmppath = "";
            string[] TempInput = new string[200];
            for (int i = 0; i < PdfPath.Length; i++)
            {
                if (PdfPath[i] == 246)
                {
                    TempInput[i] = "ö";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 214)
                {
                    TempInput[i] = "Ö";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 228)
                {
                    TempInput[i] = "ä";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 196)
                {
                    TempInput[i] = "Ä";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 252)
                {
                    TempInput[i] = "ü";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 220)
                {
                    TempInput[i] = "Ü";
                    tmppath += "x";
                }
                else if (PdfPath[i] == 223)
                {
                    TempInput[i] = "ß";
                    tmppath += "x";
                }
                else
                {
                    tmppath += PdfPath[i];
                }
            }

            MyFunctions.AddPurMessage("2.3" + tmpFilename);
            File.Copy(CachePath + PdfPath, "waifu2x-ncnn/" + tmppath, true);
            Thread.Sleep(2000);

            MyFunctions.AddPurMessage("2.4" + tmpFilename);
            TextWriter tw3 = new StreamWriter(
                Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                @"\waifu2x-ncnn\Start.bat");
            tw3.WriteLine("cd " + Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\waifu2x-ncnn");

            // The upscaler arguments are passed as written. Its output goes to '000OUT' plus the
            // working name in the upscaler folder, and Finished.txt is written when the batch
            // reaches its last line.
            tw3.WriteLine("waifu2x-ncnn-vulkan.exe -i \"" +
                          Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                          "\\waifu2x-ncnn\\" + tmppath +
                          "\" -o \"000OUT" + tmppath + "\"" +
                          " -n 2" +
                          " -s 2" +
                          " -j 4:4:4" +
                          " -t [32]" +
                          "\n @echo off\n break>\"Finished.txt\"");
            tw3.Close();

            start.WorkingDirectory = startupPath + @"\waifu2x-ncnn\";
            start.FileName = startupPath + @"\waifu2x-ncnn\launch_bat.vbs";
            Process proc = new Process {StartInfo = start, EnableRaisingEvents = true};
            proc.Start();
            proc.WaitForExit();

            MyFunctions.AddPurMessage("2.5" + tmpFilename);
            bool tmpIsExist = true;
            while (tmpIsExist)
            {
                if (File.Exists(startupPath + @"\waifu2x-ncnn\Finished.txt"))
                {
                    File.Delete(startupPath + @"\waifu2x-ncnn\Finished.txt");
                    tmpIsExist = false;
                }

                Thread.Sleep(1000);
            }

            Thread.Sleep(1000);

            tw3 = new StreamWriter(startupPath + "\\waifu2x-ncnn\\Delete.bat");
            tw3.WriteLine("cd " + Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                          "\\waifu2x-ncnn\\");
            tw3.WriteLine("del \"" + tmppath + "\" /s /f /q \n");
            tw3.Close();
            start.WorkingDirectory = startupPath + @"\waifu2x-ncnn\";
            start.FileName = startupPath + @"\waifu2x-ncnn\Delete.bat";
            proc = new Process {StartInfo = start, EnableRaisingEvents = true};
            proc.Start();
            proc.WaitForExit();

            MyFunctions.AddPurMessage("2.6" + startupPath);
            MyFunctions.AddPurMessage("2.6.1 " + startupPath + @"\waifu2x-ncnn\out.pdf");
            MyFunctions.AddPurMessage("2.6.2 " + startupPath + @"\CacheOCR\" + PdfPath.Split('.')[0] + ".pdf");

            // Output is removed before the move because File.Move does not overwrite. If the
            // upscaler wrote nothing, Output stays missing afterwards, and when Output was also
            // the input image, that image is gone.
            try
            {
                if (File.Exists(Output)) File.Delete(Output + "");
            }
            catch (Exception ex)
            {
                MyFunctions.AddPurMessage("UpscaleAI Error Delete old File: " + ex);
            }

            try
            {
                if (File.Exists(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                                "\\" + "waifu2x-ncnn" + "\\" + "000OUT" + tmppath))
                    File.Move(
                        Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
                        "\\" + "waifu2x-ncnn" + "\\" + "000OUT" + tmppath, Output + "");
            }
            catch (Exception ex)
            {
                MyFunctions.AddPurMessage("UpscaleAI Error Moving File: " + ex);
            }
        }

        /// <summary>
        /// Enlarges InputFile with the realesrgan-ncnn-vulkan executable in the program's system
        /// folder. It returns the path of the result, a GUID-named file beside the input with the
        /// same extension, or '' if none was produced. The GUID name means repeated calls never
        /// overwrite an earlier result, but Start.bat and Finished.txt are shared, so calls must
        /// not overlap.
        /// </summary>
        public static string UpscaleAINew(string InputFile)
        {
            string returnFile = "";

            string PFadToBin = FileSystem.Create_System_Folder(MyFunctions.PKtFolderName);
            string FileOut = $"{Guid.NewGuid()}" + Path.GetExtension(InputFile);
            string PFadToOut = Path.Combine(Path.GetDirectoryName(InputFile), FileOut);
            string PFadToEXE = Path.Combine(PFadToBin, "realesrgan-ncnn-vulkan.exe");
            string PFadToBat = Path.Combine(PFadToBin, "Start.bat");
            string PFadToFinish = Path.Combine(PFadToBin, "Finished.txt");

            ProcessStartInfo tmpStartInfo = new ProcessStartInfo();

            Thread.Sleep(2000);

            //Writing BAT

            if (File.Exists(PFadToBat))
                File.Delete(PFadToBat);

            Process proc;
            TextWriter tw = new StreamWriter(PFadToBat);
            tw.WriteLine("\"" + PFadToEXE + "\" -i \"" + InputFile + "\" -o \"" + PFadToOut + "\"");
            // Finished.txt is created relative to the batch's working directory, which is
            // PFadToBin, so it lands where PFadToFinish looks.
            tw.WriteLine("@echo off\n break>\"Finished.txt\"");
            tw.Close();

            // The launcher script is generated for PFadToBin before launch_bat.vbs is started from
            // that folder.
            MyConvert.Create_VBS_Script(PFadToBin);

            //Starting Execution
            tmpStartInfo.WorkingDirectory = PFadToBin;
            tmpStartInfo.FileName = Path.Combine(PFadToBin, "launch_bat.vbs");
            proc = new Process { StartInfo = tmpStartInfo, EnableRaisingEvents = true };
            proc.Start();
            proc.WaitForExit();

            bool tmpBool = true;
            // Waits for the marker as ConvertToOCR does; if the marker never appears, this loop
            // does not end.
            while (tmpBool)
            {
                if (File.Exists(PFadToFinish))
                {
                    File.Delete(PFadToFinish);
                    tmpBool = false;
                }

                Thread.Sleep(1000);
            }
            Thread.Sleep(1000);

            if (File.Exists(PFadToOut))
            {
                returnFile = PFadToOut;
            }
            return returnFile;
        }
        /// <summary>
        /// Owns one Excel automation instance for a using block; Dispose quits Excel and releases
        /// the COM reference so that the Excel process can exit.
        /// </summary>
        public class ExcelApplicationWrapper : IDisposable
        {
            public ExcelApplicationWrapper()
            {
                ExcelApplication = new Microsoft.Office.Interop.Excel.Application();
            }

            public Microsoft.Office.Interop.Excel.Application ExcelApplication { get; }

            public void Dispose()
            {
                ExcelApplication.Quit();
                Marshal.ReleaseComObject(ExcelApplication);
            }
        }

        /// <summary>
        /// Opens a workbook relative to FileSystem.LocalFilePath, exports it as PDF and closes it
        /// without saving; an absolute path passes through Path.Combine unchanged.
        /// </summary>
        public class ExcelInteropToPdfConvertor
        {
            public void ConvertToPdf(string excelFilePath, string ExportFilePath)
            {
                using (var excelWrapper = new ExcelApplicationWrapper())
                {
                    string currentpath = FileSystem.LocalFilePath("","");
                    var workbook = excelWrapper.ExcelApplication.Workbooks.Open(Path.Combine(currentpath, excelFilePath));

                    workbook.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, Path.Combine(currentpath, ExportFilePath));
                    ((Microsoft.Office.Interop.Excel._Workbook)workbook).Close(false, excelFilePath);
                    Marshal.ReleaseComObject(workbook);
                }
            }
        }
    }
}
