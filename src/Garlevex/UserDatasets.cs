/*
 * Defines the DataTable layouts for folder-processing settings and SharePoint accounts. It also
 * fills the local settings table from the per-folder arrays held statically on MainForm, plus
 * email values read from the INI file. Finally, it saves or restores whole DataSets as XML. The
 * Create_ methods return empty tables that have columns and no rows. Get_DMSLocalSettings builds
 * its own copy of the local-settings layout and adds one row per configured folder. The XML writer
 * stores the schema next to the data, so the column types can be recovered when a written file is
 * read back.
 */
using System;
using System.Data;
using System.IO;

namespace Garlevex
{
    /// <summary>
    /// Every member is static and the class holds no fields, so each call produces a new table that
    /// is independent of earlier ones.
    /// </summary>
    public class UserDatasets
    {
        /// <summary>
        /// Returns an empty table with 31 typed columns. Any code that fills it must use these
        /// exact column names and types, because assigning a value the column type cannot convert
        /// throws.
        /// </summary>
        public static DataTable Create_DMSLocalSettings()
        {
            var dMSLocalSettings = new DataTable("DMSLocalSettings");
            dMSLocalSettings.Columns.Add("ID", typeof(int));
            dMSLocalSettings.Columns.Add("LocalName", typeof(string));
            dMSLocalSettings.Columns.Add("Eingang", typeof(string));
            dMSLocalSettings.Columns.Add("Ausgang", typeof(string));
            dMSLocalSettings.Columns.Add("UseQR", typeof(bool));
            dMSLocalSettings.Columns.Add("UseBarCode", typeof(bool));
            dMSLocalSettings.Columns.Add("UseAutoDocument", typeof(bool));
            dMSLocalSettings.Columns.Add("UseConfiguration", typeof(bool));
            dMSLocalSettings.Columns.Add("UseOCR", typeof(bool));
            dMSLocalSettings.Columns.Add("UsePDFA", typeof(bool));
            dMSLocalSettings.Columns.Add("UseArchiv", typeof(bool));
            dMSLocalSettings.Columns.Add("Archiv", typeof(string));
            dMSLocalSettings.Columns.Add("UseUnprocessed", typeof(bool));
            dMSLocalSettings.Columns.Add("Unprocessed", typeof(string));
            dMSLocalSettings.Columns.Add("UsePrefix", typeof(bool));
            dMSLocalSettings.Columns.Add("Prefix", typeof(string));
            dMSLocalSettings.Columns.Add("UseUpscale", typeof(bool));
            dMSLocalSettings.Columns.Add("OutputType", typeof(int));
            dMSLocalSettings.Columns.Add("AnalyzeType", typeof(int));
            dMSLocalSettings.Columns.Add("UseGrayScale", typeof(bool));
            dMSLocalSettings.Columns.Add("Zoomen", typeof(bool));
            dMSLocalSettings.Columns.Add("ZoomFactor", typeof(double));
            dMSLocalSettings.Columns.Add("UseEmail", typeof(bool));
            dMSLocalSettings.Columns.Add("EmailSender", typeof(string));
            dMSLocalSettings.Columns.Add("EmailReciver", typeof(string));
            dMSLocalSettings.Columns.Add("SMTPUseCustom", typeof(bool));
            dMSLocalSettings.Columns.Add("SMTPUsername", typeof(string));
            dMSLocalSettings.Columns.Add("SMTPPassword", typeof(string));
            dMSLocalSettings.Columns.Add("SMTPServer", typeof(string));
            dMSLocalSettings.Columns.Add("SMTPPort", typeof(string));
            dMSLocalSettings.Columns.Add("SMTPUseSSL", typeof(bool));
            return dMSLocalSettings;
        }

