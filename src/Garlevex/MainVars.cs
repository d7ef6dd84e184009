using System;
using System.Drawing;
using System.IO;
using Image = System.Drawing.Image;

namespace Garlevex
{

    public static class MainVars
    {
        //Debug file dialog strings init charp

        #region Debug file dialog strings init charp
        /// <summary>
        /// This variable holds if the GUI opens for the debug params. If this 
        /// is true then the debug window is open.
        /// </summary>
        public static bool DebugFormOpen = false;

        /// <summary>
        /// The selected switch type, -1 when none is selected
        /// </summary>
        public static int SwitchType = -1;


        #endregion Debug file dialog strings init charp

        //local settings dialog strings init charp

        #region local settings dialog strings init charp
        /// <summary>
        /// The all directorys variable
        /// </summary>
        public static string AllDirectorys = "";

        /// <summary>
        /// This is the setting for What:Moveing?  Yes/No which if yes
        /// it will indendify the Name of the Directory that it is
        /// going to move the file too.
        /// </summary>
        public static bool[] RuleMoveFile = new bool[1000];

        /// <summary>
        /// What:Moveing?  Directory that it is going to move the file too.
        /// </summary>
        public static string[] RuleMoveFileName = new string[1000];

        /// <summary>
        /// Setting for When:Adding touch Date
        /// </summary>
        public static bool[] RuleFileName = new bool[1000];

        /// <summary>
        /// Setting for What:Add_Count?
        /// </summary>
        public static bool[] RuleFileNameCount = new bool[1000];

        /// <summary>
        /// Setting for When:Adding touch Date?  Yes/No
        /// </summary>
        public static bool[] RuleFileNameDate = new bool[1000];

        /// <summary>
        /// rename on filter extract
        /// </summary>
        public static bool[] RuleFileNameRename = new bool[1000];

        /// <summary>
        /// name to set on rename
        /// </summary>
        public static string[] RuleFileNameRenameName = new string[1000];

        /// <summary>
        /// Setting for When:Adding tough Time?  Yes/No
        /// </summary>
        public static bool[] RuleFileNameTime = new bool[1000];

        /// <summary>
        /// Setting for which Directory:Do:Move the file too
        /// </summary>
        public static string[] RuleMoveFileToSharepoint = new string[1000];

        /// <summary>
        /// Setting for What:Send the file to Sharepoint: Yes/No
        /// </summary>
        public static bool[] RuleSharePoint = new bool[1000];

        #endregion local settings dialog strings init charp

        #region BarCodeRuleSettings

        public static bool[] BarCodeRuleMoveFile = new bool[1000];
        public static string[] BarCodeRuleMoveFileName = new string[1000];
        public static bool[] BarCodeRuleFileName = new bool[1000];
        public static bool[] BarCodeRuleFileNameCount = new bool[1000];
        public static bool[] BarCodeRuleFileNameDate = new bool[1000];
        public static bool[] BarCodeRuleFileNameRename = new bool[1000];
        public static string[] BarCodeRuleFileNameRenameName = new string[1000];
        public static bool[] BarCodeRuleFileNameTime = new bool[1000];
        public static string[] BarCodeRuleMoveFileToSharepoint = new string[1000];
        public static bool[] BarCodeRuleSharePoint = new bool[1000];

        #endregion BarCodeRuleSettings


        #region Autotrain files section

        public static string[,] TrainFilesNames = new string[100, 50000];
        public static int[] TrainFileNamesCount = new int[100];
        public static int AutoTrainSelectedIndex = -1;
        public static int[] AutoTrainSelectedIndexes = new int[100];
        public static bool TrainOn = false;
        public static int TrainFileCount = 0;
        public static string[] TrainFilesSearchNames = new string[100];
        public static string[] TrainFilesSearchTypes = new string[100];
        public static int TrainFileSearchTypesCount = 0;
        public static int TrainFileSerachNamesCount = 0;
        public static int AutoDocSelectedIndex = -1;

        #endregion Autotrain files section

        #region Files Found To Extract TXT

        /// <summary>
        /// The selected file search extra index
        /// </summary>
        public static int SelectedFileSearchExtraIndex = 0;

        /// <summary>
        /// Selected file search index
        /// </summary>
        public static int SelectedFileSearchIndex = 0;

        #endregion Files Found To Extract TXT

        #region form admin startup settings

        /// <summary>
        /// the post folder setting used to index all subsequened firms process
        /// folders so the application knows
        /// </summary>
        public static string TrainFolder = "";

        public static bool ServerStarted = false;

        /// <summary>
        /// if the local settings form is open/started this will be true or false
        /// </summary>
        public static bool LocalSettingsOpen = false;

        /// <summary>
        /// if the config to sharepoint form is open/started this will be true or false
        /// </summary>
        public static bool SharePointsSettingsOpen = false;

        /// <summary>
        /// if the Configure on startup form is open/started this will be true or false
        /// </summary>
        public static bool ConfigformOpen = false;

