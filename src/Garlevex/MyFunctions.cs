/*
 * Loads startup configuration for a Windows Forms program, keeps global settings and licence flags
 * in public static fields, and provides helpers for INI access, logging, files, strings, HTML,
 * e-mail, registry autostart and control styling. Load_MainVars sets the base folder, IniFileName,
 * IniUserFileName and the other file paths, so Get_InI, Write_INI, Save_Form and several log
 * writers depend on it having run first. Licence state flows from the stored Registervalue through
 * IsRegistriert or ExecuteRegistrierung into Registriert, Expiered, DemoVersion and
 * Feature1–Feature6. Keys are checked against secretPhase, which is built from the C: volume
 * serial number when the class is first used. Most methods catch their own errors and then log
 * them through LogError, print them, or swallow them, so failure often shows only as false, an
 * empty string or an unchanged input.
 */
using Ionic.Zip;
using IV1Controls;
using ClosedXML.Excel;
using FontAwesome.Sharp;
using HtmlAgilityPack;
using static IV1Controls.MainColorVars;
using IV1Controls.UserControls;
using Microsoft.Win32;
using SautinSoft.Document;
using SKGL;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using FileAccess = System.IO.FileAccess;

namespace Garlevex
{
    public static class MyFunctions
    {
        public static DateTime LastCron;

        /// <summary>
        /// Appends a "yyyy-MM-dd HH:mm:ss; text" line to servicelog.txt in MainForm.BasisFolder, so
        /// BasisFolder must already be set. Before writing, the file is deleted when its last write
        /// is more than seven days old. Each call refreshes the write time, so this only resets a
        /// log that has not been written for over a week. Every error, including a missing folder,
        /// is printed to the console and not rethrown.
        /// </summary>
        public static void WriteLogEntry(string logText)
        {
            // Pfad zur Logdatei
            string logFilePath = Path.Combine(MainForm.BasisFolder, "servicelog.txt");

            try
            {
                // Überprüfen, ob die Logdatei älter als 7 Tage ist und ggf. löschen
                if (File.Exists(logFilePath))
                {
                    DateTime lastWriteTime = File.GetLastWriteTime(logFilePath);
                    // TotalDays is fractional, so 7.01 days since the last write triggers the
                    // deletion, while exactly 7.0 does not.
                    if ((DateTime.Now - lastWriteTime).TotalDays > 7)
                    {
                        File.Delete(logFilePath);
                        Console.WriteLine("Logdatei wurde gelöscht, da sie älter als 7 Tage ist.");
                    }
                }

                // Aktuelles Datum und Uhrzeit
                string currentDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // Log-Eintrag formatieren
                string logEntry = $"{currentDateTime}; {logText}";

                // Log-Eintrag schreiben (mit Anhängen, damit vorhandene Einträge nicht gelöscht werden)
                using (StreamWriter sw = new StreamWriter(logFilePath, true))
                {
                    sw.WriteLine(logEntry);
                }

                Console.WriteLine("Log-Eintrag erfolgreich geschrieben.");
            }
            catch (Exception ex)
            {
                // Fehler beim Schreiben in die Logdatei ausgeben
                Console.WriteLine("Fehler beim Schreiben in die Logdatei: " + ex.Message);
            }
        }

        /// <summary>
        /// Appends a backslash only when the value does not already end in one, so "C:\data" and
        /// "C:\data\" both become "C:\data\". A null value throws on EndsWith.
        /// </summary>
        public static string AddBackSlash(string MyValue)
        {
            string value = MyValue;
            string strValue = @"\";
            if (!value.EndsWith(strValue))
            {
                value = value + strValue;
            }
            return value;
        }

        /// <summary>
        /// Prefixes the text with the current time in the culture's default DateTime format and
        /// sends it to LogManager.Log and the console. When MainVars.SetErrorLog is on, it also
        /// goes to WriteErrorLog, which writes the event log and error.txt.
        /// </summary>
        public static void AddPurMessage(string MessageText)
        {
            var now = DateTime.Now;
            var message = string.Format("{0} {1}", now, MessageText);
            // StrContains splits "Error;Fehler" at the semicolon and matches either word anywhere
            // in the text, ignoring case. "Connection error" counts; "Warnung" does not.
            if (MainVars.SetErrorLog && StrContains(MessageText, "Error;Fehler"))
            {
                WriteErrorLog(message);
            }
            LogManager.Log(message);
            Console.WriteLine(message);
        }
        public static string AddSlash(string MyValue)
        {
            string value = MyValue;
            string strValue = "/";
            if (!value.EndsWith(strValue))
            {
                value += strValue;
            }
            return value;
        }

        /// <summary>
        /// Builds delimited lists without a leading delimiter: ("", "a", ",") gives "a", and then
        /// ("a", "b", ",") gives "a,b". A null or empty base counts as empty. An empty valueToAdd
        /// still appends the delimiter, so ("a", "", ",") gives "a,".
        /// </summary>
        public static string AppendString(string baseString, string valueToAdd, string delimiter)
        {
            if (string.IsNullOrEmpty(baseString))
            {
                // If the base string is empty, simply assign the value to add
                baseString = valueToAdd;
            }
            else
            {
                // Otherwise, append the value to add with the specified delimiter
                baseString += delimiter + valueToAdd;
            }

            return baseString;
        }

        /// <summary>
        /// Applies the dark colour scheme to the form and to every nested control that
        /// GetAllControls returns. Colours are chosen per control type from
        /// MainColorVars.RGBColors. Controls of any type not listed here keep their colours.
        /// </summary>
        public static void ChangeColor(Form MyForm, string MyExcludeControls = "")
        {
            MyForm.BackColor = MainColorVars.RGBColors.FormBackColor;
            MyForm.ForeColor = System.Drawing.Color.Gainsboro;
            foreach (Control item in GetAllControls(MyForm.Controls))
            {
                bool MyExclude = false;
                // The exclude list is a single string searched with IndexOf, so names match as
                // substrings, and only a hit at a position greater than zero excludes the control.
                // With "x;btnOk", for example, btnOk is found at index 2 and skipped.
                if (MyExcludeControls != "")
                {
                    var words = MyExcludeControls;
                    var index = words.IndexOf(item.Name, 0);

                    if (index > 0)
                    {
                        MyExclude = true;
                    }
                }

                if (!MyExclude)
                {
                    // GetType() == typeof(...) compares exact runtime types. A control derived
                    // from one of these classes matches none of the branches and is left
                    // unchanged.
                    if (item.GetType() == typeof(TextBox))
                    {
                        item.BackColor = MainColorVars.RGBColors.FormBackColor;
                        item.ForeColor = System.Drawing.Color.Gainsboro;
                    }
                    else if (item.GetType() == typeof(ListView))
                    {
                        var MyList = (ListView)item;
                        MyList.BackColor = MainColorVars.RGBColors.LivstViewBackColor;
                        MyList.BorderStyle = BorderStyle.None;
                    }
                    else if (item.GetType() == typeof(IVButton))
                    {
                        var MyCB = (IVButton)item;
                        MyCB.BackColor = MainColorVars.RGBColors.ButtonBackColor;
                        MyCB.FlatStyle = FlatStyle.Flat;
                        MyCB.ForeColor = System.Drawing.Color.Gainsboro;
                        MyCB.FlatAppearance.MouseOverBackColor = MainColorVars.RGBColors.MouseHover;
                    }
                    else if (item.GetType() == typeof(IVCheckBox))
                    {
                        var MyVCB = (IVCheckBox)item;
                        MyVCB.BackColor = MainColorVars.RGBColors.FormBackColor;
                        MyVCB.BorderColor = System.Drawing.Color.Gainsboro;
                        MyVCB.FlatStyle = FlatStyle.Flat;
                        MyVCB.ForeColor = System.Drawing.Color.Gainsboro;
                        MyVCB.FlatAppearance.BorderColor = MainColorVars.RGBColors.MouseHover;
                        MyVCB.FlatAppearance.MouseOverBackColor = MainColorVars.RGBColors.MouseHover;
                        MyVCB.FlatAppearance.CheckedBackColor = MainColorVars.RGBColors.MouseHover;
                        MyVCB.IconColor = System.Drawing.Color.Gainsboro;
                    }
                    else if (item.GetType() == typeof(IVTextBox))
                    {
                        var MyRTB = (IVTextBox)item;
                        MyRTB.BackColor = MainColorVars.RGBColors.FormBackColor;
                        MyRTB.ForeColor = System.Drawing.Color.Gainsboro;
                        MyRTB.BorderFocusColor = MainColorVars.RGBColors.MouseHover;
                    }
                    else if (item.GetType() == typeof(Button))
                    {
                        var MyCB = (Button)item;
                        MyCB.BackColor = MainColorVars.RGBColors.ButtonBackColor;
                        MyCB.FlatStyle = FlatStyle.Flat;
                        MyCB.ForeColor = System.Drawing.Color.Gainsboro;
                        MyCB.FlatAppearance.MouseOverBackColor = MainColorVars.RGBColors.MouseHover;
                    }
                    else if (item.GetType() == typeof(CheckBox))
                    {
                        item.BackColor = MainColorVars.RGBColors.FormBackColor;
                        item.ForeColor = System.Drawing.Color.Gainsboro;
                    }
                    else if (item.GetType() == typeof(ComboBox))
                    {
                        item.BackColor = MainColorVars.RGBColors.FormBackColor;
                        item.ForeColor = System.Drawing.Color.Gainsboro;
                    }
                    else if (item.GetType() == typeof(Label))
                    {
                        item.BackColor = System.Drawing.Color.Transparent;
                        item.ForeColor = System.Drawing.Color.Gainsboro;
                    }
                    else if (item.GetType() == typeof(TabPage))
                    {
                        item.BackColor = MainColorVars.RGBColors.FormBackColor;
                        item.ForeColor = System.Drawing.Color.Gainsboro;
                    }
                    else if (item.GetType() == typeof(GroupBox))
                    {
                        item.BackColor = MainColorVars.RGBColors.FormBackColor;
                        item.ForeColor = System.Drawing.Color.Gainsboro;
                    }
                    else if (item.GetType() == typeof(IconButton))
                    {
                        item.BackColor = MainColorVars.RGBColors.FormBackColor;
                    }
                    else if (item.GetType() == typeof(IconPictureBox))
                    {
                        item.BackColor = System.Drawing.Color.Transparent;
                    }
                }

            }
        }

