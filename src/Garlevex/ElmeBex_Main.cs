/*
 * Connects an AFS article table, read over ODBC, with the elmeBex REST API and the elmebex.com
 * search pages. Every API call first posts INI-held credentials to the OAuth endpoint and sends
 * the returned access token as a Bearer header. Insert, update and delete each select a different
 * slice of articles, split by whether the column named by ElmeBexZusatzFeldName1 already holds an
 * offer ID, and pass each row to ElmeBex_Offer. GetProducts writes offer and category IDs back
 * into AFS. The scraping helpers collect search-page prices into sets and write semicolon CSV,
 * which Convert_CSV_to_Excel can turn into a workbook. Export_To_elmeBex writes a dated Excel
 * export through a configurable exporter.
 */
using FontAwesome.Sharp;
using Microsoft.SharePoint.Client;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Net.Http.Headers;
using System.IO;
using System.Net.Http;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Collections.Generic;

using File = System.IO.File;
using System.Text.RegularExpressions;
using System.Globalization;
using Newtonsoft.Json.Linq;
using HtmlAgilityPack;
using System.Collections.Concurrent;
using System.Net;
using System.ServiceModel;
using WooCommerceNET;

namespace Garlevex
{
    /// <summary>
    /// Mixes static helpers with instance methods; the instance ones depend on the endpoint fields
    /// below, which are built from MyFunctions._apiUrl when the object is created, so a change to
    /// that base URL only affects objects created afterwards.
    /// </summary>
    public class ElmeBex_Main
	{
		/// <summary>
		/// Reads a semicolon CSV such as the one written by WriteSingleLineHeader and
		/// WriteSingleLineToCsv, and saves it as an .xlsx file with the same name in the same
		/// folder. All cells are stored as text. Any data row that has a later price below its
		/// second column is filled red.
		/// </summary>
		public static void Convert_CSV_to_Excel(string csvFilePath)
		{
			string excelFilePath = Path.Combine(Path.GetDirectoryName(csvFilePath), Path.GetFileNameWithoutExtension(csvFilePath) + ".xlsx");

			// EPPlus refuses to create a package until a license context is set, so this has to
			// run before the ExcelPackage is constructed.
			OfficeOpenXml.ExcelPackage.LicenseContext = OfficeOpenXml.LicenseContext.Commercial;
			using (OfficeOpenXml.ExcelPackage excelPackage = new OfficeOpenXml.ExcelPackage())
			{
				// Erstellen eines neuen Arbeitsblatts
				OfficeOpenXml.ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add("Tabelle1");

				// Lesen der CSV-Datei
				var lines = File.ReadAllLines(csvFilePath);
				// Excel rows and columns are 1-based, so the first CSV line lands in row 1 and the
				// first value in column A.
				int row = 1;
				foreach (var line in lines)
				{
					int col = 1;
					var values = line.Split(';');
					for (int i = 0; i < values.Length; i++)
					{
						worksheet.Cells[row, col].Value = values[i];
						col++;
					}

					// Row 1 is the header line and is never checked. A data row also needs at
					// least one value after the reference column before any comparison is made.
					if (row > 1 && values.Length > 2)
					{
						// The second column is the reference, such as VK2. Commas become dots so
						// "12,50" parses as 12.50 under the invariant culture. A value that still
						// does not parse, for example "1.234,56", which becomes "1.234.56", throws
						// a FormatException that is not caught here.
						decimal referenceValue = Convert.ToDecimal(values[1].Replace(',', '.'), CultureInfo.InvariantCulture);
						for (int i = 2; i < values.Length; i++)
						{
							// Blank cells are skipped. This includes the empty value produced by
							// the trailing semicolon that WriteSingleLineToCsv puts at the end of
							// each line.
							if (!string.IsNullOrWhiteSpace(values[i]))
							{
								decimal currentValue = Convert.ToDecimal(values[i].Replace(',', '.'), CultureInfo.InvariantCulture);
								// Example: for "A1;10,00;9,50;11", the reference is 10.00, and
								// 9.50 is below it, so columns 1 to 4 of that row turn red and the
								// loop stops at the first lower price.
								if (currentValue < referenceValue)
								{
									worksheet.Cells[row, 1, row, values.Length]
									.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
									worksheet.Cells[row, 1, row, values.Length]
									.Style.Fill.BackgroundColor.SetColor(Color.Red);
									break;
								}
							}
						}
					}

					row++;
				}

				var fileInfo2 = new FileInfo(excelFilePath);
				excelPackage.SaveAs(fileInfo2);
			}
		}



		//
		// oAuth
		//

		public string authenticationEndpoint = MyFunctions._apiUrl + "user/oauth2/authenticate";
		/// <summary>
		/// The refresh endpoint URL is built the same way as the authentication URL.
		/// </summary>
		public string RefreshURL = MyFunctions._apiUrl + "user/oauth2/refresh";
		/// <summary>
		/// Deserialisation target for the authentication response. Both tokens default to empty
		/// strings when the JSON lacks the keys.
		/// </summary>
		public class TokensResponse
        {
            public string accessToken { get; set; } = string.Empty;
            public string refreshToken { get; set; } = string.Empty;
        }

