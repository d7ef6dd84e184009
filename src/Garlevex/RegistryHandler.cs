using Microsoft.Win32;
using System;

namespace Garlevex
{
    public static class RegistryHandler
    {
        private static string _basePath = MyFunctions.base_registry_path;

        // Setter für den Basispfad (z.B. "Software\\Ini")
        public static string BasePath
        {
            get { return _basePath; }
            set { _basePath = value; }
        }

        /// <summary>
        /// Liest einen Wert aus dem Registrierungsschlüssel HKEY_CURRENT_USER unter dem angegebenen Bereich und Schlüssel aus.
        /// </summary>
        /// <param name="section">Der Bereich, in dem der Wert gelesen werden soll.</param>
        /// <param name="key">Der Schlüssel, dessen Wert gelesen werden soll.</param>
        /// <param name="defaultValue">Der Wert, der zurückgegeben wird, wenn der Schlüssel nicht gefunden wird oder ein Fehler auftritt.</param>
        /// <returns>Der Wert des Schlüssels oder der Standardwert, wenn der Schlüssel nicht gefunden wird.</returns>
        public static string ReadValue(string section, string key, string defaultValue = "")
        {
            try
            {
                using (RegistryKey subKey = Registry.CurrentUser.OpenSubKey(_basePath + "\\" + section))
                {
                    if (subKey != null)
                    {
                        object value = subKey.GetValue(key, defaultValue);
                        return value?.ToString() ?? defaultValue;
                    }
                }
            }
            catch (System.Security.SecurityException)
            {
                Console.WriteLine("Fehler: Sie haben nicht die erforderlichen Berechtigungen, um auf diesen Registrierungsschlüssel zuzugreifen.");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler: " + ex.Message);
            }

            return defaultValue;
        }

        /// <summary>
        /// Schreibt einen Wert in den Registrierungsschlüssel HKEY_CURRENT_USER unter dem angegebenen Bereich und Schlüssel.
        /// </summary>
        /// <param name="section">Der Bereich, in dem der Wert geschrieben werden soll.</param>
        /// <param name="key">Der Schlüssel, dessen Wert geschrieben werden soll.</param>
        /// <param name="value">Der zu schreibende Wert.</param>
        /// <returns>Gibt true zurück, wenn der Wert erfolgreich geschrieben wird, ansonsten false.</returns>
        public static bool WriteValue(string section, string key, string value)
        {
            try
            {
                using (RegistryKey subKey = Registry.CurrentUser.CreateSubKey(_basePath + "\\" + section))
                {
                    subKey.SetValue(key, value);
                    return true;
                }
            }
            catch (UnauthorizedAccessException)
            {
                Console.WriteLine("Fehler: Der Zugriff auf den Registrierungsschlüssel wurde verweigert. Stellen Sie sicher, dass Sie über ausreichende Berechtigungen verfügen.");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler: " + ex.Message);
            }

            return false;
        }
    }

}