        /// <summary>
        /// Reports whether the current user's Run key holds a value named PKtName whose command, up
        /// to the first '/', equals this executable's path. RegisterInStartup writes the path
        /// followed by " /disableupdate", so splitting on '/' and trimming removes the switches
        /// before the comparison. A missing key, a missing value or any registry error gives false.
        /// </summary>
        public static bool CheckAutoRun()
        {
            var value = false;
            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(
                    "SOFTWARE\\" +
                    "Microsoft\\" +
                    "Windows\\" +
                    "CurrentVersion\\" +
                    "Run", true);
                if (rk != null)
                {
                    try
                    {
                        object existingValue = rk.GetValue(PKtName);
                        if (existingValue != null)
                        {
                            string path = existingValue.ToString();
                            // With the stored text "C:\app\x.exe /disableupdate /privemex",
                            // words[0] is "C:\app\x.exe " and Trim removes the trailing space.
                            string[] words = path.Split('/');
                            if (words[0].Trim() == Application.ExecutablePath)
                            {
                                value = true;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            return value;
        }

        /// <summary>
        /// Deletes only the files directly inside pathCache; subfolders and their contents stay.
        /// Returns false when the folder does not exist or when any deletion throws. After such a
        /// failure, the files processed before it are already gone.
        /// </summary>
        public static bool ClearDirectory(string pathCache)
        {
            if (!Directory.Exists(pathCache))
            {
                return false;
            }

            try
            {
                DirectoryInfo di = new DirectoryInfo(pathCache);
                FileInfo[] MyFileList = di.GetFiles();
                foreach (FileInfo myFile in MyFileList)
                {
                    myFile.Delete();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Recursively deletes every file below folderName and, when withFolder is true, the
        /// emptied subfolders as well; folderName itself is always kept. A failed delete is logged
        /// through LogError and the walk continues. A signalled shutdownEvent stops the walk early.
        /// WaitOne(0) only polls the event and never blocks.
        /// </summary>
        public static void ClearFolder(string folderName, bool withFolder = false, ManualResetEvent shutdownEvent = null)
        {
            // Überprüfen, ob der Ordner existiert
            if (!Directory.Exists(folderName))
            {
                return;
            }

            // DirectoryInfo für den angegebenen Ordner holen
            DirectoryInfo dir = new DirectoryInfo(folderName);

            // Alle Dateien im Ordner löschen
            foreach (FileInfo file in dir.GetFiles())
            {
                // Abbruchbedingung beim Löschen von Dateien prüfen
                if (shutdownEvent != null && shutdownEvent.WaitOne(0))
                    return;

                // Each file gets its own try, so one locked or read-only file does not stop the
                // others from being deleted.
                try
                {
                    file.Delete();
                }
                catch (Exception ex)
                {
                    LogError($"Fehler beim Löschen der Datei {file.FullName}: {ex.Message}");
                }
            }

            // Alle Unterordner rekursiv durchsuchen und löschen
            foreach (DirectoryInfo subDir in dir.GetDirectories())
            {
                // Ordner leeren
                ClearFolder(subDir.FullName, withFolder, shutdownEvent); ;

                // Abbruchbedingung beim Löschen von Ordnern prüfen
                if (shutdownEvent != null && shutdownEvent.WaitOne(0))
                    break;

                // Delete() without arguments removes only an empty directory, so it relies on the
                // recursive call having emptied it first. If any file is left behind, it throws
                // and the error is logged.
                if (withFolder)
                {
                    try
                    {
                        subDir.Delete();
                    }
                    catch (Exception ex)
                    {
                        LogError($"Fehler beim Löschen des Verzeichnisses {subDir.FullName}: {ex.Message}");
                    }
                }
            }
        }

        /// <summary>
        /// Empties path by deleting its top-level files and then removing each subfolder
        /// recursively with Delete(true). There is no existence check, so a missing path makes
        /// GetFiles throw to the caller; DoUnZip creates its cache folder before calling this. A
        /// failure on one item is logged and skipped.
        /// </summary>
        public static void ClearMyFolder(string path)
        {
            // Alle Dateien im Ordner löschen
            DirectoryInfo di = new DirectoryInfo(path);
            foreach (FileInfo file in di.GetFiles())
            {
                try
                {
                    file.Delete();
                }
                catch (Exception ex)
                {
                    LogError($"Fehler beim Löschen der Datei {file.FullName}: {ex.Message}");
                }
            }

            // Alle Unterordner im Ordner löschen
            foreach (DirectoryInfo subDir in di.GetDirectories())
            {
                try
                {
                    subDir.Delete(true);
                }
                catch (Exception ex)
                {
                    LogError($"Fehler beim Löschen des Verzeichnisses {subDir.FullName}: {ex.Message}");
                }
            }

        }
        /// <summary>
        /// Minifies HTML only when the AFS/CompressHtml INI value is "1"; otherwise the input is
        /// returned untouched. The steps run in order: strip comments, trim each line, collapse
        /// each whitespace run to one space, then drop spaces before '&lt;' and after '&gt;'. For
        /// example, "&lt;p&gt;\n  Hi &lt;/p&gt;" becomes "&lt;p&gt;Hi&lt;/p&gt;". Whitespace inside
        /// text content, pre blocks included, is collapsed as well.
        /// </summary>
        public static string CompressHtml(string html)
        {
            if (Get_InI("AFS", "CompressHtml", "0") != "1")
            {
                return html;
            }
            // Entfernen von HTML-Kommentaren
            html = Regex.Replace(html, "<!--.*?-->", string.Empty, RegexOptions.Singleline);

            // Entfernen von unnötigen Leerzeichen und Zeilenumbrüchen zwischen Tags
            html = Regex.Replace(html, @"^\s+|\s+$", string.Empty, RegexOptions.Multiline);
            // Turns the line breaks left after the per-line trim into single spaces; the next two
            // replacements remove those spaces wherever they touch a tag.
            html = Regex.Replace(html, @"\s+", " ");
            html = Regex.Replace(html, @"\s+<", "<");
            html = Regex.Replace(html, @">\s+", ">");

            return html;
        }

        /// <summary>
        /// Reads a semicolon-separated file and returns an HTML table whose first line becomes the
        /// thead and every later line a body row. Fields are split on ';' without quote handling
        /// and inserted without HTML encoding. When reading fails, an error row is appended and the
        /// table is still closed, so a string is always returned. An empty file gives a table
        /// containing only "&lt;/tbody&gt;".
        /// </summary>
        public static string ConvertCSVToHTMLTable(string csvFilePath)
        {
            var stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append("<table border='1'>");

            try
            {
                using (var reader = new StreamReader(csvFilePath))
                {
                    string line;
                    var isFirstLine = true;

                    while ((line = reader.ReadLine()) != null)
                    {
                        var fields = line.Split(';');

                        if (isFirstLine)
                        {
                            stringBuilder.Append("<thead><tr>");
                            foreach (var field in fields)
                            {
                                stringBuilder.AppendFormat("<th>{0}</th>", field);
                            }
                            stringBuilder.Append("</tr></thead><tbody>");
                            isFirstLine = false;
                        }
                        else
                        {
                            stringBuilder.Append("<tr>");
                            foreach (var field in fields)
                            {
                                stringBuilder.AppendFormat("<td>{0}</td>", field);
                            }
                            stringBuilder.Append("</tr>");
                        }
                    }

                    stringBuilder.Append("</tbody>");
                }
            }
            catch (Exception ex)
            {
                stringBuilder.Append("<tr><td colspan='1'>Error: " + ex.Message + "</td></tr>");
            }

            stringBuilder.Append("</table>");

            return stringBuilder.ToString();
        }
        /// <summary>
        /// Builds a full-width borderless table from a header line and a block of rows: one row per
        /// '\n'-separated line and one cell per ';'-separated field. Trim strips the '\r' that
        /// Windows line endings leave on each line. A trailing newline in csvData produces a final
        /// row with one empty cell. A null argument throws inside the try and becomes an error row.
        /// </summary>
        public static string ConvertToHTMLTable(string csvData, string headerline)
        {
            var html = new StringBuilder();
            html.Append("<table border='0' width='100%' cellpadding ='5'>\n");
            try
            {

                var headerfields = headerline.Trim().Split(';');
                html.Append("<tr>\n");
                foreach (var field in headerfields)
                {
                    html.AppendFormat("<td>{0}</td>\n", field);
                }
                html.Append("</tr>\n");

                var lines = csvData.Split('\n');
                foreach (var csvline in lines)
                {
                    var fields = csvline.Trim().Split(';');
                    html.Append("<tr>\n");
                    foreach (var field in fields)
                    {
                        html.AppendFormat("<td>{0}</td>\n", field);
                    }
                    html.Append("</tr>\n");
                }

            }
            catch (Exception ex)
            {
                html.Append("<tr><td colspan='1'>Error: " + ex.Message + "</td></tr>\n");
            }
            html.Append("</table>\n");
            return html.ToString();
        }
        /// <summary>
        /// Rewrites table markup into div markup with the classes divTable, divTableBody,
        /// divTableRow and divTableCell; all other tags stay as they are. Each tag found by the
        /// non-greedy "&lt;.*?&gt;" pattern is replaced everywhere it occurs as exact text, so
        /// later matches of the same tag find nothing left to replace. Attributes of a replaced tag
        /// are dropped: &lt;td align="right"&gt; becomes &lt;div class="divTableCell"&gt;.
        /// </summary>
        public static string Convert_Werbe_Text(string Value)
        {
            var MyValue = Value;
            var pattern = "<.*?>";
            var match = Regex.Matches(MyValue, pattern);
            if (match.Count > 0)
            {
                foreach (Match item in match)
                {
                    var ItemValue = item.Value;
                    // The Contains checks run in this order. "<th" and "<thead" contain none of
                    // the tested prefixes, so header cells keep their table tags.
                    if (ItemValue.Contains("<table"))
                    {
                        MyValue = MyValue.Replace(ItemValue, "<div class=\"divTable\">");
                    }
                    else if (ItemValue.Contains("</table"))
                    {
                        MyValue = MyValue.Replace(ItemValue, "</div>");
                    }
                    else if (ItemValue.Contains("<tbody"))
                    {
                        MyValue = MyValue.Replace(ItemValue, "<div class=\"divTableBody\">");
                    }
                    else if (ItemValue.Contains("</tbody"))
                    {
                        MyValue = MyValue.Replace(ItemValue, "</div>");
                    }
                    else if (ItemValue.Contains("<tr"))
                    {
                        MyValue = MyValue.Replace(ItemValue, "<div class=\"divTableRow\">");
                    }
                    else if (ItemValue.Contains("</tr"))
                    {
                        MyValue = MyValue.Replace(ItemValue, "</div>");
                    }
                    else if (ItemValue.Contains("<td"))
                    {
                        MyValue = MyValue.Replace(ItemValue, "<div class=\"divTableCell\">");
                    }
                    else if (ItemValue.Contains("</td"))
                    {
                        MyValue = MyValue.Replace(ItemValue, "</div>");
                    }
                }
            }

            return MyValue;
        }
        /// <summary>
        /// Recursively adds the number of files in strDir and all its subfolders to Counter and
        /// returns the total, so callers start with 0. An error in one folder, such as denied
        /// access, is logged and ends counting for that folder only. Files already counted there
        /// stay in the total, and the parent goes on with its next subfolder.
        /// </summary>
        public static int CountFilesInDirectory(int Counter, string strDir)
        {
            try
            {
                foreach (string s in Directory.GetFiles(strDir))
                    Counter += 1;

                foreach (string d in Directory.GetDirectories(strDir))
                    Counter = CountFilesInDirectory(Counter, d);
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
            }

            return Counter;
        }
        /// <summary>
        /// Returns true when MyFolder exists afterwards, whether it was already there or has just
        /// been created. If CreateDirectory throws, the folder is checked again, and one that
        /// exists despite the error still counts as success.
        /// </summary>
        public static bool CreateFolder(string MyFolder)
        {
            bool result = false;
            if (!Directory.Exists(MyFolder))
            {
                try
                {
                    Directory.CreateDirectory(MyFolder);
                    result = true;
                }
                catch (Exception)
                {
                    if (Directory.Exists(MyFolder))
                    {
                        result = true;
                    }
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        public static string CreateInsertSQLStrg(string Felder)
        {
            var Result = "";
            var Strings = Felder.Split(',');
            for (var i = 0; i < Strings.Length; i++)
            {
                var MyString = Strings[i].Replace("[", "").Replace("]", "");
                if (string.IsNullOrEmpty(Result))
                {
                    Result = Result + "@" + MyString;
                }
                else
                {
                    Result = Result + ",@" + MyString;
                }
            }
            return Result;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of input with MD5 and returns the 16-byte digest as 32 lowercase
        /// hex characters; IsRegistriert compares this value with the stored AktValue. A null input
        /// throws in GetBytes.
        /// </summary>
        public static string CreateMD5(string input)
        {
            // Use input string to calculate MD5 hash
            string value = input;
            var inputBytes = new UTF8Encoding().GetBytes(value);
            byte[] hashBytes = ((HashAlgorithm)CryptoConfig.CreateFromName("MD5")).ComputeHash(inputBytes);

            return BitConverter.ToString(hashBytes).Replace("-", string.Empty)
                .ToLower(); // Convert byte array to lowercase hex string
        }

        /// <summary>
        /// Combines MyPath and MyFolder and makes sure that directory exists. Returns true if it
        /// existed or was created, and false on any exception, such as an invalid path.
        /// </summary>
        public static bool CreateMissingFolder(string MyPath, string MyFolder)
        {
            var Path_OK = false;
            try
            {
                var NewFolder = System.IO.Path.Combine(MyPath, MyFolder);
                if (!Directory.Exists(NewFolder))
                {
                    Directory.CreateDirectory(NewFolder);
                    Path_OK = true;
                }
                else
                {
                    Path_OK = true;
                }
            }
            catch (Exception)
            {
            }
            return Path_OK;
        }
        /// <summary>
        /// Writes or removes a batch file named "DMS Server.bat" in the current user's Startup
        /// folder. When isChecked is true, any old file is deleted first. A single START /d line is
        /// then written that launches Garlevex3.exe with the assembly's directory as working
        /// directory. When isChecked is false, the file is only deleted. Delete errors are ignored,
        /// but a failure to write the new file propagates.
        /// </summary>
        public static void CreateStartupScript(bool isChecked)
        {
            //Get the application path where the batch file will be saved
            string currentpath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            //Get the path where all the start up batch files are saved
            string startUpPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                .Replace(@"\", "/") + "/Microsoft/Windows/Start Menu/Programs/Startup/"
                + "DMS Server" + ".bat";

            if (isChecked)
            {
                try
                {
                    File.Delete(startUpPath);
                }
                catch
                {
                }

                //Now create the batch file that will launch the application on start up
                TextWriter tsw = new StreamWriter(startUpPath);
                tsw.WriteLine("START /d \"" + currentpath.Replace("Garlevex3.exe", "") + "\" " + "Garlevex3.exe");
                tsw.Close();
            }
            else
            {
                try
                {
                    File.Delete(startUpPath);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Turns logging.txt in the ProgramData folder named by PKtFolderName into an HTML page
        /// with a Datum/Uhrzeit/Aktion table. Lines written by WriteLog split on ';' into date,
        /// time and text; other lines are cut at fixed positions. Returns an empty string when the
        /// file does not exist. A read error is printed, and the page is closed with the rows built
        /// so far.
        /// </summary>
        public static string Create_Email_Logfile()
        {
            StringBuilder MyLogging = new StringBuilder();
            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), PKtFolderName);
            // Pfad zur Datei zusammenstellen
            string filePath = Path.Combine(folderPath, "logging.txt");

            if (System.IO.File.Exists(filePath))
            {
                MyLogging.AppendLine("<html><head><title>Log-Datei</title></head><body>");
                MyLogging.AppendLine("<table border='0' width='100%' cellpadding='5' cellspacing='0'>");
                MyLogging.AppendLine("<tr><td style='background-color: #1E3F62; color: white'>Datum</td>");
                MyLogging.AppendLine("<td style='background-color: #1E3F62; color: white'>Uhrzeit</td>");
                MyLogging.AppendLine("<td style='background-color: #1E3F62; color: white'>Aktion</td></tr>");

                int counter = 0;
                try
                {
                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            // Alternates row colours: the first line (counter 0) gets #eee, then
                            // #ddd, #eee and so on.
                            string backgroundColor = (counter % 2 == 1) ? "#ddd" : "#eee";

                            MyLogging.AppendLine("<tr style='background-color: " + backgroundColor + "'>");
                            // Aufteilen der Zeile anhand des Trennzeichens ";"
                            ;
                            string[] parts = line.Split(';');
                            // Only the first three fields are shown, so text that itself contains
                            // ';' is cut at its first semicolon. For "date;time;Import;ok" the
                            // third cell shows "Import".
                            if (parts.Length >= 3)
                            {
                                MyLogging.AppendLine("<td style='color:#333333'>" + parts[0] + "</td>");
                                MyLogging.AppendLine("<td style='color:#333333'>" + parts[1] + "</td>");
                                MyLogging.AppendLine("<td style='color:#333333'>" + parts[2] + "</td>");
                            }
                            else
                            {
                                // Fixed layout: characters 0–9 are the date, 10–14 the time, and
                                // everything from 16 on the text; character 15 is skipped. A line
                                // shorter than 16 characters throws here. That stops the reading,
                                // and the closing table tags are still appended.
                                MyLogging.AppendLine("<td style='color:#333333'>" + line.Substring(0, 10) + "</td>");
                                MyLogging.AppendLine("<td style='color:#333333'>" + line.Substring(10, 5) + "</td>");
                                MyLogging.AppendLine("<td style='color:#333333'>" + line.Substring(16, line.Length - 16) + "</td>");
                            }

                            MyLogging.AppendLine("</tr>");
                            counter++;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Behandlung von Fehlern beim Lesen der Datei
                    Console.WriteLine(e.Message);
                }
                MyLogging.AppendLine("</table></body></html>");
            }

            return MyLogging.ToString();
        }

        /// <summary>
        /// Checks that a folder is writable by creating a randomly named file, writing "test",
        /// deleting it and confirming it is gone. Any exception during that sequence gives false.
        /// The else branch runs only when the random name already exists. It deletes that file
        /// outside the try, so an error there propagates.
        /// </summary>
        public static bool Create_TestFile(string MyFolder)
        {
            bool result = false;
            string fileName = System.IO.Path.Combine(MyFolder, System.IO.Path.GetRandomFileName());
            if (!System.IO.File.Exists(fileName))
            {
                try
                {
                    TextWriter tsw = new StreamWriter(fileName);
                    tsw.WriteLine("test");
                    tsw.Close();
                    System.IO.File.Delete(fileName);
                    if (!System.IO.File.Exists(fileName))
                    {
                        result = true;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                System.IO.File.Delete(fileName);
                if (!System.IO.File.Exists(fileName))
                {
                    result = true;
                };
            }
            return result;
        }
        /// <summary>
        /// Reverses Encrypt. The input is Base64-decoded, decrypted with AES using a key and IV
        /// derived by Rfc2898DeriveBytes from the same fixed strings, and read as UTF-16 text. On
        /// any failure, such as input that is not Base64 or was not produced by Encrypt, the error
        /// is logged and the input is returned unchanged. Callers such as Load_MainVars then get
        /// the stored text back as is.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            // Check if cipherText is empty
            if (cipherText != "")
            {
                try
                {
                    // Check the cipherText has a length greater than zero.
                    var MyLen = cipherText.Length;
                    if (MyLen > 0)
                    {
                        string OurSecurityKey = "<ENCRYPTION-KEY>";
                        string staticSalt = "<STATIC-SALT>";

                        //It is converted into a byte
                        byte[] cipherBytes = Convert.FromBase64String(cipherText);

                        using (Aes encryptor = Aes.Create())
                        {
                            // The key and IV come from one derivation stream: the first 32 bytes
                            // become the AES-256 key and the next 16 the IV. The order of the
                            // GetBytes calls must therefore match Encrypt exactly.
                            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(OurSecurityKey + staticSalt,
                                Encoding.ASCII.GetBytes("<SALT-BYTES>"));
                            encryptor.Key = pdb.GetBytes(32);
                            encryptor.IV = pdb.GetBytes(16);
                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(),
                                           CryptoStreamMode.Write))
                                {
                                    cs.Write(cipherBytes, 0, cipherBytes.Length);
                                    //Close the streams here
                                    cs.Close();
                                }

                                // Encoding.Unicode matches the UTF-16 bytes that Encrypt started
                                // from; decoding with any other encoding would give garbled text.
                                cipherText = Encoding.Unicode.GetString(ms.ToArray());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError(ex.Message);
                }
            }

            //The method returns us the decrypted data
            return cipherText;
        }
        /// <summary>
        /// Extracts the PDF entries of a ZIP archive into dstFolder without overwriting existing
        /// files. Entries go first into a ZipFiles cache folder under the local cache path, which
        /// is emptied before and after. They are then moved flat into dstFolder, and
        /// GenerateNewFileName appends _1, _2 and so on to names that clash. A missing srcFile
        /// returns silently. Extraction and move errors are logged, and files left in the cache are
        /// removed by the next call's initial clear.
        /// </summary>
        public static void DoUnZip(string srcFile, string dstFolder)
        {
            if (!File.Exists(srcFile))
                return;

            // Den temporären Ordner für extrahierte Dateien erstellen
            var cachePath = System.IO.Path.Combine(FileSystem.LocalFilePath(MainForm.CacheLocalFolderPath), "ZipFiles");
            if (!Directory.Exists(cachePath))
            {
                Directory.CreateDirectory(cachePath);
            }

            // Vorhandene Dateien im temporären Ordner löschen
            ClearMyFolder(cachePath);

            try
            {
                // PDF-Dateien aus der ZIP-Datei entpacken
                using (var zip = Ionic.Zip.ZipFile.Read(srcFile))
                {
                    foreach (var entry in zip)
                    {
                        // The ".PDF" test is a case-insensitive substring match, so "a.pdf.txt"
                        // passes too. IsEntryInsideFolder rejects entries whose path would resolve
                        // outside the cache folder, such as "..\x.pdf".
                        if (entry.FileName.ToUpper().Contains(".PDF") && IsEntryInsideFolder(cachePath, entry.FileName))
                        {
                            entry.Extract(cachePath);
                        }
                    }
                }

                // Entpackte Dateien in den Zielordner verschieben
                foreach (var extractedFile in Directory.GetFiles(cachePath, "*", SearchOption.AllDirectories))
                {
                    // Entries stored in subfolders of the archive are found through AllDirectories
                    // and moved without their folder structure, so same-named PDFs from different
                    // folders get numbered names.
                    var newFileName = GenerateNewFileName(Path.GetFileName(extractedFile), dstFolder);
                    File.Move(extractedFile, System.IO.Path.Combine(dstFolder, newFileName));
                }

                // Temporären Ordner wieder leeren
                ClearMyFolder(cachePath);
            }
            catch (Exception ex)
            {
                LogError(ex.Message);
            }
        }

        /// <summary>
        /// Resolves the cache folder and the entry name to absolute paths and accepts the entry
        /// only when it stays under the folder. The trailing backslash added to root stops a
        /// sibling with a longer name from matching. For folder C:\c\ZipFiles, the entry
        /// "..\ZipFilesX\a.pdf" resolves to C:\c\ZipFilesX\a.pdf, which does not start with
        /// "C:\c\ZipFiles\". Invalid path characters make GetFullPath throw, which counts as
        /// outside.
        /// </summary>
        private static bool IsEntryInsideFolder(string folder, string entryName)
        {
            try
            {
                string root = AddBackSlash(Path.GetFullPath(folder));
                string target = Path.GetFullPath(Path.Combine(folder, entryName));
                return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Encrypts the text as UTF-16 bytes with AES, deriving the key and IV exactly as Decrypt
        /// does, and returns Base64. An empty string is returned as is. On an error the message is
        /// logged and the clear text is returned unchanged.
        /// </summary>
        public static string Encrypt(string clearText)
        {
            // Check if cipherText is empty
            if (clearText != "")
            {
                try
                {
                    // Check the clearText has a length greater than zero.
                    var MyLen = clearText.Length;

                    if (MyLen > 0)
                    {
                        string OurSecurityKey = "<ENCRYPTION-KEY>";
                        string staticSalt = "<STATIC-SALT>";

                        //It is converted into a byte
                        byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);

                        using (Aes encryptor = Aes.Create())
                        {
                            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(OurSecurityKey + staticSalt,
                                Encoding.ASCII.GetBytes("<SALT-BYTES>"));
                            encryptor.Key = pdb.GetBytes(32);
                            encryptor.IV = pdb.GetBytes(16);
                            using (MemoryStream ms = new MemoryStream())
                            {
                                using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(),
                                           CryptoStreamMode.Write))
                                {
                                    cs.Write(clearBytes, 0, clearBytes.Length);
                                    // Closing the CryptoStream writes the final padded block into
                                    // ms. Without it, ms.ToArray would miss that block and Decrypt
                                    // would fail on the result.
                                    cs.Close();
                                }

                                clearText = Convert.ToBase64String(ms.ToArray());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError(ex.Message);
                }
            }

            //The method returns us the encrypted data
            return clearText;
        }

        /// <summary>
        /// Validates a product key with the SKGL Validate class against secretPhase. When the key
        /// is valid, the program is marked registered and not expired, and the first six feature
        /// flags are copied. The key is not stored, and DemoVersion and ExpieredDays are not
        /// changed. An invalid key leaves every flag as it was.
        /// </summary>
        public static bool ExecuteRegistrierung(string ProduktKey)
        {
            var result = false;
            SerialKeyConfiguration Config = new SerialKeyConfiguration();
            Validate validate = new Validate(Config)
            {
                Key = ProduktKey,
                secretPhase = secretPhase
            };
            if (validate.IsValid)
            {
                Registriert = true;
                Expiered = false;
                Feature1 = validate.Features[0];
                Feature2 = validate.Features[1];
                Feature3 = validate.Features[2];
                Feature4 = validate.Features[3];
                Feature5 = validate.Features[4];
                Feature6 = validate.Features[5];
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Returns a file name that does not yet exist in dstFolder by appending _1, _2 and so on
        /// to the base name. If "a.pdf" and "a_1.pdf" both exist, the result is "a_2.pdf". Only the
        /// name is returned, not the full path.
        /// </summary>
        public static string GenerateNewFileName(string fileName, string dstFolder)
        {
            var baseName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            var extension = System.IO.Path.GetExtension(fileName);
            int counter = 1;

            while (File.Exists(System.IO.Path.Combine(dstFolder, fileName)))
            {
                fileName = string.Format("{0}_{1}{2}", baseName, counter, extension);
                counter++;
            }

            return fileName;
        }

        /// <summary>
        /// Collects all controls beneath containerControls breadth-first, using a queue of
        /// ControlCollections: direct children first, then their children. An excluded control is
        /// skipped together with its whole subtree, because its Controls are never queued.
        /// SingleOrDefault throws InvalidOperationException if the same control appears twice in
        /// excludeControlList.
        /// </summary>
        public static List<Control> GetAllControls(Control.ControlCollection containerControls,
            params Control[] excludeControlList)
        {
            List<Control> controls = new List<Control>();

            Queue<Control.ControlCollection> containerControlsQueue =
                new Queue<Control.ControlCollection>();

            containerControlsQueue.Enqueue(containerControls);

            while (containerControlsQueue.Count > 0)
            {
                Control.ControlCollection containerControlCollection =
                    containerControlsQueue.Dequeue();
                if (containerControlCollection is null)
                {
                    continue;
                }

                if (containerControlCollection.Count == 0)
                {
                    continue;
                }

                foreach (Control control in containerControlCollection)
                {
                    //Add exclusion rule here
                    if (excludeControlList != null)
                    {
                        if (excludeControlList.SingleOrDefault(expControl => control == expControl) !=
                            null)
                            continue;
                    }

                    controls.Add(control);
                    containerControlsQueue.Enqueue(control.Controls);
                }
            }

            return controls;
        }

        /// <summary>
        /// Returns the name of the Active Directory domain, or null when Domain.GetCurrentDomain
        /// throws, for example on a computer outside a domain.
        /// </summary>
        private static string GetCurrentDomainName()
        {
            try
            {
                return Domain.GetCurrentDomain().Name;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Queries WMI Win32_LogicalDisk for the volume serial number of the drive that holds the
        /// given path. GetPathRoot("c:") gives "c:", and GetPathRoot("C:\data") gives "C:\"; the
        /// backslash is removed so the WQL Name comparison sees "C:". Single quotes are escaped for
        /// the WQL string literal. Returns an empty string when no disk matches, otherwise the
        /// value of the last match.
        /// </summary>
        public static string GetDriveSerialNumber(string drive)
        {
            string VolumeNumber = string.Empty;
            string DriveLetter = System.IO.Path.GetPathRoot(drive).Replace("\\", "").Replace("'", "\\'");
            string Command = "SELECT VolumeSerialNumber FROM Win32_LogicalDisk Where Name = '" + DriveLetter + "'";
            using (var Searcher = new ManagementObjectSearcher(Command))
            {
                using (var Found = Searcher.Get())
                {
                    foreach (ManagementObject ManObj in Found.Cast<ManagementObject>())
                    {
                        VolumeNumber = Convert.ToString(ManObj["VolumeSerialNumber"]);
                    }
                }
            }

            return VolumeNumber;
        }

        /// <summary>
        /// Returns the first day of the current half-year as "yyyy_MM_dd". Any date from January to
        /// June gives the current year with "_01_01"; any date from July to December gives
        /// "_07_01". Only the month is considered.
        /// </summary>
        public static string GetNextDate()
        {
            DateTime now = DateTime.Now.Date;
            DateTime targetDate;

            if (now.Month >= 1 && now.Month <= 6)
            {
                targetDate = new DateTime(now.Year, 1, 1); // target date in January
            }
            else
            {
                targetDate = new DateTime(now.Year, 7, 1); // target date in July
            }

            var result = targetDate.ToString("yyyy_MM_dd");
            return result;
        }
        /// <summary>
        /// Reads a column as text. DBNull becomes an empty string through ToString, and the ??
        /// operator covers a null value. An unknown column name throws from the reader's indexer.
        /// </summary>
        public static string GetStringValue(OdbcDataReader reader, string columnName)
        {
            return reader[columnName]?.ToString() ?? "";
        }

        /// <summary>
        /// Reads from the AFS INI file whose path Load_MainVars sets in AFS.AFS_Ini_File, passing
        /// LPDefault to INIDatei.WertLesen as the default.
        /// </summary>
        public static string Get_AFS_InI(string lpAppName, string lpKeyName, string LPDefault)
        {
            INIDatei IniDatei = new INIDatei();
            IniDatei.Pfad = AFS.AFS_Ini_File;
            return IniDatei.WertLesen(lpAppName, lpKeyName, LPDefault);
        }

        /// <summary>
        /// Reads from NewIniPath when one is given, otherwise from IniFileName, the main INI file
        /// chosen in Load_MainVars. IniFileName is empty until Load_MainVars has set it. An empty
        /// NewIniPath, as IsRegistriert passes explicitly, means the main file.
        /// </summary>
        public static string Get_InI(string lpAppName, string lpKeyName, string LPDefault,
            string NewIniPath = "")
        {
            INIDatei IniDatei = new INIDatei();
            if (NewIniPath != "")
                IniDatei.Pfad = NewIniPath;
            else
                IniDatei.Pfad = IniFileName;
            return IniDatei.WertLesen(lpAppName, lpKeyName, LPDefault);
        }

        /// <summary>
        /// Returns true when the directory's ACL, inherited rules included, has at least one Allow
        /// rule and no Deny rule that covers Write. A rule counts only if it includes every bit of
        /// FileSystemRights.Write. Rules for any account are counted, not only those of the current
        /// user. A single matching Deny rule makes the result false, whatever Allow rules exist.
        /// </summary>
        public static bool HasWritePermissionOnDir(string path)
        {
            var writeAllow = false;
            var writeDeny = false;
            DirectorySecurity accessControlList = Directory.GetAccessControl(path);
            if (accessControlList == null)
                return false;
            AuthorizationRuleCollection accessRules = accessControlList.GetAccessRules(true, true,
                typeof(SecurityIdentifier));
            if (accessRules == null)
                return false;

            foreach (FileSystemAccessRule rule in accessRules)
            {
                if ((FileSystemRights.Write & rule.FileSystemRights) != FileSystemRights.Write)
                    continue;

                if (rule.AccessControlType == AccessControlType.Allow)
                    writeAllow = true;
                else if (rule.AccessControlType == AccessControlType.Deny)
                    writeDeny = true;
            }

            return writeAllow && !writeDeny;
        }

        /// <summary>
        /// Shows a modal prompt with one text box and OK and Abbrechen buttons, with Enter and
        /// Escape mapped to them. The text box starts with the value passed in. value is
        /// overwritten with the text box content whichever button closes the dialog, so callers
        /// must check the returned DialogResult before using it.
        /// </summary>
        public static DialogResult InputBox(string title, string promptText, ref string value)
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();

            form.Text = title;
            label.Text = promptText;
            textBox.Text = value;

            buttonOk.Text = "OK";
            buttonCancel.Text = "Abbrechen";

            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;

            label.SetBounds(9, 20, 372, 13);
            textBox.SetBounds(12, 36, 372, 20);
            buttonOk.SetBounds(228, 72, 75, 23);
            buttonCancel.SetBounds(309, 72, 75, 23);
            label.AutoSize = true;
            textBox.Anchor |= AnchorStyles.Right;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            form.ClientSize = new System.Drawing.Size(396, 107);
            form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
            // The width follows the prompt: a label ending at x = 450 gives a client width of 460,
            // while a short label still gives 300.
            form.ClientSize = new System.Drawing.Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.AcceptButton = buttonOk;
            form.CancelButton = buttonCancel;

            DialogResult dialogResult = form.ShowDialog();
            value = textBox.Text;
            return dialogResult;
        }
        /// <summary>
        /// Returns true when any authorization group of the current user, nested groups included,
        /// has the well-known Domain Admins SID. Exceptions, such as an unreachable domain
        /// controller, are printed and give false.
        /// </summary>
        private static bool IsCurrentUserDomainAdmin(string domainName)
        {
            try
            {
                using (var context = new PrincipalContext(ContextType.Domain, domainName))
                {
                    var currentUser = UserPrincipal.Current;

                    if (currentUser != null)
                    {
                        foreach (GroupPrincipal group in currentUser.GetAuthorizationGroups())
                        {
                            if (group.Sid != null && group.Sid.IsWellKnown(WellKnownSidType.AccountDomainAdminsSid))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Checks whether the current Windows identity is in the built-in Administrators role; any
        /// exception gives false.
        /// </summary>
        private static bool IsCurrentUserLocalAdmin()
        {
            try
            {
                var userIdentity = WindowsIdentity.GetCurrent();
                var userPrincipal = new WindowsPrincipal(userIdentity);

                return userPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
                return false;
            }
        }

        public static bool IsEmailValid(string email)
        {
            bool result = Regex.IsMatch(email, @"^([0-9a-zA-Z]([-\.\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$");
            return result;
        }
        /// <summary>
        /// Returns true only for an existing file longer than 20 bytes that can be opened for
        /// reading; smaller files are treated as unreadable. A file locked by another process
        /// throws when opened, which is printed and gives false.
        /// </summary>
        public static bool IsFileReadable(string fileName)
        {
            if (System.IO.File.Exists(fileName))
            {
                try
                {
                    var _Info = new FileInfo(fileName);
                    if (_Info.Length > 20)
                    {
                        using (var _FileStream = new System.IO.FileStream(fileName, FileMode.Open, FileAccess.Read))
                        {
                            return _FileStream.CanRead;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            return false;
        }

        /// <summary>
        /// Compares Form.Name, the control name, not the window caption in Form.Text.
        /// </summary>
        public static bool IsFormOpenByName(string formName)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.Name == formName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Parses into Int32 with the current culture, so "42" passes while "4.2", "3000000000" and
        /// null fail.
        /// </summary>
        public static bool IsInteger(string value)
        {
            if (int.TryParse(value, out _))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// double.TryParse uses the current culture, so under a German culture "1,5" counts as
        /// numeric.
        /// </summary>
        public static bool IsNumeric(string MyValue = "")
        {
            try
            {
                return double.TryParse(MyValue, out _);
            }
            catch (FormatException)
            {
                return false;
            }
        }
        /// <summary>
        /// Sets the licence flags from Main/Registervalue in the main INI file. Without a stored
        /// key, one is created with SKGL Generate (only the first feature on), written to the INI,
        /// and AktValue is blanked; the program then counts as registered but remains a demo. With
        /// a stored key, the key is validated against secretPhase and the features and remaining
        /// days are copied. Demo mode ends only when AktValue equals the MD5 of the key. An expired
        /// or invalid key clears Registriert.
        /// </summary>
        public static void IsRegistriert()
        {
            var Wert = Get_InI("Main", "Registervalue", "", "");
            DemoVersion = true;
            if (string.IsNullOrEmpty(Wert))
            {
                SerialKeyConfiguration config = new SerialKeyConfiguration();
                Generate generate = new Generate(config);
                config.Features[0] = true;
                config.Features[1] = false;
                config.Features[2] = false;
                config.Features[3] = false;
                config.Features[4] = false;
                config.Features[5] = false;
                generate.secretPhase = secretPhase;
                var strKey = generate.doKey(7);
                Write_INI("Main", "Registervalue", strKey);
                Write_INI("Main", "AktValue", "");
                Registriert = true;
                Expiered = false;
            }
            else
            {
                SerialKeyConfiguration config = new SerialKeyConfiguration();
                Validate validate = new Validate(config)
                {
                    Key = Wert,
                    secretPhase = secretPhase
                };
                if (validate.IsValid)
                {
                    Registriert = true;
                    Expiered = false;
                    Feature1 = validate.Features[0];
                    Feature2 = validate.Features[1];
                    Feature3 = validate.Features[2];
                    Feature4 = validate.Features[3];
                    Feature5 = validate.Features[4];
                    Feature6 = validate.Features[5];
                    ExpieredDays = validate.DaysLeft;
                    var Value = Get_InI("Main", "AktValue", "", "");
                    // AktValue serves as the activation value: it must equal CreateMD5 of the
                    // stored Registervalue string. Any other value, an empty one included, keeps
                    // DemoVersion true.
                    if (CreateMD5(Wert) == Value)
                    {
                        DemoVersion = false;
                    }
                    // Expiry is checked after the features were copied, so an expired key still
                    // sets Feature1–Feature6 and ExpieredDays while Registriert ends up false.
                    if (validate.IsExpired)
                    {
                        Expiered = true;
                        Registriert = false;
                    }
                }
                else
                {
                    Registriert = false;
                    Expiered = true;
                }
            }
        }
        public static bool IsRunningFromIDE()
        {
            return System.Diagnostics.Debugger.IsAttached;
        }

        /// <summary>
        /// Looks for tesseract.exe in three places and stores the containing folder in
        /// TesseractPath. The checks run in order and a later hit overwrites an earlier one. The
        /// Tesseract-OCR folder under the program's system folder therefore wins over Program Files
        /// (x86), which wins over Program Files. TesseractPath is never cleared here, so a value
        /// set earlier keeps the result true even when nothing is found now.
        /// </summary>
        public static bool IsTesseractInstalled()
        {
            var Result = false;
            var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Tesseract-OCR");

            if (System.IO.File.Exists(System.IO.Path.Combine(path, "tesseract.exe")))
            {
                TesseractPath = path;
            }
            var path1 = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Tesseract-OCR");
            if (System.IO.File.Exists(System.IO.Path.Combine(path1, "tesseract.exe")))
            {
                TesseractPath = path1;
            }
            var path2 = System.IO.Path.Combine(FileSystem.Create_System_Folder(PKtFolderName), "Tesseract-OCR");
            if (System.IO.File.Exists(System.IO.Path.Combine(path2, "tesseract.exe")))
            {
                TesseractPath = path2;
            }
            if (TesseractPath != "")
            {
                Result = true;
            }
            return Result;
        }

        public static bool ISUpscaleKIInstalled()
        {
            var Result = false;
            return Result;
        }
        /// <summary>
        /// Without a domain (GetCurrentDomainName returns null or blank), only local administrator
        /// membership counts. Inside a domain, either local or domain admin rights are enough. The
        /// local check always runs first.
        /// </summary>
        public static bool IsUserLocalOrDomainAdmin()
        {
            var isLocalAdmin = IsCurrentUserLocalAdmin();

            var domainName = GetCurrentDomainName();

            if (string.IsNullOrWhiteSpace(domainName))
            {
                return isLocalAdmin;
            }

            var isDomainAdmin = IsCurrentUserDomainAdmin(domainName);

            return isLocalAdmin || isDomainAdmin;
        }
        public static bool IsValidEmail(string email)
        {
            const string Pattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

            Regex regex = new Regex(Pattern, RegexOptions.IgnoreCase);

            return regex.IsMatch(email);
        }
        /// <summary>
        /// Returns the index of the first item whose ToString equals Value, or 0 when none matches,
        /// the same result as a match on the first item.
        /// </summary>
        public static int IVComboIndex(IVComboBox CmBox, string Value)
        {
            var Result = 0;
            for (var i = 0; i < CmBox.Items.Count; i++)
            {
                var MyItem = CmBox.Items[i].ToString();
                if (MyItem == Value)
                {
                    Result = i;
                    break;
                }
            }
            return Result;
        }
        /// <summary>
        /// Joins str1 and the trimmed str2 with a space and shortens the result to at most
        /// maxLength characters, cutting back to the last space so no word is split. "Hello" and
        /// "big world" with maxLength 10 give "Hello big world" (15 characters), which is cut to
        /// "Hello big " and then to "Hello big". A null str2 counts as empty and leaves a trailing
        /// space after str1.
        /// </summary>
        public static string LimitStringWithoutCuttingWords(string str1, string str2, int maxLength)
        {
            // Concatenate the strings
            string result = str1 + " " + (str2 ?? "").Trim();
            // Check if the concatenated string exceeds the maxLength
            if (result.Length <= maxLength)
            {
                return result;
            }

            // Trim the string to the maxLength
            result = result.Substring(0, maxLength);

            // If trimming causes the last word to be cut off, remove it
            int lastSpace = result.LastIndexOf(' ');
            // When the only space is at position 0, or there is no space at all, the hard cut at
            // maxLength is kept, so a single long word is still split.
            if (lastSpace > 0)
            {
                result = result.Substring(0, lastSpace);
            }

            return result;
        }

        /// <summary>
        /// Startup routine. It sets the SautinSoft licence, creates the base folder, derives the
        /// INI and data file paths and writes first-run defaults; in normal mode it also loads
        /// licence state and saved data. With OptionalBasisFolder, the base folder and INI file are
        /// named after that value, and only the path setup and the FirstRun entry are done. If the
        /// base folder cannot be created, the process exits, showing a message only when DienstMode
        /// is false.
        /// </summary>
        public static void Load_MainVars(bool DienstMode, string OptionalBasisFolder = "")
        {
            SautinSoft.Document.DocumentCore.SetLicense("<SAUTINSOFT-LICENSE-KEY>");
            if (!string.IsNullOrEmpty(OptionalBasisFolder))
            {
                MainForm.BasisFolder = FileSystem.Create_System_Folder(OptionalBasisFolder);
            }
            else
            {
                MainForm.BasisFolder = FileSystem.Create_System_Folder(PKtFolderName);
            }
            if (string.IsNullOrEmpty(OptionalBasisFolder))
            {
                IsTesseractInstalled();
                MyConvert.Create_VBS_Script(MainForm.BasisFolder);
            }
            if (string.IsNullOrEmpty(MainForm.BasisFolder))
            {
                if (DienstMode == false)
                    CustomMessageBox.Show("Der System-Basis Ordner kann nicht angelegt werden", PKtName);
                Environment.Exit(0);
            }
            // IniFileName must be set before the first Get_InI or Write_INI call below, because
            // both fall back to it when no path is passed.
            if (!string.IsNullOrEmpty(OptionalBasisFolder))
            {
                IniFileName = System.IO.Path.Combine(MainForm.BasisFolder, OptionalBasisFolder + ".ini");
            }
            else
            {
                IniFileName = System.IO.Path.Combine(MainForm.BasisFolder, "dms-server.ini");
            }

            IniFileUpdate = System.IO.Path.Combine(MainForm.BasisFolder, "update.ini");
            IniUserFileName = System.IO.Path.Combine(MainForm.BasisFolder, Environment.UserName + ".ini");
            AFS.AFS_Ini_File = System.IO.Path.Combine(MainForm.BasisFolder, "afs.ini");
            ServicelogFilePath = System.IO.Path.Combine(MainForm.BasisFolder, "logfile.txt");
            if (string.IsNullOrEmpty(OptionalBasisFolder))
            {
                myLokalFolderFile = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataLocalMain.xml");
                myAFSFolderFile = FileSystem.LocalFileName("DMS_Save_Data", "SaveDataAFSMain.xml");
                myAccountFile = FileSystem.LocalFileName("DMS_Save_Data", "SharePointAccounts.xml");
                mySharePointFile = FileSystem.LocalFileName("DMS_Save_Data", "SharePointFolders.xml");
            }
            // FirstRun marks the first start: the base defaults are written only while it is
            // empty, so later edits to these keys are not overwritten.
            if (string.IsNullOrEmpty(Get_InI("Main", "FirstRun", "")))
            {
                Write_INI("Main", "FirstRun", DateTime.Now.ToString("dd.MM.yyyy"));
                if (string.IsNullOrEmpty(OptionalBasisFolder))
                {
                    Write_INI("Main", "AutoReStart", "0");
                    Write_INI("Main", "StartServerAutomatically", "0");
                    Write_INI("Main", "StartMinimized", "0");
                    Write_INI("Main", "Debug", "0");
                    Write_INI("Main", "ErrorLog", "0");
                }
            }
            if (string.IsNullOrEmpty(OptionalBasisFolder))
            {
                IsRegistriert();
                FileSystem.EnsureDirectoryExists(FileSystem.LocalFilePath("DMS_Save_Data"));
                FileSystem.EnsureDirectoryExists(FileSystem.LocalFilePath("CacheOCR"));
                FileSystem.EnsureDirectoryExists(System.IO.Path.Combine(MainForm.BasisFolder, "Tesseract-OCR"));
                FileSystem.EnsureDirectoryExists(System.IO.Path.Combine(MainForm.BasisFolder, "waifu2x-ncnn"));
                FileSystem.EnsureDirectoryExists(System.IO.Path.Combine(MainForm.BasisFolder, "Twaifu2x-ncnn"));

                var tesseractFinishFile = System.IO.Path.Combine(System.IO.Path.Combine(MainForm.BasisFolder, "Tesseract-OCR"), "Finished.txt");
                if (File.Exists(tesseractFinishFile))
                {
                    File.Delete(tesseractFinishFile);
                }
                tesseractFinishFile = System.IO.Path.Combine(System.IO.Path.Combine(MainForm.BasisFolder, "waifu2x-ncnn"), "Finished.txt");
                if (File.Exists(tesseractFinishFile))
                {
                    File.Delete(tesseractFinishFile);
                }

                var folderTemp = System.IO.Path.Combine(MainForm.BasisFolder, "temp");
                FileSystem.EnsureDirectoryExists(folderTemp);
                if (Directory.Exists(folderTemp))
                {
                    // withFolder stays false, so the subfolders of temp survive and are only
                    // emptied of files.
                    MyFunctions.ClearFolder(folderTemp);
                }

                // The configured cache name is resolved to a local path, created if missing, and
                // written back into MainForm.CacheFolderPath.
                folderTemp = FileSystem.LocalFilePath(MainForm.CacheFolderPath);
                if (!Directory.Exists(folderTemp))
                {
                    Directory.CreateDirectory(folderTemp);
                }
                MainForm.CacheFolderPath = folderTemp;
                MainFunction.Load_DataMainLocalQRSettings1();
                MainFunction.Load_DMSDataLocalMain();
                MainFunction.Load_QRMain();
                MainFunction.Load_BarCodeMain();
                MainFunction.Load_DataAccounts();
                MainFunction.Load_DataMain();
                MainFunction.Load_DataMainQR();
                // Tesseract_Installed depends on the tessdata language and font files, not on
                // tesseract.exe, which IsTesseractInstalled checks separately.
                if (Search_For_TessData_Files() != "")
                {
                    MainForm.Tesseract_Installed = true;
                }
                MainForm.DebugMessages = "...";
                MainVars.Debug = Get_InI("Main", "Debug", "0") == "1";
                MainVars.SetErrorLog = Get_InI("Main", "ErrorLog", "0") == "1";
                PRIVEMEXMode = Get_InI("Main", "PRIVEMEXMode", "0") == "1";
                // Each group of defaults depends on one key: if that key is empty, the whole group
                // is written again, which also resets the other keys in the group.
                if (string.IsNullOrEmpty(Get_InI("AFS", "AB-Menge-VK3", "")))
                {
                    Write_INI("AFS", "AB-Menge-VK3", "ZusatzFeld01");
                    Write_INI("AFS", "AB-Menge-VK4", "ZusatzFeld02");
                    Write_INI("AFS", "CompressHtml", "0");
                    Write_INI("AFS", "Bereinige_AFS_Adressen", "0");
                    Write_INI("AFS", "Bereinige_AFS_Artikel", "0");
                }
                AFS.ZusatzFeldName1 = AFS.Verify_Zusatz_Felder("AB-Menge-VK3");
                AFS.ZusatzFeldName2 = AFS.Verify_Zusatz_Felder("AB-Menge-VK4");
                if (string.IsNullOrEmpty(Get_InI("Cron", "Cron-Starttime", "")))
                {
                    Write_INI("Cron", "Cron-Starttime", "22");
                    Write_INI("Cron", "Cron-Preisstaffel-Abgleich", "0");
                    Write_INI("Cron", "Cron-Internet-Export-Kunden", "0");
                    Write_INI("Cron", "Cron-Internet-Export-Artikel", "0");
                    Write_INI("Cron", "Cron-Excel-Export", "0");
                    Write_INI("Cron", "Cron-Update-Werbetext", "0");
                    Write_INI("Cron", "Cron-UseAPI", "0");
                    Write_INI("Cron", "Cron-Export-DMS", "0");
                }
                if (string.IsNullOrEmpty(Get_InI("elmeBex", "Zusatzfeld1_for_CategorieID", "")))
                {
                    // With a debugger attached, fixed values are written for the four credential
                    // keys; otherwise they start empty.
                    if (!IsRunningFromIDE())
                    {
                        Write_INI("elmeBex", "clientId", "");
                        Write_INI("elmeBex", "clientSecret", "");
                        Write_INI("elmeBex", "email", "");
                        Write_INI("elmeBex", "password", "");
                    }
                    else
                    {
                        Write_INI("elmeBex", "clientId", "<ELMEBEX-CLIENT-ID>");
                        Write_INI("elmeBex", "clientSecret", "<ELMEBEX-CLIENT-SECRET>");
                        Write_INI("elmeBex", "email", "<ELMEBEX-ENCRYPTED-EMAIL>");
                        Write_INI("elmeBex", "password", "<ELMEBEX-ENCRYPTED-PASSWORD>");
                    }
                    Write_INI("elmeBex", "Zusatzfeld1_for_CategorieID", "ZusatzFeld23");
                    Write_INI("elmeBex", "Zusatzfeld2_for_ProductID", "ZusatzFeld24");
                    Write_INI("elmeBex", "UpdateProductID", "0");
                    Write_INI("elmeBex", "Reset_ZusatzFeld1_Before_Update_Products", "0");
                    Write_INI("elmeBex", "UpdateCategorieID", "0");
                    Write_INI("elmeBex", "Reset_ZusatzFeld2_Before_Update_Categories", "0");
                    Write_INI("elmeBex", "InsertCategorieID", "951b1a55ebb344389362f0017225c86a");
                    Write_INI("elmeBex", "WriteApi_Error_LogFile", "1");
                    Write_INI("elmeBex", "WriteLogFile", "1");
                }
                // Verify_ElmeBex_Zusatz_Feld returns the configured field name only when it
                // contains "ZusatzFeld", otherwise an empty string. Name 1 is read from the
                // ProductID key and name 2 from the CategorieID key.
                ElmeBexZusatzFeldName1 = Verify_ElmeBex_Zusatz_Feld("Zusatzfeld2_for_ProductID");
                ElmeBexZusatzFeldName2 = Verify_ElmeBex_Zusatz_Feld("Zusatzfeld1_for_CategorieID");
                var MyClientId = Get_InI("elmeBex", "clientId", "");
                var MyClientSecret = Get_InI("elmeBex", "clientSecret", "");
                var MyEmail = Decrypt(Get_InI("elmeBex", "email", ""));
                var MyPassword = Decrypt(Get_InI("elmeBex", "password", ""));
                // email and password are stored encrypted. Decrypt returns the stored text
                // unchanged when it cannot decrypt it, so any non-empty stored value passes this
                // check. UseElmeBexAPI is only set to true here, never back to false.
                if (MyClientId != "" && MyClientSecret != "" && MyEmail != "" && MyPassword != "")
                {
                    UseElmeBexAPI = true;
                }
            }
        }
        /// <summary>
        /// Prefixes the message with the calling member's name, which CallerMemberName fills in,
        /// for example "Error in method DoUnZip: ...". The message always goes to the console. It
        /// also goes to the event log and error.txt through WriteErrorLog, but only when no
        /// debugger is attached.
        /// </summary>
        public static void LogError(string message, [CallerMemberName] string callingMethod = "")
        {
            var errorMessage = $"Error in method {callingMethod}: {message}";
            Console.WriteLine(errorMessage);
            if (!IsRunningFromIDE())
            {
                MyFunctions.WriteErrorLog(errorMessage);
            }
        }

        /// <summary>
        /// Writes the next UstIDCheck run date as dd.MM.yyyy into the main INI. January to May give
        /// 1 June of the current year; June to December give 1 January of the next year. Because
        /// the test is month &gt; 0 and month &lt; 6, June already moves on to January.
        /// </summary>
        public static void NextExecutionDate()
        {
            var now = DateTime.Now.Date;
            DateTime nextExecution;

            if (now.Month > 0 && now.Month < 6)
            {
                nextExecution = new DateTime(now.Year, 6, 1); // 1. Juni des aktuellen Jahres
            }
            else
            {
                nextExecution = new DateTime(now.Year + 1, 1, 1); // 1. Januar des nächsten Jahres
            }
            Write_INI("UstIDCheck", "NextExecutionDate", nextExecution.ToString("dd.MM.yyyy"));
        }
        /// <summary>
        /// searchvalue is a regular expression, not literal text, and replacevalue may use $ group
        /// references. ("A-12 b-7", "[a-z]-(\d+)", "#$1") gives "#12 #7", because matching ignores
        /// case. Characters such as '.' or '(' must be escaped to match literally.
        /// </summary>
        public static string RegexReplace(string input, string searchvalue, string replacevalue)
        {

            // Verwenden Sie die Regex.Replace-Methode
            // Der dritte Parameter RegexOptions.IgnoreCase ignoriert die Groß-/Kleinschreibung
            string result = Regex.Replace(input, searchvalue, replacevalue, RegexOptions.IgnoreCase);

            // Ergebnis zurückgeben
            return result;
        }



        /// <summary>
        /// Adds or removes the current user's Run-key value named PKtName. The stored command is
        /// the executable path with /disableupdate, plus /privemex when PRIVEMEXMode, which
        /// Load_MainVars reads from the INI, is set. CheckAutoRun reads this value back by
        /// comparing the part before the first '/'. Every error is swallowed, including a missing
        /// Run key and the removal of a value that does not exist.
        /// </summary>
        public static void RegisterInStartup(bool isChecked)
        {
            try
            {
                RegistryKey registryKey =
                    Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                if (isChecked)
                {
                    if (PRIVEMEXMode)
                    {
                       registryKey.SetValue(PKtName, Application.ExecutablePath + " /disableupdate /privemex");
                    }
                    else
                    {
                        registryKey.SetValue(PKtName, Application.ExecutablePath + " /disableupdate");
                    }
                }
                else
                {
                    registryKey.DeleteValue(PKtName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes only one trailing comma: "a,b," gives "a,b" and "a,," gives "a,".
        /// </summary>
        public static string RemoveLastComma(string input)
        {
            if (input.EndsWith(","))
                return input.Remove(input.Length - 1);
            else return input;
        }

        /// <summary>
        /// Same lookup as IVComboIndex, with 0 returned when no item matches.
        /// </summary>
        public static int RJComboIndex(IVComboBox CmBox, string Value)
        {
            var Result = 0;
            for (var i = 0; i < CmBox.Items.Count; i++)
            {
                var MyItem = CmBox.Items[i].ToString();
                if (MyItem == Value)
                {
                    Result = i;
                    break;
                }
            }
            return Result;
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL string literal, so "O'Brien" becomes
        /// "O''Brien". A null argument throws.
        /// </summary>
        public static string SanitizQuery(string dataWithQuotes)
        {
            return dataWithQuotes.Replace("'", "''");
        }
        /// <summary>
        /// Stores the form's size and position in the per-user INI (IniUserFileName), in a section
        /// named after Form.Name; SetFormPositionFromIni reads them back. Negative coordinates, as
        /// on a monitor placed left of or above the primary one, are not saved, so the previous
        /// position stays in the file.
        /// </summary>
        public static void Save_Form(Form myForm)
        {
            if (myForm.Height >= 0 & myForm.Width >= 0)
            {
                Write_INI(myForm.Name, "Height", myForm.Height.ToString(), IniUserFileName);
                Write_INI(myForm.Name, "Width", myForm.Width.ToString(), IniUserFileName);
            }

            if (myForm.Location.Y >= 0 & myForm.Location.X >= 0)
            {
                Write_INI(myForm.Name, "PositionLeft", myForm.Location.X.ToString(), IniUserFileName);
                Write_INI(myForm.Name, "PositionTop", myForm.Location.Y.ToString(), IniUserFileName);
            }
        }
        /// <summary>
        /// Returns the first folder that contains all three of deu.traineddata, eng.traineddata and
        /// pdf.ttf, or an empty string if none does. The exe's own tessdata folder is checked
        /// first, then tessdata folders four down to one level above the current working directory,
        /// against which GetFullPath resolves the relative paths.
        /// </summary>
        public static string Search_For_TessData_Files()
        {
            string exePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string[] possiblePaths = new string[]
             {
         System.IO.Path.Combine(exePath, @"tessdata"),            // Für die EXE-Version
         System.IO.Path.GetFullPath(@"..\..\..\..\tessdata\"),    // Relativer Pfad im Projektordner
         System.IO.Path.GetFullPath(@"..\..\..\tessdata\"),      // Relativer Pfad im Projektordner
         System.IO.Path.GetFullPath(@"..\..\tessdata\"),        // Relativer Pfad im Projektordner
         System.IO.Path.GetFullPath(@"..\tessdata\")            // Relativer Pfad im Projektordner
             };

            string[] tessFiles = new string[]
            {
         "deu.traineddata",
         "eng.traineddata",
         "pdf.ttf"
            };

            foreach (string path in possiblePaths)
            {
                try
                {
                    // Nur um sicherzustellen, dass wir auf den Pfad zugreifen können
                    if (tessFiles.All(file => File.Exists(System.IO.Path.Combine(path, file))))
                    {
                        return path;
                    }
                }
                catch (Exception ex)
                {
                    LogError($"Error checking path {path}. Error: {ex.Message}");
                }
            }

            return "";
        }
        /// <summary>
        /// Selects the first item whose ToString equals MyValue; when nothing matches, the current
        /// selection is left unchanged.
        /// </summary>
        public static void SelectComboBox(ComboBox cmb, string MyValue)
        {
            var index = cmb.Items.Cast<object>().ToList().FindIndex(item => item.ToString() == MyValue);
            if (index != -1)
            {
                cmb.SelectedIndex = index;
            };
        }

        /// <summary>
        /// Same selection rule as SelectComboBox, applied to an IVComboBox.
        /// </summary>
        public static void SelectIVComboBox(IVComboBox cmb, string MyValue)
        {
            var index = cmb.Items.Cast<object>().ToList().FindIndex(item => item.ToString() == MyValue);
            if (index != -1)
            {
                cmb.SelectedIndex = index;
            };
        }

        /// <summary>
        /// Same selection rule as SelectComboBox, applied to an IVComboBox.
        /// </summary>
        public static void SelectRJComboBox(IVComboBox cmb, string MyValue)
        {
            var index = cmb.Items.Cast<object>().ToList().FindIndex(item => item.ToString() == MyValue);
            if (index != -1)
            {
                cmb.SelectedIndex = index;
            };
        }

        /// <summary>
        /// Sends a mail using the EmailSettings section of the main INI. When sending is disabled,
        /// it returns true without sending, so true means "sent or not required". It returns false
        /// when the recipient, sender, server or port is missing, or when building or sending the
        /// mail throws. After a successful send, the attachment file is deleted.
        /// </summary>
        public static bool SendeEmailWithAttachmant(string Empfaenger, string Subject, string Body, bool UseHTML = false, string Attachment = "")
        {
            // Überprüfen, ob der E-Mail-Versand aktiviert ist
            var ifAFSEnabled =  Get_InI("EmailSettings", "Enabled", "0");

            if (ifAFSEnabled != "1") return true;

            string FromMail = Get_InI("EmailSettings", "From", "");
            string FromName = Get_InI("EmailSettings", "FromName", "");
            string MailServer = Get_InI("EmailSettings", "SMTP-Server", "");
            string MailPort = Get_InI("EmailSettings", "SMTP-Server-Port", "25");
            string Username = Get_InI("EmailSettings", "Username", "");
            string Passwort = Get_InI("EmailSettings", "Passwort", "");
            bool EnableSSL = Get_InI("EmailSettings", "SSL", "0") == "1";
            // Passwort entschlüsseln, wenn ein Passwort vorhanden ist
            Passwort = !string.IsNullOrEmpty(Passwort) ? Decrypt(Passwort) : Passwort;

            // Standardwerte setzen, falls erforderlich
            FromName = string.IsNullOrEmpty(FromName) ? PKtName : FromName;
         
            // Überprüfung der erforderlichen Felder
            if (!string.IsNullOrEmpty(Empfaenger) &&
                   !string.IsNullOrEmpty(FromMail) &&
                   !string.IsNullOrEmpty(MailServer) &&
                   !string.IsNullOrEmpty(MailPort))
            {
                try
                {
                    // E-Mail-Nachricht konfigurieren
                    using (MailMessage mail = new MailMessage()
                    {
                        IsBodyHtml = UseHTML,
                        From = new MailAddress(FromMail, FromName)
                    })
                    {
                        // SMTP-Client konfigurieren
                        using (SmtpClient smtpClient = new SmtpClient(MailServer, Convert.ToInt32(MailPort)))
                        {
                            // Empfänger setzen (erster Empfänger + ggf. BCCs)
                            if (Empfaenger.Contains(";"))
                            {
                                string[] recipients = Empfaenger.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                mail.To.Add(recipients[0].Trim()); // Erste Adresse als Empfänger
                                for (int i = 1; i < recipients.Length; i++)
                                {
                                    mail.Bcc.Add(recipients[i].Trim()); // Weitere Adressen als Bcc
                                }
                            }
                            else
                            {
                                mail.To.Add(Empfaenger);
                            }

                            // Betreff und Nachricht setzen
                            mail.Subject = Subject;
                            mail.Body = Body;

                            // Anhang hinzufügen (wenn vorhanden); wird mit der Nachricht freigegeben
                            if (!string.IsNullOrEmpty(Attachment))
                            {
                                Attachment attachData = new Attachment(Attachment);
                                mail.Attachments.Add(attachData);
                            }

                            // SMTP-Einstellungen konfigurieren
                            smtpClient.EnableSsl = EnableSSL;
                            // Any server name containing "office365" is replaced by the fixed host
                            // and port 587, and explicit credentials are always used; EnableSsl
                            // still comes from the INI SSL flag.
                            if (MailServer.Contains("office365"))
                            {
                                smtpClient.Host = "smtp.office365.com";
                                smtpClient.Port = 587;
                                smtpClient.UseDefaultCredentials = false;
                                smtpClient.TargetName = "STARTTLS/smtp.office365.com";
                                smtpClient.Credentials = new NetworkCredential(Username, Passwort);
                            }
                            else
                            {
                                // For other servers, explicit credentials are used only when both
                                // user name and password are present. If either is empty, the
                                // default Windows credentials are used.
                                smtpClient.UseDefaultCredentials = string.IsNullOrEmpty(Passwort) || string.IsNullOrEmpty(Username);
                                if (!smtpClient.UseDefaultCredentials)
                                {
                                    smtpClient.Credentials = new NetworkCredential(Username, Passwort);
                                }
                            }

                            // E-Mail senden
                            smtpClient.Send(mail);
                        }
                    }

                    // Anhang löschen, falls vorhanden
                    if (!string.IsNullOrEmpty(Attachment) && FileSystem.CanOpenFile(Attachment))
                    {
                        // The file is deleted only after the using blocks, because disposing the
                        // MailMessage releases the attachment's file stream, which would otherwise
                        // keep the file open.
                        if (File.Exists(Attachment)) File.Delete(Attachment);
                    }

                    return true; // E-Mail-Versand erfolgreich
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Fehler: " + ex.Message);
                    return false; // E-Mail-Versand fehlgeschlagen
                }
            }
            else
            {
                return false; // Fehlende erforderliche Informationen
            }
        }

        /// <summary>
        /// Restores a form's size and position from the per-user INI written by Save_Form. Without
        /// a saved PositionLeft, or if any of the four values fails to parse, the form is centred.
        /// Saved Height and Width are applied only when they are above 0 and OnlyPosition is false.
        /// The saved position is used only if the whole form fits inside the working area of one
        /// screen.
        /// </summary>
        public static void SetFormPositionFromIni(Form MyForm, bool OnlyPosition = false)
        {
            var PositionLeft = Get_InI(MyForm.Name, "PositionLeft", "", IniUserFileName);
            if (PositionLeft == "")
            {
                MyForm.StartPosition = FormStartPosition.CenterScreen;
            }
            else
            {
                if (!int.TryParse(Get_InI(MyForm.Name, "PositionLeft", "0", IniUserFileName), out int posLeft) ||
                    !int.TryParse(Get_InI(MyForm.Name, "PositionTop", "0", IniUserFileName), out int posTop) ||
                    !int.TryParse(Get_InI(MyForm.Name, "Height", "0", IniUserFileName), out int height) ||
                    !int.TryParse(Get_InI(MyForm.Name, "Width", "0", IniUserFileName), out int width))
                {
                    // Falls irgendein Wert nicht korrekt ist, setzen Sie das Startpositions-Muster auf CenterScreen
                    MyForm.StartPosition = FormStartPosition.CenterScreen;
                }
                else
                {
                    if (!OnlyPosition)
                    {
                        if (height > 0)
                        {
                            MyForm.Height = height;
                        }
                        if (width > 0)
                        {
                            MyForm.Width = width;
                        }
                    }
                    // Prüfen, ob die Position innerhalb des sichtbaren Bereichs eines angeschlossenen Bildschirms liegt
                    bool isPositionVisible = false;
                    foreach (Screen screen in Screen.AllScreens)
                    {
                        System.Drawing.Rectangle screenBounds = screen.WorkingArea;
                        // The check uses the size just applied, or the current size when
                        // OnlyPosition is set. An 800×600 form saved at (1500, 100) on a single
                        // 1920×1040 working area fails because 1500 + 800 exceeds 1920, so the
                        // form is centred.
                        if (posLeft >= screenBounds.Left && posLeft + MyForm.Width <= screenBounds.Right &&
                            posTop >= screenBounds.Top && posTop + MyForm.Height <= screenBounds.Bottom)
                        {
                            isPositionVisible = true;
                            break;
                        }
                    }

                    if (isPositionVisible)
                    {
                        MyForm.StartPosition = FormStartPosition.Manual;
                        MyForm.Location = new System.Drawing.Point(posLeft, posTop);
                    }
                    else
                    {
                        MyForm.StartPosition = FormStartPosition.CenterScreen;
                    }
                }
            }
        }

        /// <summary>
        /// Scrambles text by reversing it and then swapping characters pairwise from index 1:
        /// positions 1 and 2, then 3 and 4, and so on. For "abcdef", the reversal gives "fedcba"
        /// and the swaps give "fdebca". Out-of-range indexes in both loops throw and are silently
        /// caught; this drops the i = 0 step of the reversal and the last incomplete swap. Null
        /// input gives an empty string.
        /// </summary>
        public static string SimpleEncryptFiles(string Text)
        {
            string str2 = "";
            string str = "";
            if (Text != null)
            {
                // i runs from 0 to Length. At i = 0 the code reads Text[Length], which throws and
                // is skipped, so i = 1..Length copies the characters from last to first.
                for (int i = 0; i < (Text.Length + 1); i++)
                {
                    try
                    {
                        str2 = str2 + Text[Text.Length - i];
                    }
                    catch
                    {
                    }
                }
                StringBuilder builder = new StringBuilder(str2);
                int num2 = 0;
                for (int j = 0; j < (Text.Length + 1); j++)
                {
                    try
                    {
                        // num2 makes the swap happen at j = 2, 4, 6 and so on. Both characters are
                        // taken from the unswapped reversed string str2, so the swaps never affect
                        // one another.
                        if (num2 > 1)
                        {
                            builder[j] = str2[j - 1];
                            builder[j - 1] = str2[j];
                            num2 = 0;
                        }
                        num2++;
                    }
                    catch
                    {
                    }
                }
                str = builder.ToString();
            }
            return str;
        }

        /// <summary>
        /// Gives the same result as SanitizQuery; the Contains check only skips Replace when the
        /// text has no quote.
        /// </summary>
        public static string SQLExpr(string sExpr)
        {
            string result;
            if (sExpr.Contains("'"))
            {
                result = sExpr.Replace("'", "''");
            }
            else
            {
                result = sExpr;
            }

            return result;
        }

        /// <summary>
        /// Returns true as soon as any ';'-separated part of SearchValue occurs in Value, ignoring
        /// case, so ("Fehler beim Lesen", "error;fehler") is true. An empty part, such as one from
        /// a trailing ';', matches every Value, because IndexOf of an empty string returns 0.
        /// </summary>
        public static bool StrContains(string Value, string SearchValue)
        {
            var result = false;
            var parts = SearchValue.Split(';');
            foreach (var part in parts)
            {
                result = Value.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
                if (result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Pings the given host, or the fixed address when none is given. Returns true when Send
        /// completes without throwing, and false when it throws, for example for a host name that
        /// cannot be resolved.
        /// </summary>
        public static bool TestInternetConnection(string URL = "")
        {
            try
            {
                Ping ping = new Ping();
                if (URL != "")
                {
                    ping.Send(URL);
                }
                else
                {
                    ping.Send("1.1.1.1");
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Converts any value through ToString with the current culture. Null, DBNull (which turns
        /// into an empty string) and unparsable text all give 0.
        /// </summary>
        public static double TryParseDouble(object value)
        {
            if (double.TryParse(value?.ToString(), out double d))
            {
                return d;
            }
            else return 0;
        }

        /// <summary>
        /// Loose pattern: letters, digits and ._%+- before '@', a domain of letters, digits, dots
        /// or hyphens, and a top-level part of at least two letters. "a..b@x-.de" passes here,
        /// although the stricter IsEmailValid rejects it.
        /// </summary>
        public static bool ValidateEmail(string emailAddress)
        {
            // Regular Expression für E-Mail-Adressen
            string emailRegex = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
            // Überprüfe, ob die E-Mail-Adresse dem regulären Ausdruck entspricht
            return Regex.IsMatch(emailAddress, emailRegex);
        }

        /// <summary>
        /// Normalises a phone number. Every character other than digits and '+' is removed, each
        /// '+' becomes "00", and then every "0049" becomes "0". "+49 (30) 1234-5" gives
        /// "+493012345", then "00493012345", then "03012345". With MinLength &gt; 0, a shorter
        /// result returns an empty string; a MinLength of 0 or less skips the length check.
        /// </summary>
        public static string ValidateTelephoneNumber(string phoneNumber, int MinLength)
        {
            // Entfernen Sie alle nicht-numerischen Zeichen außer "+" am Anfang
            string cleanedNumber = Regex.Replace(phoneNumber, @"[^\d+]", "");

            cleanedNumber = cleanedNumber.Replace("+", "00");

            cleanedNumber = cleanedNumber.Replace("0049", "0");

            if (MinLength > 0)
            {
                // Überprüfen Sie, ob die bereinigte Nummer die Mindestanforderungen erfüllt
                return cleanedNumber.Length >= MinLength ? cleanedNumber : "";
            }
            else
            {
                return cleanedNumber;
            }
        }
        /// <summary>
        /// Returns the configured elmeBex field name only when it contains "ZusatzFeld"
        /// (case-sensitive), such as "ZusatzFeld24". Any other value, "zusatzfeld24" included,
        /// gives an empty string.
        /// </summary>
        public static string Verify_ElmeBex_Zusatz_Feld(string Title)
        {
            string Result = "";
            var value = Get_InI("elmeBex", Title, "");
            if (value.Contains("ZusatzFeld"))
            {
                Result = value;
            }
            return Result;
        }
        /// <summary>
        /// Writes the message to the Windows event log first. It then appends a timestamp line and
        /// the message on its own line to error.txt in the ProgramData folder named by
        /// PKtFolderName, creating the folder if needed. The file write has no try, so an I/O error
        /// propagates to callers such as LogError and AddPurMessage.
        /// </summary>
        public static void WriteErrorLog(string strLog)
        {
            WriteEventLog(strLog);
            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), PKtFolderName);
            // Pfad zur Datei zusammenstellen
            string filePath = Path.Combine(folderPath, "error.txt");
            Directory.CreateDirectory(folderPath);
            using (StreamWriter log = File.AppendText(filePath))
            {
                log.WriteLine($"{DateTime.Now:dd.MM.yyyy HH:mm}: {Environment.NewLine}{strLog}");
            }
        }

        /// <summary>
        /// On first use, registers PKtName as an event source in the Application log, then writes
        /// the message as an Error entry. Creating a source needs administrative rights, and
        /// SourceExists can also throw without them. Any failure is only printed to the console.
        /// </summary>
        private static void WriteEventLog(string message)
        {
            try
            {

                // Überprüfen, ob die Event-Source existiert; wenn nicht, erstellen
                if (!EventLog.SourceExists(PKtName))
                {
                    EventLog.CreateEventSource(PKtName, "Application");
                }

                // Eintrag in das Ereignisprotokoll schreiben
                EventLog.WriteEntry(PKtName, "Ein Fehler ist aufgetreten: " + message, EventLogEntryType.Error);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Das Schreiben in das Ereignisprotokoll ist fehlgeschlagen: " + ex.Message);
            }
        }
        /// <summary>
        /// Appends "dd.MM.yyyy;HH:mm;text" lines to logging.txt, the file that Create_Email_Logfile
        /// turns into the HTML report. Writing happens only when MainVars.LoggingInterval is
        /// positive and e-mail sending is enabled in the INI, or whenever a debugger is attached;
        /// otherwise the call does nothing. Write errors are ignored, but a failure to create the
        /// folder is not caught.
        /// </summary>
        public static void WriteLog(string strLog)
        {
            if ((MainVars.LoggingInterval > 0 && Get_InI("EmailSettings", "Enabled", "0") == "1") || IsRunningFromIDE())
            {
                string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), PKtFolderName);
                // Pfad zur Datei zusammenstellen
                string filePath = Path.Combine(folderPath, "logging.txt");

                // Stellen sicher, dass das Verzeichnis existiert
                Directory.CreateDirectory(folderPath);
                try
                {
                    DateTime now = DateTime.Now;
                    using (StreamWriter log = File.AppendText(filePath))
                    {
                        log.WriteLine($"{now:dd.MM.yyyy};{now:HH:mm};{strLog}");
                    }
                }
                catch (Exception)
                {

                }

            }
        }

        /// <summary>
        /// Appends a timestamp line followed by the message to ServicelogFilePath, which keeps its
        /// field default until Load_MainVars points it at logfile.txt in the base folder. If the
        /// folder does not exist, the StreamWriter throws and the error is only printed.
        /// </summary>
        public static void WriteServiceLog(string message)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(ServicelogFilePath, true))
                {
                    message = DateTime.Now.ToString("dd.MM.yyyy HH:mm") + Environment.NewLine + message;
                    writer.WriteLine(message);
                }
            }
            catch (Exception ex)
            {
                // Fehler beim Schreiben in die Datei ausgeben
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Saves strLog as a text file in the ProgramData folder named by PKtFolderName, replacing
        /// any existing file, unless elmeBex/Write_ClipBoard holds something other than "1"; a
        /// missing key counts as "1". With a debugger attached, the file is also copied to a fixed
        /// second location. The folder is not created here, so if it is missing the write fails and
        /// the error goes to LogError.
        /// </summary>
        public static void Write_ClipBoard(string strLog, string fileName = "clipboard.txt")
        {
            if (Get_InI("elmeBex", "Write_ClipBoard", "1") == "1")
            { 
                string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), PKtFolderName);
                string filePath = Path.Combine(folderPath, fileName);

                try
                {
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    File.WriteAllText(filePath, strLog);
                    if (IsRunningFromIDE())
                    {
                        var devPath = Path.Combine(@"Z:\Downloads", fileName);
                        if (File.Exists(devPath))
                        {
                            File.Delete(devPath);
                        }
                        File.Copy(filePath, devPath);
                    }

                    Console.WriteLine($"Clipboard contents saved to file: {filePath}");
                }
                catch (Exception ex)
                {
                    LogError($"Error while writing to clipboard file: {ex.Message}");
                }
            }            
        }

        /// <summary>
        /// Writes the value only when the key is missing or empty, so defaults are set without
        /// overriding values the user has already filled in.
        /// </summary>
        public static void Write_Missing_INI(string Abschnitt, string Eintrag, string Wert, string NewIniPath = "")
        {
            var CheckValue = Get_InI(Abschnitt, Eintrag, "", NewIniPath);
            if (CheckValue == "")
            {
                Write_INI(Abschnitt, Eintrag, Wert, NewIniPath);
            }
        }
        /// <summary>
        /// Writes through INIDatei to NewIniPath or, when that is empty, to IniFileName, the same
        /// path rule as Get_InI.
        /// </summary>
        public static void Write_INI(string Abschnitt, string Eintrag, string Wert, string NewIniPath = "")
        {
            INIDatei IniDatei = new INIDatei();
            if (NewIniPath != "")
                IniDatei.Pfad = NewIniPath;
            else
                IniDatei.Pfad = IniFileName;
            IniDatei.WertSchreiben(Abschnitt, Eintrag, Wert);
        }
        public static bool AFS_DB_Foud = false;
        public static bool AlwinsMode = false;
        /// <summary>
        /// Computed on every access, so it follows any later change to PKtName.
        /// </summary>
        public static string base_registry_path => @"Software\GarleVex\" + PKtName;
        public static int CompanyMaxLength = 60;
        public static int DemoLimit = 20;
        /// <summary>
        /// Set by IsRegistriert, which starts it as true and clears it only when AktValue matches
        /// the MD5 of the stored key.
        /// </summary>
        public static bool DemoVersion = false;
        public static bool DisableUpdateCheck = false;
        /// <summary>
        /// Expiered and Registriert are set together by IsRegistriert and ExecuteRegistrierung.
        /// ExpieredDays takes the key's remaining days and stays at 30 until IsRegistriert reads a
        /// valid key.
        /// </summary>
        public static bool Expiered = false;
        public static int ExpieredDays = 30;
        public static bool ExportenModus = false;
        /// <summary>
        /// Feature1 to Feature6 hold the first six feature flags of the validated licence key.
        /// </summary>
        public static bool Feature1 = false;
        public static bool Feature2 = false;
        public static bool Feature3 = false;
        public static bool Feature4 = false;
        public static bool Feature5 = false;
        public static bool Feature6 = false;
        public static string FTPPasswort = "";
        public static string FTPURLPath = "";
        public static string FTPUserName = "";
        public static string HDDSerial = "";
        /// <summary>
        /// Main INI path, empty until Load_MainVars sets it. Get_InI and Write_INI fall back to it
        /// whenever no path is passed.
        /// </summary>
        public static string IniFileName = "";
        public static string XmlFileName = ""; 
        public static string IniFileUpdate = "";
        /// <summary>
        /// Per-user INI, named after the Windows user name, holding form sizes and positions for
        /// Save_Form and SetFormPositionFromIni.
        /// </summary>
        public static string IniUserFileName = "";
        /// <summary>
        /// Read from Main/PRIVEMEXMode in Load_MainVars and used by RegisterInStartup to add
        /// /privemex.
        /// </summary>
        public static bool PRIVEMEXMode = false;
        public static string ElmeBexZusatzFeldName1 = "";
        public static string ElmeBexZusatzFeldName2 = "";
        public static string myAccountFile = "";
        public static string myAFSFolderFile = "";
        public static string myLokalFolderFile = "";
        public static string mySharePointFile = "";
        public static bool OnlyDMSServer = false;
        /// <summary>
        /// Folder name under ProgramData for error.txt, logging.txt and the clipboard file, and the
        /// default base folder name in Load_MainVars.
        /// </summary>
        public static string PKtFolderName = "IV01-DMS-Server";
        /// <summary>
        /// Used as the Run-key value name, the event log source, the default e-mail sender name and
        /// the caption of the startup error message.
        /// </summary>
        public static string PKtName = "DMS-Server";
        public static string ProgrammPreis = "999,00 Euro";
        public static string Realesrgan = "";
        /// <summary>
        /// Starts true and is changed only by IsRegistriert or ExecuteRegistrierung.
        /// </summary>
        public static bool Registriert = true;
        public static string RemotePath = "ftp://vendor.example/";
        public static string RemoteURLPath = "https://www.vendor.example/vbnet/";
        /// <summary>
        /// Built during type initialisation from the C: volume serial number, so generated and
        /// validated licence keys depend on that serial. The WMI query runs the first time
        /// MyFunctions is used, and an exception there surfaces as a TypeInitializationException.
        /// </summary>
        public static string secretPhase = "DMS-" + GetDriveSerialNumber("c:");
        public static bool ServerDisable = false;
        /// <summary>
        /// WriteServiceLog uses this default until Load_MainVars sets the path inside the base
        /// folder.
        /// </summary>
        public static string ServicelogFilePath = @"C:\temp\logfile.txt";
        public static bool StartMinimized = false;
        public static bool StartServerOnStart = false;
        public static int TelephoneMinLength = 6;
        /// <summary>
        /// Filled by IsTesseractInstalled; an empty value means no tesseract.exe was found.
        /// </summary>
        public static string TesseractPath = "";
        public static bool TrialModus = false;
        public static string UpdateLogFileName = "";
        /// <summary>
        /// Set to true by Load_MainVars when all four elmeBex credential values are present.
        /// </summary>
        public static bool UseElmeBexAPI = false;
        public static string _apiUrl = "https://api.elmebex.com/";
    }
}
