/*
 * Moves article data between an ODBC database and EPPlus workbooks, and fetches pictures and PDF
 * documents over HTTP. Save_ODBC_Reader_To_Excel reads the article table for the configured
 * customer's price column and writes one sheet row per article; with downloads on, it calls
 * GetImageUrl, UrlExists, DownloadFile and Download_Dokumente to fill per-article folders beside
 * the output file. Import_PreisListe and Import_Fegime_PreisListe read fixed columns of one named
 * sheet, pass each row to AFS update calls, and log unknown numbers through WriteMssingLog.
 * ElmeBex and ElmeBexOld turn an open reader into a fixed 29-column sheet.
 */
using FluentFTP;
using IV1Controls;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Spire.Barcode;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Remoting.Channels;
using System.Security.Policy;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using static Garlevex.MyFunctions;
using static Microsoft.IO.RecyclableMemoryStreamManager;

namespace Garlevex
{
    /// <summary>
    /// Static and without fields: every method reads its settings afresh through Get_InI, so the
    /// methods can be called in any order. The one process-wide effect is the static EPPlus license
    /// context, which four of the five workbook methods set before opening a package; ElmeBexOld
    /// does not set it itself.
    /// </summary>
    public static class ExportExcel_EPPlus
    {
        /// <summary>
        /// Receives a progress number. The two import methods pass the percentage of used rows
        /// passed, from 0 to 100, while Save_ODBC_Reader_To_Excel passes a counter that wraps from
        /// 100 back to 0, so a receiver must not read that value as a share of the total.
        /// </summary>
        public delegate void ProgressReportCallback(int progress);