        /// <summary>
        /// Posts clientId, clientSecret and the decrypted email and password from the INI section
        /// "elmeBex" as a JSON object whose keys are the variable names. Returns the parsed tokens
        /// on a success status and null otherwise; network exceptions propagate to the caller's
        /// catch. Every API method calls this once per invocation, so nothing is cached between
        /// calls.
        /// </summary>
        private static async Task<TokensResponse> AuthenticateAndGetTokens(HttpClient client, string authenticationEndpoint)
        {
            var clientId = MyFunctions.Get_InI("elmeBex", "clientId", "", "");
            var clientSecret = MyFunctions.Get_InI("elmeBex", "clientSecret", "", "");
            // Email and password are stored through MyFunctions.Decrypt in the INI, while client
            // ID and secret are read as they stand.
            string email = MyFunctions.Decrypt(MyFunctions.Get_InI("elmeBex", "email", "", ""));
            string password = MyFunctions.Decrypt(MyFunctions.Get_InI("elmeBex", "password", "", ""));

            var requestData = new { clientId, clientSecret, email, password };
            var jsonContent = new StringContent(JsonConvert.SerializeObject(requestData), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await client.PostAsync(authenticationEndpoint, jsonContent);

            if (response.IsSuccessStatusCode)
            {
                var responseBody = await response.Content.ReadAsStringAsync();
                TokensResponse responseJson = JsonConvert.DeserializeObject<TokensResponse>(responseBody);
                return responseJson;
            }

            return null;
        }



        //
        // Insert, Update, Delete Offer
        //
        public async Task<int> DeleteAllOffers(string ArtikelNummer = "")
		{
			// Counts only rows for which ElmeBex_Offer.DeleteOffer returned true.
			int DeleteCounter = 0;

			AFS.DatabaseConnectionString = AFS.Create_AFS_ConnectionStrg();
			// Without a connection string or a configured offer-ID column, no query runs and 0 is
			// returned.
			if (AFS.DatabaseConnectionString != "" && MyFunctions.ElmeBexZusatzFeldName1 != "")
			{
				using (var connection = new OdbcConnection(AFS.DatabaseConnectionString))
				{
					try
					{
						connection.Open();

						// int.Parse throws FormatException on a non-numeric INI value. That
						// exception is not an OdbcException, so it leaves this method after the
						// finally block closes the connection.
						int Mandant = int.Parse(MyFunctions.Get_InI("AFS-Database", "Mandant", "1", ""));
						int ServerTyp = int.Parse(MyFunctions.Get_InI("AFS-Database", "Type", "1", ""));

						// Type 0 uses square-bracket quoting for identifiers (SQL Server style);
						// any other value uses backticks (MySQL style).
						string selectPart = ServerTyp == 0 ? "SELECT * FROM [artikel] WHERE (" : "SELECT * FROM `artikel` WHERE (";
						// Selects articles that still carry an offer ID and Bild1 but are now
						// offline, blocked or not deliverable. Missing values count as online,
						// unblocked and deliverable, so an article with all three columns NULL is
						// not selected. The opening parenthesis in selectPart closes right after
						// the three OR terms, so they bind together before the AND conditions.
						string commonConditions = ServerTyp == 0
								? $"COALESCE([internet], 1) = 0 OR COALESCE([Gesperrt], 0) = 1 OR COALESCE([Lieferbar], 1) = 0) AND [mandant] = '{Mandant}' AND COALESCE([{MyFunctions.ElmeBexZusatzFeldName1}], '') <> '' AND COALESCE([Bild1], '') <> ''"
								: $"COALESCE(`internet`, 1) = 0 OR COALESCE(`Gesperrt`, 0) = 1 OR COALESCE(`Lieferbar`, 1) = 0) AND `mandant` = '{Mandant}' AND COALESCE(`{MyFunctions.ElmeBexZusatzFeldName1}`, '') <> '' AND COALESCE(`Bild1`, '') <> ''";
						// ODBC parameters are positional "?" placeholders. The single parameter
						// added below is bound to this one, and its name is only a label.
						string artikelCondition = !string.IsNullOrEmpty(ArtikelNummer)
								? (ServerTyp == 0 ? " AND COALESCE([Artikelnummer], '') = ?" : " AND COALESCE(`Artikelnummer`, '') = ?")
								: (ServerTyp == 0 ? " AND COALESCE([Artikelnummer], '') <> ''" : " AND COALESCE(`Artikelnummer`, '') <> ''");
						string query = selectPart + commonConditions + artikelCondition;

						using (var command = new OdbcCommand(query, connection))
						{
							if (!string.IsNullOrEmpty(ArtikelNummer))
							{
								command.Parameters.Add("Artikelnummer", OdbcType.VarChar).Value = ArtikelNummer;
							}

							using (var reader = command.ExecuteReader())
							{
								if (reader.HasRows)
								{
									while (reader.Read())
									{
										// Rechecks the offer-ID column per row before a delete
										// request is made. Rows are processed one after another
										// while the reader stays open.
										if (reader[MyFunctions.ElmeBexZusatzFeldName1].ToString() != "")
                                        {
											ElmeBex_Offer elmeBex = new ElmeBex_Offer();
											bool OK = await elmeBex.DeleteOffer(reader);
											if (OK) DeleteCounter += 1;
										}
									}
								}
							}
						}
					}
					catch (OdbcException ex)
					{
						MyFunctions.LogError(ex.Message, "DeleteAllOffers");
					}
					finally
					{
						if (connection.State == ConnectionState.Open)
							connection.Close();
					}
				}
			}

			return DeleteCounter;
		}

        /// <summary>
        /// Offers every eligible article that has no offer ID yet. The count includes only rows
        /// where InsertOffer returned true.
        /// </summary>
        public async Task<int> InsertAllOffers(string ArtikelNummer = "")
        {
            int InsertCounter = 0;

            AFS.DatabaseConnectionString = AFS.Create_AFS_ConnectionStrg();
            if (AFS.DatabaseConnectionString != "" && MyFunctions.ElmeBexZusatzFeldName1 != "")
            {
                using (var connection = new OdbcConnection(AFS.DatabaseConnectionString))
                {
                    try
                    {
						int Mandant = int.Parse(MyFunctions.Get_InI("AFS-Database", "Mandant", "1", ""));
						int ServerTyp = int.Parse(MyFunctions.Get_InI("AFS-Database", "Type", "1", ""));
						// Mirror image of the delete filter: online, unblocked, deliverable,
						// within the Mandant, and with an empty offer-ID column. The parenthesis
						// opened here is closed by bildCondition, so the three parts must stay
						// concatenated in this order.
						string baseQuery = ServerTyp == 0
                            ? $"SELECT * FROM [artikel] WHERE (COALESCE([internet],1) = 1 AND COALESCE([Gesperrt], 0) = 0 AND COALESCE([Lieferbar], 1) = 1 AND [mandant] = '{Mandant}' AND COALESCE([{MyFunctions.ElmeBexZusatzFeldName1}], '') = ''"
                            : $"SELECT * FROM `artikel` WHERE (COALESCE(`internet`,1) = 1 AND COALESCE(`Gesperrt`, 0) = 0 AND COALESCE(`Lieferbar`, 1) = 1 AND `mandant` = '{Mandant}' AND COALESCE(`{MyFunctions.ElmeBexZusatzFeldName1}`, '') = ''";
						string artikelCondition = !string.IsNullOrEmpty(ArtikelNummer)
								? (ServerTyp == 0 ? " AND [Artikelnummer] = ?" : " AND `Artikelnummer` = ?")
								: (ServerTyp == 0 ? " AND COALESCE([Artikelnummer], '') <> ''" : " AND COALESCE(`Artikelnummer`, '') <> ''");
						string bildCondition = ServerTyp == 0 ? " AND COALESCE([Bild1], '') <> '')" : " AND COALESCE(`Bild1`, '') <> '')";
						string query = baseQuery + artikelCondition + bildCondition;



						connection.Open();


                        using (var command = new OdbcCommand(query, connection))
                        {
                            if (!string.IsNullOrEmpty(ArtikelNummer))
                            {
                                command.Parameters.Add("Artikelnummer", OdbcType.VarChar).Value = ArtikelNummer;
                            }

                            using (var reader = command.ExecuteReader()) 
                            {
                                if (reader.HasRows)
                                {
                                    while (reader.Read())
                                    {
                                            ElmeBex_Offer elmeBex = new ElmeBex_Offer();
                                            bool OK = await elmeBex.InsertOffer(reader, true);
                                            if (OK) InsertCounter += 1;
                                    }
                                }
                            }
                        }
                    }
                    catch (OdbcException ex)
                    {
                        MyFunctions.LogError(ex.Message, "InsertAllOffers");
                    }
                    finally
                    {
                        if (connection.State == ConnectionState.Open)
                            connection.Close();
                    }
                }
            }

            return InsertCounter;
        }

		/// <summary>
		/// Sends updates for eligible articles that already hold an offer ID. Together with
		/// InsertAllOffers, this covers every eligible article with an article number and Bild1:
		/// those without an ID are inserted, those with one are updated.
		/// </summary>
		public async Task<int> UpdateAllOffers(string ArtikelNummer = "")
		{
			int UpdateCounter = 0;

			AFS.DatabaseConnectionString = AFS.Create_AFS_ConnectionStrg();
			if (AFS.DatabaseConnectionString != "" && MyFunctions.ElmeBexZusatzFeldName1 != "")
			{
				using (var connection = new OdbcConnection(AFS.DatabaseConnectionString))
				{
					try
					{
						connection.Open();

						int Mandant = int.Parse(MyFunctions.Get_InI("AFS-Database", "Mandant", "1", ""));
						int ServerTyp = int.Parse(MyFunctions.Get_InI("AFS-Database", "Type", "1", ""));
						// Same filter as InsertAllOffers except that the offer-ID column must be
						// non-empty.
						string baseQuery = ServerTyp == 0
								? $"SELECT * FROM [artikel] WHERE (COALESCE([internet],1) = 1 AND COALESCE([Gesperrt], 0) = 0 AND COALESCE([Lieferbar], 1) = 1 AND [mandant] = '{Mandant}' AND COALESCE([{MyFunctions.ElmeBexZusatzFeldName1}], '') <> ''"
								: $"SELECT * FROM `artikel` WHERE (COALESCE(`internet`,1) = 1 AND COALESCE(`Gesperrt`, 0) = 0 AND COALESCE(`Lieferbar`, 1) = 1 AND `mandant` = '{Mandant}' AND COALESCE(`{MyFunctions.ElmeBexZusatzFeldName1}`, '') <> ''";
						string artikelCondition = !string.IsNullOrEmpty(ArtikelNummer)
								? (ServerTyp == 0 ? " AND [Artikelnummer] = ?" : " AND `Artikelnummer` = ?")
								: (ServerTyp == 0 ? " AND COALESCE([Artikelnummer], '') <> ''" : " AND COALESCE(`Artikelnummer`, '') <> ''");
						string bildCondition = ServerTyp == 0 ? " AND COALESCE([Bild1], '') <> '')" : " AND COALESCE(`Bild1`, '') <> '')";
						string query = baseQuery + artikelCondition + bildCondition;

						using (var command = new OdbcCommand(query, connection))
						{
							if (!string.IsNullOrEmpty(ArtikelNummer))
							{
								command.Parameters.Add("Artikelnummer", OdbcType.VarChar).Value = ArtikelNummer;
							}

							using (var reader = command.ExecuteReader())
							{
								if (reader.HasRows)
								{
									while (reader.Read())
									{
										ElmeBex_Offer elmeBex = new ElmeBex_Offer();
										bool OK = await elmeBex.UpdateOffer(reader);
										if (OK) UpdateCounter += 1;
									}
								}
							}
						}
					}
					catch (OdbcException ex)
					{
						MyFunctions.LogError(ex.Message, "UpdateAllOffers");
					}
					finally
					{
						if (connection.State == ConnectionState.Open)
							connection.Close();
					}
				}
			}

			return UpdateCounter;
		}

		//
		// Get Product Kategorie
		//
		public async Task<string> GetProduct(string productId, bool OnlyCategorieID = false)
		{
            string Response = "";

			try
			{
				var Endpoint = MyFunctions._apiUrl + "v2/offers/" + productId;

				using (HttpClient client = new HttpClient())
				{
					var tokens = await AuthenticateAndGetTokens(client, authenticationEndpoint); //Authentifizieren und Tokens erhalten

					if (tokens != null)
					{
						var accessToken = tokens.accessToken;
						client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

						HttpResponseMessage response = await client.GetAsync(Endpoint);

						if (response.IsSuccessStatusCode)
						{
							string responseBody = await response.Content.ReadAsStringAsync();
							try
							{
								JObject jObject = JObject.Parse(responseBody);

								// Missing keys fall back to fixed defaults. The category falls
								// back to "", which lets Update_elmeBex_CategorieID_in_AFS treat
								// an offer without a category as no result.
								var supplierProductId = (string)jObject["supplierMetaData"]?["supplierProductId"] ?? "Standardwert";
								var elmebexCategoryId = (string)jObject["supplierMetaData"]?["elmebexCategoryId"] ?? "";
								var AtikelName = (string)jObject["name"]?["de"] ?? "Standardname";

								if (OnlyCategorieID)
                                {
									Response = elmebexCategoryId;
								}
								else
								{
									Response = "Name: " + AtikelName + " " + Environment.NewLine
									+ "Artikelnummer: " + supplierProductId + Environment.NewLine
									+ "elmeBex-Categorie-ID: " + elmebexCategoryId;

								}

								Console.WriteLine(Response);
							}
							catch (Exception ex)
							{
								MyFunctions.LogError("GetProducts GetProduct fehlgeschlagen: " + ex.Message, "GetProduct");
							}
						}
						else
							MyFunctions.LogError(productId + " Function GetProduct fehlgeschlagen: " + response.ReasonPhrase, "GetProduct");
					}
					else
						MyFunctions.LogError("Authentifizierung fehlgeschlagen", "GetProduct");
				}
			}
			catch (Exception ex)
			{
				MyFunctions.LogError(ex.Message, "GetProduct");
			}

			return Response;
		}



		/// <summary>
		/// Sets ThreadIsRunning_ElmeBex for the duration of the call. Every exception inside is
		/// caught, so the flag is cleared again at the end even after a logged failure.
		/// </summary>
		public async Task<int> Getshipping_Pricings()
		{
			int Counter = 0;
			int MaxCounter = 0;
			MainVars.ThreadIsRunning_ElmeBex = true;

			if (MyFunctions.ElmeBexZusatzFeldName1 != "")
			{
				try
				{
					// The limit parameter asks for up to 1000 pricing entries in one request.
					var EndPoint = MyFunctions._apiUrl + "v2/shipping/pricing?limit=1000";

					using (HttpClient client = new HttpClient())
					{
						var tokens = await AuthenticateAndGetTokens(client, authenticationEndpoint); //Authentifizieren und Tokens erhalten

						if (tokens != null)
						{
							var accessToken = tokens.accessToken;
							client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

							HttpResponseMessage response = await client.GetAsync(EndPoint);
							if (response.IsSuccessStatusCode)
							{
								string responseBody = await response.Content.ReadAsStringAsync();

								try
								{
									dynamic parsedData = JsonConvert.DeserializeObject(responseBody);

								}
								catch (Exception ex)
								{
									MyFunctions.LogError("Getshipping_Pricings GetProduct fehlgeschlagen: " + ex.Message, "Getshipping_Pricings");
								}
							}
							else
								MyFunctions.LogError("Function Getshipping_Pricings fehlgeschlagen: " + response.ReasonPhrase, "Getshipping_Pricings");
						}
						else
							MyFunctions.LogError("Authentifizierung fehlgeschlagen", "Getshipping_Pricings");
					}
				}
				catch (Exception ex)
				{
					MyFunctions.LogError(ex.Message, "Getshipping_Pricings");
				}
			}

			MainVars.ThreadIsRunning_ElmeBex = false;
			if (MaxCounter > 0)	return Counter;
			else return 0;
		}


		/// <summary>
		/// Downloads up to 1000 offers and matches each to an AFS article, first by Artikelnummer
		/// equal to the supplier product ID and then by Bezeichnung equal to the German name. It
		/// stores the offer ID in the first extra column and, if enabled, the category ID in the
		/// second. It returns the number of matched offers, or 0 when the response held none.
		/// </summary>
		public async Task<int> GetProducts()
		{
			int Counter = 0;
			int MaxCounter = 0;
			MainVars.ThreadIsRunning_ElmeBex = true;

			if (MyFunctions.ElmeBexZusatzFeldName1 != "")
			{
				try
				{
					var EndPoint = MyFunctions._apiUrl + "v2/offers?limit=1000";

					using (HttpClient client = new HttpClient())
					{
						var tokens = await AuthenticateAndGetTokens(client, authenticationEndpoint); //Authentifizieren und Tokens erhalten

						if (tokens != null)
						{
							var accessToken = tokens.accessToken;
							client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

							HttpResponseMessage response = await client.GetAsync(EndPoint);
							if (response.IsSuccessStatusCode)
							{
								string responseBody = await response.Content.ReadAsStringAsync();

								try
								{
                                    MyFunctions.Write_Missing_INI("elmeBex", "Reset_ZusatzFeld1_Before_Update_Product", "0", "");
                                    // The reset runs only when the INI value read back is "1". It
                                    // runs before the response is parsed, so a later parse failure
                                    // leaves the column cleared.
                                    if (MyFunctions.Get_InI("elmeBex", "Reset_ZusatzFeld1_Before_Update_Product", "1", "") == "1")
                                    {
                                        AFS.Reset_ZusatzFelder(MyFunctions.ElmeBexZusatzFeldName1);
                                    }

                                    MyFunctions.Write_Missing_INI("elmeBex", "UpdateCategorieID", "0", "");
                                    // The category column is handled only when UpdateCategorieID
                                    // is "1" and a second column name is configured; its own reset
                                    // flag works like the one above.
                                    if (MyFunctions.Get_InI("elmeBex", "UpdateCategorieID", "0", "") == "1" && MyFunctions.ElmeBexZusatzFeldName2 != "")
									{
                                        MyFunctions.Write_Missing_INI("elmeBex", "Reset_ZusatzFeld2_Before_Update_Categories", "0", "");
                                        if (MyFunctions.Get_InI("elmeBex", "Reset_ZusatzFeld2_Before_Update_Categories", "1", "") == "1")
                                        {
                                            AFS.Reset_ZusatzFelder(MyFunctions.ElmeBexZusatzFeldName2);
                                        }
                                    }


                                dynamic parsedData = JsonConvert.DeserializeObject(responseBody);

								if (parsedData != null)
								{
									// Dynamic member access throws when an offer lacks
									// supplierMetaData or name. The inner catch then logs the
									// error and the remaining offers are not processed.
									foreach (var offer in parsedData.offers)
									{
										MaxCounter += 1;

                                        bool OK = false;
										string id = offer.id;
										string supplierProductId = offer.supplierMetaData.supplierProductId;
										string nameGerman = offer.name.de;
										string elmebexCategoryId = offer.supplierMetaData.elmebexCategoryId;

										Console.WriteLine("ID: " + id);
										Console.WriteLine("Supplier Product ID: " + supplierProductId);
										Console.WriteLine("Name in German: " + nameGerman);
                                        Console.WriteLine("Elmebex Category ID: " + elmebexCategoryId);

										//Artikel mit Hilfe der Artikelnummer in AFS suchen
										if (supplierProductId != "")
										{
											// If the article-number match fails and the German
											// name is empty, no name lookup is tried, so OK stays
											// false.
											OK = AFS.Update_elmeBex_Zusatzfelder_in_AFS("Artikelnummer", supplierProductId, MyFunctions.ElmeBexZusatzFeldName1, id);
											if (!OK) //Artikel mit Hilfe der Artikelbezeichnung in AFS suchen
											{
                                                if (nameGerman != "") OK = AFS.Update_elmeBex_Zusatzfelder_in_AFS("Bezeichnung", nameGerman, MyFunctions.ElmeBexZusatzFeldName1, id);
                                            }
										}
										else//Artikel mit Hilfe der Artikelbezeichnung in AFS suchen
											OK = AFS.Update_elmeBex_Zusatzfelder_in_AFS("Bezeichnung", nameGerman, MyFunctions.ElmeBexZusatzFeldName1, id);

                                        MyFunctions.Write_Missing_INI("elmeBex", "UpdateCategorieID", "0", "");
                                        // When this block runs, OK ends up holding the result of
                                        // the category write, not the offer-ID write. An offer
                                        // then counts only if its category was stored.
                                        if (MyFunctions.Get_InI("elmeBex", "UpdateCategorieID", "0", "") == "1" && MyFunctions.ElmeBexZusatzFeldName2 != "" && elmebexCategoryId != "")
                                        {
                                            if (supplierProductId != "")
                                            {
                                                OK = AFS.Update_elmeBex_Zusatzfelder_in_AFS("Artikelnummer", supplierProductId, MyFunctions.ElmeBexZusatzFeldName2, elmebexCategoryId);
                                                if (!OK) //Artikel mit Hilfe der Artikelbezeichnung in AFS suchen
                                                {
                                                    if (nameGerman != "") OK = AFS.Update_elmeBex_Zusatzfelder_in_AFS("Bezeichnung", nameGerman, MyFunctions.ElmeBexZusatzFeldName2, elmebexCategoryId);
                                                }
                                            }
                                            else//Artikel mit Hilfe der Artikelbezeichnung in AFS suchen
                                                OK = AFS.Update_elmeBex_Zusatzfelder_in_AFS("Bezeichnung", nameGerman, MyFunctions.ElmeBexZusatzFeldName2, elmebexCategoryId);
                                        }

                                        // Unmatched offers only have their supplier product ID
                                        // printed to the console.
                                        if (OK) Counter += 1;
										else
										{
											Console.Write(supplierProductId);
											supplierProductId = "";
										}
									}
								}
							}
                                catch (Exception ex)
								{
									MyFunctions.LogError("GetProducts GetProduct fehlgeschlagen: " + ex.Message, "GetProducts");
								}
							}
							else
								MyFunctions.LogError("GetProducts GetProduct fehlgeschlagen: " + response.ReasonPhrase, "GetProducts");

						}
						else
							MyFunctions.LogError("Authentifizierung fehlgeschlagen", "GetProducts");
					}
				}
				catch (Exception ex)
				{
					MyFunctions.LogError(ex.Message, "GetProducts");
				}
			}
			MainVars.ThreadIsRunning_ElmeBex = false;
			if (MaxCounter > 0)
				return Counter;
			else return 0;
		}



		/// <summary>
		/// Refills the category column for every article in the Mandant that has an offer ID by
		/// calling GetProduct per row. Each row means one authentication and one request, done one
		/// after another while the ODBC reader stays open. The return value counts successful
		/// writes to the second column.
		/// </summary>
		public async Task<int> Update_elmeBex_CategorieID_in_AFS()
        {
            int Counter = 0;

			AFS.DatabaseConnectionString = AFS.Create_AFS_ConnectionStrg();
			if (AFS.DatabaseConnectionString != "" && MyFunctions.ElmeBexZusatzFeldName1 != "" && MyFunctions.ElmeBexZusatzFeldName2 != "")
			{
				try
				{
					using (var connection = new OdbcConnection(AFS.DatabaseConnectionString))
					{
						connection.Open();

						int ServerTyp = int.Parse(MyFunctions.Get_InI("AFS-Database", "Type", "1", ""));
						int Mandant = int.Parse(MyFunctions.Get_InI("AFS-Database", "Mandant", "1", ""));

						// Mandant is placed inside IN (...) as a single number, so only that one
						// Mandant is read.
						string query = ServerTyp == 0
							? $"SELECT * FROM [artikel] WHERE ([Mandant] IN ({Mandant}) AND COALESCE([{MyFunctions.ElmeBexZusatzFeldName1}], '') <> '')"
							: $"SELECT * FROM `artikel` WHERE (`Mandant` IN ({Mandant}) AND COALESCE(`{MyFunctions.ElmeBexZusatzFeldName1}`, '') <> '')";



						using (var command = new OdbcCommand(query, connection))
						{
							using (var reader = command.ExecuteReader())
							{
								if (reader.HasRows)
								{
									while (reader.Read())
									{
										string ZusatzFeld = reader[MyFunctions.ElmeBexZusatzFeldName1].ToString();

										if(ZusatzFeld != "")
										{
											// "" here means the request failed or the offer has no
											// category, and the article is skipped in both cases.
											string Ergebniss = await GetProduct(ZusatzFeld, true);
											if(Ergebniss != "")
											{
												// The article is addressed by its "Artikel" column,
												// not by Artikelnummer.
												bool OK = AFS.Update_AFS_Artikel_ZusatzFeld(reader["Artikel"].ToString(), MyFunctions.ElmeBexZusatzFeldName2, Ergebniss);

												if(OK) Counter += 1;
											}
										}
									}
								}
							}
						}
					}
				}
				catch (OdbcException ex)
				{
					// The specific OdbcException handler has to come before the general one; parse
					// errors from the INI values end up in the second.
					MyFunctions.LogError(ex.Message, "Update_elmeBex_CategorieID_in_AFS");
				}
				catch (Exception ex)
				{
					MyFunctions.LogError(ex.Message, "Update_elmeBex_CategorieID_in_AFS");
				}
			}

			return Counter;
		}




		//
		// Funktionen für die elmeBex API
		//
		public static void Write_elmeBex_api_ErrorLog(string strLog)
        {
            MyFunctions.Write_Missing_INI("elmeBex", "WriteApi_Error_LogFile", "0", "");
            if (MyFunctions.Get_InI("elmeBex", "WriteApi_Error_LogFile", "1", "") != "1") return;

            try
            {
                var PktPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), MyFunctions.PKtFolderName);
                var filePath = Path.Combine(PktPath, "elmeBex_error_log.txt");

                // CreateDirectory does nothing when the folder exists, so it can run before every
                // append. File errors are only echoed to the console.
                Directory.CreateDirectory(PktPath);
                using (StreamWriter writer = File.AppendText(filePath))
                {
                    writer.WriteLine(DateTime.Now.ToString("dd.MM.yyyy HH:mm") + ": " + Environment.NewLine + strLog);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error writing to log: " + ex.Message);
            }
        }
        /// <summary>
        /// Maps the Warengruppe column of the current row to a fixed elmeBex category ID by exact
        /// string match. Groups 4–6 and 31 share one ID, and 21 and 28 share another. Group "22"
        /// and every unlisted or padded value such as "04" return "".
        /// </summary>
        public static string Get_elmeBex_Kategorie(OdbcDataReader reader)
        {
            string CategorieID = "";

            string elmebexCategory = reader["Warengruppe"].ToString();
            switch (elmebexCategory)
            {
                case "4":
                case "5":
                case "6":
                    CategorieID = "0e6f8349ea10429c9df35a12862b282c";
                    break;
                case "8":
                case "9":
                case "10":
                case "11":
                case "12":
                case "13":
                    CategorieID = "fc2f8780bf7e4910b04b8d93007edb00";
                    break;
                case "18":
                case "19":
                case "20":
                    CategorieID = "dbc23aaf65544e90b11aa43e573a0a17";
                    break;
                case "21":
                    CategorieID = "7a1221b44c48433da62e0bcbe762fbf7";
                    break;
                case "22":
                    break;
                case "23":
                    CategorieID = "5e22bd8c16d74fa3a9638b3fe65a652f";
                    break;
                case "24":
                case "25":
                    CategorieID = "56d09461335f4f1c965f626208b093e7";
                    break;
                case "28":
                    CategorieID = "7a1221b44c48433da62e0bcbe762fbf7";
                    break;
                case "29":
                case "30":
                    CategorieID = "951b1a55ebb344389362f0017225c86a";
                    break;
                case "31":
                    CategorieID = "0e6f8349ea10429c9df35a12862b282c";
                    break;
            }

            return CategorieID;

        }

