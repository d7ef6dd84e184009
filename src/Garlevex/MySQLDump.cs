/*
 * Backs up, restores and copies a MySQL/MariaDB database by running the mysqldump and mysql
 * command-line tools found on disk. Each public operation first locates the tools' folder through
 * FindMysqldumpDirectory, which walks a fixed list of roots recursively via SearchFiles. It then
 * reads connection settings from INI sections through MyFunctions.Get_InI and decrypts the
 * password with MyFunctions.Decrypt. BackupDatabase moves the dump, by way of a temp file, into a
 * timestamped .sql file; ImportDatabase feeds a file to mysql; TransferDatabase chains both. Every
 * command-line value passes through QuoteArgument, and failures are reported on the console and
 * returned as "" or false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;



namespace Garlevex
{
    public static class MySQLDump
    {

        // Export DB
        public static string BackupDatabase()
        {
            // The folder search runs again on every call and walks whole program trees; the first
            // folder holding mysqldump.exe is used.
            string mysqldumpDirectory = FindMysqldumpDirectory();
            if (string.IsNullOrEmpty(mysqldumpDirectory))
            {
                Console.WriteLine("mysqldump wurde nicht gefunden!");
                return "";
            }

            // Settings come from the "AFS-Database" section; only Database has a non-empty
            // default, so a missing server, user or password ends the backup with "".
            string server = MyFunctions.Get_InI("AFS-Database", "Server", "");
            string database = MyFunctions.Get_InI("AFS-Database", "Database", "AFS_WAWI_DB");
            string user = MyFunctions.Get_InI("AFS-Database", "Benutzername", "");
            string password = MyFunctions.Get_InI("AFS-Database", "Passwort", "");

            // überprüfen, ob keiner der Werte leer ist
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(database) || string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
            {
                return "";
            }

            // The INI holds the password encrypted; it is decrypted only after all values are
            // known to be present.
            if (password != "") { password = MyFunctions.Decrypt(password); }

            // Normalises the folder to end in exactly one backslash, so "...\bin" and "...\bin\\"
            // both become "...\bin\" before the exe name is appended.
            mysqldumpDirectory = mysqldumpDirectory.TrimEnd('\\') + "\\";
            // GetTempFileName creates an empty file with a unique name, so the file exists even if
            // the dump writes nothing.
            string tempFileName = Path.GetTempFileName();
            // Standard output is redirected to capture the dump text, which requires
            // UseShellExecute to be false.
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = mysqldumpDirectory + "mysqldump.exe",
                Arguments = $"--user={QuoteArgument(user)} --password={QuoteArgument(password)} --host={QuoteArgument(server)} {QuoteArgument(database)}",
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using Process process = new Process { StartInfo = startInfo };
            process.Start();
            // All output is read before WaitForExit, so the child cannot stall on a full pipe; the
            // whole dump is held in memory as one string.
            File.WriteAllText(tempFileName, process.StandardOutput.ReadToEnd());
            process.WaitForExit();
            // A non-zero exit code means mysqldump failed, and its partial output is discarded
            // together with the temp file.
            if (process.ExitCode != 0)
            {
                Console.WriteLine("Fehler beim Exportieren der Datenbank.");
                File.Delete(tempFileName);
                return "";
            }

            if (File.Exists(tempFileName))
            {

                string targetFolder = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        "AFS-Backup");

                // Überprüfen, ob das Verzeichnis bereits existiert, wenn nicht, es erstellen
                if (!Directory.Exists(targetFolder))
                {
                    Directory.CreateDirectory(targetFolder);
                }

                // Names are unique only to the second, so two backups in the same second map to
                // the same file, hence the delete-before-move below.
                string datetime_str = DateTime.Now.ToString("yyyy_MM_dd (HH mm ss)");
                string fileName = Path.Combine(targetFolder, "afs_wawi_db " + datetime_str + ".sql");
                bool success = true;

                // Überprüfe, ob die Datei bereits existiert. Wenn ja, lösche sie.
                if (File.Exists(fileName))
                {
                    // The move only goes ahead if the old file is gone, because File.Move throws
                    // when the target already exists.
                    success = FileSystem.SafeFileDelete(fileName);

                }

                if (success)
                {
                    // The temp file is renamed into place rather than copied, and the caller
                    // receives the full backup path.
                    File.Move(tempFileName, fileName);
                    return fileName;
                }
                else // Failed FileSystem.SafeFileDelete(fileName)
                {
                    // Datei konnte nicht gelöscht werden
                    FileSystem.SafeFileDelete(tempFileName);
                    // The temp file has been removed as well, and "" tells the caller the backup
                    // was not kept.
                    return "";
                }
            }
            else // File.Exists(tempFileName)
            {
                return "";
            }
        }

        public static string FindMysqldumpDirectory()
        {
            // Roots are tried in order: the MariaDB bin folder first, then the full Program Files
            // trees; the first root with a match wins.
            string[] driveNames = { @"C:\Program Files\MariaDB 10.1\bin", @"C:\Program Files", @"C:\Program Files (x86)" };

            foreach (string drive in driveNames)
            {
                try
                {
                    // SearchFiles gathers every match under the root before the first one is
                    // taken.
                    string[] mysqldumpPaths = SearchFiles(drive, "mysqldump.exe").ToArray();

                    if (mysqldumpPaths.Any())
                    {
                        return Path.GetDirectoryName(mysqldumpPaths.First());
                    }
                }
                catch (Exception ex)
                {
                    // Other errors, such as a missing root folder, are only logged, and the next
                    // root is tried.
                    Console.WriteLine("Ein Fehler ist aufgetreten beim Durchsuchen von " + drive + ": " + ex.Message);
                }
            }

            // "" means no root contained the tool; callers test it with IsNullOrEmpty.
            return "";
        }

        // Sucht rekursiv und überspringt Unterordner, die nicht gelesen werden dürfen
        private static List<string> SearchFiles(string folder, string pattern)
        {
            var result = new List<string>();
            try
            {
                // A folder's own files are added before its subfolders are descended into, giving
                // depth-first order.
                result.AddRange(Directory.GetFiles(folder, pattern));
                foreach (string subfolder in Directory.GetDirectories(folder))
                {
                    result.AddRange(SearchFiles(subfolder, pattern));
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            // After an UnauthorizedAccessException, whatever was gathered in this folder before
            // the throw is still returned, and the parent continues with its other subfolders.
            return result;
        }

        // Rücksicherung
        public static bool ImportDatabase(string FileName)
        {
            string mysqldumpDirectory = FindMysqldumpDirectory();
            if (string.IsNullOrEmpty(mysqldumpDirectory))
            {
                Console.WriteLine("mysqldump wurde nicht gefunden!");
                return false;
            }

            // Restore reads the "Export-Database" section, which has no default database name, so
            // all four values must be configured there.
            string server = MyFunctions.Get_InI("Export-Database", "Server", "");
            string database = MyFunctions.Get_InI("Export-Database", "Database", "");
            string user = MyFunctions.Get_InI("Export-Database", "Benutzername", "");
            string password = MyFunctions.Get_InI("Export-Database", "Passwort", "");

            // überprüfen, ob keiner der Werte leer ist
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(database) || string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
            {
                return false;
            }

            if (password != "") { password = MyFunctions.Decrypt(password); }

            mysqldumpDirectory = mysqldumpDirectory.TrimEnd('\\') + "\\";

            // Use mysql to import data
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = mysqldumpDirectory + "mysql",
                Arguments = $"--user={QuoteArgument(user)} --password={QuoteArgument(password)} --host={QuoteArgument(server)} {QuoteArgument(database)}",
                RedirectStandardInput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            Process process = new Process { StartInfo = startInfo };
            process.Start();
            // The whole file is read as text into memory, and closing stdin marks end of input so
            // mysql can finish before WaitForExit.
            process.StandardInput.Write(File.ReadAllText(FileName));
            process.StandardInput.Close();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                Console.WriteLine("Fehler beim Importieren der Datenbank.");
                return false;
            }
            return true;
        }

        public static bool TransferDatabase()
        {
            string mysqldumpDirectory = FindMysqldumpDirectory();
            if (string.IsNullOrEmpty(mysqldumpDirectory))
            {
                Console.WriteLine("mysqldump wurde nicht gefunden!");
                return false;
            }

            string server = MyFunctions.Get_InI("AFS-Database", "Server", "");
            string sourceDatabase = MyFunctions.Get_InI("AFS-Database", "Database", "AFS_WAWI_DB");
            // Only the target database name comes from "Export-Database"; the server and
            // credentials from "AFS-Database" are used on both sides.
            string destinationDatabase = MyFunctions.Get_InI("Export-Database", "Database", "");
            string user = MyFunctions.Get_InI("AFS-Database", "Benutzername", "");
            string password = MyFunctions.Get_InI("AFS-Database", "Passwort", "");

            // überprüfen, ob keiner der Werte leer ist
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(sourceDatabase) || string.IsNullOrEmpty(destinationDatabase) || string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
            {
                return false;
            }

            if (password != "") { password = MyFunctions.Decrypt(password); }

            // Export der Datenbank
            mysqldumpDirectory = mysqldumpDirectory.TrimEnd('\\') + "\\";
            string tempFileName = Path.GetTempFileName();
            ProcessStartInfo startInfoExport = new ProcessStartInfo
            {
                FileName = mysqldumpDirectory + "mysqldump",
                Arguments = $"--user={QuoteArgument(user)} --password={QuoteArgument(password)} --host={QuoteArgument(server)} {QuoteArgument(sourceDatabase)}",
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using Process processExport = new Process { StartInfo = startInfoExport };
            processExport.Start();
            // Same capture pattern as BackupDatabase: read stdout fully, then wait for exit.
            File.WriteAllText(tempFileName, processExport.StandardOutput.ReadToEnd());
            processExport.WaitForExit();
            if (processExport.ExitCode != 0)
            {
                Console.WriteLine("Fehler beim Exportieren der Datenbank.");
                File.Delete(tempFileName);
                return false;
            }

            // Import der Datenbank
            ProcessStartInfo startInfoImport = new ProcessStartInfo
            {
                FileName = mysqldumpDirectory + "mysql",
                Arguments = $"--user={QuoteArgument(user)} --password={QuoteArgument(password)} --host={QuoteArgument(server)} {QuoteArgument(destinationDatabase)}",
                RedirectStandardInput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using Process processImport = new Process { StartInfo = startInfoImport };
            processImport.Start();
            // The dump just written is piped into mysql against the destination database, and
            // closing stdin ends the input.
            processImport.StandardInput.Write(File.ReadAllText(tempFileName));
            processImport.StandardInput.Close();
            processImport.WaitForExit();
            if (processImport.ExitCode != 0)
            {
                Console.WriteLine("Fehler beim Importieren der Datenbank.");
                // The temp file is deleted on every exit after the export succeeds, both on
                // failure here and after success below.
                File.Delete(tempFileName);
                return false;
            }

            // Temporäre Datei löschen
            File.Delete(tempFileName);

            return true;
        }

        // Setzt einen Wert als einzelnes Kommandozeilenargument in Anführungszeichen
        private static string QuoteArgument(string value)
        {
            // Null is treated as empty, which yields a pair of quote characters as the argument.
            if (value == null) { value = ""; }

            StringBuilder sb = new StringBuilder("\"");
            // Backslashes are counted instead of copied, because under Windows command-line
            // parsing their meaning depends on whether a quote follows.
            int backslashes = 0;
            foreach (char ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (ch == '"')
                {
                    // Before a quote, each pending backslash is doubled and one more escapes the
                    // quote: a\"b becomes "a\\\"b".
                    sb.Append('\\', backslashes * 2 + 1);
                    sb.Append('"');
                }
                else
                {
                    // Backslashes not followed by a quote are literal and pass through unchanged,
                    // so C:\x stays C:\x.
                    sb.Append('\\', backslashes);
                    sb.Append(ch);
                }
                backslashes = 0;
            }
            // Trailing backslashes are doubled so they don't escape the closing quote: C:\dir\
            // becomes "C:\dir\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

    }
}
