/*
 * Static helpers that turn semicolon-separated rule strings into target paths with date, time and
 * name placeholders, let the user pick folders, find free file names, load and save settings as
 * line-based text files under DMS_Save_Data, and send failure and log mails. Settings live in
 * static arrays and counters on MainForm and MainVars. Each loader fills those in place, and where
 * a Save_ method writes the same file, its line order must match the loader field for field.
 * Several loaders create a missing folder or file first, then swallow read errors, logging them
 * only when MainVars.Debug is set. Mail senders read their switches from the INI file and send
 * only when the connection test passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IV1Controls.UserControls;
using System.Text.RegularExpressions;
using System.Data;


namespace Garlevex
{
    /// <summary>
    /// Stateless holder of static methods; all shared state is read from and written to MainForm,
    /// MainVars and the INI file.
    /// </summary>
    public class MainFunction
    {
        //neu ab 3.3.5
        public static string AdjustPath(string Input)
        {
            // Strips the characters * ? " + < > | and keeps everything else, including ':', '/',
            // '\\', '[' and ']'. So "C:/a+b|c" becomes "C:/abc". Drive colons and brackets
            // survive, which the placeholder handling below relies on.
            return Regex.Replace(Input, @"[*?""+<>|]", string.Empty);
        }
        /// <summary>
        /// Parses "key:value" pairs separated by ';' into a folder and a file name, joins them,
        /// then expands placeholders. Example with OrgFileName "Invoice" and Input
        /// "fp:C:/Scans;fn:[name]_[date]": NeuPath is "C:/Scans" and NeuFileName is
        /// "[name]_[date]". Pfad becomes "C:\\Scans\\[name]_[date]", then "C:\\Scans\\Invoice_["
        /// plus the date plus "]", and finally the brackets are removed.
        /// </summary>
        public static string ConvertFileData(string OrgFileName, string Input)
        {
            string Pfad;
            string NeuFileName = "";
            string NeuPath = "";
            // A value cannot itself contain ';', because every ';' starts a new pair. Empty
            // pieces, such as one after a trailing ';', have no ':' and are skipped below.
            string[] aString = Input.Split(new string[] { ";" }, StringSplitOptions.None);

            foreach (string s in aString)
            {
                // Splitting into at most two parts keeps any further colons in the value, so
                // "fp:C:/Scans" yields the value "C:/Scans" rather than just "C".
                string[] aNewString = s.Split(new string[] { ":" }, 2, StringSplitOptions.None);
                // Pieces without a ':' are ignored silently.
                if (aNewString.Length > 1)
                {
                    // Keys are matched case-insensitively, and a later pair with the same meaning
                    // overwrites an earlier one. Four aliases set the folder and three set the
                    // file name.
                    switch (aNewString[0].ToLower())
                    {
                        case "fp":
                            NeuPath = AdjustPath(aNewString[1]);
                            break;
                        case "pfad":
                            NeuPath = AdjustPath(aNewString[1]);
                            break;
                        case "filepath":
                            NeuPath = AdjustPath(aNewString[1]);
                            break;
                        case "path":
                            NeuPath = AdjustPath(aNewString[1]);
                            break;
                        case "fn":
                            NeuFileName = AdjustPath(aNewString[1]);
                            break;
                        case "filename":
                            NeuFileName = AdjustPath(aNewString[1]);
                            break;
                        case "dateiname":
                            NeuFileName = AdjustPath(aNewString[1]);
                            break;
                        // The keys fp1 to fp7 are accepted but change nothing, so they count as
                        // known keys without effect.
                        case "fp1":
                            break;
                        case "fp2":
                            break;
                        case "fp3":
                            break;
                        case "fp4":
                            break;
                        case "fp5":
                            break;
                        case "fp6":
                            break;
                        case "fp7":
                            break;
                    }
                }
            }
            // With no file-name key the original name is used. With no folder key the result is
            // the bare name, so it is relative rather than rooted.
            if (string.IsNullOrEmpty(NeuFileName))
                NeuFileName = OrgFileName;
            // Forward slashes in the folder become backslashes, and a backslash is always
            // inserted, so "C:/Scans/" produces a doubled separator before the name.
            if (string.IsNullOrEmpty(NeuPath))
                Pfad = NeuFileName;
            else
                Pfad = NeuPath.Replace("/", @"\") + @"\" + NeuFileName;

            // Date and time are taken in separate calls to DateTime.Now, so a call at a minute or
            // midnight boundary can pair the date of one moment with the time of the next.
            string GetDate = DateTime.Now.ToString("dd_MM_yyyy");
            string GetTime = DateTime.Now.ToString("HH_mm");

            Pfad = Pfad.Replace("[name]", OrgFileName);
            // The word "date" is replaced only where no Unicode letter stands directly before or
            // after it. So "update" stays, while "date_1" and "[date]" are rewritten. Inside
            // "[date]" this leaves "[" plus the date plus "]", and the bracket removal below still
            // gives the same result as the bracketed form.
            Pfad = Regex.Replace(Pfad, @"(?<!\p{L})date(?!\p{L})", GetDate);          // legacy
            Pfad = Regex.Replace(Pfad, @"(?<!\p{L})datum(?!\p{L})", GetDate);         // legacy
            Pfad = Regex.Replace(Pfad, @"(?<!\p{L})time(?!\p{L})", GetTime);          // legacy
            Pfad = Regex.Replace(Pfad, @"(?<!\p{L})uhrzeit(?!\p{L})", GetTime);       // legacy
            // By this point the legacy regexes have already rewritten the inner word of these
            // bracketed forms, so these lines only act on forms the regexes did not match.
            Pfad = Pfad.Replace("[date]", GetDate);
            Pfad = Pfad.Replace("[datum]", GetDate);
            Pfad = Pfad.Replace("[time]", GetTime);
            Pfad = Pfad.Replace("[uhrzeit]", GetTime);
            // '+' can only come from OrgFileName, because both parts already passed AdjustPath.
            // Spaces become underscores, and all brackets are dropped, including any that were
            // part of the original name.
            Pfad = Pfad.Replace("+", "");
            Pfad = Pfad.Replace(" ", "_");
            Pfad = Pfad.Replace("[", "");
            Pfad = Pfad.Replace("]", "");

            // A final AdjustPath strips forbidden characters that a replacement or the original
            // name brought in.
            return AdjustPath(Pfad);
        }


        // Order Folder - Up to Version 3.3.5
        public static string FolderBrowser(string MyPath, string MyTitel, bool NeuerOrdner = false)
        {
            // The dialog always opens at the user's documents folder and ignores MyPath. MyPath is
            // returned unchanged if the user cancels, and NeuerOrdner only controls the new-folder
            // button.
            string FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            using (FolderBrowserDialog fbd = new FolderBrowserDialog()
            {
                Description = MyTitel,
                SelectedPath = FolderPath,
                ShowNewFolderButton = NeuerOrdner
            })
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    MyPath = fbd.SelectedPath;
                }
            }
            return MyPath;
        }
        /// <summary>
        /// A newer variant of ConvertFileData. It also recognises the whole tokens F1 and F2 as
        /// flags on row, plus FP1 and FP2. It supports the short placeholders [D], [T] and [N] and
        /// the +date+ forms, and it does not turn spaces into underscores or drop brackets.
        /// </summary>
        public static string GenerateNewFileName(string OrgFileName, string Input, DataRow row) //neu ab 3.3.5
        {
            string Pfad = "";
            string NeuFileName = "";
            string NeuPath = "";

            // Date and time are computed once before parsing, so every placeholder in one call
            // gets the same value.
            string GetDate = DateTime.Now.ToString("dd_MM_yyyy");
            string GetTime = DateTime.Now.ToString("HH_mm");

            string[] aString = Input.Split(new string[] { ";" }, StringSplitOptions.None);

            foreach (string s in aString)
            {
                Console.WriteLine(s);
                // Whole tokens are compared case-sensitively, so "f1" falls through to the
                // key:value parsing and, having no colon, is ignored.
                switch (s)
                {
                    case "F1":
                        // row must have UseOCR and UsePDFA columns whenever F1 or F2 occurs. A
                        // missing column makes the DataRow indexer throw ArgumentException, and a
                        // null row throws NullReferenceException.
                        row["UseOCR"] = true;
                        break;
                    case "F2":
                        row["UsePDFA"] = true;
                        break;
                    case "FP1":
                        // FP1 and FP2 take their value from Get_Parameter with its default '='
                        // separator, applied to the token itself.
                        NeuPath = Get_Parameter(s);
                        break;
                    case "FP2":
                        NeuFileName = Get_Parameter(s);
                        break;
                    default:
                        // The same split-at-first-colon and case-insensitive key rule as
                        // ConvertFileData, but here the values are kept raw and only cleaned by
                        // the final AdjustPath.
                        string[] aNewString = s.Split(new string[] { ":" }, 2, StringSplitOptions.None);
                        if (aNewString.Length > 1)
                        {
                            Console.WriteLine(aNewString[0].ToLower());
                            switch (aNewString[0].ToLower())
                            {
                                case "fp":
                                    NeuPath = aNewString[1];
                                    break;
                                case "pfad":
                                    NeuPath = aNewString[1];
                                    break;
                                case "filepath":
                                    NeuPath = aNewString[1];
                                    break;
                                case "path":
                                    NeuPath = aNewString[1];
                                    break;
                                case "fn":
                                    NeuFileName = aNewString[1];
                                    break;
                                case "filename":
                                    NeuFileName = aNewString[1];
                                    break;
                                case "dateiname":
                                    NeuFileName = aNewString[1];
                                    break;
                            }
                        }
                        break;
                }
            }

            // Schritt 2: Nachbearbeitung        
            if (string.IsNullOrEmpty(NeuFileName))
                NeuFileName = OrgFileName;
            // Example: Input "F1;path:D:\\Out;fn:[N]_[D]" with OrgFileName "scan" sets UseOCR.
            // Pfad is then the AddBackSlash result for "D:\\Out" followed by "[N]_[D]". [D]
            // becomes the date and [N] becomes "scan".
            if (!string.IsNullOrEmpty(NeuPath))
                Pfad = MyFunctions.AddBackSlash(NeuPath.Replace("/", @"\")) + NeuFileName;
            else
                Pfad = NeuFileName;

            // All placeholder replacements are ordinal and case-sensitive, so "[Date]" stays
            // literal.
            Pfad = Pfad.Replace("[D]", GetDate);        
            Pfad = Pfad.Replace("[date]", GetDate);      
            Pfad = Pfad.Replace("[datum]", GetDate);
            // The +date+ and +time+ forms must be replaced before AdjustPath runs. Otherwise
            // AdjustPath would strip the plus signs and leave a bare "date" in the name.
            Pfad = Pfad.Replace("+date+", GetDate);
            Pfad = Pfad.Replace("+datum+", GetDate);

            Pfad = Pfad.Replace("[T]", GetTime);
            Pfad = Pfad.Replace("[time]", GetTime);
            Pfad = Pfad.Replace("[uhrzeit]", GetTime);      
            Pfad = Pfad.Replace("+time+", GetTime);
            Pfad = Pfad.Replace("+uhrzeit+", GetTime);

            // The name is inserted after the date and time replacements, so placeholder-like text
            // inside OrgFileName, such as "[D]", is left untouched.
            Pfad = Pfad.Replace("[N]", OrgFileName);
            Pfad = Pfad.Replace("[name]", OrgFileName);

            Console.WriteLine(Input);
            Console.WriteLine(AdjustPath(Pfad));
            // AdjustPath is run twice only so that the console trace and the return value match.
            return AdjustPath(Pfad);
        }

        /// <summary>
        /// Opens the folder picker at the path already in the box, or at the desktop if the box is
        /// empty. The box is changed only when the user confirms with OK.
        /// </summary>
        public static void Get_DesktopFolder_IVTextBox(IVTextBox TXTBox, string MyTitel)
        {
            string FolderPath = TXTBox.Text;
            if (string.IsNullOrEmpty(FolderPath))
            {
                FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            }
            using (FolderBrowserDialog fbd = new FolderBrowserDialog()
            {
                Description = MyTitel,
                SelectedPath = FolderPath,
                ShowNewFolderButton = true
            })
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    TXTBox.Text = fbd.SelectedPath;
                }
            }
        }
        /// <summary>
        /// Same flow as the IVTextBox variant, for a standard TextBox.
        /// </summary>
        public static void Get_DesktopFolder_TextBox(TextBox TXTBox, string MyTitel)
        {
            string FolderPath = TXTBox.Text;
            if (string.IsNullOrEmpty(FolderPath))
            {
                FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            }
            using (FolderBrowserDialog fbd = new FolderBrowserDialog()
            {
                Description = MyTitel,
                SelectedPath = FolderPath,
                ShowNewFolderButton = true
            })
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    TXTBox.Text = fbd.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Like Get_DesktopFolder_TextBox, but an empty box starts the dialog at the user's
        /// documents folder instead of the desktop.
        /// </summary>
        public static void Get_MyDocuments(TextBox TXTBox, string MyTitel)
        {
            string FolderPath = TXTBox.Text;
            if (string.IsNullOrEmpty(FolderPath))
            {
                FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            using (FolderBrowserDialog fbd = new FolderBrowserDialog()
            {
                Description = MyTitel,
                SelectedPath = FolderPath,
                ShowNewFolderButton = true
            })
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    TXTBox.Text = fbd.SelectedPath;
                }
            }
        }
        /// <summary>
        /// Returns the first free name in PathDestination. Example: if report.pdf and report(1).pdf
        /// exist, the loop tries report(1).pdf, moves counter to 2, then returns report(2).pdf. The
        /// check and a later write are separate steps, so another process can still take the name
        /// in between.
        /// </summary>
        public static string Get_NewFileName(string FileName, string PathDestination)
        {
            //
            //https://stackoverflow.com/questions/328495/proper-way-to-count-and-name-duplicate-files-few-files
            //
            string FullName;
            string Formatted = Path.GetFileNameWithoutExtension(FileName);
            string Extension = Path.GetExtension(FileName);
            FullName = Path.Combine(PathDestination, Formatted + Extension);
            int counter = 1;
            // Only files are checked, so a folder with the same name does not count as taken.
            while (File.Exists(FullName))
            {
                FullName = Path.Combine(PathDestination, $"{Formatted}({counter}){Extension}");
                counter++;
            }
            return FullName;
        }
        /// <summary>
        /// Returns the text between the first and second occurrence of Parameter, or an empty
        /// string when Parameter is absent. Example: "Key=Value" gives "Value", and "a=b=c" gives
        /// "b" because split[1] is the middle piece.
        /// </summary>
        public static string Get_Parameter(string Input, string Parameter = "=")
        {
            string Output = "";
            try
            {
                // The search ignores case but Split is ordinal. For a separator containing letters
                // that only appears in another case, split has one element, split[1] throws, and
                // the catch returns the empty string.
                if (!(Input.IndexOf(Parameter, StringComparison.OrdinalIgnoreCase) < 0))
                {
                    string[] split = Input.Split(new string[] { Parameter }, StringSplitOptions.None);
                    Output = split[1];
                }
            }
            catch (Exception) { }
            return Output;
        }
        /// <summary>
        /// Reads the account file as blocks: the count first, then every user name, then every
        /// password, then every account type. Each value comes through MainForm.SimpleDecryptFiles,
        /// called once per value.
        /// </summary>
        private static void LoadAccountData()
        {
            var filePath = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataAccounts.txt");

            // An empty file is created when none exists, so the StreamReader below opens
            // successfully instead of throwing, and a first start reads nothing.
            if (!File.Exists(filePath))
            {
                File.Create(filePath).Close();
            }

            try
            {
                using (TextReader reader = new StreamReader(filePath))
                {
                    try
                    {
                        // _UserCount must be set before LoadArrayFromReader runs, because it is
                        // the loop bound. The target arrays are not allocated here; they must
                        // already hold at least _UserCount slots.
                        MainForm._UserCount = Convert.ToInt32(MainForm.SimpleDecryptFiles(reader));
                        LoadArrayFromReader(MainForm._Username, reader);
                        LoadArrayFromReader(MainForm._Password, reader);
                        LoadArrayFromReader(MainForm._AccountType, reader);
                    }
                    catch
                    {
                    }
                }

                // Any parse or index error inside the inner catch still reaches this line, so the
                // selection is reset to the first account even after a partial read.
                MainForm.SelectedAccountIndex = 0;
            }
            catch
            {
                if (MainVars.Debug) MyFunctions.AddPurMessage("Fehler: " + filePath);
            }
        }
        /// <summary>
        /// Fills the first _UserCount slots of array in place, taking one value per slot from the
        /// shared reader. The reader's position carries over between calls, which makes the call
        /// order in LoadAccountData the file format.
        /// </summary>
        private static void LoadArrayFromReader(string[] array, TextReader reader)
        {
            for (int i = 0; i < MainForm._UserCount; i++)
            {
                array[i] = MainForm.SimpleDecryptFiles(reader);
            }
        }
        /// <summary>
        /// Reads BarCodeCount name lines, as plain text, from the shared reader. Each image then
        /// comes from its own BarCode{i}.txt in BarCodeImages, holding Base64 text decoded by
        /// MainVars.Base64ToBitmap.
        /// </summary>
        private static void LoadBarcodeData(TextReader reader)
        {
            for (int i = 0; i < MainVars.BarCodeCount; i++)
            {
                MainVars.BarCodeName[i] = reader.ReadLine();
            }

            for (int i = 0; i < MainVars.BarCodeCount; i++)
            {
                // A missing image file throws FileNotFoundException. This ends the loop in
                // Load_BarCodeMain's inner catch, so later images stay unloaded while the earlier
                // ones remain set.
                string fileName = Path.Combine(FileSystem.LocalFilePath("DMS_Save_Data", @"BarCodeImages"), $"BarCode{i}.txt");

                using (TextReader reader2 = new StreamReader(fileName))
                {
                    MainVars.BarCodeList[i] = new Bitmap(MainVars.Base64ToBitmap(reader2.ReadToEnd()));
                }
            }
        }
        /// <summary>
        /// Reads the per-website file chosen by the current SelectedWebsiteIndex. Only its first
        /// value is read here, and it is the one Save_Custom_Data writes first, the user name.
        /// </summary>
        private static void LoadWebsiteData()
        {
            var filePath = FileSystem.LocalFileName("DMS_Save_Data", $"SaveData{MainForm.SelectedWebsiteIndex}.txt");

            if (!File.Exists(filePath))
            {
                File.Create(filePath).Close();
            }

            try
            {
                using (TextReader reader = new StreamReader(filePath))
                {
                    MainForm.Username = MainForm.SimpleDecryptFiles(reader);
                }
            }
            catch
            {
                if (MainVars.Debug) MyFunctions.AddPurMessage("Fehler: " + filePath);
            }
        }
        /// <summary>
        /// The image folder and the main file are created up front, so later reads open existing
        /// paths.
        /// </summary>
        public static void Load_BarCodeMain()
        {
            var directoryPath = FileSystem.LocalFilePath("DMS_Save_Data", "BarCodeImages");

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            var barCodeMainFilePath = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataBarCodeMain.txt");

            if (!File.Exists(barCodeMainFilePath))
            {
                File.Create(barCodeMainFilePath).Close();
            }

            try
            {
                using (TextReader reader = new StreamReader(barCodeMainFilePath))
                {
                    try
                    {
                        // An empty file gives a null line, and Convert.ToInt32(null) returns 0. So
                        // a fresh install loads zero barcodes, while a non-numeric line throws and
                        // is swallowed by the inner catch.
                        MainVars.BarCodeCount = Convert.ToInt32(reader.ReadLine());
                        LoadBarcodeData(reader);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
                if (MainVars.Debug) MyFunctions.AddPurMessage("Load BARCode Data Error");
            }
        }
        /// <summary>
        /// The DMS_Save_Data folder must exist before the two loaders run, because each calls
        /// File.Create inside it. The website loader runs second and uses whatever
        /// SelectedWebsiteIndex holds at that moment.
        /// </summary>
        public static void Load_DataAccounts()
        {
            var directoryPath = FileSystem.LocalFilePath("DMS_Save_Data");

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            LoadAccountData();
            LoadWebsiteData();
        }
        /// <summary>
        /// Reads the website list written by Save_Main_Data. The count and each name are encrypted,
        /// so both go through SimpleDecryptFiles in the same order they were written.
        /// </summary>
        public static void Load_DataMain()
        {
            var filePath = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataMain.txt");

            if (!File.Exists(filePath))
            {
                File.Create(filePath).Close();
            }

            try
            {
                using (TextReader reader = new StreamReader(filePath))
                {
                    try
                    {
                        MainForm.WebsiteNamesCount = Convert.ToInt32(MainForm.SimpleDecryptFiles(reader));

                        for (int i = 0; i < MainForm.WebsiteNamesCount; i++)
                        {
                            MainForm.WebsiteNames[i] = MainForm.SimpleDecryptFiles(reader);
                        }
                    }
                    catch
                    {
                    }

                    // The selection is reset to the first website after every load, even a failed
                    // one, so a following Load_DataAccounts reads SaveData0.txt.
                    MainForm.SelectedWebsiteIndex = 0;
                }
            }
            catch
            {
                if (MainVars.Debug) MyFunctions.AddPurMessage("Fehler: " + filePath);
            }
        }
        /// <summary>
        /// Reads three plain lines: the prefix switch, the prefix name and the unprocessed path. A
        /// missing file throws in the constructor and is only logged. A short file yields null
        /// lines, giving false for the switch and null for the strings.
        /// </summary>
        public static void Load_DataMainLocalQRSettings1()
        {
            string sFile = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataMainLocalQRSettings1.txt");
            try
            {
                TextReader reader = new StreamReader(sFile);
                MainForm.UseQRPrefix = Convert.ToBoolean(reader.ReadLine());
                MainForm.UserQrPrefixName = reader.ReadLine();
                MainForm.UseQRUnprocessedPATH = reader.ReadLine();
                reader.Close();
            }
            catch
            {
                if (MainVars.Debug) MyFunctions.AddPurMessage("Fehler:" + sFile + "::Datei nicht vorhanden oder fehlerhaft");
            }
        }
        /// <summary>
        /// The first line holds the count written by Save_QRCode_Data but is only validated here.
        /// The loop runs over the current DMSEntryNamesCount, seven boolean lines per entry, in the
        /// order Save_QRCode_Data writes them.
        /// </summary>
        public static void Load_DataMainQR()
        {
            var filePath = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataMainQR.txt");
            bool ResetFile = false;

            try
            {
                using (TextReader reader = new StreamReader(filePath))
                {
                    string sLine = reader.ReadLine();
                    // An empty first line, or one containing '-' or '+', marks the file for reset.
                    // So a count written as a negative number, or an empty file, leads to deletion
                    // and re-creation below.
                    if (!string.IsNullOrEmpty(sLine) && !sLine.Contains("-") && !sLine.Contains("+"))
                    {
                        for (int i = 0; i < MainForm.DMSEntryNamesCount; i++)
                        {
                            MainForm.DMSUseQR[i] = Convert.ToBoolean(reader.ReadLine());
                            MainForm.DMSUseBarCode[i] = Convert.ToBoolean(reader.ReadLine());
                            MainForm.DMSUseAutoDocument[i] = Convert.ToBoolean(reader.ReadLine());
                            MainForm.DMSUseConfiguration[i] = Convert.ToBoolean(reader.ReadLine());
                            MainForm.DMSUseOCR[i] = Convert.ToBoolean(reader.ReadLine());
                            MainForm.DMSUsePDFA[i] = Convert.ToBoolean(reader.ReadLine());
                            MainForm.DMSUseArchiv[i] = Convert.ToBoolean(reader.ReadLine());
                        }
                    }
                    else
                        ResetFile = true;
                }
            }
            catch
            {
                if (MainVars.Debug) MyFunctions.AddPurMessage("Fehler: " + filePath + " Datei nicht vorhanden oder fehlerhaft");
            }
            // The reset happens after the using block has closed the reader, because a file still
            // open for reading cannot be deleted.
            if (ResetFile)
            {
                if (File.Exists(filePath))
                {  //https://stackoverflow.com/questions/28795112
                    File.Delete(filePath);
                    File.Create(filePath).Close();
                }
            }

        }
        /// <summary>
        /// The file holds a count line and then, per folder, 28 lines in the order of the list
        /// below, matching Save_DataLocalMainTXT line by line. The target arrays must already have
        /// at least DMSLocalFolderCount slots.
        /// </summary>
        public static void Load_DMSDataLocalMain()
        {
            string sFile = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataLocalMain.txt");
            try
            {
                using (TextReader reader = new StreamReader(sFile))
                {

                    MainForm.DMSLocalFolderCount = Convert.ToInt32(reader.ReadLine());
                    // Each lambda captures the same reader and takes the folder index as its
                    // argument, so list order is read order. DMSLocalFolderUseArchiv appears at
                    // positions 8 and 26, and the later read overwrites the earlier one. Both the
                    // loader and the saver keep both lines.
                    var readActions = new List<Action<int>>
                    {
                         /* 0  */ i => MainForm.DMSLocalFolderInput[i] = reader.ReadLine(),
                         /* 1  */ i => MainForm.DMSLocalFolderOutput[i] = reader.ReadLine(),
                         /* 2  */ i => MainForm.DMSLocalFolderUseQR[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 3  */ i => MainForm.DMSLocalFolderUseBarCode[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 4  */ i => MainForm.DMSLocalFolderUseAutoDocument[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 5  */ i => MainForm.DMSLocalFolderUseConfiguration[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 6  */ i => MainForm.DMSLocalFolderUseOCR[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 7  */ i => MainForm.DMSLocalFolderUsePDFA[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 8  */ i => MainForm.DMSLocalFolderUseArchiv[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 9  */ i => MainForm.DMSLocalFolderArchiv[i] = reader.ReadLine(),
                         /* 10 */ i => MainForm.DMSLocalFolderUnprocessed[i] = reader.ReadLine(),
                         /* 11 */ i => MainForm.DMSLocalFolderUsePrefix[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 12 */ i => MainForm.DMSLocalFolderPrefix[i] = reader.ReadLine(),
                         /* 13 */ i => MainForm.DMSLocalFolderUseEmail[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 14 */ i => MainForm.DMSLocalFolderEmailSender[i] = reader.ReadLine(),
                         /* 15 */ i => MainForm.DMSLocalFolderEmailReciver[i] = reader.ReadLine(),
                         /* 16 */ i => MainForm.DMSLocalFolderSMTPUseCustom[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 17 */ i => MainForm.DMSLocalFolderSMTPUsername[i] = reader.ReadLine(),
                         /* 18 */ i => MainForm.DMSLocalFolderSMTPPassword[i] = reader.ReadLine(),
                         /* 19 */ i => MainForm.DMSLocalFolderSMTPServer[i] = reader.ReadLine(),
                         /* 20 */ i => MainForm.DMSLocalFolderSMTPPort[i] = reader.ReadLine(),
                         /* 21 */ i => MainForm.DMSLocalFolderSMTPUseSSL[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 22 */ i => MainForm.DMSLocalFolderUseUpscale[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 23 */ i => MainForm.DMSLocalOutputType[i] = Convert.ToInt32(reader.ReadLine()),
                         /* 24 */ i => MainForm.DMSLocalAnalyzeType[i] = Convert.ToInt32(reader.ReadLine()),
                         /* 25 */ i => MainForm.DMSLocalFolderUseUnprocessed[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 26 */ i => MainForm.DMSLocalFolderUseArchiv[i] = Convert.ToBoolean(reader.ReadLine()),
                         /* 27 */ i => MainForm.DMSLocalName[i] = reader.ReadLine()
                    };

                    // An exception in any conversion stops the whole load. Folders read before it
                    // keep their values, and the rest of the arrays stay unchanged.
                    for (var i = 0; i < MainForm.DMSLocalFolderCount; i++)
                    {
                        foreach (var readAction in readActions)
                        {
                            readAction(i);
                        }
                    }
                }
            }
            catch
            {
                if (MainVars.Debug) MyFunctions.AddPurMessage("Fehler::" + sFile + "::Datei nicht vorhanden oder fehlerhaft");
            }
        }
        /// <summary>
        /// Unlike the barcode loader, the count is parsed with TryParse, so an empty or non-numeric
        /// first line gives zero entries without throwing.
        /// </summary>
        public static void Load_QRMain()
        {
            var directoryPath = FileSystem.LocalFilePath("DMS_Save_Data", "QRImages");

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            var qrMainFilePath = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataQRMain.txt");

            if (!File.Exists(qrMainFilePath))
            {
                File.Create(qrMainFilePath).Close();
            }

            try
            {
                using (TextReader reader = new StreamReader(qrMainFilePath))
                {
                    // Each QR entry spans eleven lines: three strings, six booleans, then another
                    // boolean and a SharePoint target string.
                    MainVars.QRCount = int.TryParse(reader.ReadLine(), out int tmp) ? tmp : 0;

                    for (int i = 0; i < MainVars.QRCount; i++)
                    {
                        MainVars.QRName[i] = reader.ReadLine();
                        MainVars.RuleFileNameRenameName[i] = reader.ReadLine();
                        MainVars.RuleMoveFileName[i] = reader.ReadLine();
                        MainVars.RuleFileName[i] = Convert.ToBoolean(reader.ReadLine());
                        MainVars.RuleFileNameRename[i] = Convert.ToBoolean(reader.ReadLine());
                        MainVars.RuleFileNameCount[i] = Convert.ToBoolean(reader.ReadLine());
                        MainVars.RuleFileNameDate[i] = Convert.ToBoolean(reader.ReadLine());
                        MainVars.RuleFileNameTime[i] = Convert.ToBoolean(reader.ReadLine());
                        MainVars.RuleMoveFile[i] = Convert.ToBoolean(reader.ReadLine());
                        MainVars.RuleSharePoint[i] = Convert.ToBoolean(reader.ReadLine());
                        MainVars.RuleMoveFileToSharepoint[i] = reader.ReadLine();
                    }
                }

                // The images are read only after the text file is closed, one QR{i}.txt per entry
                // holding Base64 text. A missing file ends the loop through the outer catch,
                // leaving later images unset.
                for (int i = 0; i < MainVars.QRCount; i++)
                {
                    string fileName = Path.Combine(directoryPath, $"QR{i}.txt");

                    using (TextReader reader = new StreamReader(fileName))
                    {
                        MainVars.QRCodeList[i] = new Bitmap(MainVars.Base64ToBitmap(reader.ReadToEnd()));
                    }
                }
            }
            catch
            {
                if (MainVars.Debug) MyFunctions.AddPurMessage("Load QR Data Error");
            }
        }
        /// <summary>
        /// Overwrites the file of the selected website. It writes four encrypted values, then three
        /// blocks, each a plain count line followed by that many encrypted names. LoadWebsiteData
        /// reads only the first of these values.
        /// </summary>
        public static void Save_Custom_Data()
        {
            var filePath = FileSystem.LocalFileName("DMS_Save_Data", $"SaveData{MainForm.SelectedWebsiteIndex}.txt");

            using (TextWriter writer = new StreamWriter(filePath))
            {
                writer.WriteLine(MyFunctions.SimpleEncryptFiles(MainForm.Username));
                writer.WriteLine(MyFunctions.SimpleEncryptFiles(MainForm.Password));
                writer.WriteLine(MyFunctions.SimpleEncryptFiles(MainForm.Website));
                writer.WriteLine(MyFunctions.SimpleEncryptFiles(MainForm.DMSCacheNames));
                writer.WriteLine(MainForm.DMSEntryNamesCount);

                for (int i = 0; i < MainForm.DMSEntryNamesCount; i++)
                {
                    writer.WriteLine(MyFunctions.SimpleEncryptFiles(MainForm.DMSEntryNames[i]));
                }

                writer.WriteLine(MainForm.DirectoryNamesCount);

                for (int i = 0; i < MainForm.DirectoryNamesCount; i++)
                {
                    writer.WriteLine(MyFunctions.SimpleEncryptFiles(MainForm.DirectoryNames[i]));
                }

                // AutoDocCount is written as the length of both the document-type block and the
                // word-collection block. The two arrays must therefore stay the same length.
                writer.WriteLine(MainForm.AutoDocCount);

                for (int i = 0; i < MainForm.AutoDocCount; i++)
                {
                    writer.WriteLine(MyFunctions.SimpleEncryptFiles(MainForm.DocumentTypeNames[i]));
                }

                writer.WriteLine(MainForm.AutoDocCount);

                for (int i = 0; i < MainForm.AutoDocCount; i++)
                {
                    writer.WriteLine(MyFunctions.SimpleEncryptFiles(MainForm.WordsCollectionNames[i]));
                }
            }
        }
        /// <summary>
        /// The write order here is the read order of Load_DMSDataLocalMain. Adding, removing or
        /// moving a line in one method without the other shifts every later field, and every later
        /// folder.
        /// </summary>
        public static void Save_DataLocalMainTXT()
        {

            string sFile = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataLocalMain.txt");

            if (!File.Exists(sFile))
            {
                File.Create(sFile).Close();
            }
            using (TextWriter writer = new StreamWriter(sFile))
            {
                writer.WriteLine(MainForm.DMSLocalFolderCount);

                for (int i = 0; i < MainForm.DMSLocalFolderCount; i++)
                {
                    writer.WriteLine(MainForm.DMSLocalFolderInput[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderOutput[i]);
                    // Booleans are written as "True" or "False", which Convert.ToBoolean reads
                    // back.
                    writer.WriteLine(MainForm.DMSLocalFolderUseQR[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUseBarCode[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUseAutoDocument[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUseConfiguration[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUseOCR[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUsePDFA[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUseArchiv[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderArchiv[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUnprocessed[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUsePrefix[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderPrefix[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUseEmail[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderEmailSender[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderEmailReciver[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderSMTPUseCustom[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderSMTPUsername[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderSMTPPassword[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderSMTPServer[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderSMTPPort[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderSMTPUseSSL[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUseUpscale[i]);
                    writer.WriteLine(MainForm.DMSLocalOutputType[i]);
                    writer.WriteLine(MainForm.DMSLocalAnalyzeType[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUseUnprocessed[i]);
                    writer.WriteLine(MainForm.DMSLocalFolderUseArchiv[i]);
                    writer.WriteLine(MainForm.DMSLocalName[i]);
                }
            }
        }
        /// <summary>
        /// The count is encrypted like the names, which is why Load_DataMain decrypts before
        /// converting it.
        /// </summary>
        public static void Save_Main_Data()
        {
            string LocalPath = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataMain.txt");

            TextWriter writer = new StreamWriter(LocalPath);
            try
            {
                writer.WriteLine(MyFunctions.SimpleEncryptFiles(MainForm.WebsiteNamesCount.ToString()));
                for (int i = 0; i < MainForm.WebsiteNamesCount; i++) writer.WriteLine(MyFunctions.SimpleEncryptFiles(MainForm.WebsiteNames[i]));
                writer.Close();
            }
            catch { }
        }
        public static void Save_QRCode_Data()
        {
            string LocalPath = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataMainQR.txt");

            using (TextWriter textwriter = new StreamWriter(LocalPath))
            {
                try
                {
                    // The count line written here is what Load_DataMainQR checks for '-' and '+'
                    // before reading the seven flags per entry.
                    textwriter.WriteLine(MainForm.DMSEntryNamesCount);
                    for (int i = 0; i < MainForm.DMSEntryNamesCount; i++)
                    {
                        textwriter.WriteLine(MainForm.DMSUseQR[i]);
                        textwriter.WriteLine(MainForm.DMSUseBarCode[i]);
                        textwriter.WriteLine(MainForm.DMSUseAutoDocument[i]);
                        textwriter.WriteLine(MainForm.DMSUseConfiguration[i]);
                        textwriter.WriteLine(MainForm.DMSUseOCR[i]);
                        textwriter.WriteLine(MainForm.DMSUsePDFA[i]);
                        textwriter.WriteLine(MainForm.DMSUseArchiv[i]);
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Sends a failure mail saying the file was deleted, but only when EmailSettings/Enabled is
        /// exactly "1" in the INI file. The from argument appears only in the log line and is not
        /// passed to the send call.
        /// </summary>
        public static void SendErrorEmailDelete(string to, string from, string Datei, string Ordner, string Attachment)
        {
            string SendAsEmail = MyFunctions.Get_InI("EmailSettings", "Enabled", "0");
            if (SendAsEmail != "1") return;
            MyFunctions.AddPurMessage("Das Emailversand ist aktiviert: Ja");

            string html = "<html><head><title>Dokument Verarbeitung</title></head><body><table border='0' width='100%' cellpadding='5' cellspacing='0'><tr><td>";
            string bottomHTML = @"</td></tr></table></body></html>";

            string logo = MyFunctions.PKtName + "<br>Das Dokument mit den Namen " + Datei + " aus dem Datei-Pfad: " + Ordner + "<br>konnte nicht verarbeitet werden.";
            logo += "<br>Gründe hierfür sind:";
            logo += "<ul><li>Die erste Seite des Dokumentes enthält keinen gültigen QR-Code</li>";
            logo += "<li>Kein gültiger QR-Code vorhanden</li>";
            logo += "<li>die Datei ist nicht lesbar</li></ul>";
            logo += "<br>Die Datei wurde gelöscht.";

            string strMessageHTML = html + logo + bottomHTML;

            if (MyFunctions.TestInternetConnection())
            {
                // An attachment is used only when the SendAttachment setting is "1" and the file
                // exists. A missing file falls back to a mail without an attachment.
                bool SendAttachment = MyFunctions.Get_InI("EmailSettings", "SendAttachment", "0") == "1" && File.Exists(Attachment) ;

                if (SendAttachment)
                {
                    // The file is replaced by the CompressFile result. When that result is empty,
                    // no mail is sent at all, not even one without an attachment.
                    Attachment = Verarbeitung.CompressFile(Attachment);
                    if (!string.IsNullOrEmpty(Attachment)) 
                    {
                        if (MyFunctions.SendeEmailWithAttachmant(to, "Dokument Verarbeitung Fehlgeschlagen", strMessageHTML, true, Attachment)) MyFunctions.AddPurMessage("Email wurde erfolgreich gesendet: von " + from + " zu " + to);
                    }
                }
                else
                {
                    if (MyFunctions.SendeEmailWithAttachmant(to, "Dokument Verarbeitung Fehlgeschlagen", strMessageHTML, true, "")) MyFunctions.AddPurMessage("Email wurde erfolgreich gesendet: von " + from + " zu " + to);
                }
            }
        }
        /// <summary>
        /// Same gate, body and attachment rules as SendErrorEmailDelete. The last sentence of the
        /// body names Zielname as the place the file was moved to.
        /// </summary>
        public static void SendErrorEmailMove(string to, string from, string Datei, string Ordner, string Zielname, string Attachment)
        {
            string SendAsEmail = MyFunctions.Get_InI("EmailSettings", "Enabled", "0");
            if (SendAsEmail != "1") return;
            MyFunctions.AddPurMessage("Das Emailversand ist aktiviert: Ja");

            string html = "<html><head><title>Dokument Verarbeitung</title></head><body><table border='0' width='100%' cellpadding='5' cellspacing='0'><tr><td>";
            string bottomHTML = @"</td></tr></table></body></html>";

            string logo = MyFunctions.PKtName + "<br>Das Dokument mit den Namen " + Datei + " aus dem Datei-Pfad: " + Ordner + "<br>konnte nicht verarbeitet werden.";
            logo += "<br>Gründe hierfür sind:";
            logo += "<ul><li>Die erste Seite des Dokumentes enthält keinen gültigen QR-Code</li>";
            logo += "<li>Kein gültiger QR-Code vorhanden</li>";
            logo += "<li>die Datei ist nicht lesbar</li></ul>";
            logo += "<br>Die Datei wurde verschoben nach " + Zielname + ".";

            string strMessageHTML = html + logo + bottomHTML;

            if (MyFunctions.TestInternetConnection())
            {
                // As in the delete variant, an empty CompressFile result suppresses the whole
                // mail.
                bool SendAttachment = MyFunctions.Get_InI("EmailSettings", "SendAttachment", "0") == "1" && File.Exists(Attachment);

                if (SendAttachment)
                {
                    Attachment = Verarbeitung.CompressFile(Attachment);
                    if (!string.IsNullOrEmpty(Attachment))
                    {
                        if (MyFunctions.SendeEmailWithAttachmant(to, "Dokument Verarbeitung Fehlgeschlagen", strMessageHTML, true, Attachment)) MyFunctions.AddPurMessage("Email wurde erfolgreich gesendet: von " + from + " zu " + to);
                    }
                }
                else
                {
                    if (MyFunctions.SendeEmailWithAttachmant(to, "Dokument Verarbeitung Fehlgeschlagen", strMessageHTML, true, "")) MyFunctions.AddPurMessage("Email wurde erfolgreich gesendet: von " + from + " zu " + to);
                }
            }
        }
        /// <summary>
        /// Same gate and attachment rules as the other error mails, with the SharePoint folder name
        /// in the body. The verbatim strings carry line breaks and indentation into the HTML, where
        /// the mail client treats them as ordinary whitespace.
        /// </summary>
        public static void SendErrorEmailSharepoint(string to, string from, string Datei, string LibaryName, string Attachment)
        {
            string SendAsEmail = MyFunctions.Get_InI("EmailSettings", "Enabled", "0");
            if (SendAsEmail != "1") return;
            MyFunctions.AddPurMessage("Das Emailversand ist aktiviert: Ja");

            string html = @"<html><head><title>Dokument Verarbeitung</title></head><body>
                      <table border='0' width='100%' cellpadding='5' cellspacing='0'><tr><td>";
            string bottomHTML = @"</td></tr></table></body></html>";

            string logo = MyFunctions.PKtName + "<br>Das Dokument mit den Namen " + Datei + " aus dem Sharepoint Ordner: " + LibaryName + @"
                         <br>konnte nicht verarbeitet werden.<br>Gründe hierfür sind:
                         <ul><li>Die erste Seite des Dokumentes enthält keinen gültigen QR-Code</li><li>Kein gültiger QR-Code vorhanden</li><li>die Datei ist nicht lesbar</li></ul><br>";

            string strMessageHTML = html + logo + bottomHTML;

            if (MyFunctions.TestInternetConnection())
            {
                // A missing attachment file sends the mail without an attachment; an empty
                // compression result sends nothing.
                bool SendAttachment = MyFunctions.Get_InI("EmailSettings", "SendAttachment", "0") == "1" && File.Exists(Attachment);

                if (SendAttachment)
                {
                    Attachment = Verarbeitung.CompressFile(Attachment);
                    if (!string.IsNullOrEmpty(Attachment))
                    {
                        if (MyFunctions.SendeEmailWithAttachmant(to, "Dokument Verarbeitung Fehlgeschlagen", strMessageHTML, true, Attachment)) MyFunctions.AddPurMessage("Email wurde erfolgreich gesendet: von " + from + " zu " + to);
                    }
                }
                else
                {
                    if (MyFunctions.SendeEmailWithAttachmant(to, "Dokument Verarbeitung Fehlgeschlagen", strMessageHTML, true, "")) MyFunctions.AddPurMessage("Email wurde erfolgreich gesendet: von " + from + " zu " + to);
                }
            }
        }
        /// <summary>
        /// Mails the log to every valid address in EmailSettings/To. With no addresses, or no log
        /// produced by Create_Email_Logfile, it returns before sending anything.
        /// </summary>
        public static void Send_LogFile()
        {
            string sTo = MyFunctions.Get_InI("EmailSettings", "To", "");
            if (string.IsNullOrEmpty(sTo)) return;

            string sFileName = MyFunctions.Create_Email_Logfile();
            if (string.IsNullOrEmpty(sFileName)) return;

            string sSubject = $"Liste der Verabeiteten Dateien bis zum {DateTime.Now:dd.MM.yyyy}";
            bool bResult = false;

            // Split to;to;to;to;to;
            string[] ReciverSplitted = sTo.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            // Empty entries are dropped by the split, and the rest are trimmed before validation.
            // For "first; ;second" the middle entry trims to empty and fails validation, so only
            // two sends are attempted.
            foreach (string ReciverIndex in ReciverSplitted)
            {
                string sValidTo = ReciverIndex.Trim();
                // Invalid addresses are skipped without a log entry.
                if (MyFunctions.IsEmailValid(sValidTo))
                {
                    bool iResult = MyFunctions.SendeEmailWithAttachmant(sValidTo, sSubject, sFileName, true, "");
                    // One successful send is enough, because the results are OR-ed together. Other
                    // recipients may have failed and still lose the log when it is deleted below.
                    bResult |= iResult;
                }
            }

            // if email has been successfull delete logfile
            if (bResult)
            {
                // The log is deleted and the delivery date is stored in both the INI file, as
                // dd.MM.yyyy, and MainVars.LastLoggingDate. This keeps the file and the in-memory
                // value in step.
                FileSystem.DeleteLogFile();
                MyFunctions.Write_INI("LoggingSettings", "LastEmailDeliver", DateTime.Now.Date.ToString("dd.MM.yyyy"));
                MainVars.LastLoggingDate = DateTime.Now.Date;
            }
        }
    }
}