        /// <summary>
        /// Has the same 31 columns, in the same order, as the local settings table; only the table
        /// name differs. The two layouts are kept in step by hand, so a column added to one must be
        /// added to the other.
        /// </summary>
        public static DataTable Create_DMS_AFS_Settings()
        {
            var AFS = new DataTable("DMS_AFS_Settings");
            AFS.Columns.Add("ID", typeof(int));
            AFS.Columns.Add("LocalName", typeof(string));
            AFS.Columns.Add("Eingang", typeof(string));
            AFS.Columns.Add("Ausgang", typeof(string));
            AFS.Columns.Add("UseQR", typeof(bool));
            AFS.Columns.Add("UseBarCode", typeof(bool));
            AFS.Columns.Add("UseAutoDocument", typeof(bool));
            AFS.Columns.Add("UseConfiguration", typeof(bool));
            AFS.Columns.Add("UseOCR", typeof(bool));
            AFS.Columns.Add("UsePDFA", typeof(bool));
            AFS.Columns.Add("UseArchiv", typeof(bool));
            AFS.Columns.Add("Archiv", typeof(string));
            AFS.Columns.Add("UseUnprocessed", typeof(bool));
            AFS.Columns.Add("Unprocessed", typeof(string));
            AFS.Columns.Add("UsePrefix", typeof(bool));
            AFS.Columns.Add("Prefix", typeof(string));
            AFS.Columns.Add("UseUpscale", typeof(bool));
            AFS.Columns.Add("OutputType", typeof(int));
            AFS.Columns.Add("AnalyzeType", typeof(int));
            AFS.Columns.Add("UseGrayScale", typeof(bool));
            AFS.Columns.Add("Zoomen", typeof(bool));
            AFS.Columns.Add("ZoomFactor", typeof(double));
            AFS.Columns.Add("UseEmail", typeof(bool));
            AFS.Columns.Add("EmailSender", typeof(string));
            AFS.Columns.Add("EmailReciver", typeof(string));
            AFS.Columns.Add("SMTPUseCustom", typeof(bool));
            AFS.Columns.Add("SMTPUsername", typeof(string));
            AFS.Columns.Add("SMTPPassword", typeof(string));
            AFS.Columns.Add("SMTPServer", typeof(string));
            AFS.Columns.Add("SMTPPort", typeof(string));
            AFS.Columns.Add("SMTPUseSSL", typeof(bool));

            return AFS;
        }

        /// <summary>
        /// Returns an empty account table. Besides the ID, it holds a URL, a username, a password
        /// and an integer type, five columns in all.
        /// </summary>
        public static DataTable Create_SharePointAccounts()
        {
            var SharePointAccounts = new DataTable("SharePointAccounts");
            SharePointAccounts.Columns.Add("ID", typeof(int));
            SharePointAccounts.Columns.Add("SharePointUrl", typeof(string));
            SharePointAccounts.Columns.Add("Username", typeof(string));
            SharePointAccounts.Columns.Add("Passwort", typeof(string));
            SharePointAccounts.Columns.Add("Art", typeof(int));

            return SharePointAccounts;
        }

        /// <summary>
        /// Adds the account reference, SharePoint source and target paths, and upload and
        /// processing-type columns in front of the shared processing settings, for 39 columns in
        /// all. It has no LocalName column, so rows from the local table cannot be copied into it
        /// column for column.
        /// </summary>
        public static DataTable Create_SharePointFolder()
        {
            var SharePointFolder = new DataTable("SharePointFolder");
            SharePointFolder.Columns.Add("ID", typeof(int));
            SharePointFolder.Columns.Add("AccountID", typeof(int));
            SharePointFolder.Columns.Add("SharePointUrl", typeof(string));
            SharePointFolder.Columns.Add("Username", typeof(string));
            SharePointFolder.Columns.Add("Passwort", typeof(string));
            SharePointFolder.Columns.Add("Art", typeof(int));
            SharePointFolder.Columns.Add("ProcessingType", typeof(int));
            SharePointFolder.Columns.Add("SharePointEingang", typeof(string));
            SharePointFolder.Columns.Add("SharePointAusgang", typeof(string));
            SharePointFolder.Columns.Add("UseUpload", typeof(bool));
            SharePointFolder.Columns.Add("Eingang", typeof(string));
            SharePointFolder.Columns.Add("Ausgang", typeof(string));
            SharePointFolder.Columns.Add("UseQR", typeof(bool));
            SharePointFolder.Columns.Add("UseBarCode", typeof(bool));
            SharePointFolder.Columns.Add("UseAutoDocument", typeof(bool));
            SharePointFolder.Columns.Add("UseConfiguration", typeof(bool));
            SharePointFolder.Columns.Add("UseOCR", typeof(bool));
            SharePointFolder.Columns.Add("UsePDFA", typeof(bool));
            SharePointFolder.Columns.Add("UseArchiv", typeof(bool));
            SharePointFolder.Columns.Add("Archiv", typeof(string));
            SharePointFolder.Columns.Add("UseUnprocessed", typeof(bool));
            SharePointFolder.Columns.Add("Unprocessed", typeof(string));
            SharePointFolder.Columns.Add("UsePrefix", typeof(bool));
            SharePointFolder.Columns.Add("Prefix", typeof(string));
            SharePointFolder.Columns.Add("UseUpscale", typeof(bool));
            SharePointFolder.Columns.Add("OutputType", typeof(int));
            SharePointFolder.Columns.Add("AnalyzeType", typeof(int));
            SharePointFolder.Columns.Add("UseGrayScale", typeof(bool));
            SharePointFolder.Columns.Add("Zoomen", typeof(bool));
            SharePointFolder.Columns.Add("ZoomFactor", typeof(double));
            SharePointFolder.Columns.Add("UseEmail", typeof(bool));
            SharePointFolder.Columns.Add("EmailSender", typeof(string));
            SharePointFolder.Columns.Add("EmailReciver", typeof(string));
            SharePointFolder.Columns.Add("SMTPUseCustom", typeof(bool));
            SharePointFolder.Columns.Add("SMTPUsername", typeof(string));
            SharePointFolder.Columns.Add("SMTPPassword", typeof(string));
            SharePointFolder.Columns.Add("SMTPServer", typeof(string));
            SharePointFolder.Columns.Add("SMTPPort", typeof(string));
            SharePointFolder.Columns.Add("SMTPUseSSL", typeof(bool));

            return SharePointFolder;
        }