        /// <summary>
        /// Treats two (article number, price) pairs as equal when both parts match. Decimal
        /// equality is numeric, so 8.5 and 8.50 are one entry, and equal decimals give equal hash
        /// codes, which keeps the XOR hash consistent. A null article number throws in GetHashCode.
        /// </summary>
        private class PriceComparer : IEqualityComparer<(string, decimal)>
        {
            public bool Equals((string, decimal) x, (string, decimal) y)
            {
                return x.Item1 == y.Item1 && x.Item2 == y.Item2;
            }

            public int GetHashCode((string, decimal) obj)
            {
                return obj.Item1.GetHashCode() ^ obj.Item2.GetHashCode();
            }
        }

        /// <summary>
        /// Writes one "article;price" line per pair. DoAppend false overwrites the file. Prices use
        /// the current culture's number format, so 8.5 is written as "8,5" under a German culture.
        /// Only IOException is caught.
        /// </summary>
        public static void WriteToCsv(List<(string, decimal)> prices, string filePath, bool DoAppend = false)
        {
			try
			{
				using (StreamWriter writer = new StreamWriter(filePath, DoAppend))
				{
					foreach (var (artikelNummer, price) in prices)
					{
						writer.WriteLine($"{artikelNummer};{price}");
					}
				}
				Console.WriteLine($"Daten in {filePath} gespeichert.");
			}
			catch (IOException e)
			{
				Console.WriteLine("Fehler beim Schreiben der Datei: " + e.Message);
			}
		}

