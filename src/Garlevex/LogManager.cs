using System;
using System.IO;

namespace Garlevex
{
    /// <summary>
    /// The program's message log: every message of MyFunctions.AddPurMessage is appended to
    /// messages.txt in the program's folder, beside error.txt and logging.txt.
    /// </summary>
    public static class LogManager
    {
        private static readonly object LockObject = new object();

        public static void Log(string message)
        {
            try
            {
                string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), MyFunctions.PKtFolderName);
                Directory.CreateDirectory(folderPath);
                lock (LockObject)
                {
                    File.AppendAllText(Path.Combine(folderPath, "messages.txt"), message + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler beim Schreiben in das Protokoll: " + ex.Message);
            }
        }
    }
}
