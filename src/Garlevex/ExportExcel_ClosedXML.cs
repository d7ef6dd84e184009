/*
 * Writes the rows of an ODBC product query into a one-sheet Excel workbook laid out as an elmeBex
 * product import, using ClosedXML. Row 1 gets 29 header names. Each reader row then becomes one
 * sheet row, filled from reader fields, from helpers for images, description and category, and
 * from fixed values. The file is saved only after every row has been read, and an exception is
 * logged and leaves the result false. When running from the IDE, the saved file is also copied
 * into a fixed download folder.
 */
using ClosedXML.Excel;
using System;
using System.CodeDom.Compiler;
using System.Data.Odbc; // Using statement for OdbcDataReader
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace Garlevex
{
    internal class ExportExcel_ClosedXML
    {
        //Export Functions
        //ElmeBex
        public static bool ElmeBex(OdbcDataReader reader, string Output)
        {
            bool _returned = false;

            if (reader.HasRows == true)
            {
               
                // Header order fixes the column numbers used below: index i lands in column i + 1,
                // so "ean" at index 26 is column 27.
                string[] HeaderArray = { "supplier_product_id", "Name", "description", "enabled", "price", "currency", "vat", "price_unit", "price_quantity", "order_increment", "hidden_price", "dispatch_time", "condition", "destination_countries", "country_of_dispatch", "shipping_pricing_external_id", "main_image_url", "other_images_urls", "lang", "original_language", "in_stock", "elmebex_category_path", "tier_price1", "tier_quantity1", "tier_price2", "tier_quantity2", "ean", "Hersteller", "manufacturer" };

                try
                { 
                    using (var workbook = new XLWorkbook())
                    {
                       
                            var worksheet = workbook.Worksheets.Add("elmeBex");
                            MyFunctions.AddPurMessage("Erstelle Excel-Sheet: elmeBex");

                        int column; 
                        for (column = 0; column < HeaderArray.Length; column++)
                            {
                                worksheet.Cell(1, column+ 1).Value = HeaderArray[column];
                      
                            }

                        int row = 2;
                        while (reader.Read())
                            {
                                string mainImageUrls = "";
                                string otherImageUrls = "";
                                // The same helper is called with two different number ranges to
                                // split the image URLs between the main-image column and the
                                // other-images column.
                                mainImageUrls = AFS.GetImageUrls(reader, 1, 2);
                                otherImageUrls = AFS.GetImageUrls(reader, 2, 11);
                                // The category falls back in three steps: the helper's result,
                                // then the extra field named by ElmeBexZusatzFeldName2, then the
                                // InsertCategorieID setting in the elmeBex INI section.
                                string elmeBexKategorie = ElmeBex_Main.Get_elmeBex_Kategorie(reader);
                                if (string.IsNullOrEmpty(elmeBexKategorie))
                                {
                                    elmeBexKategorie = reader[MyFunctions.ElmeBexZusatzFeldName2].ToString(); 
                                    if (string.IsNullOrEmpty(elmeBexKategorie))
                                    {
                                        elmeBexKategorie = MyFunctions.Get_InI("elmeBex", "InsertCategorieID", "951b1a55ebb344389362f0017225c86a", "");
                                    }
                                }
                                MyFunctions.AddPurMessage("Starte Export Artikelnummer: " + reader["Artikelnummer"]?.ToString());

                            worksheet.Cell(row, 1).Value = reader["Artikelnummer"].ToString(); // ID
                        worksheet.Cell(row, 2).Value = reader["Bezeichnung"].ToString();// Name
                        worksheet.Cell(row, 3).Value = AFS.Split_Werbetext(reader);
                        // MyGesperrt "1" writes 0, meaning disabled; any other value, including
                        // empty, writes 1.
                        worksheet.Cell(row, 4).Value = (reader["MyGesperrt"].ToString() == "1" ? 0 : 1); // Active
                        worksheet.Cell(row, 5).Value = reader["VK2"].ToString(); // VK2 AS Large Package Price
                        worksheet.Cell(row, 6).Value = "EUR";
                        worksheet.Cell(row, 7).Value = 19; // Ust %
                        worksheet.Cell(row, 8).Value = "piece"; // Basiseinheit
                        worksheet.Cell(row, 9).Value = 1;
                        worksheet.Cell(row, 10).Value = 1;// Abschnitt
                        worksheet.Cell(row, 11).Value = 0;
                        worksheet.Cell(row, 12).Value = 3;
                        worksheet.Cell(row, 13).Value = "new";
                        worksheet.Cell(row, 14).Value = "BE;EE;LT;AT;SE;CZ;HU;SK;PL;LU;IT;FI;BG;DK;FR;HR;PT;SI;ES;RO;NL;LV;GR;DE";
                        worksheet.Cell(row, 15).Value = "DE";
                        worksheet.Cell(row, 16).Value = "versand-palette";
                        worksheet.Cell(row, 17).Value = mainImageUrls;
                        worksheet.Cell(row, 18).Value = otherImageUrls;
                        worksheet.Cell(row, 19).Value = "de";
                        worksheet.Cell(row, 20).Value = "de";
                        // Only the exact text "1" marks the item as in stock; everything else
                        // writes 0.
                        worksheet.Cell(row, 21).Value = (reader["MyLieferbar"].ToString() == "1" ? 1 : 0);
                        worksheet.Cell(row, 22).Value = elmeBexKategorie;

                        string VK3 = reader["VK3"].ToString();
                        string VK4 = reader["VK4"].ToString();
                        string ZusatzFeld01 = reader["ZusatzFeld01"].ToString();
                        string ZusatzFeld02 = reader["ZusatzFeld02"].ToString();
                        if (!string.IsNullOrEmpty(VK3) &&
                            !string.IsNullOrEmpty(ZusatzFeld01) &&
                            Convert.ToDouble(VK3) > 0 &&
                            Convert.ToDouble(ZusatzFeld01) > 0)
                        {
                            worksheet.Cell(row, 23).Value = VK3;
                            worksheet.Cell(row, 24).Value = ZusatzFeld01;
                        }
                        // Tier 2 follows the same rule with VK4 and ZusatzFeld02, filling columns
                        // 25 and 26.
                        if (!string.IsNullOrEmpty(VK4) &&
                            !string.IsNullOrEmpty(ZusatzFeld02) &&
                            Convert.ToDouble(VK4) > 0 &&
                            Convert.ToDouble(ZusatzFeld02) > 0)
                        {
                            worksheet.Cell(row, 25).Value = VK4;
                            worksheet.Cell(row, 26).Value = ZusatzFeld02;
                        }
                        worksheet.Cell(row, 27).Value = reader["EANNummer"].ToString();
                        worksheet.Cell(row, 28).Value = reader["Hersteller"].ToString();
                        // The Hersteller value fills both the Hersteller and the manufacturer
                        // columns.
                        worksheet.Cell(row, 29).Value = reader["Hersteller"].ToString();

                            row++;
                    }
                            // Saving comes after the loop, so an exception on any row means no new
                            // file is written.
                            workbook.SaveAs(Output);
                            MyFunctions.AddPurMessage("Excel-Datei " + Output + " erstellt.");
                            _returned = true;
                    }
                }
                catch (Exception e)
                {
                   MyFunctions.LogError(e.Message, "ElmeBex");
                }

                finally
                {
                    // This runs whether saving succeeded or not, and copies only when a file
                    // exists at Output.
                    if(File.Exists(Output))
                    {
                        if(MyFunctions.IsRunningFromIDE())
                        {
                            bool returned = true;
                            string downloadDir = @"Z:\Downloads";

                            downloadDir = Path.Combine(downloadDir, Path.GetFileName(Output));
                            // An earlier copy is removed first because File.Copy without overwrite
                            // fails when the target exists. If the delete reports false, the copy
                            // is skipped.
                            if (File.Exists(downloadDir))
                            {
                                returned = FileSystem.SafeFileDelete(downloadDir);
                            }
                            if(returned == true)
                            {
                                if (File.Exists(Output))
                                {
                                    File.Copy(Output, downloadDir);
                                }
                            }
                        }
                    }
                }
            }

            return _returned;
        }

    }
}
