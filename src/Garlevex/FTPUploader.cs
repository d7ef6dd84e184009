/*
 * Mirrors local files to an FTP server over explicit TLS in passive mode, with one instance
 * holding the server, user, password and base remote path. UploadDirectory walks a local tree
 * depth-first, creating remote folders and uploading files, and polls an optional shutdown event
 * between steps. UploadSingleFileWithDirectories creates each missing parent folder under the base
 * path and then uploads one file. UploadFile skips any remote file that already exists. Errors are
 * mostly logged through MyFunctions rather than thrown.
 */
using System;
using System.IO;
using System.Threading;
using FluentFTP;

namespace Garlevex
{
    public class FtpUploader
    {
        /// <summary>
        /// Only UploadSingleFileWithDirectories and TestConnection use this prefix; UploadDirectory
        /// takes its remote root from the caller.
        /// </summary>
        private readonly string _baseRemotePath;
        private readonly string _ftpPassword;
        private readonly string _ftpServer;
        private readonly string _ftpUser;


        public FtpUploader(string ftpServer, string ftpUser, string ftpPassword, string BasePath = "")
        {
            // A non-empty password goes through MyFunctions.Decrypt before it is stored, so
            // callers pass the stored form; an empty password is kept as is.
            if (ftpPassword != "") ftpPassword = MyFunctions.Decrypt(ftpPassword);
            _ftpServer = ftpServer;
            _ftpUser = ftpUser;
            _ftpPassword = ftpPassword;
            _baseRemotePath = BasePath;
        }

        /// <summary>
        /// Creates every parent folder of a remote file path but not the last segment, which is the
        /// file name. For example, "/data/logs/a.txt" splits into data, logs and a.txt, and this
        /// creates "/data" and then "/data/logs".
        /// </summary>
        private void CreateAllDirectories(FtpClient client, string remotePath)
        {
            var directories = remotePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // Keeping the leading slash keeps the created paths absolute, matching the input.
            var currentPath = remotePath.StartsWith("/") ? "/" : "";

            for (var i = 0; i < directories.Length - 1; i++)
            {
                // Path.Combine may insert backslashes on Windows, and FTP paths need forward
                // slashes.
                currentPath = Path.Combine(currentPath, directories[i]).Replace("\\", "/");
                CreateDirectory(client, currentPath);
            }
        }

        /// <summary>
        /// Failures are logged and swallowed, so the caller carries on and any later upload into
        /// the missing folder reports its own error.
        /// </summary>
        private void CreateDirectory(FtpClient client, string remoteDirectory)
        {
            try
            {
                if (!client.DirectoryExists(remoteDirectory))
                {
                    client.CreateDirectory(remoteDirectory);
                    Console.WriteLine("Verzeichnis " + remoteDirectory + " erstellt.");
                    MyFunctions.WriteLog("Verzeichnis " + remoteDirectory + " erstellt.");
                }
            }
            catch (Exception ex)
            {
                MyFunctions.LogError(
                    "Fehler beim Erstellen des Verzeichnisses " + remoteDirectory + ": " + ex.Message, "CreateDirectory");
            }
        }

        /// <summary>
        /// A failed check counts as "absent", so UploadFile then attempts the upload.
        /// </summary>
        private bool SingleFileExistsOnServer(FtpClient client, string remoteFile)
        {
            try
            {
                return client.FileExists(remoteFile);
            }
            catch (Exception ex)
            {
                MyFunctions.LogError(
                    "Fehler beim Prüfen der Datei " + remoteFile + ": " + ex.Message, "SingleFileExistsOnServer");
                return false;
            }
        }

        public bool TestConnection()
        {
            try
            {
                using (var client = new FtpClient(_ftpServer, _ftpUser, _ftpPassword))
                {
                    // All three connecting methods set the same TLS and passive-mode options; keep
                    // them in step.
                    client.Config.EncryptionMode = FtpEncryptionMode.Explicit;
                    client.Config.DataConnectionType = FtpDataConnectionType.PASV;
                    client.Connect();
                    // Listing the base path needs a working login and data channel, so an
                    // unlistable base path makes the test fail.
                    client.GetListing(_baseRemotePath);
                    client.Disconnect();
                    Console.WriteLine("FTP-Verbindung erfolgreich.");
                    return true;
                }
            }
            catch (Exception ex)
            {
                MyFunctions.LogError("Verbindungsfehler: " + ex.Message, "TestConnection");
                return false;
            }
        }