        /// <summary>
        /// Downloads fileUrl to outputPath and writes progress and outcome to the console; it
        /// returns nothing and swallows every exception, so a caller can only learn the result by
        /// checking whether outputPath exists afterwards.
        /// </summary>
        public static void DownloadPDFFile(string fileUrl, string outputPath)
        {
            // The rewrite runs over the whole URL, host and scheme included, so the server must
            // hold the file under the rewritten name; because '?' is dropped, any query string
            // merges into the path. Example: a path ending in 'Prüf-Blatt (neu).pdf' becomes
            // 'Pruef-Blatt (neu).pdf', then 'Pruef_Blatt (neu).pdf', then 'Pruef_Blatt neu.pdf'
            // and finally 'Pruef_Blatt_neu.pdf'.
            fileUrl = fileUrl.Replace("ä", "ae").Replace("ö", "oe").
                         Replace("ü", "ue").
                         Replace("ß", "ss").
                         Replace("Ä", "Ae").
                         Replace("Ö", "Oe").
                         Replace("Ü", "Ue").
                        Replace("-", "_").Replace("(", "").Replace(")", "").Replace("?", "").Replace(" ", "_");
            try
            {
                using (WebClient client = new WebClient())
                {
                    // A WebProxy without an address is assigned, so the request does not go
                    // through a system-wide proxy setting and connects directly.
                    WebProxy proxy = new WebProxy();
                    client.Proxy = proxy;
                    // Progress is only logged; TotalBytesToReceive is -1 when the server sends no
                    // content length.
                    client.DownloadProgressChanged += (sender, e) =>
                    {
                        Console.WriteLine($"Download Fortschritt: {e.ProgressPercentage}% ({e.BytesReceived}/{e.TotalBytesToReceive} Bytes)");
                    };

                    // Transfer errors only show up in this handler, because DownloadFileAsync
                    // reports them through e.Error instead of throwing; the method itself still
                    // returns normally after such an error.
                    client.DownloadFileCompleted += (sender, e) =>
                    {
                        if (e.Error == null)
                        {
                            Console.WriteLine("Download erfolgreich abgeschlossen.");
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Download: " + e.Error.Message);
                        }
                    };

                    // The asynchronous call returns at once; the polling below blocks the calling
                    // thread in 100 ms steps until IsBusy clears, so the method behaves like a
                    // blocking download while still raising progress events.
                    client.DownloadFileAsync(new Uri(fileUrl), outputPath);

                    while (client.IsBusy) Thread.Sleep(100); // warten, bis der Download beendet ist
                }
            }
            catch (Exception ex)
            {
                // Catches errors raised before the transfer starts, for example a string the Uri
                // constructor rejects.
                Console.WriteLine("Allgemeiner Fehler beim Download: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends a HEAD request, so only headers are fetched, and returns true only for status 200.
        /// Error statuses make GetResponse throw a WebException, which gives false; other non-error
        /// statuses such as 204 also give false. Exceptions of other types, for example from
        /// WebRequest.Create on an empty or malformed string, are not caught here and reach the
        /// caller.
        /// </summary>
        public static bool UrlExists(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }
        /// <summary>
        /// Downloads fileUrl synchronously to outputPath and returns true only when the transfer
        /// finished without an exception. The URL is probed with UrlExists first, so each download
        /// costs one extra HEAD request and a URL that does not answer HEAD with 200 is never
        /// fetched. Transfer errors are written to the console and give false; only an exception
        /// thrown inside UrlExists can leave the method. WebClient.DownloadFile overwrites an
        /// existing file at outputPath.
        /// </summary>
        public static bool DownloadFile(string fileUrl, string outputPath)
        {
            bool IsDownloaded = false;

            // Überprüfen, ob die URL existiert
            if (!UrlExists(fileUrl))
            {
                Console.WriteLine("URL existiert nicht.");
                return IsDownloaded;
            }

            using (WebClient webClient = new WebClient())
            {
                try
                {
                    webClient.DownloadFile(fileUrl, outputPath);
                    // Set only after DownloadFile returned without throwing, which is the sole
                    // path to a true result.
                    IsDownloaded = true;
                    Console.WriteLine("Download " + fileUrl + " erfolgreich.");
                }
                catch (WebException ex)
                {
                    // Spezifische Requestausnahmen behandeln
                    Console.WriteLine("Fehler in DownloadFile: " + ex.Message);
                }
                catch (Exception ex)
                {
                    // Allgemeine Ausnahmen behandeln
                    Console.WriteLine("Fehler in DownloadFile: " + ex.Message);
                }
                return IsDownloaded;
            }
        }
        /// <summary>
        /// Turns a local picture path into a web address: every occurrence of the configured local
        /// picture directory is removed and the remainder, with forward slashes, is appended to the
        /// configured base URL. With Exclude false, umlauts are transliterated and '?' becomes 'ss'
        /// first; with Exclude true the name keeps its characters, which lets
        /// Save_ODBC_Reader_To_Excel try both spellings. Returns an empty string when either
        /// setting is empty or a step throws.
        /// </summary>
        public static string GetImageUrl(string AFSBildUrl, bool Exclude = false)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Konvertiere den Pfad in eine URL
            string PRIVEMEXPictureUrl = MyFunctions.Get_InI("PRIVEMEX-Products", "BildUrl", @"https://shop.example/Produktbilder/", "");
            // Both settings fall back to defaults; the directory default ends with a backslash so
            // the remainder left after removing it does not start with one.
            string PRIVEMEXPictureDirectory = MyFunctions.Get_InI("PRIVEMEX-Products", "PRIVEMEXPictureDirectory", @"C:\PRIVEMEX-Webshop-Bilder" + "\\", "");
            try
            {
                if ((!string.IsNullOrEmpty(PRIVEMEXPictureUrl) && !string.IsNullOrEmpty(PRIVEMEXPictureDirectory)))
                {
                    if (!Exclude)
                    {
                        AFSBildUrl = AFSBildUrl.Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue").Replace("Ä", "Ae").Replace("Ö", "Oe").Replace("Ü", "Ue").Replace("?", "ss");
                    }
                    // Spaces are encoded before the directory is removed, so the configured
                    // directory is compared with the encoded string and only matches when it
                    // contains no spaces.
                    AFSBildUrl = AFSBildUrl.Replace(" ", "%20");
                    // Example: with directory 'D:\Pics\' and input 'D:\Pics\Sub\Gerät 1.jpg', the
                    // steps give 'D:\Pics\Sub\Geraet%201.jpg', then 'Sub\Geraet%201.jpg', then
                    // 'Sub/Geraet%201.jpg', which is appended to the base URL.
                    string relativePath = AFSBildUrl.Replace(PRIVEMEXPictureDirectory, "");
                    relativePath = relativePath.Replace("\\", "/");

                    // Path.Combine adds no separator when the base URL ends with '/', as the
                    // default does; a base without it gets a backslash inserted. A remainder
                    // starting with '/' counts as rooted, and Path.Combine then returns it alone
                    // without the base.
                    string fileUrl = Path.Combine(PRIVEMEXPictureUrl, relativePath);
                    sb.Append(fileUrl);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in GetImageUrl: " + ex.Message);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Maps a stored document path to its web address against the document settings: the
        /// localDirectoryDMS directory is removed, umlauts and ß are transliterated in the
        /// remainder only, and backslashes become slashes. Spaces are not encoded here, unlike in
        /// GetImageUrl. Returns an empty string when either setting is empty or a step throws.
        /// </summary>
        public static string GetDokumentUrl(string AFSBildUrl)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Konvertiere den Pfad in eine URL
            string PRIVEMEXPictureUrl = MyFunctions.Get_InI("PRIVEMEX-Products", "DocUrl", @"https://shop.example/Produktbilder/DMS/", "");
            string AFSPictureDirectory = MyFunctions.Get_InI("PRIVEMEX-Products", "localDirectoryDMS", @"C:\AFS-Software\AFS-Manager\DMS", "");
            // The trailing separator is forced so the remainder never starts with a backslash;
            // after the slash conversion that would be a leading '/', which Path.Combine treats as
            // rooted, dropping the base URL.
            if (!AFSPictureDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                AFSPictureDirectory += Path.DirectorySeparatorChar.ToString();
            }
            try
            {
                if ((!string.IsNullOrEmpty(PRIVEMEXPictureUrl) && !string.IsNullOrEmpty(AFSPictureDirectory)))
                {
                    // Example: directory 'D:\Docs\' and file 'D:\Docs\Serie A\Maße.pdf' give
                    // 'Serie A\Maße.pdf', then 'Serie A\Masse.pdf', then 'Serie A/Masse.pdf',
                    // appended to the base URL.
                    string relativePath = AFSBildUrl.Replace(AFSPictureDirectory, "");
                    relativePath = relativePath.Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue").Replace("ß", "ss").Replace("Ä", "Ae").Replace("Ö", "Oe").Replace("Ü", "Ue");
                    relativePath = relativePath.Replace("\\", "/");

                    string fileUrl = Path.Combine(PRIVEMEXPictureUrl, relativePath);
                    return fileUrl;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error in GetImageUrl: " + ex.Message);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Downloads every PDF listed for one article in the document table into a subfolder of
        /// LokalDirectory named after the cleaned article number. Files already present are
        /// skipped, so repeated runs only fetch new documents. Without an internet connection or a
        /// connection string the method only writes a service log entry and returns. The subfolder
        /// is created before the query, so it stays empty when no rows match. A given shutdownEvent
        /// is checked after each row and ends the loop quietly.
        /// </summary>
        public static void Download_Dokumente(string ArtikelID, string ArtikelNummer, string LokalDirectory, ManualResetEvent shutdownEvent = null)
        {
            string connectionString = AFS.Create_Source_ConnectionStrg();

            bool IstInternetConnection = MyFunctions.TestInternetConnection("");
            if (!IstInternetConnection)
            {
                MyFunctions.WriteServiceLog("Keine Internet Verbindung vorhanden");
                return;
            }

            if (string.IsNullOrEmpty(connectionString))
            {
                MyFunctions.WriteServiceLog("Keine Datenbank-Einstellungen fehlerhaft");
                return;
            }
            // Ungültige Zeichen entfernen
            string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()));
            // Characters invalid in file or path names are removed, so 'AB/12:3' becomes 'AB123'.
            // An empty article number leaves validLabel empty, and Path.Combine then returns
            // LokalDirectory itself, so the files land there directly.
            string validLabel = Regex.Replace(ArtikelNummer, "[" + invalidChars + "]", "") ?? "";

            string NewLocalDirectory = Path.Combine(LokalDirectory, validLabel);
            if (!Directory.Exists(NewLocalDirectory))
            {
                Directory.CreateDirectory(NewLocalDirectory);
            }

            try
            {
                using (OdbcConnection connection = new OdbcConnection(connectionString))
                {
                    // Neue Datenbankverbindung öffnen
                    connection.Open();
                    int sType = int.Parse(MyFunctions.Get_InI("AFS-Database", "Type", "1", ""));
                    int sMandant = int.Parse(MyFunctions.Get_InI("AFS-Database", "Mandant", "1", ""));

                    string sql = "Select `Dateiname` from `privemex_dokument` where Artikel = ? AND `Dateiname` like '%.pdf'";
                    using (OdbcCommand cmd2 = new OdbcCommand(sql, connection))
                    {
                        // ODBC binds the '?' placeholder by position, so the parameter name is
                        // only a label; the LIKE pattern keeps only names ending in .pdf.
                        cmd2.Parameters.Add(new OdbcParameter("@Artikel", ArtikelID));
                        using (OdbcDataReader reader = cmd2.ExecuteReader())
                        {
                            try
                            {
                                while (reader.Read())
                                {
                                    // DBNull and empty entries are skipped; the stored value is a
                                    // full local path, of which only the file name is kept for the
                                    // target file.
                                    string Learning_Tag = (reader[0] != DBNull.Value) ?
                                                                  reader[0].ToString() : "";

                                    if (!string.IsNullOrEmpty(Learning_Tag))
                                    {
                                        if (!string.IsNullOrEmpty(NewLocalDirectory))
                                        {
                                            string DokumentName = Path.GetFileName(Learning_Tag);
                                            string OldFolderName = Path.GetDirectoryName(Learning_Tag);
                                            if (Directory.Exists(NewLocalDirectory))
                                            {
                                                // The stored path is mapped to its web address
                                                // through GetDokumentUrl, and the document keeps its
                                                // original file name inside the article folder.
                                                string DownloadURL = GetDokumentUrl(Learning_Tag);
                                                string newPath = Path.Combine(NewLocalDirectory, DokumentName);
                                                // Existing files are never replaced, which lets an
                                                // interrupted run continue where it stopped.
                                                if (!File.Exists(newPath))
                                                {
                                                    try
                                                    {
                                                        // DownloadFile's boolean result is ignored; failed
                                                        // downloads only appear in the console output.
                                                        DownloadFile(DownloadURL, newPath);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Console.WriteLine("Error in calling DownloadFile: " + ex.Message);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Überprüfen, ob ein Abbruchsignal vorliegt
                                    if (shutdownEvent != null && shutdownEvent.WaitOne(0))
                                    {
                                        break;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Errors while reading rows end the loop here and are only written
                                // to the console; the method then returns normally.
                                Console.WriteLine("Fehler beim Schreiben in Excel: " + ex.Message);
                            }
                            finally
                            {
                                reader.Close();
                            }
                        }
                    }
                }
            }
            catch (OdbcException ex)
            {
                // Only ODBC errors from opening the connection or starting the query reach this
                // handler; other exception types thrown outside the inner handler propagate to the
                // caller.
                MyFunctions.LogError("Ein unerwarteter Fehler ist aufgetreten: " + ex.Message, "Download_Dokumente");
            }
        }

        /// <summary>
        /// Writes one sheet row per sellable article into a new workbook at outputPath and returns
        /// the number of data rows written, or 0 when a precondition fails, no customer price
        /// column is found or writing throws. The UUID from the INI file selects a row in the
        /// address table whose VK value names the price column that ends up in the VK1 cell. With
        /// Download true, pictures and documents are also fetched into folders named after the
        /// article next to outputPath, so each row can cost several HTTP requests.
        /// </summary>
        public static int Save_ODBC_Reader_To_Excel(string outputPath, bool Download, ProgressReportCallback progressCallback, ManualResetEvent shutdownEvent = null)
        {
            int iRet = 0;
            // Progress value for the callback; it cycles instead of being a percentage because the
            // row total is not known before reading.
            int valuesToComplete = 1;

            // Only checked for presence here; the picture mapping re-reads this setting inside
            // GetImageUrl, where it has its own default.
            string PRIVEMEXPictureDirectory = MyFunctions.Get_InI("PRIVEMEX-Products", "PRIVEMEXPictureDirectory", "", "");
            if (string.IsNullOrEmpty(PRIVEMEXPictureDirectory))
            {
                MyFunctions.WriteErrorLog("Es wurde kein gültiger Eintrag in der INI-Datei " + MyFunctions.IniFileName + " für den Wert PRIVEMEXPictureDirectory angegeben");
                return iRet;
            }

            // Target folder for downloads; for a bare file name GetDirectoryName yields an empty
            // string, which turns picture downloads off below.
            string mydir = Path.GetDirectoryName(outputPath);
            // Ungültige Zeichen entfernen
            string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()));

            string connectionString = AFS.Create_Source_ConnectionStrg();
            if (string.IsNullOrEmpty(connectionString))
            {
                MyFunctions.WriteServiceLog("Keine Datenbank-Einstellungen fehlerhaft");
                return iRet;
            }

            bool IstInternetConnection = MyFunctions.TestInternetConnection("");
            if (!IstInternetConnection)
            {
                MyFunctions.WriteServiceLog("Keine Internet Verbindung vorhanden");
                return iRet;
            }
            // The customer key must be set; it drives the address lookup that decides which price
            // column is exported.
            string IVGID = MyFunctions.Get_InI("PRIVEMEX-Products", "UUID", "", "");
            if (string.IsNullOrEmpty(IVGID))
            {
                MyFunctions.WriteErrorLog("Es wurde kein gültiger Kunde in der INI-Datei " + MyFunctions.IniFileName + " für den Wert UUID angegeben");
                return iRet;
            }

            if (string.IsNullOrEmpty(connectionString))
            {
                MyFunctions.WriteErrorLog("Daten für die Quell-Datenbank sind nicht vorhanden oder Fehlerhaft");
                return iRet;
            }

            try
            {
                // Columns named here are read when the query returns them but never written to the
                // sheet; each reader column is compared by exact name with this list.
                string SelectHeader = "Artikel,SW6Sichtbarkeit,Bestellstaffel,Lieferzeit,ShopNichtBestellbarBeiBestand0,Marke,Alternativartikel,Warengruppe,Währung,EK,Kosten,VK2,VK3,VK4,VK5,VK6,VK7,VK8,VK9,VK10,VK11,VK12,VK13,VK14,VK15,VK16,VK17,VK18,VK19,VK20,AFS_CHANGE_LOG";
                SelectHeader += ",ZusatzFeld01,ZusatzFeld02,ZusatzFeld03,ZusatzFeld04,ZusatzFeld05,ZusatzFeld06,ZusatzFeld07,ZusatzFeld08,ZusatzFeld09,ZusatzFeld10,ZusatzFeld11,ZusatzFeld12,ZusatzFeld13,ZusatzFeld14,ZusatzFeld15,ZusatzFeld16,ZusatzFeld17,ZusatzFeld18,ZusatzFeld19,ZusatzFeld20,ZusatzFeld21,ZusatzFeld22,ZusatzFeld23,ZusatzFeld24";

                // Backtick-quoted columns of the article table in sheet order; after the excluded
                // names are skipped, the rest forms the sheet header in this order.
                string header = "`Artikelnummer`,`EANNummer`,`Zusatznummer`,`Revision`,`Umsatzsteuer`,`Bezeichnung`,`Bezeichnung2`,`Bezeichnung3`,`Bezeichnung4`,`Bezeichnung5`,`Preiseinheit`,`Einheit`,`UVP`,`VK1`,`VK2`,`VK3`,`VK4`,`VK5`,`Bestand`,`Bestellt`,`PreiseNetto`,`Lagerartikel`,`Langtextausgabe`,`Lieferbar`,`Abverkauf`,`ABestellen`,`Provisionsfähig`,`Altteilsteuer`,`WaageEAN`,`Display`,`AnzahlEAN`,`VMP`,`Differenzbesteuerung`,`Beschaffungskritisch`,`Gesperrt`,`NichtKommissionieren`,`Volumen`,`Nettogewicht`,`Bruttogewicht`,`Umsatz`,`Einkauf`,`Grundpreiseinheit`,`Grundpreisfaktor`,`Verpackungseinheit`,`Hersteller`,`Herstellernr`,`Texteingabe`,`Eigen1`,`Eigen2`,`LinkName1`,`LinkName2`,`Meldebestand`,`Maximalbestand`,`EK_Aenderung_zum`,`Garantie`,`Verpackungsauswahl`,`PARS`,`PARSFUNK`,`Werkstoffnr`,`Abmessung`,`Laenge`,`Breite`,`Warennummer`,`Eingang`,`Eingangsland`,`Kupfer`,`Silber`,`Gold`,`Update`,`Langtext`,`Bemerkung`,`Langtext2`,`Langtext3`,`Langtext4`,`Langtext5`,`Werbetext1`,`Werbetext2`,`Werbetext3`,`Werbetext4`,`Werbetext5`,`Bild1`,`Bild2`,`Bild3`,`Bild4`,`Bild5`,`Bild6`,`Bild7`,`Bild8`,`Bild9`,`Bild10`,`Video`,`Sound`,`Hinweis`,`Eigenschaften1`,`Eigenschaften2`,`Link1`,`Link2`,`LagerInfo`,`Warengruppen`,`HTML1`,`Einkaufsbemerkung`,`Vertriebsbemerkung`,`Lieferschwelle`";
                string select = MyFunctions.RemoveLastComma(SelectHeader);
                // Example: VK2 to VK20 are in this list, so of the price columns only UVP and VK1
                // reach the sheet, and the leading Artikel column is hidden while still readable
                // by name for Download_Dokumente.
                string[] excludedField = select.Split(',');
                using (OdbcConnection connection = new OdbcConnection(connectionString))
                {
                    // Neue Datenbankverbindung öffnen
                    connection.Open();
                    string ColomKunde = "";
                    if (IVGID != "")
                    {
                        // USt_ID des eingeloggten Benutzers in DB Suchen
                        string findkunde = "Select * from `privemex_adressen` WHERE `uid` = ?";

                        using (OdbcCommand cmdPRIVEMEXKunde = new OdbcCommand(findkunde, connection))
                        {
                            cmdPRIVEMEXKunde.Parameters.Add(new OdbcParameter("@uid", IVGID));
                            using (OdbcDataReader readerKunde = cmdPRIVEMEXKunde.ExecuteReader())
                            {
                                // Each matching row overwrites ColomKunde, so with several rows
                                // for one uid the last numeric VK wins and non-numeric values are
                                // ignored. The regex limits the name to 'VK' followed by digits,
                                // which is why it is placed unquoted into the SQL text below.
                                while (readerKunde.Read())
                                {
                                    string vkValue = readerKunde["VK"].ToString();
                                    if (Regex.IsMatch(vkValue, @"^\d+$"))
                                    {
                                        ColomKunde = "VK" + vkValue;
                                    }
                                }
                            }
                        }
                    }

                    // Without a customer column nothing is exported; the method returns 0 and no
                    // file is created or deleted.
                    if (ColomKunde != "")
                    {
                        int sType = int.Parse(MyFunctions.Get_InI("AFS-Database", "Type", "1", ""));
                        int sMandant = int.Parse(MyFunctions.Get_InI("AFS-Database", "Mandant", "1", ""));

                        // The customer column is added after Artikel only when the header list
                        // lacks it, so the reader never holds two columns of that name. Rows need
                        // Mandant 1, Art 0 or null, a Warengruppe above 0 and below 9999, a
                        // non-empty Artikelnummer, a positive customer price and a set Update
                        // value. Example: VK 3 gives 'VK3', already listed, so reader[1] is
                        // Artikelnummer; VK 7 prepends `VK7`, and reader[1] becomes that column.
                        string sql = "Select `Artikel`, " + (header.Contains("`" + ColomKunde + "`") ? "" : "`" + ColomKunde + "`, ") + header + " from `privemex_artikel` WHERE ( COALESCE(`Art`,0) = 0 AND `Mandant`= 1 AND COALESCE(`Warengruppe`,0) > 0 AND COALESCE(`Warengruppe`,0) < 9999 AND (`Artikelnummer` IS NOT Null AND `Artikelnummer` <> '' AND " + ColomKunde + " > 0) AND `Update` IS NOT Null) ORDER BY `Artikelnummer` ";
                        using (OdbcCommand cmd = new OdbcCommand(sql, connection))
                        {
                            using (OdbcDataReader reader = cmd.ExecuteReader())
                            {
                                try
                                {
                                    FileInfo newFile = new FileInfo(outputPath);
                                    if (newFile.Exists) newFile.Delete(); // eine vorhandene Mappe hat das Arbeitsblatt schon
                                    // EPPlus requires this static license context before a package
                                    // is created; the setting applies to the whole process.
                                    ExcelPackage.LicenseContext = LicenseContext.Commercial;

                                    using (ExcelPackage package = new ExcelPackage(newFile))
                                    {
                                        ExcelWorksheet worksheet = package.Workbook.Worksheets.Add("PRIVEMEX-Produkte"); // Erstelle ein Arbeitsblatt

                                        // // Spaltenüberschriften
                                        int j = 1;
                                        // j counts sheet columns apart from the reader index i, so
                                        // each skipped field shifts the following headers left;
                                        // the data pass repeats the same skip rule, which keeps
                                        // every value under its header.
                                        for (int i = 0; i < reader.FieldCount; i++)
                                        {
                                            string columnName = reader.GetName(i);

                                            // Prüfen, ob der aktuelle Spaltenname eine der ausgeschlossenen Felder ist
                                            if (excludedField.Any(field => field == columnName))
                                            {
                                                continue; // Diese Spalte überspringen
                                            }

                                            worksheet.Cells[1, j].Value = columnName; // Worksheet.Cells[Zeile, Spalte].Value
                                            j++;
                                        }

                                        // Zum Excel Sheet schreiben
                                        while (reader.Read())
                                        {
                                            // Read once per row by name; the 'as double?' pattern
                                            // yields 0 for DBNull and for any value the driver
                                            // does not box as double, such as decimal.
                                            double EKvk = reader[ColomKunde] as double? ?? 0;
                                            j = 1; // Spalten bleiben immer erhalten, da sie im ersten schritt eingefügt wurden
                                            for (int i = 0; i < reader.FieldCount; i++)
                                            {
                                                string columnName = reader.GetName(i);

                                                // Prüfen, ob der aktuelle Spaltenname eine der ausgeschlossenen Felder ist
                                                if (excludedField.Any(field => field == columnName))
                                                {
                                                    continue; // Diese Spalte überspringen
                                                }

                                                // The branches are tested in order with substring
                                                // matches, so Werbetext1 to Werbetext5, every
                                                // Langtext column and Bild1 to Bild10 take their
                                                // branch. The cell row is iRet + 2 because row 1
                                                // holds the headers and iRet counts rows already
                                                // written, so the first article lands in row 2.
                                                if (columnName.Contains("Werbetext"))
                                                {
                                                    string bildinhalt = (reader[i] != DBNull.Value) ?
                                                                  reader[i].ToString() : "";
                                                    // Everything from the document marker div on is cut
                                                    // off, so the marker and any text after it never
                                                    // reach the sheet; a text without the marker is kept
                                                    // whole.
                                                    int positionAFSDOKUMENTS = bildinhalt.IndexOf(@"<div id=""AFSDOKUMENTS""></div>");
                                                    if (positionAFSDOKUMENTS >= 0)
                                                    {
                                                        bildinhalt = bildinhalt.Substring(0, positionAFSDOKUMENTS);
                                                    }
                                                    // Stored as a rich text run, so the HTML markup goes
                                                    // into the cell as literal text.
                                                    worksheet.Cells[iRet + 2, j].RichText.Add(bildinhalt, false);
                                                }
                                                else if (columnName.Contains("HTML1"))
                                                {
                                                    string bildinhalt = (reader[i] != DBNull.Value) ?
                                                                       reader[i].ToString() : "";

                                                    worksheet.Cells[iRet + 2, j].RichText.Add(bildinhalt, false);
                                                }
                                                else if (columnName.Contains("Langtext"))
                                                {
                                                    string text = (reader[i] != DBNull.Value) ?
                                                                       reader[i].ToString() : "";
                                                    // Text containing the RTF marker is flattened
                                                    // through ConvertRtfToPlainText, and a conversion
                                                    // error leaves the cell empty. All other values are
                                                    // stored as read, DBNull included.
                                                    if (text.Contains("rtf1"))
                                                    {
                                                        string plainText = ConvertRtfToPlainText(text);
                                                        worksheet.Cells[iRet + 2, j].Value = plainText;
                                                    }
                                                    else
                                                    {
                                                        worksheet.Cells[iRet + 2, j].Value = reader[i];
                                                    }
                                                }

                                                else if (columnName.Contains("Bild"))
                                                {
                                                    string AFS_PRIVEMEXPictureDirectory = (reader[i] != DBNull.Value) ?
                                                                  reader[i].ToString() : "";

                                                    // An empty picture path leaves an empty cell and
                                                    // triggers no request.
                                                    if (string.IsNullOrEmpty(AFS_PRIVEMEXPictureDirectory))
                                                    {
                                                        worksheet.Cells[iRet + 2, j].Value = "";
                                                    }
                                                    else
                                                    {
                                                        // Downloads need both the Download flag and a
                                                        // directory part in outputPath; otherwise the path
                                                        // is only rewritten to a URL in the else branch.
                                                        if (!string.IsNullOrEmpty(mydir) & Download)
                                                        {
                                                            string DokumentName = Path.GetFileName(AFS_PRIVEMEXPictureDirectory);
                                                            string OldFolderName = Path.GetDirectoryName(AFS_PRIVEMEXPictureDirectory);

                                                            // reader[1] is the second selected column:
                                                            // Artikelnummer when the customer column was already
                                                            // in the header list, otherwise the prepended
                                                            // customer column. Its invalid path characters are
                                                            // removed to form the folder name.
                                                            string validLabel = Regex.Replace(reader[1].ToString(), "[" + invalidChars + "]", "") ?? "";

                                                            string NewFolderName = Path.Combine(mydir, validLabel);
                                                            // Errors while creating the folder are swallowed;
                                                            // the Exists test below then skips the picture and
                                                            // leaves its cell empty.
                                                            if (!Directory.Exists(NewFolderName))
                                                            {
                                                                try
                                                                {
                                                                    Directory.CreateDirectory(NewFolderName);
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }

                                                            if (Directory.Exists(NewFolderName))
                                                            {
                                                                // The unchanged name is tried first, then the
                                                                // transliterated one; when neither answers HEAD with
                                                                // 200 the cell gets an empty string and no download
                                                                // starts. One picture can thus cost two HEAD
                                                                // requests plus the one inside DownloadFile.
                                                                string DownloadURL = GetImageUrl(AFS_PRIVEMEXPictureDirectory, true);
                                                                if (!UrlExists(DownloadURL))
                                                                {
                                                                    DownloadURL = GetImageUrl(AFS_PRIVEMEXPictureDirectory);
                                                                    if (!UrlExists(DownloadURL))
                                                                    {
                                                                        DownloadURL = "";
                                                                    }
                                                                }
                                                                string newPath = Path.Combine(NewFolderName, DokumentName);
                                                                worksheet.Cells[iRet + 2, j].Value = DownloadURL;
                                                                // An existing local file is kept, but its URL is
                                                                // still written to the cell, so reruns refresh the
                                                                // sheet without fetching pictures again.
                                                                if (!File.Exists(newPath) & DownloadURL != "")
                                                                {
                                                                    try
                                                                    {
                                                                        DownloadFile(DownloadURL, newPath);
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        Console.WriteLine("Error in calling DownloadFile: " + ex.Message);
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        else
                                                        {
                                                            string DownloadURL = reader[i].ToString();
                                                            // Without downloads the path is turned into a URL by
                                                            // replacing a fixed local prefix and converting
                                                            // slashes, without the INI settings, umlaut handling
                                                            // or space encoding used by GetImageUrl.
                                                            DownloadURL = DownloadURL.Replace(@"C:\PRIVEMEX-Webshop-Bilder", "https://shop.example/Produktbilder").Replace("\\", "/");
                                                            worksheet.Cells[iRet + 2, j].Value = DownloadURL;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // DBNull becomes an empty string. VK1 receives the
                                                    // customer price read above instead of its own
                                                    // value, but only when the VK1 field itself is not
                                                    // DBNull.
                                                    if (reader[i] != DBNull.Value)
                                                    {
                                                        if (columnName == "VK1")
                                                        {
                                                            worksheet.Cells[iRet + 2, j].Value = EKvk;
                                                        }
                                                        else
                                                        {
                                                            worksheet.Cells[iRet + 2, j].Value = reader[i];
                                                        }

                                                    }
                                                    else
                                                    {
                                                        worksheet.Cells[iRet + 2, j].Value = "";
                                                    }
                                                }
                                                j++;
                                            }

                                            // Documents are fetched after the row is written,
                                            // keyed by the hidden Artikel value with reader[1] as
                                            // folder name; each call opens its own ODBC connection
                                            // and repeats the internet check.
                                            if (Download) Download_Dokumente(reader["Artikel"].ToString(), reader[1].ToString(), mydir, shutdownEvent);

                                            // Example: the counter starts at 1, so rows report 2,
                                            // 3 and so on up to 100; the next row reports 0, then
                                            // 1, 2 again.
                                            if (valuesToComplete + 1 > 100)
                                            {
                                                valuesToComplete = 0;
                                            }
                                            else
                                            {
                                                valuesToComplete++;
                                            }
                                            progressCallback?.Invoke(valuesToComplete);
                                            iRet++;

                                            // Überprüfen, ob ein Abbruchsignal vorliegt
                                            if (shutdownEvent != null && shutdownEvent.WaitOne(0))
                                            {
                                                // A set event ends the loop after the current row;
                                                // the partial workbook is still saved and its row
                                                // count returned.
                                                break;
                                            }
                                        }
                                        // Datei speichern
                                        package.Save();
                                        // Returning here bypasses the final return; the file is
                                        // only written when the loop ended or was stopped without
                                        // an exception.
                                        return iRet;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine("Fehler beim Schreiben in Excel: " + ex.Message);
                                    // The package is disposed without Save, and the old file was
                                    // deleted before, so after an error no workbook exists at
                                    // outputPath.
                                    iRet = 0;
                                }
                                finally
                                {
                                    reader.Close();
                                }
                            }
                        }
                    }
                }
            }
            catch (OdbcException ex)
            {
                // ODBC errors from connecting, the customer lookup or ExecuteReader land here; the
                // count is still 0 at that point and is returned below.
                MyFunctions.LogError("Ein unerwarteter Fehler ist aufgetreten: " + ex.Message, "Save_ODBC_Reader_To_Excel");
            }
            return iRet;
        }

        /// <summary>
        /// Converts RTF to plain text by loading it into a Windows Forms RichTextBox and reading
        /// its Text; input the control cannot parse yields an empty string instead of an exception.
        /// </summary>
        private static string ConvertRtfToPlainText(string rtfText)
        {
            try
            {
                RichTextBox rtb = new RichTextBox { Rtf = rtfText };
                return rtb.Text;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler beim Konvertieren von RTF zu Plain Text: " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the sheet named Tabelle1 and, for each data row, passes columns A, C, D and E as
        /// ArtikelBezeichnung, ArtikelGewicht, GewichtEinheit and ArtikelEAN to the update of every
        /// article ID found for the number in column B. Returns how many ID updates reported a
        /// change. Numbers not in the database go to missing.txt only when their weight cell is
        /// numeric, and the callback gets the percentage of used rows passed.
        /// </summary>
        public static int Import_Fegime_PreisListe(string FileName, ProgressReportCallback progressCallback)
        {

            MyFunctions.AddPurMessage("Starte Fegime Excel Preislistenimport");
            int updateanzahl = 0;
            int worksheetnummer = 0;
            FileInfo fileInfo = new FileInfo(FileName);

            ExcelPackage.LicenseContext = LicenseContext.Commercial;

            using (ExcelPackage excelPackage = new ExcelPackage(fileInfo))
            {
                ExcelWorkbook workbook = excelPackage.Workbook;

                foreach (ExcelWorksheet worksheet in workbook.Worksheets)
                {
                    MyFunctions.AddPurMessage("Verarbeite Arbeitsblattname: " + worksheet.Name);
                    if (worksheet.Name == "Tabelle1")
                    {
                        // worksheetnummer counts the sheets already passed in the loop and serves
                        // as index into the Worksheets collection.
                        ExcelWorksheet myworksheet = excelPackage.Workbook.Worksheets[worksheetnummer];

                        // Dimension.Rows is the row count of the used range, so the loop covers
                        // every used row when the data start in row 1.
                        for (int rowNum = 1; rowNum <= myworksheet.Dimension.Rows; rowNum++)
                        {
                            var ArtikelNummer = myworksheet.Cells[rowNum, 2].Text;
                            MyFunctions.AddPurMessage("Verarbeite die Artikelnummer: " + ArtikelNummer + " durchgeführt");
                            // Row 1 counts as the header and rows with an empty number cell are
                            // skipped, but both still advance the progress value.
                            if (ArtikelNummer != "" && rowNum > 1)
                            {
                                var ArtikelBezeichnung = myworksheet.Cells[rowNum, 1].Text;
                                var ArtikelGewicht = myworksheet.Cells[rowNum, 3].Text;
                                var GewichtEinheit = myworksheet.Cells[rowNum, 4].Text;
                                var ArtikelEAN = myworksheet.Cells[rowNum, 5].Text;

                                System.Console.WriteLine("Artikelnummer: " + ArtikelNummer + "");

                                // An empty result counts as not found; otherwise the value is
                                // split at semicolons and each ID is updated and counted on its
                                // own, so one number with two IDs can add 2 to the result.
                                string ArtikelID = AFS.Get_ArtikelID(ArtikelNummer.Trim());
                                if (ArtikelID != "")
                                {
                                    string[] ArtikelArray = ArtikelID.Split(';');
                                    for (int i = 0; i < ArtikelArray.Length; i++)
                                    {
                                        // A failure for one ID is logged and the loop continues
                                        // with the next ID, so one bad record does not stop the
                                        // import.
                                        try
                                        {
                                            System.Console.WriteLine(ArtikelArray[i]);
                                            bool Aktualisiert = AFS.Update_AFS_Artikel_Fegime(ArtikelArray[i], ArtikelBezeichnung, ArtikelGewicht, GewichtEinheit, ArtikelEAN);
                                            if (Aktualisiert)
                                            {
                                                MyFunctions.AddPurMessage("Update der EAN-Nummer und Gewichte für die Artikel: " + ArtikelNummer + " durchgeführt");
                                                updateanzahl++;
                                            }
                                            else
                                            {
                                                MyFunctions.AddPurMessage("kein Update der EAN-Nummer und Gewichte für die Artikel: " + ArtikelNummer + " erforderlich");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            MyFunctions.LogError(ex.Message, "Import_Fegime_PreisListe");
                                        }
                                    }
                                }
                                else
                                {
                                    MyFunctions.AddPurMessage(ArtikelNummer + " nicht in der Datenbank nicht gefunden");
                                    // Only numbers whose weight cell is numeric are recorded as
                                    // missing.
                                    if (MyFunctions.IsNumeric(ArtikelGewicht))
                                    {
                                        // ArtikelNummer vermerken

                                        WriteMssingLog(ArtikelNummer);
                                    }
                                }
                            }
                            // Example: row 37 of 200 reports (int)(37 / 200.0 * 100) = 18 and the
                            // last row reports 100; the double cast avoids integer division, which
                            // would report 0 until the last row.
                            int value = (int)((rowNum / (double)myworksheet.Dimension.Rows) * 100);
                            progressCallback?.Invoke(value);
                        }
                    }
                    worksheetnummer++;
                }
            }
            MyFunctions.AddPurMessage("Excel Preislistenimport beendet");
            return updateanzahl;
        }
        /// <summary>
        /// Reads the sheet named Aktuelle and updates the prices of every article ID found for the
        /// number in column C. A row is used only when columns E, F, G, L, M and P pass IsNumeric
        /// after ' €' is removed and the number is not empty. After a reported price change the
        /// additional fields and price tiers of that ID are updated too. Unknown numbers always go
        /// to missing.txt; the result counts updated IDs.
        /// </summary>
        public static int Import_PreisListe(string FileName, ProgressReportCallback progressCallback)
        {

            MyFunctions.AddPurMessage("Starte Excel Preislistenimport");
            int updateanzahl = 0;
            int worksheetnummer = 0;
            FileInfo fileInfo = new FileInfo(FileName);
            bool EKImport = false;
            // Only the exact value '1' turns EKImport on; any other value, including the default
            // of a missing key, leaves it off, and it is passed to each price update.
            if (MyFunctions.Get_InI("ExcelImport", "EKImport", "0", "") == "1")
            {
                EKImport = true;
            }

            ExcelPackage.LicenseContext = LicenseContext.Commercial;

            using (ExcelPackage excelPackage = new ExcelPackage(fileInfo))
            {
                ExcelWorkbook workbook = excelPackage.Workbook;

                foreach (ExcelWorksheet worksheet in workbook.Worksheets)
                {
                    MyFunctions.AddPurMessage("Verarbeite Arbeitsblattname: " + worksheet.Name);
                    if (worksheet.Name == "Aktuelle")
                    {
                        ExcelWorksheet myworksheet = excelPackage.Workbook.Worksheets[worksheetnummer];

                        for (int rowNum = 1; rowNum <= myworksheet.Dimension.Rows; rowNum++)
                        {
                            var ArtikelNummer = myworksheet.Cells[rowNum, 3].Text;
                            MyFunctions.AddPurMessage("Verarbeite die Artikelnummer: " + ArtikelNummer + " durchgeführt");
                            // Cell.Text is the displayed text, so currency formatting appears as '
                            // €' and is stripped; any other formatting stays and is left to
                            // IsNumeric.
                            var myvk1 = myworksheet.Cells[rowNum, 5].Text.Replace(" €", "");
                            var myvk2 = myworksheet.Cells[rowNum, 6].Text.Replace(" €", "");
                            var myvk3 = myworksheet.Cells[rowNum, 7].Text.Replace(" €", "");
                            var myvkAFS = myworksheet.Cells[rowNum, 12].Text.Replace(" €", "");
                            var myvkfixAFS = myworksheet.Cells[rowNum, 13].Text.Replace(" €", "");
                            var myvkkosten = myworksheet.Cells[rowNum, 16].Text.Replace(" €", "");

                            // A header row whose price cells hold labels fails this test and is
                            // skipped without a special case.
                            if (MyFunctions.IsNumeric(myvkkosten) && MyFunctions.IsNumeric(myvkfixAFS) && MyFunctions.IsNumeric(myvkAFS) && MyFunctions.IsNumeric(myvk1) && MyFunctions.IsNumeric(myvk2) && MyFunctions.IsNumeric(myvk3) && ArtikelNummer != "")
                            {
                                string ArtikelID = AFS.Get_ArtikelID(ArtikelNummer.Trim());
                                if (ArtikelID != "")
                                {
                                    string[] ArtikelArray = ArtikelID.Split(';');
                                    for (int i = 0; i < ArtikelArray.Length; i++)
                                    {
                                        try
                                        {
                                            System.Console.WriteLine(ArtikelArray[i]);
                                            bool Aktualisiert = AFS.Update_AFS_Artikel_Preise(ArtikelArray[i], myvkfixAFS, myvkAFS, myvk1, myvk2, myvk3, myvkkosten, EKImport);
                                            if (Aktualisiert)
                                            {
                                                // Both follow-up updates run only after a reported
                                                // change, so unchanged articles cause no further
                                                // writes.
                                                AFS.Execute_Update_Zusatzfelder_By_ArtikelID(ArtikelArray[i], null);
                                                AFS.Execute_Update_AFS_Preisstaffel_By_ArtikelID(ArtikelArray[i], null);
                                                MyFunctions.AddPurMessage("Update der Preise für die Artikelnummer: " + ArtikelNummer + " durchgeführt");
                                                updateanzahl++;
                                            }
                                            else
                                            {
                                                MyFunctions.AddPurMessage("kein Update der Preise für die Artikelnummer: " + ArtikelNummer + " erforderlich");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            MyFunctions.LogError(ex.Message, "Import_PreisListe");
                                        }
                                    }
                                }
                                else
                                {
                                    MyFunctions.AddPurMessage(ArtikelNummer + " nicht in der Datenbank nicht gefunden");
                                    // Unlike the other import, every unmatched number is written
                                    // to missing.txt regardless of its other cells.
                                    WriteMssingLog(ArtikelNummer);
                                }
                            }
                            // Computed for every row, skipped ones included, as a percentage of
                            // the used rows.
                            int value = (int)((rowNum / (double)myworksheet.Dimension.Rows) * 100);
                            progressCallback?.Invoke(value);
                        }
                    }
                    worksheetnummer++;
                }
            }
            MyFunctions.AddPurMessage("Excel Preislistenimport beendet");
            return updateanzahl;
        }

        /// <summary>
        /// Writes all rows of an already executed reader into a workbook with fixed headers and
        /// copies it to Output, returning true on success. A reader without rows gives false and
        /// creates no file. The workbook is built in a pooled memory stream and only written to
        /// Output after Save, so an error while filling the sheet leaves an earlier file at Output
        /// unchanged. Values come from named reader columns, so the query must supply each name
        /// used below.
        /// </summary>
        public static bool ElmeBex(OdbcDataReader reader, string Output)
        {
            bool iRet = false;
            if (reader.HasRows)
            {


                try
                {

                    ExcelPackage.LicenseContext = LicenseContext.Commercial;

                    // The package writes into a pooled memory stream from Microsoft.IO instead of
                    // straight to disk.
                    var manager = new Microsoft.IO.RecyclableMemoryStreamManager();
                    using (var memStream = manager.GetStream())
                    {
                        using (var package = new ExcelPackage(memStream))
                        {
                            //Add the Excel worksheet to the workbook
                            ExcelWorksheet worksheet = package.Workbook.Worksheets.Add("elmeBex"); // Erstelle ein Arbeitsblatt
                            MyFunctions.AddPurMessage("Erstelle Excel-Sheet: elmeBex");

                            //Spalten erstellen
                            string[] ColomArray = { "supplier_product_id", "Name", "description", "enabled", "price", "currency", "vat", "price_unit", "price_quantity", "order_increment", "hidden_price", "dispatch_time", "condition", "destination_countries", "country_of_dispatch", "shipping_pricing_external_id", "main_image_url", "other_images_urls", "lang", "original_language", "in_stock", "elmebex_category_path", "tier_price1", "tier_quantity1", "tier_price2", "tier_quantity2", "ean", "Hersteller", "manufacturer" };

                            // EPPlus cell addresses are one-based; the 29 names fill columns A to
                            // AC, matching the letters used for each row below.
                            for (int i = 1; i <= ColomArray.Length; i++)
                            {
                                worksheet.Cells[1, i].Value = ColomArray[i - 1];
                            }

                            int recordIndex = 2;
                            //Zum Excel Sheet schreiben
                            while (reader.Read())
                            {
                                string main_image_url = AFS.GetImageUrls(reader, 1, 2);
                                string other_images_urls = AFS.GetImageUrls(reader, 2, 11);
                                // The category falls back in three steps: Get_elmeBex_Kategorie,
                                // then the column named by MyFunctions.ElmeBexZusatzFeldName2,
                                // then the InsertCategorieID INI value with its built-in default.
                                string selectedNode = ElmeBex_Main.Get_elmeBex_Kategorie(reader);
                                if (string.IsNullOrEmpty(selectedNode))
                                {
                                    selectedNode = reader[MyFunctions.ElmeBexZusatzFeldName2].ToString(); // ElmeBex-Kategorie1
                                    if (string.IsNullOrEmpty(selectedNode))
                                    {
                                        selectedNode = MyFunctions.Get_InI("elmeBex", "InsertCategorieID", "951b1a55ebb344389362f0017225c86a", "");
                                    }
                                }
                                MyFunctions.AddPurMessage("Starte Export Artikelnummer: " + reader["Artikelnummer"]?.ToString());
                                string SingleValue = recordIndex.ToString();
                                worksheet.Cells["A" + SingleValue].Value = reader["Artikelnummer"].ToString();
                                worksheet.Cells["B" + SingleValue].Value = reader["Bezeichnung"].ToString();
                                worksheet.Cells["C" + SingleValue].Value = AFS.Split_Werbetext(reader);
                                // enabled inverts MyGesperrt, so '1' gives 0 and any other value
                                // 1; in_stock in column U is 1 only for MyLieferbar '1'.
                                worksheet.Cells["D" + SingleValue].Value = (reader["MyGesperrt"].ToString() == "1" ? 0 : 1);
                                // The price comes from VK2 as text; currency, VAT rate, unit,
                                // quantities, dispatch time, condition, destination list, country
                                // and shipping key are the same constants for every row.
                                worksheet.Cells["E" + SingleValue].Value = reader["VK2"].ToString();
                                worksheet.Cells["F" + SingleValue].Value = "EUR";
                                worksheet.Cells["G" + SingleValue].Value = 19;
                                worksheet.Cells["H" + SingleValue].Value = "piece";
                                worksheet.Cells["I" + SingleValue].Value = 1;
                                worksheet.Cells["J" + SingleValue].Value = 1;
                                worksheet.Cells["K" + SingleValue].Value = 0;
                                worksheet.Cells["L" + SingleValue].Value = 3;
                                worksheet.Cells["M" + SingleValue].Value = "new";
                                worksheet.Cells["N" + SingleValue].Value = "BE;EE;LT;AT;SE;CZ;HU;SK;PL;LU;IT;FI;BG;DK;FR;HR;PT;SI;ES;RO;NL;LV;GR;DE";
                                worksheet.Cells["O" + SingleValue].Value = "DE";
                                worksheet.Cells["P" + SingleValue].Value = "versand-palette";
                                worksheet.Cells["Q" + SingleValue].Value = main_image_url;
                                worksheet.Cells["R" + SingleValue].Value = other_images_urls;
                                worksheet.Cells["S" + SingleValue].Value = "de";
                                worksheet.Cells["T" + SingleValue].Value = "de";
                                worksheet.Cells["U" + SingleValue].Value = (reader["MyLieferbar"].ToString() == "1" ? 1 : 0);
                                worksheet.Cells["V" + SingleValue].Value = selectedNode;
                                string tierprice1 = reader["VK3"].ToString();
                                string tierprice2 = reader["VK4"].ToString();
                                string tierqty1 = reader["ZusatzFeld01"].ToString();
                                string tierqty2 = reader["ZusatzFeld02"].ToString();

                                if ((!string.IsNullOrEmpty(tierprice1)) && (!string.IsNullOrEmpty(tierqty1)) && Convert.ToDouble(tierprice1) > 0 && Convert.ToDouble(tierqty1) > 0)
                                {
                                    worksheet.Cells["W" + SingleValue].Value = tierprice1;
                                    worksheet.Cells["X" + SingleValue].Value = tierqty1;
                                }
                                if ((!string.IsNullOrEmpty(tierprice2)) && (!string.IsNullOrEmpty(tierqty2)) && Convert.ToDouble(tierprice2) > 0 && Convert.ToDouble(tierqty2) > 0)
                                {
                                    worksheet.Cells["Y" + SingleValue].Value = tierprice2;
                                    worksheet.Cells["Z" + SingleValue].Value = tierqty2;
                                }

                                // The Hersteller value fills both the Hersteller and the
                                // manufacturer column.
                                worksheet.Cells["AA" + SingleValue].Value = reader["EANNummer"].ToString();
                                worksheet.Cells["AB" + SingleValue].Value = reader["Hersteller"].ToString();
                                worksheet.Cells["AC" + SingleValue].Value = reader["Hersteller"].ToString();
                                recordIndex++;
                            }
                            package.Save();
                                    // The file is only opened after Save has completed the
                                    // package; FileMode.Create replaces an existing file.
                                    using (var fileStream = new FileStream(Output, FileMode.Create, FileAccess.Write))
                                    {
                                        memStream.Position = 0; // Setze den Lese-Cursor auf den Anfang des Streams.
                                        memStream.CopyTo(fileStream);
                                    }

                            MyFunctions.AddPurMessage("Excel-Datei " + Output + " erstellt.");
                            iRet = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MyFunctions.LogError(ex.Message, "ElmeBex");

                }
                finally
                {
                    // Runs after success and failure alike: when started from the IDE, whatever
                    // file exists at Output is copied into a fixed downloads folder, replacing an
                    // older copy only when SafeFileDelete succeeded.
                    if (File.Exists(Output))
                    {
                        if (MyFunctions.IsRunningFromIDE())
                        {
                            bool IstErfolgreich = true;
                            string __filepath = @"Z:\Downloads";
                            __filepath = Path.Combine(__filepath, Path.GetFileName(Output));
                            if (File.Exists(__filepath))
                            {
                                IstErfolgreich = FileSystem.SafeFileDelete(__filepath);
                            }
                            if (IstErfolgreich)
                            {
                                if (File.Exists(Output))
                                {
                                    File.Copy(Output, __filepath);
                                }
                            }
                        }
                    }
                }
            }
            return iRet;
        }

        /// <summary>
        /// Produces the same sheet as ElmeBex, but EPPlus writes Output directly through SaveAs
        /// without a memory stream, so a failure during saving can affect the file at Output.
        /// Errors are logged under this method's own name.
        /// </summary>
        public static bool ElmeBexOld(OdbcDataReader reader, string Output)
        {
            bool iRet = false;
            if (reader.HasRows)
            {


                try
                {
                    using (ExcelPackage package = new ExcelPackage())
                    {

                        ExcelWorksheet worksheet = package.Workbook.Worksheets.Add("elmeBex"); // Erstelle ein Arbeitsblatt
                        MyFunctions.AddPurMessage("Erstelle Excel-Sheet: elmeBex");

                        //Spalten erstellen
                        string[] ColomArray = { "supplier_product_id", "Name", "description", "enabled", "price", "currency", "vat", "price_unit", "price_quantity", "order_increment", "hidden_price", "dispatch_time", "condition", "destination_countries", "country_of_dispatch", "shipping_pricing_external_id", "main_image_url", "other_images_urls", "lang", "original_language", "in_stock", "elmebex_category_path", "tier_price1", "tier_quantity1", "tier_price2", "tier_quantity2", "ean", "Hersteller", "manufacturer" };

                        for (int i = 1; i <= ColomArray.Length; i++)
                        {
                            worksheet.Cells[1, i].Value = ColomArray[i - 1];
                        }

                        int recordIndex = 2;
                        //Zum Excel Sheet schreiben
                        while (reader.Read())
                        {
                            string main_image_url = AFS.GetImageUrls(reader, 1, 2);
                            string other_images_urls = AFS.GetImageUrls(reader, 2, 11);
                            string selectedNode = ElmeBex_Main.Get_elmeBex_Kategorie(reader);
                            if (string.IsNullOrEmpty(selectedNode))
                            {
                                selectedNode = reader[MyFunctions.ElmeBexZusatzFeldName2].ToString(); // ElmeBex-Kategorie1
                                if (string.IsNullOrEmpty(selectedNode))
                                {
                                    selectedNode = MyFunctions.Get_InI("elmeBex", "InsertCategorieID", "951b1a55ebb344389362f0017225c86a", "");
                                }
                            }
                            MyFunctions.AddPurMessage("Starte Export Artikelnummer: " + reader["Artikelnummer"]?.ToString());
                            string SingleValue = recordIndex.ToString();
                            worksheet.Cells["A" + SingleValue].Value = reader["Artikelnummer"].ToString();
                            worksheet.Cells["B" + SingleValue].Value = reader["Bezeichnung"].ToString();
                            worksheet.Cells["C" + SingleValue].Value = AFS.Split_Werbetext(reader);
                            worksheet.Cells["D" + SingleValue].Value = (reader["MyGesperrt"].ToString() == "1" ? 0 : 1);
                            worksheet.Cells["E" + SingleValue].Value = reader["VK2"].ToString();
                            worksheet.Cells["F" + SingleValue].Value = "EUR";
                            worksheet.Cells["G" + SingleValue].Value = 19;
                            worksheet.Cells["H" + SingleValue].Value = "piece";
                            worksheet.Cells["I" + SingleValue].Value = 1;
                            worksheet.Cells["J" + SingleValue].Value = 1;
                            worksheet.Cells["K" + SingleValue].Value = 0;
                            worksheet.Cells["L" + SingleValue].Value = 3;
                            worksheet.Cells["M" + SingleValue].Value = "new";
                            worksheet.Cells["N" + SingleValue].Value = "BE;EE;LT;AT;SE;CZ;HU;SK;PL;LU;IT;FI;BG;DK;FR;HR;PT;SI;ES;RO;NL;LV;GR;DE";
                            worksheet.Cells["O" + SingleValue].Value = "DE";
                            worksheet.Cells["P" + SingleValue].Value = "versand-palette";
                            worksheet.Cells["Q" + SingleValue].Value = main_image_url;
                            worksheet.Cells["R" + SingleValue].Value = other_images_urls;
                            worksheet.Cells["S" + SingleValue].Value = "de";
                            worksheet.Cells["T" + SingleValue].Value = "de";
                            worksheet.Cells["U" + SingleValue].Value = (reader["MyLieferbar"].ToString() == "1" ? 1 : 0);
                            worksheet.Cells["V" + SingleValue].Value = selectedNode;
                            string tierprice1 = reader["VK3"].ToString();
                            string tierprice2 = reader["VK4"].ToString();
                            string tierqty1 = reader["ZusatzFeld01"].ToString();
                            string tierqty2 = reader["ZusatzFeld02"].ToString();

                            if ((!string.IsNullOrEmpty(tierprice1)) && (!string.IsNullOrEmpty(tierqty1)) && Convert.ToDouble(tierprice1) > 0 && Convert.ToDouble(tierqty1) > 0)
                            {
                                worksheet.Cells["W" + SingleValue].Value = tierprice1;
                                worksheet.Cells["X" + SingleValue].Value = tierqty1;
                            }
                            if ((!string.IsNullOrEmpty(tierprice2)) && (!string.IsNullOrEmpty(tierqty2)) && Convert.ToDouble(tierprice2) > 0 && Convert.ToDouble(tierqty2) > 0)
                            {
                                worksheet.Cells["Y" + SingleValue].Value = tierprice2;
                                worksheet.Cells["Z" + SingleValue].Value = tierqty2;
                            }

                            worksheet.Cells["AA" + SingleValue].Value = reader["EANNummer"].ToString();
                            worksheet.Cells["AB" + SingleValue].Value = reader["Hersteller"].ToString();
                            worksheet.Cells["AC" + SingleValue].Value = reader["Hersteller"].ToString();
                            recordIndex++;
                        }

                        // SaveAs writes the complete package to Output, replacing an existing
                        // file.
                        FileInfo fileInfo = new FileInfo(Output);
                        // Datei speichern
                        package.SaveAs(fileInfo);
                        MyFunctions.AddPurMessage("Excel-Datei " + Output + " erstellt.");
                        iRet = true;
                    }
                }
                catch (Exception ex)
                {
                    MyFunctions.LogError(ex.Message, "ElmeBexOld");

                }
                finally
                {
                    if (File.Exists(Output))
                    {
                        if (MyFunctions.IsRunningFromIDE())
                        {
                            bool IstErfolgreich = true;
                            string __filepath = @"Z:\Downloads";
                            __filepath = Path.Combine(__filepath, Path.GetFileName(Output));
                            if (File.Exists(__filepath))
                            {
                                IstErfolgreich = FileSystem.SafeFileDelete(__filepath);
                            }
                            if (IstErfolgreich)
                            {
                                if (File.Exists(Output))
                                {
                                    File.Copy(Output, __filepath);
                                }
                            }
                        }
                    }
                }
            }
            return iRet;
        }
        /// <summary>
        /// Appends one line to missing.txt, in c:\temp when that folder exists, otherwise in a
        /// folder under the common application data path. CreateDirectory does nothing for an
        /// existing folder and File.AppendText creates the file on first use, so every call adds a
        /// line, duplicates included.
        /// </summary>
        private static void WriteMssingLog(string strLog)
        {

            string DirectoryToCheck;
            if (Directory.Exists("c:\\temp"))
            {
                DirectoryToCheck = "c:\\temp";
            }
            else
            {
                DirectoryToCheck = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), MyFunctions.PKtFolderName);
            }
            string log_path = Path.Combine(DirectoryToCheck, "missing.txt");
            Directory.CreateDirectory(DirectoryToCheck);
            using (StreamWriter w = File.AppendText(log_path))
            {
                w.WriteLine(strLog);
            }
        }
    }
}
