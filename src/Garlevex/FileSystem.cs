using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using Garlevex;
using Directory = System.IO.Directory;
using DirectoryNotFoundException = System.IO.DirectoryNotFoundException;
using File = System.IO.File;
using FileAccess = System.IO.FileAccess;
using FileMode = System.IO.FileMode;
using FileNotFoundException = System.IO.FileNotFoundException;
using FileShare = System.IO.FileShare;
using Path = System.IO.Path;
using SearchOption = System.IO.SearchOption;
using SystemEnvironment = System.Environment;

namespace Garlevex
{

    public class FileSystem
    {
        public static string _operationDirNotEmpty = "Verzeichnis ist nicht leer";
        public static string _operationDirNotExist = "Kann das Verzeichnis nicht finden";
        public static string _operationFailed = "gescheitert";
        public static string _operationSuccess = "Erfolg";

        public static void AddFileSecurity(string fileName, string account, FileSystemRights rights,
            AccessControlType controlType)
        {
            var fSecurity = File.GetAccessControl(fileName);

            // Add the FileSystemAccessRule to the security settings.
            fSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));

            // Set the new access settings.
            File.SetAccessControl(fileName, fSecurity);
        }

        public static bool CanOpenFile(string file)
        {
            try
            {
                using (var stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return true; // Die Datei konnte geöffnet werden
                }
            }
            catch
            {
                return false; // Die Datei ist gesperrt oder ein anderer Fehler ist aufgetreten
            }
        }

        public static string Create_System_Folder(string NewFolder)
        {
            var folderOptions = new List<string>
            {
                SystemEnvironment.GetFolderPath(SystemEnvironment.SpecialFolder.CommonApplicationData),
                SystemEnvironment.GetFolderPath(SystemEnvironment.SpecialFolder.Personal),
                SystemEnvironment.GetFolderPath(SystemEnvironment.SpecialFolder.ApplicationData)
            };

            foreach (var folderPath in folderOptions)
            {
                var newFolderPath = Path.Combine(folderPath, NewFolder);

                try
                {
                    if (!Directory.Exists(newFolderPath)) Directory.CreateDirectory(newFolderPath);

                    return newFolderPath; // Erfolg: Ordner erstellt oder existiert bereits
                }
                catch (Exception ex)
                {
                    MyFunctions.LogError($"Fehler beim Erstellen des Ordners '{newFolderPath}': {ex.Message}",
                        "Create_System_Folder");
                }
            }

            // Fallback: Wenn alle Optionen fehlschlagen, leeren String zurückgeben
            return string.Empty;
        }

        public static void DeleteAllSubfolders(string directoryPath)
        {
            // Alle Dateien in diesem Verzeichnis löschen
            foreach (var file in Directory.GetFiles(directoryPath))
                try
                {
                    File.Delete(file);
                }
                catch
                {
                }

            // Rekursiv alle Unterordner durchlaufen und löschen
            foreach (var subfolder in Directory.GetDirectories(directoryPath))
            {
                DeleteAllSubfolders(subfolder); // Rekursiver Aufruf
                try
                {
                    Directory.Delete(subfolder, true);
                }
                catch
                {
                }
            }
        }

        public static string DeleteDirectory(string directoryPath, bool recursiv, bool deleteFiles,
            bool obtainFolder = true)
        {
            var returnvalue = _operationFailed;

            // Prüfen, ob das Verzeichnis existiert

            if (Directory.Exists(directoryPath))
            {
                if (recursiv == false & deleteFiles == false)
                {
                    if (obtainFolder == false)
                    {
                        try
                        {
                            Directory.Delete(directoryPath, false);
                        }
                        catch (IOException)
                        {
                        }
                        if (Directory.Exists(directoryPath))
                            returnvalue = _operationDirNotEmpty;
                        else
                            returnvalue = _operationSuccess;
                    }
                    else
                    {
                        returnvalue = _operationSuccess;
                    }
                }

                if (recursiv == true & deleteFiles == false)
                {
                    if (obtainFolder == false)
                    {
                        Directory.Delete(directoryPath, true);
                        if (Directory.Exists(directoryPath))
                            returnvalue = _operationDirNotEmpty;
                        else
                            returnvalue = _operationSuccess;
                    }
                    else
                    {
                        returnvalue = _operationSuccess;
                    }
                }

                if (recursiv == true && deleteFiles == true)
                {
                    DeleteAllSubfolders(directoryPath);
                    if (obtainFolder == false)
                    {
                        Directory.Delete(directoryPath, true);
                        if (Directory.Exists(directoryPath))
                            returnvalue = _operationDirNotEmpty;
                        else
                            returnvalue = _operationSuccess;
                    }
                    else
                    {
                        returnvalue = Directory.EnumerateFileSystemEntries(directoryPath).Any() ? _operationFailed : _operationSuccess;
                    }
                }

                if (recursiv == false && deleteFiles == true)
                {
                    foreach (var file in Directory.GetFiles(directoryPath))
                        try
                        {
                            File.Delete(file);
                        }
                        catch
                        {
                        }

                    if (obtainFolder == false)
                    {
                        Directory.Delete(directoryPath, true);
                        if (Directory.Exists(directoryPath))
                            returnvalue = _operationDirNotEmpty;
                        else
                            returnvalue = _operationSuccess;
                    }
                    else
                    {
                        returnvalue = Directory.GetFiles(directoryPath).Any() ? _operationFailed : _operationSuccess;
                    }
                }

                if (obtainFolder == true)
                    if (!Directory.Exists(directoryPath))
                    {
                        Directory.CreateDirectory(directoryPath);
                        returnvalue = _operationSuccess;
                    }
            }
            else
            {
                returnvalue = _operationDirNotExist;
            }

            return returnvalue;
        }

        public static void DeleteLogFile()
        {
            var localFolder = Path.Combine(
                SystemEnvironment.GetFolderPath(SystemEnvironment.SpecialFolder.CommonApplicationData),
                MyFunctions.PKtFolderName);

            // Prüfe, ob die Datei im Verzeichnis existiert
            if (Exist_Folder(localFolder))
            {
                var logFilePath = Path.Combine(localFolder, "logging.txt");

                if (File.Exists(logFilePath))
                    try
                    {
                        // Versuche, die Datei zu löschen
                        File.Delete(logFilePath);
                    }
                    catch (Exception ex)
                    {
                        MyFunctions.AddPurMessage("Es gab einen Error beim löschen von " + logFilePath);
                    }
            }
        }

        public static void DeleteOldFiles(string directoryPath, TimeSpan maxAge)
        {
            try
            {
                var directory = new DirectoryInfo(directoryPath);
                var oldFiles = directory.GetFiles().Where(file => DateTime.Now - file.LastWriteTime > maxAge);

                foreach (var file in oldFiles) file.Delete();
            }
            catch (Exception ex)
            {
                MyFunctions.LogError("Ein Fehler ist aufgetreten: " + ex.Message, "DeleteOldFiles");
            }
        }

        public static string EnsureDirectoryExists(string folderPath)
        {
            try
            {
                if (!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);
            }
            catch (Exception ex)
            {
                MyFunctions.LogError(
                    "Fehler beim Erstellen des Verzeichnisses: " + folderPath + ". Fehler: " + ex.Message,
                    "EnsureDirectoryExists");
                return "";
            }

            return folderPath;
        }

        public static void EnsureFileExists(string filePath)
        {
            try
            {
                // Prüft, ob die Datei existiert - falls nicht wird die datei erstellt
                if (!File.Exists(filePath)) using (File.Create(filePath))
                {
                }
            }
            catch (Exception ex)
            {
                MyFunctions.LogError("Fehler beim Erstellen der Datei: " + filePath + ". Fehler: " + ex.Message,
                    "EnsureFileExists");
            }
        }

        public static bool Exist_Folder(string myPath)
        {
            var creationSuccess = false;

            // If directory does not exist, create it.
            var folderexist = Directory.Exists(myPath);
            if (!folderexist)
                try
                {
                    Directory.CreateDirectory(myPath);
                    creationSuccess = true; // Ordner wurde erfolgreich erstellt.
                }
                catch (Exception ex)
                {
                }
            else
                creationSuccess = true; // Ordner war bereits vorhanden.

            return creationSuccess; // Gibt true zurück, wenn der Ordner vorhanden ist oder erfolgreich erstellt wurde.
        }


        public static bool FileExistAndDelete(string Src)
        {
            var success = false;

            try
            {
                if (File.Exists(Src))
                    try
                    {
                        File.Delete(Src);
                        success = true;
                    }
                    catch (Exception ex)
                    {
                        MyFunctions.AddPurMessage("Fehler:" + ex.Message);
                    }
                else // Datei nicht gefunden.
                    success = true;
            }
            catch
            {
            }

            return success;
        }

        public static string GetFullPathWithoutExtension(string fullPath)
        {
            // Pfad zum übergeordneten Verzeichnis abrufen.
            var directory = Path.GetDirectoryName(fullPath);

            // Dateinamen ohne Erweiterung abrufen.
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fullPath);

            // Pfad und Dateinamen ohne Erweiterung kombinieren.
            var fullPathWithoutExtension = Path.Combine(directory, fileNameWithoutExtension);

            return fullPathWithoutExtension;
        }

        public static string LocalFileName(string myFolder = "", string myFile = "", bool createFile = true)
        {
            string myPath;
            var localApplicationData = SystemEnvironment.GetFolderPath(SystemEnvironment.SpecialFolder
                .CommonApplicationData);
            myPath = Path.Combine(localApplicationData, MyFunctions.PKtFolderName);

            // Wenn myFolder gesetzt - auch das Verzeichnis berücksichtigen und sicherstellen, dass das Verzeichnis existiert
            if (!string.IsNullOrEmpty(myFolder)) myPath = EnsureDirectoryExists(Path.Combine(myPath, myFolder));
            // Ohne Verzeichnis keine Datei, sonst landete sie im aktuellen Arbeitsverzeichnis
            if (string.IsNullOrEmpty(myPath)) return myPath;

            // Sicherstellen, dass das lokale Verzeichnis existiert und den vollständigen Pfad zur Datei erstellen
            if (!string.IsNullOrEmpty(myFile))
            {
                myPath = Path.Combine(myPath, myFile);

                // Sicherstellen, dass die Datei existiert, falls createFile true ist
                if (createFile) EnsureFileExists(myPath);
            }

            return myPath;
        }

        public static string LocalFilePath(string myFirstFolder = "", string mySecondFolder = "")
        {
            var localApplicationData =
                Environment.GetFolderPath(SystemEnvironment.SpecialFolder.CommonApplicationData);
            var myPath = Path.Combine(localApplicationData, MyFunctions.PKtFolderName);

            // Sicherstellen, dass das lokale Verzeichnis existiert und den vollständigen Pfad zur Datei erstellen
            if (!string.IsNullOrEmpty(myFirstFolder)) myPath = Path.Combine(myPath, myFirstFolder);

            if (!string.IsNullOrEmpty(mySecondFolder)) myPath = Path.Combine(myPath, mySecondFolder);

            try
            {
                if (!Directory.Exists(myPath)) Directory.CreateDirectory(myPath);
            }
            catch (Exception ex)
            {
                MyFunctions.LogError("Fehler beim Erstellen des Verzeichnisses: " + myPath + ". Fehler: " + ex.Message,
                    "LocalFilePath");
            }

            return myPath;
        }


        public static string ErstelleGueltigenOrdnername(string lokalDirectory, string input)
        {
            try
            {
                // Entferne ungültige Zeichen des Dateisystems
                var gueltigerName = string.Join("_", input.Split(Path.GetInvalidFileNameChars()));

                // Schneide den Dateinamen auf die maximale Länge (255 Zeichen) ab
                // Hier wird 248 angegeben, um Platz für Zusatzzeichen im Pfad  zu lassen
                var maxAbsoluteLength = 248;
                if (gueltigerName.Length > maxAbsoluteLength) gueltigerName = gueltigerName.Substring(0, maxAbsoluteLength);

                // Kombiniere den überarbeiteten Dateinamen mit dem lokalen Verzeichnispfad
                return Path.Combine(lokalDirectory, gueltigerName);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler beim Erstellen des gültigen Ordnernamens: " + ex.Message);
                return string.Empty;
            }
        }

        public static bool PruefeUndErstelleVerzeichnis(string verzeichnis)
        {
            try
            {
                // Prüfe, ob das Verzeichnis existiert, und falls nicht, erstelle es
                if (!Directory.Exists(verzeichnis)) Directory.CreateDirectory(verzeichnis);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler beim Überprüfen oder Erstellen des Verzeichnisses: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Entfernt alle expliziten Zugriffsregeln von einem DirectorySecurity-Objekt.
        /// </summary>
        /// <param name="directorySecurity">Das DirectorySecurity-Objekt, von dem die expliziten Regeln entfernt werden sollen.</param>
        /// <returns>Das modifizierte DirectorySecurity-Objekt ohne die expliziten Zugriffsregeln.</returns>
        public static DirectorySecurity RemoveExplicitSecurity(DirectorySecurity directorySecurity)
        {
            // Hole alle expliziten Zugriffsregeln des angegebenen DirectorySecurity-Objekts
            var rules = directorySecurity.GetAccessRules(true, false, typeof(NTAccount));

            // Iteriere über alle expliziten Regeln und entferne sie.
            foreach (FileSystemAccessRule rule in rules) directorySecurity.RemoveAccessRule(rule);

            // Gib das modifizierte DirectorySecurity-Objekt zurück.
            return directorySecurity;
        }

        /// <summary>
        /// Durchsucht ein Verzeichnis und alle Unterverzeichnisse nach bestimmten Zeichenfolgen und benennt Dateien und Ordner um.
        /// </summary>
        /// <param name="startDirectory">Das Startverzeichnis, das durchsucht werden soll.</param>
        /// <param name="searchStrings">Ein Array von Zeichenfolgen, die gesucht werden sollen.</param>
        /// <param name="replacestrg">Zeichenkette, die eingesetzt wird anstelle der unerwünschten Zeichenketten.</param>
        /// <returns>Die Anzahl der umbenannten Dateien und Ordner.</returns>
        public static int RenameFilesAndDirectories(string startDirectory, string[] searchStrings, string replacestrg = "_")
        {
            var renamedCount = 0;

            // Dictionaries to store file and directory renaming mapping.
            var filesToRename = new Dictionary<string, string>();
            var dirsToRename = new Dictionary<string, string>();

            // Sammlung der Dateien zum Umbenennen.
            foreach (var filePath in Directory.GetFiles(startDirectory, "*", SearchOption.AllDirectories))
            {
                var dir = Path.GetDirectoryName(filePath);

                var fileName = Path.GetFileNameWithoutExtension(filePath);
                var extension = Path.GetExtension(filePath);
                var modifiedFileName = ReplaceMyString(fileName, searchStrings, replacestrg);

                if (fileName != modifiedFileName) filesToRename[filePath] = Path.Combine(dir, modifiedFileName + extension);
            }

            // Sammlung der Ordner zum Umbenennen.
            var allDirs = Directory.GetDirectories(startDirectory, "*", SearchOption.AllDirectories);
            foreach (var dirPath in allDirs)
            {
                var parentDirectory = Path.GetDirectoryName(dirPath);
                var dirName = Path.GetFileName(dirPath);
                var modifiedDirName = ReplaceMyString(dirName, searchStrings, replacestrg);

                if (dirName != modifiedDirName) dirsToRename[dirPath] = Path.Combine(parentDirectory, modifiedDirName);
            }

            // Dateien umbenennen.
            foreach (var kvp in filesToRename)
                try
                {
                    File.Move(kvp.Key, kvp.Value);
                    renamedCount++;
                }
                catch (Exception ex)
                {
                    MyFunctions.LogError($"Fehler beim Umbenennen von Datei: {kvp.Key}. Fehlermeldung: {ex.Message}",
                        "RenameFilesAndDirectories");
                }

            // Order umbenennen, beginnend mit den innersten Orndern, um Konflikte zu vermeiden.
            var sortedDirsToRename = dirsToRename.Keys.OrderByDescending(d => d.Length).ToList();
            foreach (var oldDirPath in sortedDirsToRename)
                try
                {
                    Directory.Move(oldDirPath, dirsToRename[oldDirPath]);
                    renamedCount++;
                }
                catch (Exception ex)
                {
                    MyFunctions.LogError(
                        $"Fehler beim Umbenennen von Verzeichnis: {oldDirPath}. Fehlermeldung: {ex.Message}",
                        "RenameFilesAndDirectories");
                }

            return renamedCount;
        }

        /// <summary>
        /// Ersetzt alle Vorkommen von Zeichenfolgen im gegebenen String.
        /// </summary>
        /// <param name="original">Der zu bearbeitende String.</param>
        /// <param name="searchStrings">Ein Array von zu suchenden Zeichenfolgen im String.</param>
        /// <param name="replacement">Die Zeichenkette, die anstelle der gefundenen Zeichenfolgen eingesetzt wird.</param>
        /// <returns>Der modifizierte String.</returns>
        public static string ReplaceMyString(string original, string[] searchStrings, string replacement)
        {
            foreach (var searchString in searchStrings) original = original.Replace(searchString, replacement);
            return original;
        }

        /// <summary>
        /// Kopiert eine Datei sicher von ihrem aktuellen Speicherort 'source', zu einem neuen Speicherort 'destination'.
        /// </summary>
        /// <param name="source">Der Pfad der Datei zum Kopieren</param>
        /// <param name="destination">Der neue Pfad für die Datei</param>
        /// <returns>True für erfolgreiches Kopieren, False andernfalls</returns>
        public static bool SafeFileCopy(string source, string destination)
        {
            try
            {
                // Prüfen, ob die Datei existiert, bevor versucht wird zu kopieren
                if (File.Exists(source))
                {
                    File.Copy(source, destination);
                    Console.WriteLine($"Datei von '{source}' nach '{destination}' erfolgreich kopiert.");
                    return true;
                }

                Console.WriteLine($"Die Quelldatei '{source}' existiert nicht.");
                return false;
            }
            catch (IOException ioEx)
            {
                Console.WriteLine($"Ein Fehler ist aufgetreten: {ioEx.Message}");
                return false;
            }
            catch (UnauthorizedAccessException uaEx)
            {
                Console.WriteLine($"Sie haben keine Berechtigung zur Dateikopie: {uaEx.Message}");
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Ein unerwarteter Fehler ist aufgetreten: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Sicheres Löschen einer Datei
        /// </summary>
        /// <param name="SourceFile">Der Pfad der zu löschenden Datei</param>
        /// <returns>True für erfolgreiches Löschen, False andernfalls</returns>
        public static bool SafeFileDelete(string SourceFile)
        {
            var success = false;
            try
            {
                // Prüfen, ob die Datei existiert, bevor versucht wird zu löschen
                if (File.Exists(SourceFile))
                {
                    File.Delete(SourceFile);
                    Console.WriteLine("Datei erfolgreich gelöscht.");
                    success = true;
                }
                else
                {
                    Console.WriteLine("Die Datei existiert nicht.");
                    success = true;
                }
            }
            catch (IOException ioEx)
            {
                Console.WriteLine($"Ein Fehler ist aufgetreten: {ioEx.Message}");
            }
            catch (UnauthorizedAccessException uaEx)
            {
                Console.WriteLine($"Sie haben keine Berechtigung zum Löschen der Datei: {uaEx.Message}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Ein unerwarteter Fehler ist aufgetreten: {ex.Message}");
            }

            return success;
        }

        /// <summary>
        /// Verschiebt eine Datei sicher von ihrem aktuellen Speicherort 'source', zu einem neuen Speicherort 'destination'.
        /// </summary>
        /// <param name="source">Der Pfad der Datei zum Verschieben</param>
        /// <param name="destination">Der neue Pfad für die Datei</param>
        /// <returns>True für erfolgreiches Verschieben, False andernfalls</returns>
        public static bool SafeFileMove(string source, string destination)
        {
            try
            {
                // Prüfen, ob die Datei existiert, bevor versucht wird zu verschieben
                if (File.Exists(source))
                {
                    File.Move(source, destination);
                    Console.WriteLine($"Datei von '{source}' nach '{destination}' erfolgreich verschoben.");
                    return true;
                }

                Console.WriteLine($"Die Quelldatei '{source}' existiert nicht.");
                return false;
            }
            catch (IOException ioEx)
            {
                Console.WriteLine($"Ein Fehler ist aufgetreten: {ioEx.Message}");
                return false;
            }
            catch (UnauthorizedAccessException uaEx)
            {
                Console.WriteLine($"Sie haben keine Berechtigung zur Dateiverschiebung: {uaEx.Message}");
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Ein unerwarteter Fehler ist aufgetreten: {ex.Message}");
                return false;
            }
        }
    }
}