        /// <summary>
        /// Subfolders are handled before the files of each folder, and each recursive call opens
        /// its own connection. Exceptions are caught per level, so a failing subfolder is logged
        /// and its parent goes on with the next entry.
        /// </summary>
        public void UploadDirectory(string localDirectory, string remoteDirectory,
            ManualResetEvent shutdownEvent = null)
        {
            try
            {
                using (var client = new FtpClient(_ftpServer, _ftpUser, _ftpPassword))
                {
                    client.Config.EncryptionMode = FtpEncryptionMode.Explicit;
                    client.Config.DataConnectionType = FtpDataConnectionType.PASV;

                    client.Connect();

                    // Prüfung auf Stop-Anfrage vor jedem Upload-Schritt
                    if (shutdownEvent != null && shutdownEvent.WaitOne(0)) return;

                    Console.WriteLine("Beginne mit dem Hochladen des Verzeichnisses: " + localDirectory);

                    // Hochladen der Unterverzeichnisse
                    foreach (var directory in Directory.GetDirectories(localDirectory))
                    {
                        var remotePath = Path.Combine(remoteDirectory, Path.GetFileName(directory)).Replace("\\", "/");
                        CreateDirectory(client, remotePath);

                        // Prüfung auf Stop-Anfrage vor jedem weiteren Uploadschritt
                        if (shutdownEvent != null && shutdownEvent.WaitOne(0)) return;

                        // The stop check after this call also halts the parent levels once a child
                        // level has returned early.
                        UploadDirectory(directory, remotePath, shutdownEvent);

                        // Prüfung auf Stop-Anfrage nach jeder kompletten Datei- oder Verzeichnisverarbeitung
                        if (shutdownEvent != null && shutdownEvent.WaitOne(0)) return;
                    }

                    foreach (var file in Directory.GetFiles(localDirectory))
                    {
                        UploadFile(client, file, remoteDirectory);

                        // Prüfung auf Stop-Anfrage nach jeder kompletten Datei- oder Verzeichnisverarbeitung
                        if (shutdownEvent != null && shutdownEvent.WaitOne(0)) return;
                    }

                    Console.WriteLine("Hochladen des Verzeichnisses " + localDirectory + " abgeschlossen.");
                    client.Disconnect();
                }
            }
            catch (Exception ex)
            {
                MyFunctions.LogError("Fehler beim Hochladen des Verzeichnisses " + localDirectory + ": " + ex.Message, "UploadDirectory");
            }
        }

        /// <summary>
        /// Returns true both for a skipped file and for an upload. When relativeRemotePath is
        /// given, only its file name is used as the remote name.
        /// </summary>
        private bool UploadFile(FtpClient client, string localFile, string remoteDirectory, string relativeRemotePath = "")
        {
            try
            {
                Console.WriteLine("Beginne mit dem Hochladen der Datei: " + localFile);
                var remoteFile = string.IsNullOrEmpty(relativeRemotePath)
                    ? Path.Combine(remoteDirectory, Path.GetFileName(localFile)).Replace("\\", "/")
                    : Path.Combine(remoteDirectory, Path.GetFileName(relativeRemotePath)).Replace("\\", "/");

                // Existing remote files are never replaced here, so the Overwrite flag below only
                // takes effect if the existence check failed.
                if (SingleFileExistsOnServer(client, remoteFile))
                {
                    Console.WriteLine("Datei " + remoteFile + " existiert bereits. Überspringen.");
                    return true;
                }

                client.UploadFile(localFile, remoteFile, FtpRemoteExists.Overwrite, false, FtpVerify.None);
                Console.WriteLine("Upload von " + localFile + " abgeschlossen.");
                MyFunctions.WriteLog("Upload von " + localFile + " abgeschlossen.");
                return true;
            }
            catch (Exception ex)
            {
                MyFunctions.LogError("Fehler beim Hochladen der Datei " + localFile + ": " + ex.Message, "UploadFile");
                return false;
            }
        }

        /// <summary>
        /// Nothing here catches exceptions, so connection errors reach the caller, while upload
        /// errors come back as false.
        /// </summary>
        public bool UploadSingleFileWithDirectories(string localFile, string relativeRemotePath)
        {
            using (var client = new FtpClient(_ftpServer, _ftpUser, _ftpPassword))
            {
                client.Config.EncryptionMode = FtpEncryptionMode.Explicit;
                client.Config.DataConnectionType = FtpDataConnectionType.PASV;
                client.Connect();
                // For example, base "/data" and relative "logs/a.txt" give "/data/logs/a.txt".
                var remoteFilePath = Path.Combine(_baseRemotePath, relativeRemotePath).Replace("\\", "/");
                CreateAllDirectories(client, remoteFilePath);
                // On Windows GetDirectoryName may return backslashes; UploadFile replaces them
                // after combining the final path.
                var success = UploadFile(client, localFile, Path.GetDirectoryName(remoteFilePath),
                    relativeRemotePath.Replace("\\", "/"));
                client.Disconnect();
                return success;
            }
        }
    }
}