		/// <summary>
		/// Writes the column header for the single-line format: article number, the VK2 reference
		/// and twelve price columns. Two CollectPriceLine calls with the default limit of 5 parse
		/// at most 10 prices, which fits.
		/// </summary>
		public static void WriteSingleLineHeader(string filePath, bool DoAppend = false)
		{
			try
			{
				using (StreamWriter writer = new StreamWriter(filePath, DoAppend))
				{
					writer.WriteLine($"Artikelnummer;IVG;Preis1;Preis2;Preis3;Preis4;Preis5;Preis6;Preis7;Preis8;Preis9;Preis10;Preis11;Preis12;" );
				}
				Console.WriteLine($"Daten in {filePath} angehängt.");
			}
			catch (IOException e)
			{
				Console.WriteLine("Fehler beim Schreiben der Datei: " + e.Message);
			}
		}

		/// <summary>
		/// Writes one line per article: key, the VK2 string as given, the distinct prices in
		/// ascending order, and a trailing semicolon. Example under a German culture: "A1", "12,50"
		/// and {9.99, 8.5} give "A1;12,50;8,5;9,99;". Articles for which no price was parsed have
		/// no key, so they produce no line.
		/// </summary>
		public static void WriteSingleLineToCsv(Dictionary<string, HashSet<decimal>> pricesDict, string VK2, string filePath, bool DoAppend = false)
		{
			try
			{
				using (StreamWriter writer = new StreamWriter(filePath, DoAppend))
				{
					foreach (var kvp in pricesDict)
					{
						string allPricesForArtikelnummer = string.Join(";", kvp.Value.OrderBy(p => p));
						writer.WriteLine($"{kvp.Key};{VK2};{allPricesForArtikelnummer};");
					}
				}
				Console.WriteLine($"Daten in {filePath} angehängt.");
			}
			catch (IOException e)
			{
				Console.WriteLine("Fehler beim Schreiben der Datei: " + e.Message);
			}
		}