        /// <summary>
        /// Produces a filled table rather than an empty one. Each of the folder counts set on
        /// MainForm becomes one row, and every row receives the same email and SMTP settings.
        /// </summary>
        public static DataTable Get_DMSLocalSettings()
        {
            // Only the exact string "1" counts as true. A missing key falls back to "0", and any
            // other text such as "true" or "yes" also gives false.
            bool EnabledEmail = MyFunctions.Get_InI("EmailSettings", "Enabled", "0", "") == "1";
            bool UseCustomSMTP = MyFunctions.Get_InI("EmailSettings", "UseCustomSMTP", "0", "") == "1";
            bool SMTP_SSL = MyFunctions.Get_InI("EmailSettings", "SSL", "0", "") == "1";

            // Repeats the column list from Create_DMSLocalSettings instead of calling it, so the
            // two must be edited together to keep tables from both sources compatible.
            var returnTable = new DataTable("DMSLocalSettings"); ;
            returnTable.Columns.Add("ID", typeof(int));
            returnTable.Columns.Add("LocalName", typeof(string));
            returnTable.Columns.Add("Eingang", typeof(string));
            returnTable.Columns.Add("Ausgang", typeof(string));
            returnTable.Columns.Add("UseQR", typeof(bool));
            returnTable.Columns.Add("UseBarCode", typeof(bool));
            returnTable.Columns.Add("UseAutoDocument", typeof(bool));
            returnTable.Columns.Add("UseConfiguration", typeof(bool));
            returnTable.Columns.Add("UseOCR", typeof(bool));
            returnTable.Columns.Add("UsePDFA", typeof(bool));
            returnTable.Columns.Add("UseArchiv", typeof(bool));
            returnTable.Columns.Add("Archiv", typeof(string));
            returnTable.Columns.Add("UseUnprocessed", typeof(bool));
            returnTable.Columns.Add("Unprocessed", typeof(string));
            returnTable.Columns.Add("UsePrefix", typeof(bool));
            returnTable.Columns.Add("Prefix", typeof(string));
            returnTable.Columns.Add("UseUpscale", typeof(bool));
            returnTable.Columns.Add("OutputType", typeof(int));
            returnTable.Columns.Add("AnalyzeType", typeof(int));
            returnTable.Columns.Add("UseGrayScale", typeof(bool));
            returnTable.Columns.Add("Zoomen", typeof(bool));
            returnTable.Columns.Add("ZoomFactor", typeof(double));
            returnTable.Columns.Add("UseEmail", typeof(bool));
            returnTable.Columns.Add("EmailSender", typeof(string));
            returnTable.Columns.Add("EmailReciver", typeof(string));
            returnTable.Columns.Add("SMTPUseCustom", typeof(bool));
            returnTable.Columns.Add("SMTPUsername", typeof(string));
            returnTable.Columns.Add("SMTPPassword", typeof(string));
            returnTable.Columns.Add("SMTPServer", typeof(string));
            returnTable.Columns.Add("SMTPPort", typeof(string));
            returnTable.Columns.Add("SMTPUseSSL", typeof(bool));

            // The MainForm arrays are read in parallel by the same index, so each one needs at
            // least DMSLocalFolderCount entries.
            for (int i = 0; i < MainForm.DMSLocalFolderCount; i++)
            {
                // Any exception while building a row, such as a shorter array or a value the
                // column type cannot take, silently drops only that row. The IDs are still taken
                // from the loop index, so if the row for i = 1 fails, the table holds IDs 1 and 3
                // with a gap between them.
                try
                {
                    var drw1 = returnTable.NewRow();
                    // IDs are one-based: index 0 becomes ID 1.
                    drw1["ID"] = i + 1;
                    drw1["LocalName"] = MainForm.DMSLocalName[i];
                    drw1["Eingang"] = MainForm.DMSLocalFolderInput[i];
                    drw1["Ausgang"] = MainForm.DMSLocalFolderOutput[i];
                    drw1["UseQR"] = MainForm.DMSLocalFolderUseQR[i];
                    drw1["UseBarCode"] = MainForm.DMSLocalFolderUseBarCode[i];
                    drw1["UseAutoDocument"] = MainForm.DMSLocalFolderUseAutoDocument[i];
                    drw1["UseConfiguration"] = MainForm.DMSLocalFolderUseConfiguration[i];
                    drw1["UseOCR"] = MainForm.DMSLocalFolderUseOCR[i];
                    drw1["UsePDFA"] = MainForm.DMSLocalFolderUsePDFA[i];
                    drw1["UseArchiv"] = MainForm.DMSLocalFolderUseArchiv[i];
                    drw1["Archiv"] = MainForm.DMSLocalFolderArchiv[i];
                    drw1["UseUnprocessed"] = MainForm.DMSLocalFolderUseUnprocessed[i];
                    drw1["Unprocessed"] = MainForm.DMSLocalFolderUnprocessed[i];
                    drw1["UsePrefix"] = MainForm.DMSLocalFolderUsePrefix[i];
                    drw1["Prefix"] = MainForm.DMSLocalFolderPrefix[i];
                    drw1["UseUpscale"] = MainForm.DMSLocalFolderUseUpscale[i];
                    drw1["OutputType"] = MainForm.DMSLocalOutputType[i];
                    drw1["AnalyzeType"] = MainForm.DMSLocalAnalyzeType[i];
                    drw1["UseGrayScale"] = MainForm.DMSLocalUseGrayScale[i];
                    drw1["Zoomen"] = MainForm.DMSLocalUseZoom[i];
                    // The zoom factor is always stored as 4, whatever the folder's zoom flag says.
                    drw1["ZoomFactor"] = 4d;
                    drw1["UseEmail"] = EnabledEmail;
                    // These string settings are read from the INI file again for every row rather
                    // than once before the loop. A missing key yields an empty string.
                    drw1["EmailSender"] = MyFunctions.Get_InI("EmailSettings", "From", "", "");
                    drw1["EmailReciver"] = MyFunctions.Get_InI("EmailSettings", "To", "", "");
                    drw1["SMTPUseCustom"] = UseCustomSMTP;
                    drw1["SMTPUsername"] = MyFunctions.Get_InI("EmailSettings", "Username", "", "");
                    drw1["SMTPPassword"] = MyFunctions.Get_InI("EmailSettings", "Passwort", "", "");
                    drw1["SMTPServer"] = MyFunctions.Get_InI("EmailSettings", "SMTP-Server", "", "");
                    // The port stays a string, with "25" used when the key is absent. Code that
                    // reads the column has to parse it into a number itself.
                    drw1["SMTPPort"] = MyFunctions.Get_InI("EmailSettings", "SMTP-Server-Port", "25", "");
                    drw1["SMTPUseSSL"] = SMTP_SSL;
                    returnTable.Rows.Add(drw1);
                }
                catch (Exception)
                {
                }
            }

            return returnTable;
        }

