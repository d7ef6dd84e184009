/*
 * Tests the shared code base without a window: folder deletion, INI sections, the import XML file,
 * and the save files for local folders and website data. The constructor and Dispose give each
 * test an empty temp folder, because xUnit creates a new instance for each test. The last two
 * tests set static arrays of MainForm, save them, clear some entries and load them again, so the
 * asserts only pass if the file carries the values back.
 */
using System;
using System.IO;
using Garlevex;
using Xunit;

namespace Ticky_Task_Printer.Tests
{
    /// <summary>
    /// The shared code base's files and stored settings: folders, INI sections, import settings
    /// and the save files that are written and read back.
    /// </summary>
    public class SharedFilesTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "SharedFilesTests");

        public SharedFilesTests()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
        }

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void DeletingANonEmptyFolderWithoutRecursionKeepsItAndSaysSo()
        {
            var dir = Directory.CreateDirectory(Path.Combine(folder, "voll")).FullName;
            File.WriteAllText(Path.Combine(dir, "a.txt"), "a");

            // A folder holding a.txt gives _operationDirNotEmpty and keeps the file. An empty
            // folder with the same arguments gives _operationSuccess.
            Assert.Equal(FileSystem._operationDirNotEmpty, FileSystem.DeleteDirectory(dir, false, false, false));
            Assert.True(File.Exists(Path.Combine(dir, "a.txt")));
            Assert.Equal(FileSystem._operationSuccess, FileSystem.DeleteDirectory(Directory.CreateDirectory(Path.Combine(folder, "leer")).FullName, false, false, false));
        }

        [Fact]
        public void SectionNamesWithUmlautsComeBackUnchanged()
        {
            var ini = new INIDatei { Pfad = Path.Combine(folder, "test.ini") };
            // Writing a key creates its section, so reading the sections back shows whether the
            // umlaut survives the write and read.
            ini.WertSchreiben("Geräte", "Anzahl", "1");

            Assert.Contains("Geräte", ini.GetSections());
        }

        [Fact]
        public void AnUnreadableImportSettingsFileIsNotOverwritten()
        {
            // BasisFolder is static and shared, so it is pointed at the temp folder and restored
            // in finally even when an assertion fails.
            var basis = MainForm.BasisFolder;
            MainForm.BasisFolder = folder;
            try
            {
                var file = Path.Combine(folder, "yeastarimport.xml");
                File.WriteAllText(file, "kein XML");

                // A file that is not XML makes the call throw, and the file must keep its text
                // instead of being replaced.
                Assert.ThrowsAny<Exception>(() => new YeaStarImportSettings().CreateOrAddSettingsToXmlFile(1, "dsn", "select", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""));
                Assert.Equal("kein XML", File.ReadAllText(file));

                File.Delete(file);
                // Once the file is gone, the same call creates it and stores the query in a Query
                // element.
                new YeaStarImportSettings().CreateOrAddSettingsToXmlFile(1, "dsn", "select", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                Assert.Contains("<Query>select</Query>", File.ReadAllText(file));
            }
            finally
            {
                MainForm.BasisFolder = basis;
            }
        }

        [Fact]
        public void LocalFoldersAreReadBackFolderByFolder()
        {
            // The two folders get different values at each index, with OCR on and analyze type 1
            // only at index 1, so a mix-up between entries would show.
            MainForm.DMSLocalFolderCount = 2;
            for (var i = 0; i < 2; i++)
            {
                MainForm.DMSLocalFolderInput[i] = "Eingang" + i;
                MainForm.DMSLocalFolderOutput[i] = "Ausgang" + i;
                MainForm.DMSLocalFolderUseOCR[i] = i == 1;
                MainForm.DMSLocalAnalyzeType[i] = i;
                MainForm.DMSLocalName[i] = "Ordner" + i;
            }
            MainFunction.Save_DataLocalMainTXT();
            // Entries are cleared after saving, so they can only return through
            // Load_DMSDataLocalMain reading the file.
            MainForm.DMSLocalFolderInput[1] = MainForm.DMSLocalFolderOutput[0] = MainForm.DMSLocalName[1] = null;
            MainForm.DMSLocalFolderUseOCR[1] = false;

            MainFunction.Load_DMSDataLocalMain();

            Assert.Equal("Eingang1", MainForm.DMSLocalFolderInput[1]);
            Assert.Equal("Ausgang0", MainForm.DMSLocalFolderOutput[0]);
            Assert.True(MainForm.DMSLocalFolderUseOCR[1]);
            Assert.Equal(1, MainForm.DMSLocalAnalyzeType[1]);
            Assert.Equal("Ordner1", MainForm.DMSLocalName[1]);
        }

        [Fact]
        public void WebsiteDataWithMoreFoldersThanEntriesIsReadBackWhole()
        {
            MainForm.SelectedWebsiteIndex = 0;
            MainForm.WebsiteNames[0] = "Intranet";
            MainForm.DMSEntryNamesCount = 1;
            MainForm.DMSEntryNames[0] = "Eingang";
            // There are two directory names but only one entry name and one document type, so the
            // file must hold every directory even though the other lists are shorter.
            MainForm.DirectoryNamesCount = 2;
            MainForm.DirectoryNames[0] = "Rechnungen";
            MainForm.DirectoryNames[1] = "Angebote";
            MainForm.AutoDocCount = 1;
            MainForm.DocumentTypeNames[0] = "Rechnung";
            MainForm.WordsCollectionNames[0] = "Betrag";
            MainFunction.Save_Custom_Data();
            MainForm.DirectoryNames[1] = MainForm.DocumentTypeNames[0] = MainForm.WordsCollectionNames[0] = null;

            // Loading index 0 reads back the website that was saved as selected.
            MainForm.LoadOtherWebsite(0);

            Assert.Equal("Angebote", MainForm.DirectoryNames[1]);
            Assert.Equal("Rechnung", MainForm.DocumentTypeNames[0]);
            Assert.Equal("Betrag", MainForm.WordsCollectionNames[0]);
        }
    }
}