		/// <summary>
		/// Merges all prices from the ascending and descending search results into one set, so a
		/// price seen on both pages appears once. The set is then written sorted by price. The
		/// returned path also covers an empty file, because WriteToCsv creates the file even for an
		/// empty list.
		/// </summary>
		public async Task<string> SingleElmeBexAbruf(string artikelNummer, string OutOut, bool DoAppend = false)
        {
			var priceSet = new HashSet<(string, decimal)>(new PriceComparer());
			await CollectPrices("https://elmebex.com/de/search/?q=" + artikelNummer + "&sort=price_asc", artikelNummer, priceSet);
			await CollectPrices("https://elmebex.com/de/search/?q=" + artikelNummer + "&sort=price_desc", artikelNummer, priceSet);

			var sortedPrices = priceSet.OrderBy(p => p.Item2).ToList();
			WriteToCsv(sortedPrices, OutOut, DoAppend);

			if (File.Exists(OutOut))
			{
				return OutOut;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Writes the header with the caller's DoAppend and then always appends the data line, so
		/// the header comes first. With DoAppend true, each call adds another header line.
		/// </summary>
		public async Task<string> SingleElmeBexAbrufLine(string artikelNummer, string VK2, string OutOut, bool DoAppend = false)
		{
			var pricesDict = new Dictionary<string, HashSet<decimal>>();
			await CollectPriceLine("https://elmebex.com/de/search/?q=" + artikelNummer + "&sort=price_asc", artikelNummer, pricesDict);
			await CollectPriceLine("https://elmebex.com/de/search/?q=" + artikelNummer + "&sort=price_desc", artikelNummer, pricesDict);

			WriteSingleLineHeader(OutOut, DoAppend);
			WriteSingleLineToCsv(pricesDict, VK2, OutOut, true);

			if (File.Exists(OutOut))
			{
				return OutOut;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Uses only the ascending search, so at most the first five parseable prices are kept, and
		/// it writes no header. It returns 1 when the output file exists afterwards and 0
		/// otherwise.
		/// </summary>
		public async Task<int> Get_elmeBex_Preis(string artikelNummer, string VK2, string OutOut, bool DoAppend = false)
		{
			var pricesDict = new Dictionary<string, HashSet<decimal>>();
			await CollectPriceLine("https://elmebex.com/de/search/?q=" + artikelNummer + "&sort=price_asc", artikelNummer, pricesDict);

			WriteSingleLineToCsv(pricesDict, VK2, OutOut, DoAppend);

			if (File.Exists(OutOut))
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}


		/// <summary>
		/// Scrapes one search page and adds up to limit parsed prices for artikelNummer to
		/// pricesDict. The counter rises for every parsed node, including duplicates the HashSet
		/// ignores, so limit caps nodes rather than distinct prices. Network and parsing errors go
		/// only to the console, and whatever was added before them stays in the dictionary.
		/// </summary>
		public static async Task CollectPriceLine(string url, string artikelNummer, Dictionary<string, HashSet<decimal>> pricesDict, int limit = 5)
		{
			try
			{
				HttpClient httpClient = new HttpClient();
				string html = await httpClient.GetStringAsync(url);
				HtmlDocument htmlDocument = new HtmlDocument();
				htmlDocument.LoadHtml(html);
				// HtmlAgilityPack returns null rather than an empty collection when the XPath
				// matches nothing, hence the null check.
				var priceNodes = htmlDocument.DocumentNode.SelectNodes("//div[contains(@class, 'priceWithLogo_hsdnw')]");
				if (priceNodes != null)
				{
					int count = 0;
					foreach (var node in priceNodes)
					{
						if (count >= limit) break;

						// Zuerst versuchen, die 'approximate' Preise zu erfassen
						var priceNode = node.SelectSingleNode(".//span[contains(@class, 'price approximate')]");

						// Wenn kein 'approximate' Preis gefunden wird, auf normale 'price' Klasse zurückgreifen
						if (priceNode == null)
						{
							// This fallback matches any span whose class contains "price", which
							// includes the "price approximate" spans preferred above.
							priceNode = node.SelectSingleNode(".//span[contains(@class, 'price')]");
						}

						if (priceNode != null)
						{
							string priceText = priceNode.InnerText.Trim();
							string formattedPrice = FormatPrice(priceText);

							decimal parsedPrice;
							// TryParse uses the current culture. FormatPrice keeps the comma, so
							// "1234,56" reads as 1234.56 under a German culture.
							if (decimal.TryParse(formattedPrice, out parsedPrice))
							{
								if (!pricesDict.ContainsKey(artikelNummer))
								{
									pricesDict[artikelNummer] = new HashSet<decimal>();
								}
								pricesDict[artikelNummer].Add(parsedPrice);
								count++;
							}
						}
					}
				}
				else
				{
					Console.WriteLine($"Keine Preisinformationen auf der URL {url} gefunden.");
				}
			}
			catch (HttpRequestException e)
			{
				Console.WriteLine($"Netzwerkfehler bei URL {url}: {e.Message}");
			}
			catch (Exception e)
			{
				Console.WriteLine($"Fehler bei der Verarbeitung der URL {url}: {e.Message}");
			}
		}


		/// <summary>
		/// Same scraping as CollectPriceLine but with no limit, collecting (article, price) pairs
		/// into a set that uses PriceComparer.
		/// </summary>
		private static async Task CollectPrices(string url, string artikelNummer, HashSet<(string, decimal)> priceSet)
		{
			try
			{
				HttpClient httpClient = new HttpClient();
				string html = await httpClient.GetStringAsync(url);
				HtmlDocument htmlDocument = new HtmlDocument();
				htmlDocument.LoadHtml(html);

				var priceNodes = htmlDocument.DocumentNode.SelectNodes("//div[contains(@class, 'priceWithLogo_hsdnw')]");
				if (priceNodes != null)
				{
					foreach (var node in priceNodes)
					{
						var priceNode = node.SelectSingleNode(".//span[contains(@class, 'price approximate')]")
										?? node.SelectSingleNode(".//span[contains(@class, 'price')]");

						if (priceNode != null)
						{
							string priceText = priceNode.InnerText.Trim();
							string formattedPrice = FormatPrice(priceText);

							decimal parsedPrice;
							if (decimal.TryParse(formattedPrice, out parsedPrice))
							{
								priceSet.Add((artikelNummer, parsedPrice));
							}
						}
					}
				}
				else
				{
					Console.WriteLine($"Keine Preisinformationen auf der URL {url} gefunden.");
				}
			}
			catch (HttpRequestException e)
			{
				Console.WriteLine($"Netzwerkfehler bei URL {url}: {e.Message}");
			}
			catch (Exception e)
			{
				Console.WriteLine($"Fehler bei der Verarbeitung der URL {url}: {e.Message}");
			}
		}

		/// <summary>
		/// Keeps only digits and commas. Example: "1.234,56 €" becomes "1234,56" and "ab 9,99"
		/// becomes "9,99". Text with no digits becomes "", which TryParse rejects.
		/// </summary>
		private static string FormatPrice(string priceText)
		{
			// Entfernt alle Zeichen außer Ziffern und Komma (für dezimale Darstellung)
			string numericPart = Regex.Replace(priceText, @"[^\d,]", "");

			// Ersetzt Punkt als Tausendertrennzeichen durch nichts
			numericPart = numericPart.Replace(".", "");

			return numericPart;
		}


		/// <summary>
		/// Strips every invalid file-name and path character. Example: "A/B:C" becomes "ABC".
		/// Characters that appear in both lists are simply removed twice, and an empty name stays
		/// empty.
		/// </summary>
		public static string MakeValidFileName(string name)
		{
			string invalidChars = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars());
			foreach (char c in invalidChars)
			{
				name = name.Replace(c.ToString(), "");
			}
			return name;
		}

		/// <summary>
		/// Builds an Excel export of the articles cleared for the web and returns its path, or ""
		/// when the old file cannot be deleted, no connection string exists, no row matches, or the
		/// exporter fails.
		/// </summary>
		public static string Export_To_elmeBex(bool LokalUser = false)
        {
			string MyResult = "";

			string targetFolder = "";
			// LokalUser writes to the program folder in the user's documents. Otherwise it writes
			// to the shared documents folder, where FileSystem.DeleteOldFiles runs with a ten-day
			// span.
			if (LokalUser) { 
				targetFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), MyFunctions.PKtFolderName);
				if (!Directory.Exists(targetFolder))
				{
					Directory.CreateDirectory(targetFolder);
				}
			}
			else
			{
				targetFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), MyFunctions.PKtFolderName);
				if (!Directory.Exists(targetFolder))
				{
					Directory.CreateDirectory(targetFolder);
				}
				FileSystem.DeleteOldFiles(targetFolder, TimeSpan.FromDays(10));
			}

			


