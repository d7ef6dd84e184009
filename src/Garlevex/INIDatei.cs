/*
 * Wraps one INI file whose path is held in the public field Pfad, which every instance method
 * reads, so Pfad must be set before any call. Single values are read and written through the
 * kernel32 profile-string functions. Section names come from a raw native buffer that is split on
 * null characters. ConvertIniToRegistry instead parses the file itself, line by line, and copies
 * each section as a subkey under HKEY_CURRENT_USER. Most errors are caught and reported to the
 * console or to MyFunctions.LogError rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using Microsoft.Win32;

namespace Garlevex
{
    /// <summary>
    /// Funktion:
    /// Dient zur Verwaltung einer einfachen Ini Datei
    /// enält alle wichtigen Funktionen des Win32API für INI Dateien und einger mehr
    /// </summary>
    public class INIDatei
    {
        #region Imports

        /// <summary>
        /// Copies the value into retVal, or def when the key is missing, and returns the number of
        /// characters copied; text longer than size is cut off.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def,
            StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// A null lpKeyName deletes the whole section and a null lpString deletes only the key; a
        /// return value of zero means the write failed.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern int WritePrivateProfileString(string lpApplicationName, string lpKeyName,
            string lpString, string lpFileName);

        // --------------------------------------
        // GetPrivateProfileSectionNames
        // --------------------------------------

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileSectionNames")]
        private static extern int GetPrivateProfileSectionNames(IntPtr lpszReturnBuffer, uint nSize,
            string lpFileName);

        #endregion

        #region Public Variables

        /// <summary>
        /// Only WertLesen, WertSchreiben and the two delete methods check this path first;
        /// ReadValue, WriteValue and GetSections pass it to the API unchecked.
        /// </summary>
        public string Pfad;

        #endregion

        #region Functions

        /// <summary>
        /// registryPath is relative to HKEY_CURRENT_USER. If ParseIni throws, for example on a
        /// missing file, the outer catches report it and nothing is written; if one value fails, it
        /// is reported and the remaining values are still written.
        /// </summary>
        public void ConvertIniToRegistry(string registryPath)
        {
            try
            {
                // Lies INI-Datei
                var iniData = ParseIni(Pfad);

                // Schreibe Registrierung
                using (var softwareKey = Registry.CurrentUser.CreateSubKey(registryPath))
                {
                    // A section without any key=value lines still gets an empty subkey.
                    foreach (var section in iniData.Keys)
                        using (var subKey = softwareKey.CreateSubKey(section))
                        {
                            // Every value is stored as a registry string, because ParseIni keeps
                            // all values as text.
                            foreach (var kvp in iniData[section])
                                try
                                {
                                    subKey.SetValue(kvp.Key, kvp.Value);
                                }
                                catch (UnauthorizedAccessException)
                                {
                                    Console.WriteLine(
                                        $"Fehler beim Schreiben des Schlüssels '{kvp.Key}' in Abschnitt '{section}': Zugriff verweigert.");
                                }
                                catch (ArgumentException)
                                {
                                    Console.WriteLine(
                                        $"Fehler beim Schreiben des Schlüssels '{kvp.Key}' in Abschnitt '{section}': Ungültiger Schlüssel- oder Wertname.");
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(
                                        $"Fehler beim Schreiben des Schlüssels '{kvp.Key}' in Abschnitt '{section}': {ex.Message}");
                                }
                        }
                }
            }
            catch (UnauthorizedAccessException)
            {
                Console.WriteLine(
                    "Fehler: Der Zugriff auf den Registrierungsschlüssel oder die INI-Datei wurde verweigert. Stellen Sie sicher, dass Sie über ausreichende Berechtigungen verfügen.");
            }
            catch (System.Security.SecurityException)
            {
                Console.WriteLine(
                    "Fehler: Sicherheitsausnahme beim Zugriff auf den Registrierungsschlüssel oder die INI-Datei.");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unerwarteter Fehler: " + ex.Message);
            }
        }

        public List<string> GetSections()
        {
            // This native buffer is not managed memory, so the finally block must free it on every
            // path; 1024 * 64 equals the 65536 passed below.
            var pReturn = Marshal.AllocCoTaskMem(1024 * 64); // 64 KB buffer

            try
            {
                var resultLength = GetPrivateProfileSectionNames(pReturn, 65536, Pfad);
                // A result of 0 means there are no sections or the file could not be read, and the
                // caller gets an empty list.
                if (resultLength == 0) return new List<string>();

                // The import uses the default ANSI character set, so the returned count is in
                // bytes and exactly that many bytes are copied before decoding with
                // Encoding.Default.
                var byReturn = new byte[resultLength];
                Marshal.Copy(pReturn, byReturn, 0, resultLength);

                var sectionsString = Encoding.Default.GetString(byReturn);
                // Names arrive as "A\0B\0\0"; removing the empty entries drops the trailing
                // terminators and yields ["A", "B"].
                var listReturn = new List<string>(sectionsString.Split(new[] { '\0' },
                    StringSplitOptions.RemoveEmptyEntries));

                return listReturn;
            }
            finally
            {
                Marshal.FreeCoTaskMem(pReturn);
            }
        }

        /// <summary>
        /// Lines before the first section header are ignored, and a key that repeats within a
        /// section keeps its last value. Lines are not trimmed, so " [X]" with a leading space is
        /// not treated as a header.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> ParseIni(string filePath)
        {
            var result = new Dictionary<string, Dictionary<string, string>>();
            var currentSection = "";

            foreach (var line in File.ReadLines(filePath))
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Neue Sektion im INI-File gefunden
                    currentSection = line.Trim('[', ']');
                    // Trim strips every leading and trailing bracket, so "[[A]]" becomes "A". A
                    // header that appears twice starts a new dictionary, so keys read under its
                    // first occurrence are discarded.
                    result[currentSection] = new Dictionary<string, string>();
                }
                else if (!string.IsNullOrEmpty(currentSection) && line.Contains('='))
                {
                    // Schlüssel-Wert-Paar gefunden
                    var keyValue = line.Split(new[] { '=' }, 2);
                    // The split is limited to two parts, so any further '=' stays in the value:
                    // "a=b=c" gives key "a" and value "b=c".
                    if (keyValue.Length == 2)
                    {
                        var key = keyValue[0].Trim();
                        var value = keyValue[1].Trim();
                        result[currentSection][key] = value;
                    }
                }

            return result;
        }

        /// <summary>
        /// The buffer holds 255 characters, so longer values come back truncated.
        /// </summary>
        public string ReadValue(string section, string key, string defaultValue = "")
        {
            var sb = new StringBuilder(255);
            GetPrivateProfileString(section, key, defaultValue, sb, 255, Pfad);
            return sb.ToString();
        }

        //********************************************Schlüssel************************************
        public void SchlüsselLöschen(string Sektion, string Schlüssel)
        {
            try
            {
                // Returns silently when no path is set or its directory is missing; passing null
                // as the value deletes only this key.
                if (string.IsNullOrEmpty(Pfad)) return;
                var dirName = Path.GetDirectoryName(Pfad);
                if (!Directory.Exists(dirName)) return;

                WritePrivateProfileString(Sektion, Schlüssel, null, Pfad);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        //********************************************Sektion************************************
        public void SektionLöschen(string Sektion)
        {
            try
            {
                if (string.IsNullOrEmpty(Pfad)) return;
                // Unlike key deletion, this requires the file itself to exist; the null key passed
                // below removes the entire section.
                if (!File.Exists(Pfad)) return;

                WritePrivateProfileString(Sektion, null, null, Pfad);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Ersetzt die Zugriffsrechte der angegebenen Datei durch Schreibrechte für "Jeder"
        /// </summary>
        public static bool SetFilePermission(string filepath)
        {
            // The new FileSecurity holds a single rule, so it grants only Write, and no Read, to
            // the well-known Everyone SID.
            try
            {
                // Neue, leere FileSecurity anlegen.
                var security = new FileSecurity();

                // Hinzufügen der Zugriffsregel zur FileSecurity.
                security.AddAccessRule(new FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null),
                    FileSystemRights.Write, AccessControlType.Allow));

                // Anwenden der FileSecurity.
                File.SetAccessControl(filepath, security);

                // True means only that SetAccessControl did not throw.
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler beim Setzen der Dateiberechtigungen: " + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Datei Functions
        /// </summary>
        //********************************************Wert lesen************************************
        public string WertLesen(string Sektion, string Schlüssel, string Standardwert = "", int BufferSize = 1024)
        {
            try
            {
                // Returns Standardwert when no path is set or the file is missing. An exception
                // thrown by these checks is only printed, and the read below still runs.
                if (string.IsNullOrEmpty(Pfad)) return Standardwert;
                if (!File.Exists(Pfad)) return Standardwert;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            var myStr = new StringBuilder(BufferSize);

            // The API default is "", so erg is 0 both for a missing key and for a key with an
            // empty value.
            var erg = GetPrivateProfileString(Sektion, Schlüssel, "", myStr, BufferSize, Pfad);

            // Example: the key is missing and Standardwert is "x", so erg is 0 and "x" is
            // returned; with Standardwert "" the empty buffer is returned instead.
            if (erg == 0 && Standardwert != "")
                return Standardwert;
            return myStr.ToString();
        }

        //********************************************Wert schreiben************************************
        public void WertSchreiben(string Sektion, string Schlüssel, string Wert)
        {
            try
            {
                if (string.IsNullOrEmpty(Pfad)) return;
                var erg = WritePrivateProfileString(Sektion, Schlüssel, Wert, Pfad);

                // A zero result is logged rather than thrown, so callers cannot tell that the
                // write failed.
                if (erg == 0) MyFunctions.LogError("Fehler beim Schreiben in die INI-Datei.", "WertSchreiben");
            }
            catch (Exception ex)
            {
                MyFunctions.LogError("Fehler beim Schreiben in die INI-Datei." + ex.Message, "WertSchreiben");
            }
        }

        public void WriteValue(string section, string key, string value)
        {
            // Neither Pfad nor the API result is checked here, unlike WertSchreiben.
            WritePrivateProfileString(section, key, value, Pfad);
        }

        #endregion
    }
}