        /// <summary>
        /// Einen DataSet wiederherstellen
        /// </summary>
        public static DataSet ReadDataSet_from_Xml(string filename, string DataSetName)
        {
            // A new DataSet is created and the XML is loaded into the DataSet.
            DataSet returnValue = new DataSet(DataSetName);
            // FileInfo.Length throws FileNotFoundException for a path that does not exist, so a
            // missing file reaches the caller as an exception. An existing but zero-length file
            // returns an empty DataSet that carries the given name.
            FileInfo FI = new FileInfo(filename);
            if (FI.Length > 0)
            {
                // The file is read only when it has content, because ReadXml on a zero-byte file
                // would throw instead of producing an empty set.
                returnValue.ReadXml(filename);
            }
            return returnValue;
        }

        /// <summary>
        /// DataSet in eine XML-Datei schreiben
        /// </summary>
        public static bool WriteDataSet_to_Xml(DataSet thisDataSet, string filename)
        {
            // Stays false unless WriteXml finishes, so the caller receives true only after the
            // whole file has been written.
            bool saved = false;
            // A null DataSet and any error from writing both end in false without an exception, so
            // callers must check the return value to learn of a failure.
            try
            {
                if (thisDataSet == null)
                    return false;
                else
                {
                    // WriteSchema puts the table and column definitions into the file ahead of the
                    // data. ReadDataSet_from_Xml can then rebuild typed columns such as bool and
                    // double instead of treating every value as a string.
                    thisDataSet.WriteXml(filename, XmlWriteMode.WriteSchema);
                    saved = true;
                }
            }
            catch
            { }
            return saved;
        }
    }
}