            // The date is turned into text and parsed back under the current culture, then
            // formatted as yyyy_MM_dd. This gives one file name per day, so a second run on the
            // same day targets the same file.
            string fullDate = DateTime.Now.ToString();
			string date_only = System.Convert.ToDateTime(fullDate).ToString("yyyy_MM_dd");

			string fileName = "elmeBex_" + date_only + ".xlsx";

			string MyOutputFilename = Path.Combine(targetFolder, fileName);
	

			// delete the target file if not in use
			if (FileSystem.SafeFileDelete(MyOutputFilename) == true)
			{
				string ConnectionStrg = AFS.Create_AFS_ConnectionStrg();
				if (ConnectionStrg != "")
				{
                    int Mandant = int.Parse(MyFunctions.Get_InI("AFS-Database", "Mandant", "1", ""));
                    int ServerTyp = int.Parse(MyFunctions.Get_InI("AFS-Database", "Type", "1", ""));

                    // The INI key is read with a default of "1", so the Bestand > 0 condition
                    // applies unless it is set to something else.
                    bool BestandErforderlich = MyFunctions.Get_InI("elmeBex", "Bestand_Erfoderlich", "1", "") == "1"? true : false;
					string strSQL;

                    //wenn in der INI ein Bestand erforderlich ist, nur Artikel mit Bestand > 0 zur Verfügung stellen
                    if (BestandErforderlich)
						strSQL = ServerTyp == 0
						? $"Select *, COALESCE([Gesperrt], 0) as MyGesperrt, COALESCE([Lieferbar], 1) as MyLieferbar from [artikel] WHERE ([VK2] > 0 AND COALESCE([internet],0) = 1 AND [mandant] = '{Mandant}' AND COALESCE([Artikelnummer],'') <> '' AND COALESCE([Bild1],'') <> '' AND [Bestand] > 0) ORDER BY [Bezeichnung]"
						: $"Select *, COALESCE(`Gesperrt`, 0) as MyGesperrt, COALESCE(`Lieferbar`, 1) as MyLieferbar from `artikel` WHERE (`VK2` > 0 AND COALESCE(`internet`,0) = 1 AND `mandant` = '{Mandant}' AND COALESCE(`Artikelnummer`,'') <> '' AND COALESCE(`Bild1`,'') <> '' AND `Bestand` > 0) ORDER BY `Bezeichnung`";
					else
						strSQL = ServerTyp == 0
						? $"Select *, COALESCE([Gesperrt], 0) as MyGesperrt, COALESCE([Lieferbar], 1) as MyLieferbar from [artikel] WHERE ([VK2] > 0 AND COALESCE([internet],0) = 1 AND [mandant] = '{Mandant}' AND COALESCE([Artikelnummer],'') <> '' AND COALESCE([Bild1],'') <> '') ORDER BY [Bezeichnung]"
						: $"Select *, COALESCE(`Gesperrt`, 0) as MyGesperrt, COALESCE(`Lieferbar`, 1) as MyLieferbar from `artikel` WHERE (`VK2` > 0 AND COALESCE(`internet`,0) = 1 AND `mandant` = '{Mandant}' AND COALESCE(`Artikelnummer`,'') <> '' AND COALESCE(`Bild1`,'') <> '') ORDER BY `Bezeichnung`";



					using (OdbcConnection connection = new OdbcConnection(ConnectionStrg))
					{
						try
						{
							connection.Open();

							using (OdbcCommand myCommand = new OdbcCommand(strSQL, connection))
							{
								using (OdbcDataReader reader = myCommand.ExecuteReader())
								{
									if (reader.HasRows)
                                    {
                                        bool OK;
                                        // Libary chooses the writer: 0 uses Excel Interop, 1 uses
                                        // EPPlus, 2 uses ClosedXML, and any other number falls
                                        // back to EPPlus. A non-numeric value throws
                                        // FormatException, which the OdbcException handler below
                                        // does not catch.
                                        int Libary = int.Parse(MyFunctions.Get_InI("elmeBex", "Libary", "1", ""));
                                        try
										{
                                            // Excel-Datei speichern

                                            switch (Libary)
                                            {
                                                case 0:
                                                    MyFunctions.AddPurMessage("Starte Export mit Microsoft Interop");
                                                    OK = ExcelExport.ElmeBex(reader, MyOutputFilename);
                                                    break;
                                                case 1:
                                                    MyFunctions.AddPurMessage("Starte Export mit EppPlus");
                                                    OK = ExportExcel_EPPlus.ElmeBex(reader, MyOutputFilename);
                                                    break;
                                                case 2:
                                                    MyFunctions.AddPurMessage("Starte Export mit OpenXML");
                                                    OK = ExportExcel_ClosedXML.ElmeBex(reader, MyOutputFilename);
                                                    break;
                                                default:
                                                    MyFunctions.AddPurMessage("Starte Export mit EppPlus");
                                                    OK = ExportExcel_EPPlus.ElmeBex(reader, MyOutputFilename);
                                                    break;
                                            }


                                            if (OK) MyResult = MyOutputFilename;
										}
										catch (Exception ex)
										{
											// Exporter exceptions go to WriteErrorLog, not
											// LogError, and leave MyResult empty.
											MyFunctions.WriteErrorLog(ex.Message);
										}

										
									}
								}
							}
						}
						catch (OdbcException ex)
						{
							MyFunctions.LogError("Function Export_To_elmeBex" + Environment.NewLine + ex.Message, "Export_To_elmeBex");
						}
						finally
						{
							if (connection.State == ConnectionState.Open)
								connection.Close();
						}
					}
				}
			}
			return MyResult;
		}

	}
}
