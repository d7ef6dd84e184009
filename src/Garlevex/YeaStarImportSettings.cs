/*
 * Keeps import settings records in one XML file under MainForm.BasisFolder, with a root element
 * Datenset holding one Settings element per record. CreateOrAddSettingsToXmlFile appends a record
 * and rewrites the whole file, creating the document when the file does not exist yet.
 * ReadXmlSettings loads every record and writes it to the console. Both methods share only the
 * file path and read the file afresh on each call, so a record saved by one call is seen by the
 * next read.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Windows.Forms;
namespace Garlevex
{
    public class YeaStarImportSettings
    {
        /// <summary>
        /// Built once per instance when the field initializer runs, so a later change of
        /// MainForm.BasisFolder does not move an existing instance's file.
        /// </summary>
        readonly string filePath = Path.Combine(MainForm.BasisFolder, "yeastarimport.xml");









        /// <summary>
        /// Nothing to set up; the file is touched only by the two methods below.
        /// </summary>
        public YeaStarImportSettings()
        {
        }

        /// <summary>
        /// Appends without looking at existing records, so calling twice with the same id leaves
        /// two Settings elements with that ID.
        /// </summary>
        public void CreateOrAddSettingsToXmlFile(int id, string databaseConnectionString, string query, string updateField, string UpdateTabelle, string IDField, string firma, string vorname, string nachname, string email, string handy, string telefon, string telefon2, string telefax,string Strasse,string PLZ,string Ort,string Land)
        {

            // Lade die vorhandene XML-Datei oder erstelle eine neue, falls sie nicht existiert
            XDocument doc;

            {


                // The filter catches a load failure only when the file is absent; a file that
                // exists but cannot be read or parsed still throws, and nothing is saved.
                try
                {
                    // Versuche, die vorhandene XML-Datei zu laden
                    doc = XDocument.Load(filePath);
                }
                catch when (!File.Exists(filePath))
                {
                    // Wenn die XML-Datei nicht existiert, erstelle eine neue; eine vorhandene wird nie überschrieben
                    doc = new XDocument(new XElement("Datenset"));
                }

                // Erstelle ein neues Settings-Element und füge es zur XML-Datei hinzu
                XElement settingsElement = new XElement("Settings",
                    new XElement("ID", id),
                    new XElement("DatabaseConnectionString", databaseConnectionString),
                    new XElement("Query", query),
                    new XElement("UpdateField", updateField),
                    new XElement("UpdateTabelle", UpdateTabelle),
                    new XElement("IDField", IDField),
                    new XElement("Firma", firma),
                    new XElement("Vorname", vorname),
                    new XElement("Nachname", nachname),
                    new XElement("EMail", email),
                    new XElement("Handy", handy),
                    new XElement("Telefon", telefon),
                      new XElement("Telefon2", telefon2),
                    new XElement("Telefax", telefax),
                         new XElement("Strasse", Strasse),
                  new XElement("PLZ", PLZ),
                  new XElement("Ort", Ort),
                  new XElement("Land", Land)
                );
                // Needs the root element to be named Datenset; with any other root, Element
                // returns null and the Add call throws before the save.
                doc.Element("Datenset").Add(settingsElement);
            }
           


            // Speichere die XML-Datei mit den vorhandenen und neuen Daten
            doc.Save(filePath);

        }

        public void ReadXmlSettings()
        {
            // Any failure is caught here and reported on the console, a missing file included; the
            // method returns nothing either way.
            try
            {
                // Lade die XML-Datei
                var doc = XDocument.Load(filePath);

                // Durchlaufe alle Settings-Elemente in der XML-Datei
                var settings = from x in doc.Element("Datenset").Elements("Settings")
                               select new
                               {
                                   // The query is deferred, so this cast runs during the foreach;
                                   // a missing or non-numeric ID throws there, after the earlier
                                   // records have already been printed.
                                   ID = (int)x.Element("ID"),
                                   DatabaseConnectionString = (string)x.Element("DatabaseConnectionString"),
                                   Query = (string)x.Element("Query"),
                                   UpdateField = (string)x.Element("UpdateField"),
                                   UpdateTabelle = (string)x.Element("UpdateTabelle"),
                                   IDField = (string)x.Element("IDField"),
                                   Firma = (string)x.Element("Firma"),
                                            Vorname = (string)x.Element("Vorname"),
                                            Nachname = (string)x.Element("Nachname"),
                                                     EMail = (string)x.Element("EMail"),
                                Handy = (string)x.Element("Handy"),
                                         Telefon = (string)x.Element("Telefon"),
                                  Telefon2 = (string)x.Element("Telefon2"),
                                  Telefax = (string)x.Element("Telefax"),
                                  Strasse = (string)x.Element("Strasse"),
                                  PLZ = (string)x.Element("PLZ"),
                                  Ort = (string)x.Element("Ort"),
                                  Land = (string)x.Element("Land")
                              };

                // Gib die geladenen Settings aus
                foreach (var setting in settings)
                {
                    // Only some fields are printed, and the connection string is always shown as
                    // ***.
                    Console.WriteLine($"ID: {setting.ID}, DatabaseConnectionString: ***, Query: {setting.Query}, UpdateField: {setting.UpdateField}, Firma: {setting.Firma}, Vorname: {setting.Vorname}, Nachname: {setting.Nachname}, E-Mail: {setting.EMail}, Handy: {setting.Handy}, Telefon: {setting.Telefon}, Telefon2: {setting.Telefon2}, Telefax: {setting.Telefax}");
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is printed, not the record or the element that
                // failed.
                Console.WriteLine("Ein Fehler ist aufgetreten beim Lesen der XML-Datei: " + ex.Message);
            }
        }




    }
}