        /// <summary>
        /// Extract From Picture setting form open
        /// </summary>
        public static bool ExtractFromPictureOpen = false;

        /// <summary>
        /// AF Settings setting form open
        /// </summary>
        public static bool AFSSettingsOpen = false;

        public static bool UpdateAccounts = false;


        #endregion form admin startup settings

        #region Extract from image varriables and arrays

        /// <summary>
        /// Structural Data change storage
        /// </summary>
        public static int StructDataIndexChange = -1;

        /// <summary>
        /// if a rule is to be run then this will be true
        /// </summary>
        public static bool[] StructWorks = new bool[1000];

        /// <summary>
        /// Struct Result
        /// </summary>
        public static string[] StructResults = new string[1000];

        #endregion Extract from image varriables and arrays

        #region logging

        /// <summary>
        /// Logging interval in seconds at which time to post the log back to
        /// the server
        /// </summary>
        public static int LoggingInterval = 0;

        /// <summary>
        /// Last Logging date to compare to current time for when to send server
        /// logs. This will be updated wit H minutes in the future everytime
        /// a log occurs.  This way logs are not overwritten.
        /// </summary>
        public static DateTime LastLoggingDate;

        /// <summary>
        /// True if there is an error log to send
        /// </summary>
        public static bool SetErrorLog = false;

        #endregion logging

        #region QR Code variables

        /// <summary>
        /// qr code count for the bar code local
        /// </summary>
        public static int QRCount = 0;

        /// <summary>
        /// qr main code local variable bitmap
        /// </summary>
        public static Bitmap[] QRCodeList = new Bitmap[1000];

        /// <summary>
        /// QR Name
        /// </summary>
        public static string[] QRName = new string[1000];

        /// <summary>
        /// Bar code barcode code count for the bar code local
        /// </summary>
        public static int BarCodeCount = 0;

        /// <summary>
        /// bar code  main code local variable bitmap
        /// </summary>
        public static Bitmap[] BarCodeList = new Bitmap[1000];

        /// <summary>
        /// Bar Code Name
        /// </summary>
        public static string[] BarCodeName = new string[1000];

        #endregion QR Code variables

        #region Debug variable

        /// <summary>
        /// if the getqrcode form is open/started this will be true or false
        /// </summary>
        public static bool GetQRCodeOpen = false;

        /// <summary>
        /// if the settings form is open/started this will be true or false
        /// </summary>
        public static bool SettingsOpen = false;

        public static bool Debug = false;

        #endregion Debug variable

        #region Progressbar variables
        public static int ProgressValue = 0;
        #endregion Progressbar variables

        #region Thread and Server Switches

        /// <summary>
        /// The validation type in use
        /// </summary>
        public static string ValidationType = "QR";

        /// <summary>
        /// True while the worker thread is running
        /// </summary>
        public static bool ThreadIsRunning = false;

        /// <summary>
        /// True while the ElmeBex worker thread is running
        /// </summary>
        public static bool ThreadIsRunning_ElmeBex = false;

        public static bool ViewModeAll = false;

        #endregion Thread and Server Switches

        #region Mouse Button Control
        /// <summary>
        /// Determines if the mouse button was pressed down, mouse button code is 0
        /// </summary>
        public static int MouseButtonLeftDown = 0;

        #endregion Mouse Button Control

        #region Extracted Insert into file search text mode Spell checking type

        /// <summary>
        /// The collected word count storage per instance of a word
        /// </summary>
        public static int[] WordsCollectionCount = new int[100];

        /// <summary>
        /// The collected words storage per instance of a word
        /// </summary>
        public static string[] WordsCollection = new string[100];

        /// <summary>
        /// The global count for number of trianed files findable in this
        /// system.  This is calculated at application starrt.
        /// </summary>
        public static int WordsGlobalCount = 0;

        #endregion Extracted Insert into file search text mode Spell checking type

        #region Directory collection

        /// <summary>
        /// The all directorys count store
        /// </summary>
        public static int AllDirectoryscount = 0;

        #endregion Directory collection

        #region Version Store

        /// <summary>
        /// Version
        /// </summary>
        public static string Version = "1.34";

        #endregion Version Store


        #region Standard functions
        public static Bitmap Base64ToBitmap(String Base64String)
        {
            Bitmap bmpReturn = null;

            //Convert Base64 String to byte[]
            byte[] byteBuffer = Convert.FromBase64String(Base64String);
            MemoryStream memoryStream = new MemoryStream(byteBuffer);

            memoryStream.Position = 0;
            // The stream stays open: the bitmap reads from it for its whole lifetime.
            bmpReturn = (Bitmap)Bitmap.FromStream(memoryStream);

            return bmpReturn;
        }
        public static String BitmapToBase64(Image image)
        {
            MemoryStream ms = new MemoryStream();
            image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);

            string xstring = Convert.ToBase64String(ms.ToArray());
            ms.Close();
            ms.Dispose();

            return xstring;
        }
        #endregion Standard functions
    }
}
