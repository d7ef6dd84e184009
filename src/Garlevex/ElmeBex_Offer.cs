/*
 * Turns the current row of an ODBC article reader into JSON offer payloads and sends them to a
 * REST API under the URL in MyFunctions._apiUrl. InsertOffer, UpdateOffer, ChangeOfferStatus and
 * DeleteOffer share the same pattern: open a new HttpClient, get a bearer token from
 * AuthenticateAndGetTokens, POST a JSON body, and judge success by the HTTP status code. On
 * failure they try to parse the error body and print it to the console, and they log any exception
 * through MyFunctions.LogError. The offer id that InsertOffer writes back into the column named by
 * MyFunctions.ElmeBexZusatzFeldName1 is the value that UpdateOffer, ChangeOfferStatus and
 * DeleteOffer later read as the offer id. The nested classes set the JSON property names, which is
 * why they use lower-case names.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static OfficeDevPnP.Core.Pages.ClientSidePart;
using static System.Net.WebRequestMethods;


namespace Garlevex
{
    public class ElmeBex_Offer
    {
        /// <summary>
        /// Instance field initializers run when the object is constructed, so the login URL is
        /// fixed from MyFunctions._apiUrl at that moment. Every operation in this class passes this
        /// value to AuthenticateAndGetTokens.
        /// </summary>
        public string authenticationEndpoint = MyFunctions._apiUrl + "user/oauth2/authenticate";
        public string RefreshURL = MyFunctions._apiUrl + "user/oauth2/refresh";

        /// <summary>
        /// Reads clientId and clientSecret from section "elmeBex" of the INI file as they are
        /// stored, and reads email and password through MyFunctions.Decrypt. It posts all four
        /// fields as one JSON object and returns the parsed token pair. It returns null on a
        /// non-success status or when deserialization yields null. Exceptions from PostAsync are
        /// not caught here, so they reach the caller's outer catch.
        /// </summary>
        private static async Task<TokensResponse> AuthenticateAndGetTokens(HttpClient client, string authenticationEndpoint)
        {
            // Authentifizierungsdaten aus INI-Datei holen
            string clientId = MyFunctions.Get_InI("elmeBex", "clientId", "", "");
            string clientSecret = MyFunctions.Get_InI("elmeBex", "clientSecret", "", "");
            string email = MyFunctions.Decrypt(MyFunctions.Get_InI("elmeBex", "email", "", ""));
            string password = MyFunctions.Decrypt(MyFunctions.Get_InI("elmeBex", "password", "", ""));

            // Authentifizierungsanfrage erstellen
            var requestData = new
            {
                clientId = clientId,
                clientSecret = clientSecret,
                email = email,
                password = password
            };

            // Serializing the anonymous type keeps its property names, so the body is an object
            // with the keys clientId, clientSecret, email and password, encoded as UTF-8 JSON.
            var jsonContent = new StringContent(JsonConvert.SerializeObject(requestData), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(authenticationEndpoint, jsonContent);

            // On a non-success status the body is never read, so callers can only log their
            // generic "Authentifizierung fehlgeschlagen" message and get no server detail.
            if (response.IsSuccessStatusCode)
            {
                string responseBody = await response.Content.ReadAsStringAsync();
                if (responseBody != null)
                {
                    // Newtonsoft matches JSON keys to accessToken and refreshToken without regard
                    // to case. A key that is absent leaves the property at its string.Empty
                    // initializer rather than null.
                    TokensResponse responseJson = JsonConvert.DeserializeObject<TokensResponse>(responseBody);
                    if (responseJson != null)
                    {
                        return responseJson;
                    }
                }

            }

            return null;
        }


        /// <summary>
        /// Holds the result of the login call. Callers in this class read only accessToken and put
        /// it into the Bearer header.
        /// </summary>
        public class TokensResponse
        {
            public string accessToken { get; set; } = string.Empty;
            public string refreshToken { get; set; } = string.Empty;
        }

        public class NewStatus
        {
            public bool enabled { get; set; }
        }

        /// <summary>
        /// A two-language text with English and German. Product uses it for name and description,
        /// while outgoing requests use LanguageString, which carries only German.
        /// </summary>
        public class Name
        {
            public string en { get; set; } = string.Empty;
            public string de { get; set; } = string.Empty;
        }

        public class Description
        {
            public string en { get; set; } = string.Empty;
            public string de { get; set; } = string.Empty;
        }

        /// <summary>
        /// A list of path entries. Both payload generators fill it with exactly one element: the
        /// category name chosen by the fallback chain.
        /// </summary>
        public class Category
        {
            public List<string> categoryPath { get; set; }
        }

        public class Package
        {
            public string type { get; set; }
            public string increment { get; set; }
        }

        public class QuantityOptions
        {
            public Package package { get; set; }
        }

        public class DeliveryOptions
        {
            /// <summary>
            /// Set to 2 by both generators. It is an int, so it serializes as a JSON number, unlike
            /// the price and quantity fields, which are strings.
            /// </summary>
            public int dispatchTime { get; set; }
            public string dispatchCountry { get; set; }

        }

        /// <summary>
        /// Built only by CreateTierPricing. The quantity is the threshold at which the tier price
        /// applies, both kept as dot-decimal strings.
        /// </summary>
        public class TierPricing
        {
            public string quantity { get; set; }
            public Price price { get; set; }
        }




        public class LanguageString
        {
            public string de { get; set; }
        }

        public class SupplierMetaData
        {
            public string supplierProductId { get; set; }
        }

        /// <summary>
        /// Prices travel as strings. The generators only swap a comma for a dot, so "12,50" becomes
        /// "12.50" with no rounding or range check.
        /// </summary>
        public class Price
        {
            public string currency { get; set; }
            public string value { get; set; }
        }

        public class Quantity
        {
            public string type { get; set; }
            public string increment { get; set; }
        }

        /// <summary>
        /// Both generators set priceHidden to false, vatRate to "19", and a quantity of type
        /// "piece" with increment "1". tierPricing holds zero, one or two tiers, depending on which
        /// of them CreateTierPricing accepted.
        /// </summary>
        public class Pricing
        {
            public bool priceHidden { get; set; }
            public Price price { get; set; }
            public string vatRate { get; set; }
            public List<TierPricing> tierPricing { get; set; }
            public Quantity quantity { get; set; }
        }

        /// <summary>
        /// The status sent with create and update requests. Both generators set listed,
        /// buyNowEnabled and quoteEnabled to true and disabledByAdmin to false.
        /// </summary>
        public class OfferStatus
        {
            public bool listed { get; set; }
            public bool buyNowEnabled { get; set; }
            public bool quoteEnabled { get; set; }
            public bool disabledByAdmin { get; set; }
        }

        /// <summary>
        /// Payload for a new offer, produced by Generate_JSON_String and posted by InsertOffer. It
        /// has no id, so the server's response is where InsertOffer gets the new offer id.
        /// </summary>
        public class CreateOfferRequest
        {
            public string originalLanguage { get; set; }
            public LanguageString name { get; set; }
            public LanguageString description { get; set; }
            public ExternalProductIdentification externalProductIdentification { get; set; }
            public List<Category> categories { get; set; }
            public SupplierMetaData supplierMetaData { get; set; }
            public OfferStatus status { get; set; }
            public Pricing pricing { get; set; }
            public QuantityOptions quantityOptions { get; set; }
            public DeliveryOptions deliveryOptions { get; set; }
            public bool inStock { get; set; }
            public string[] destinationCountries { get; set; }
        }

        /// <summary>
        /// Same fields as CreateOfferRequest plus id. Generate_Update_JSON_String fills id from the
        /// column named by MyFunctions.ElmeBexZusatzFeldName1.
        /// </summary>
        public class UpdateOfferRequest
        {
            public string id { get; set; }
            public string originalLanguage { get; set; }
            public LanguageString name { get; set; }
            public LanguageString description { get; set; }
            public ExternalProductIdentification externalProductIdentification { get; set; }
            public List<Category> categories { get; set; }
            public SupplierMetaData supplierMetaData { get; set; }
            public OfferStatus status { get; set; }
            public Pricing pricing { get; set; }
            public QuantityOptions quantityOptions { get; set; }
            public DeliveryOptions deliveryOptions { get; set; }
            public bool inStock { get; set; }
            public string[] destinationCountries { get; set; }
        }

        /// <summary>
        /// Sent under externalProductIdentification. The generators fill it from the columns
        /// EANNummer, Hersteller and Herstellernr.
        /// </summary>
        public class ExternalProductIdentification
        {
            public string ean { get; set; }
            public string manufacturer { get; set; }
            public string manufacturerProductId { get; set; }
        }

        /// <summary>
        /// A full offer record with companyId, updatedAt and a Status that includes archived.
        /// Fields of unknown shape are typed object or List&lt;object&gt;, so any JSON value
        /// deserializes into them.
        /// </summary>
        public class Product
        {
            public string id { get; set; }
            public int companyId { get; set; }
            public string originalLanguage { get; set; }
            public Name name { get; set; }
            public Description description { get; set; }
            public List<object> categories { get; set; }
            public List<object> attributes { get; set; }
            public Manufacturer externalProductIdentification { get; set; }
            public List<object> images { get; set; }
            public List<object> video { get; set; }
            public object mxClass { get; set; }
            public string condition { get; set; }
            public SupplierMetaData supplierMetaData { get; set; }
            public Status status { get; set; }
            public Pricing pricing { get; set; }
            public QuantityOptions quantityOptions { get; set; }
            public DeliveryOptions deliveryOptions { get; set; }
            public object shippingPricingId { get; set; }
            public List<string> destinationCountries { get; set; }
            public DateTime updatedAt { get; set; }
            public object inStock { get; set; }
            public List<object> productAttributes { get; set; }
            public object manufacturer { get; set; }
        }

        /// <summary>
        /// Same three fields as ExternalProductIdentification. Product uses it for its
        /// externalProductIdentification property.
        /// </summary>
        public class Manufacturer
        {
            public string ean { get; set; }
            public string manufacturerProductId { get; set; }
            public string manufacturer { get; set; }
        }

        /// <summary>
        /// Like OfferStatus but with an extra archived flag.
        /// </summary>
        public class Status
        {
            public bool listed { get; set; }
            public bool buyNowEnabled { get; set; }
            public bool quoteEnabled { get; set; }
            public bool disabledByAdmin { get; set; }
            public bool archived { get; set; }
        }

        /// <summary>
        /// Builds the update body from the reader's current row, so the reader must already be
        /// positioned on a row that has every column named below. A column that is missing makes
        /// the indexer throw. A database NULL yields "", because DBNull.ToString returns an empty
        /// string. Apart from the id, the content is built exactly as in Generate_JSON_String.
        /// </summary>
        public static string Generate_Update_JSON_String(OdbcDataReader reader)
        {
            string retVal = "";

            // Every offer is sent with the same three destination countries.
            string[] destinationCountriesArray = { "DE", "AT", "PL" };
            
            string Images = AFS.GetImageUrls(reader, 1, 2);

            // The main price comes from column VK2. Its comma is replaced by a dot when the price
            // object is built, so "19,99" is sent as "19.99".
            string kurzText = reader["VK2"].ToString();
            // The first tier pairs price VK3 with quantity ZusatzFeld01, and the second pairs VK4
            // with ZusatzFeld02. A tier whose values are not numeric, or not above zero, comes
            // back null and is filtered out of tierPricing.
            var tier1 = CreateTierPricing(reader["VK3"].ToString(), reader["ZusatzFeld01"].ToString());
            var tier2 = CreateTierPricing(reader["VK4"].ToString(), reader["ZusatzFeld02"].ToString());
            // The German description is whatever AFS.Split_Werbetext returns for this row.
            string Description = AFS.Split_Werbetext(reader);


            // The category is chosen in three steps. First comes
            // ElmeBex_Main.Get_elmeBex_Kategorie. If that is null or empty, the column named by
            // MyFunctions.ElmeBexZusatzFeldName2 is used. If that is also empty, the INI key
            // InsertCategorieID is read, with the literal shown as its default.
            string KName = ElmeBex_Main.Get_elmeBex_Kategorie(reader);
            
            if (string.IsNullOrEmpty(KName))
            {
                KName = reader[MyFunctions.ElmeBexZusatzFeldName2].ToString();
                if (string.IsNullOrEmpty(KName))
                {
                    KName = MyFunctions.Get_InI("elmeBex", "InsertCategorieID", "951b1a55ebb344389362f0017225c86a", "");
                }
            }

            // The id is the stored offer id from the column named by
            // MyFunctions.ElmeBexZusatzFeldName1. Everything else is either a fixed value or comes
            // from the named columns. The article number becomes supplierProductId.
            var updateData = new UpdateOfferRequest
            {
                id = reader[MyFunctions.ElmeBexZusatzFeldName1].ToString(),

                originalLanguage = "de",
                name = new LanguageString { de = reader["Bezeichnung"].ToString() },
                description = new LanguageString { de = Description },

                supplierMetaData = new SupplierMetaData { supplierProductId = reader["Artikelnummer"].ToString() },
                externalProductIdentification = new ExternalProductIdentification
                {
                    ean = reader["EANNummer"].ToString(),
                    manufacturer = reader["Hersteller"].ToString(),
                    manufacturerProductId = reader["Herstellernr"].ToString()
                },

                categories = new List<Category> {
                    new Category {
                        // The category path always has exactly one element, even when the value
                        // came from the INI fallback.
                        categoryPath = new List<string> { KName}
                    }
                },
                status = new OfferStatus
                {
                    buyNowEnabled = true,
                    disabledByAdmin = false,
                    listed = true,
                    quoteEnabled = true
                },
                pricing = new Pricing
                {
                    priceHidden = false,
                    price = new Price
                    {
                        currency = "EUR",
                        value = kurzText.Replace(",", ".")
                    },
                    vatRate = "19",
                    tierPricing = new List<TierPricing>{ tier1, tier2 }.Where(tier => tier != null).ToList(),
                    quantity = new Quantity
                    {
                        type = "piece",
                        increment = "1"
                    }
                },
                quantityOptions = new QuantityOptions
                {
                    package = new Package
                    {
                        type = "piece",
                        increment = "1"
                    }
                },
                deliveryOptions = new DeliveryOptions
                {
                    dispatchTime = 2,
                    dispatchCountry = "DE"
                },
                inStock = true,
                destinationCountries = destinationCountriesArray
            };

            // Default Newtonsoft settings are used, so any property left null is written as JSON
            // null rather than omitted.
            string json = JsonConvert.SerializeObject(updateData);
            retVal = json;
            return retVal;

        }

        /// <summary>
        /// Builds the create body for InsertOffer. It reads the same columns and applies the same
        /// category fallback and tier rules as Generate_Update_JSON_String, but it produces a
        /// CreateOfferRequest with no id.
        /// </summary>
        public static string Generate_JSON_String(OdbcDataReader reader)
        {
            string retVal = "";

            string[] destinationCountriesArray = { "DE", "AT", "PL" };
            string Images = AFS.GetImageUrls(reader, 1, 2);

            // Column VK2 supplies the main price. A value like "7,5" is sent as "7.5".
            string kurzText = reader["VK2"].ToString();

            // Tiers are accepted only when CreateTierPricing finds both values numeric and greater
            // than zero. Rejected tiers are dropped by the Where filter in the pricing block.
            var tier1 = CreateTierPricing(reader["VK3"].ToString(), reader["ZusatzFeld01"].ToString());
            var tier2 = CreateTierPricing(reader["VK4"].ToString(), reader["ZusatzFeld02"].ToString());
            string Description = AFS.Split_Werbetext(reader);


            // The same three-step fallback as the update payload: the lookup result, then the
            // column named by ElmeBexZusatzFeldName2, then the INI default.
            string KName = ElmeBex_Main.Get_elmeBex_Kategorie(reader);

            if (string.IsNullOrEmpty(KName))
            {
                KName = reader[MyFunctions.ElmeBexZusatzFeldName2].ToString();
                if (string.IsNullOrEmpty(KName))
                {
                    KName = MyFunctions.Get_InI("elmeBex", "InsertCategorieID", "951b1a55ebb344389362f0017225c86a", "");                    
                }
            }

            // The same values as the update body, minus the id. The server assigns the id and
            // returns it in its response.
            var createData = new CreateOfferRequest
            {
                originalLanguage = "de",
                name = new LanguageString { de = reader["Bezeichnung"].ToString() },
                description = new LanguageString { de = Description },
                supplierMetaData = new SupplierMetaData { supplierProductId = reader["Artikelnummer"].ToString() },
                externalProductIdentification = new ExternalProductIdentification
                {
                    ean = reader["EANNummer"].ToString(),
                    manufacturer = reader["Hersteller"].ToString(),
                    manufacturerProductId = reader["Herstellernr"].ToString()
                },

                categories = new List<Category> {
                    new Category {
                        // A single-element category path, as in the update payload.
                        categoryPath = new List<string> { KName}
                    }
                },
                status = new OfferStatus
                {
                    buyNowEnabled = true,
                    disabledByAdmin = false,
                    listed = true,
                    quoteEnabled = true
                },
                pricing = new Pricing
                {
                    priceHidden = false,
                    price = new Price
                    {
                        currency = "EUR",
                        value = kurzText.Replace(",", ".")
                    },
                    vatRate = "19",
                    tierPricing = new List<TierPricing>{ tier1, tier2 }.Where(tier => tier != null).ToList(),
                    quantity = new Quantity
                    {
                        type = "piece",
                        increment = "1"
                    }
                },
                quantityOptions = new QuantityOptions
                {
                    package = new Package
                    {
                        type = "piece",
                        increment = "1"
                    }
                },
                deliveryOptions = new DeliveryOptions
                {
                    dispatchTime = 2,
                    dispatchCountry = "DE"
                },
                inStock = true,
                destinationCountries = destinationCountriesArray
            };

            // Serialized with default settings, so null properties appear as JSON null.
            string json = JsonConvert.SerializeObject(createData);
            retVal = json;
            return retVal;
        }

        /// <summary>
        /// Removes the offer on the server, then clears the local fields for the article. It sets
        /// MainVars.ThreadIsRunning_ElmeBex to true for the duration of the call. It returns true
        /// only when the server accepted the delete and AFS.Clear_elmeBex_Zusatzfelder_in_AFS also
        /// reported success.
        /// </summary>
        public async Task<bool> DeleteOffer(OdbcDataReader reader)

        {
            bool Response = false;
            MainVars.ThreadIsRunning_ElmeBex = true;
            // The offer id comes from the column named by ElmeBexZusatzFeldName1, and the key for
            // the local clear comes from column Artikel. Both are read before the try block
            // starts.
            string OfferID = reader[MyFunctions.ElmeBexZusatzFeldName1].ToString();
            string ArtikelID = reader["Artikel"].ToString();

            // If either value is empty, no request is sent and the method returns false after
            // resetting the flag.
            if (OfferID != "" & ArtikelID != "")
            {
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        // Each call uses a fresh HttpClient and logs in again. No token is kept
                        // between calls.
                        var tokens = await AuthenticateAndGetTokens(client, authenticationEndpoint);
                        if (tokens != null)
                        {

                            string accessToken = tokens.accessToken;
                            // The bearer header is set on DefaultRequestHeaders, so it is sent
                            // with every request this client makes, here only the one POST below.
                            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                            string Endpoint = MyFunctions._apiUrl + "offers/actions/delete-by-ids";

                            // Serializes to an object whose offerIds key holds a one-element array
                            // containing the offer id.
                            var jsonDeleteObject = new
                            {
                                offerIds = new List<string> { OfferID }
                            };

                            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(jsonDeleteObject);
                            var content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                            // The delete is a POST with a JSON body to the actions endpoint, not
                            // an HTTP DELETE.
                            HttpResponseMessage response = await client.PostAsync(Endpoint, content);
                            
                            if (response.IsSuccessStatusCode)
                            {

                                // The success body is read but not inspected. The status code
                                // alone decides that the remote delete worked.
                                string responseBody = await response.Content.ReadAsStringAsync();
                                try
                                {                                    
                                    // If the remote delete succeeds but the local clear returns
                                    // false or throws, the method returns false even though the
                                    // offer is already gone on the server.
                                    bool OK = AFS.Clear_elmeBex_Zusatzfelder_in_AFS(ArtikelID);
                                    if (OK)
                                    {
                                        Response = true;
                                    }
                                    Console.WriteLine(Response);
                                }
                                catch (Exception ex)
                                {
                                    MyFunctions.LogError(ex.Message, nameof(DeleteOffer));
                                }

                            }
                            else
                            {
                                try
                                {
                                    string responseBody = await response.Content.ReadAsStringAsync();
                                    Console.WriteLine(responseBody);
                                    // Expects a JSON object with code, type and message. Missing
                                    // keys fall back to 0 or "". A body that is not a JSON object
                                    // makes Parse throw, which the catch below logs.
                                    JObject jsonObject = JObject.Parse(responseBody);
                                    int code = jsonObject["code"]?.ToObject<int>() ?? 0;
                                    string type = (string)jsonObject["type"] ?? "";
                                    string message = (string)jsonObject["message"] ?? "";
                                    Console.WriteLine($"Code: {code}");
                                    Console.WriteLine("Type: " + type);
                                    Console.WriteLine("Message: " + message);
                                }
                                catch (Exception ex)
                                {
                                    MyFunctions.LogError(ex.Message, nameof(DeleteOffer));
                                }
                            } // success
                        }
                        else
                        {
                            MyFunctions.LogError("Authentifizierung fehlgeschlagen", nameof(DeleteOffer));
                        } // has tokens
                    } // client
                }
                catch (Exception ex)
                {
                    // Catches network and login failures and anything else thrown outside the
                    // inner try blocks, then prefixes the message with "Allgemeiner Fehler".
                    MyFunctions.LogError("Allgemeiner Fehler " + ex.Message, nameof(DeleteOffer));
                }
            } // vars

            // Reached on every path that gets past the column reads, so the running flag is
            // cleared whether the call succeeded or not.
            MainVars.ThreadIsRunning_ElmeBex = false;
            return Response;
        }


        /// <summary>
        /// Sends the full update payload, including the fixed status values listed, buyNow and
        /// quote set to true. It returns true when the server answers with success and a JSON body.
        /// Unlike the other three operations, it does not touch MainVars.ThreadIsRunning_ElmeBex.
        /// </summary>
        public async Task<bool> ChangeOfferStatus(OdbcDataReader reader)
        {
            bool Response = false;

            string OfferID = reader[MyFunctions.ElmeBexZusatzFeldName1].ToString();


            // An empty stored offer id means the offer was never created or has been cleared. In
            // that case nothing is sent and the method returns false.
            if (OfferID != "")
            {
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        var tokens = await AuthenticateAndGetTokens(client, authenticationEndpoint);
                        if (tokens != null)
                        {

                            string accessToken = tokens.accessToken;
                            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);


                            string jsonString = Generate_Update_JSON_String(reader);
                            // Only when MyFunctions.IsRunningFromIDE is true, the outgoing JSON is
                            // passed to Write_ClipBoard under the name clipboard.txt.
                            if (MyFunctions.IsRunningFromIDE())
                            {
                                MyFunctions.Write_ClipBoard(jsonString, "clipboard.txt");
                            }
                            string Endpoint = MyFunctions._apiUrl;
                            Endpoint = Endpoint + "products/" + OfferID + "/offers/" + OfferID;
                            // Each assignment replaces the one before, so only this URL is used.
                            // For offer id abc it becomes _apiUrl + "v2/offers?offerId=abc".
                            Endpoint = MyFunctions._apiUrl + "v2/offers?offerId=" + OfferID;

                            var content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                            HttpResponseMessage response = await client.PostAsync(Endpoint, content);

                            if (response.IsSuccessStatusCode)
                            {

                                string responseBody = await response.Content.ReadAsStringAsync();
                                try
                                {

                                    // Success needs a body that parses as a JSON object. The id is
                                    // read but not used further, and a missing id does not change
                                    // the result.
                                    JObject jObject = JObject.Parse(responseBody);
                                    string id = (string)jObject["id"];

                                    Response = true;
                                    Console.WriteLine(Response);
                                }
                                catch (Exception ex)
                                {
                                    MyFunctions.LogError(ex.Message, nameof(ChangeOfferStatus));
                                }
                            }
                            else
                            {
                                try
                                {
                                    string responseBody = await response.Content.ReadAsStringAsync();
                                    Console.WriteLine(responseBody);
                                    if (MyFunctions.IsRunningFromIDE())
                                    {
                                        // Only when MyFunctions.IsRunningFromIDE is true, the
                                        // error body is passed to Write_ClipBoard under the name
                                        // jsonerror.txt.
                                        MyFunctions.Write_ClipBoard(responseBody, "jsonerror.txt");
                                    }

                                    JObject jsonObject = JObject.Parse(responseBody);
                                    // These are hard casts, so a missing code key throws and the
                                    // exception is logged below. This method reads the key error
                                    // where the others read type.
                                    int code = (int)jsonObject["code"];
                                    string error = (string)jsonObject["error"];
                                    string message = (string)jsonObject["message"];
                                    Console.WriteLine($"Code: {code}");
                                    Console.WriteLine("Error: " + error);
                                    Console.WriteLine("Message: " + message);
                                }
                                catch (Exception ex)
                                {
                                    MyFunctions.LogError(ex.Message, nameof(ChangeOfferStatus));
                                }
                            } // success
                        }
                        else
                        {
                            MyFunctions.LogError("Authentifizierung fehlgeschlagen", nameof(ChangeOfferStatus));
                        } // has tokens
                    } // client
                }
                catch (Exception ex)
                {
                    MyFunctions.LogError("Allgemeiner Fehler " + ex.Message, nameof(ChangeOfferStatus));
                }
            } // offerid

            return Response;
        }

        /// <summary>
        /// Posts the full update payload for an offer that already exists, and returns true when
        /// the server answers with success and a JSON body. Like DeleteOffer and InsertOffer, it
        /// sets MainVars.ThreadIsRunning_ElmeBex while it runs.
        /// </summary>
        public async Task<bool> UpdateOffer(OdbcDataReader reader)
        {
            bool Response = false;
            MainVars.ThreadIsRunning_ElmeBex = true;
            
            // The stored offer id must be present. If it is empty, no login or request happens and
            // the result is false.
            if (reader[MyFunctions.ElmeBexZusatzFeldName1].ToString() != "")
            {
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        var tokens = await AuthenticateAndGetTokens(client, authenticationEndpoint);                        
                        if (tokens != null)
                        {

                            string accessToken = tokens.accessToken;
                            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);


                            string jsonString = Generate_Update_JSON_String(reader);
                            if (MyFunctions.IsRunningFromIDE())
                            {
                                MyFunctions.Write_ClipBoard(jsonString, "clipboard.txt");
                            }
                            string Endpoint = MyFunctions._apiUrl + "v2/offers";
                            // Replaces the URL from the line before. For offer id abc the request
                            // goes to _apiUrl + "offers/?offerId=abc".
                            Endpoint = MyFunctions._apiUrl + "offers/?offerId=" + reader[MyFunctions.ElmeBexZusatzFeldName1].ToString();

                            var content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                            HttpResponseMessage response = await client.PostAsync(Endpoint,content);

                            if (response.IsSuccessStatusCode)
                            {

                                string responseBody = await response.Content.ReadAsStringAsync();
                                try
                                {

                                    // Success needs a body that parses as a JSON object. The id is
                                    // extracted but not compared with the stored one.
                                    JObject jObject = JObject.Parse(responseBody);
                                    string id = (string)jObject["id"];

                                    Response=true;
                                    Console.WriteLine(Response);
                                }
                                catch (Exception ex)
                                {
                                    MyFunctions.LogError(ex.Message, nameof(UpdateOffer));
                                }                                
                            }
                            else
                            {
                                try
                                {
                                    string responseBody = await response.Content.ReadAsStringAsync();
                                    if (MyFunctions.IsRunningFromIDE())
                                    {
                                        MyFunctions.Write_ClipBoard(responseBody, "jsonerror.txt");
                                    }

                                    JObject jsonObject = JObject.Parse(responseBody);
                                    // Hard casts: a missing or non-numeric code throws and is
                                    // logged. The raw body is printed after the parsed fields.
                                    int code = (int)jsonObject["code"];
                                    string type = (string)jsonObject["type"];
                                    string message = (string)jsonObject["message"];
                                    Console.WriteLine($"Code: {code}");
                                    Console.WriteLine("Type: " + type);
                                    Console.WriteLine("Message: " + message);
                                    Console.WriteLine(responseBody);
                                }
                                catch (Exception ex)
                                {
                                    MyFunctions.LogError(ex.Message, nameof(UpdateOffer));
                                }
                            } // success
                        }
                        else
                        {
                            MyFunctions.LogError("Authentifizierung fehlgeschlagen", nameof(UpdateOffer));
                        } // has tokens
                    } // client
                }
                catch (Exception ex)
                {
                    MyFunctions.LogError("Allgemeiner Fehler " + ex.Message, nameof(UpdateOffer));
                }
            } // vars

            MainVars.ThreadIsRunning_ElmeBex = false;
            return Response;
        }


        /// <summary>
        /// Creates a new offer from the current row without checking whether the row already has an
        /// offer id. On success it stores the returned id back into the article record when Update
        /// is true. With Update set to false, any successful response that parses as a JSON object
        /// returns true and nothing is written back.
        /// </summary>
        public async Task<bool> InsertOffer(OdbcDataReader reader, bool Update=true)
        {
            
            
            MainVars.ThreadIsRunning_ElmeBex = true;
            bool Response = false;

            try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        
                        // The login happens inside the outer try, so a network failure here is
                        // logged as "Allgemeiner Fehler" and the method returns false.
                        var tokens = await AuthenticateAndGetTokens(client, authenticationEndpoint);

                        if (tokens != null)
                        {

                            string accessToken = tokens.accessToken;
                            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                            string jsonString = Generate_JSON_String(reader);
                            if (MyFunctions.IsRunningFromIDE())
                            {
                                MyFunctions.Write_ClipBoard(jsonString, "clipboard.txt");
                            }
                            // New offers are posted to the v2 offers collection without a query
                            // string.
                            string Endpoint = MyFunctions._apiUrl + "v2/offers";

                                var content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(Endpoint, content);

                                if (response.IsSuccessStatusCode)
                                {


                                    string responseBody = await response.Content.ReadAsStringAsync();
                                    try
                                    {

                                        JObject jObject = JObject.Parse(responseBody);
                                        // The server's id for the new offer. The write-back below
                                        // links it to the article.
                                        string id = (string)jObject["id"];

                                        // The write-back runs only when Update is true and the id
                                        // column name is configured. For example, with Update
                                        // false the else branch sets true at once. With an empty
                                        // column name the write-back is skipped and the result is
                                        // also true.
                                        if ((id != "" && MyFunctions.ElmeBexZusatzFeldName1 != "") & Update)
                                        {
                                            // Writes the new id into the column named by
                                            // ElmeBexZusatzFeldName1, on the article whose
                                            // Artikelnummer matches this row. That is the column
                                            // that UpdateOffer and DeleteOffer later read.
                                            bool OK = AFS.Update_elmeBex_Zusatzfelder_in_AFS("Artikelnummer", reader["Artikelnummer"].ToString(), MyFunctions.ElmeBexZusatzFeldName1, id);
                                            if (OK)
                                            {
                                                Response = true;
                                            }
                                        }
                                        else
                                        {
                                            Response = true;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        MyFunctions.LogError(ex.Message, nameof(InsertOffer));
                                    }

                                }
                                else
                                {
                                    try
                                    {
                                        string responseBody = await response.Content.ReadAsStringAsync();
                                        Console.WriteLine(responseBody);
                                        if (MyFunctions.IsRunningFromIDE())
                                        {
                                            MyFunctions.Write_ClipBoard(responseBody, "jsonerror.txt");
                                        }
                                        // Reads the top-level error fields with hard casts. A
                                        // missing key, or a body that is not a JSON object, throws
                                        // and the exception is logged below.
                                        JObject jsonObject = JObject.Parse(responseBody);
                                        int code = (int)jsonObject["code"];
                                        string type = (string)jsonObject["type"];
                                        string message = (string)jsonObject["message"];
                                        Console.WriteLine($"Code: {code}");
                                        Console.WriteLine("Type: " + type);
                                        Console.WriteLine("Message: " + message);

                                        // Überprüfung der errors-Liste
                                        JArray errorsArray = (JArray)jsonObject["errors"];
                                        // Prints the type and message of each entry in the errors
                                        // array. Any exception raised while walking it is caught
                                        // by the catch below.
                                        foreach (JObject error in errorsArray.Cast<JObject>())
                                        {
                                            string errorType = (string)error["type"];
                                            string errorMessage = (string)error["message"];
                                            Console.WriteLine("Error Type: " + errorType);
                                            Console.WriteLine("Error Message: " + errorMessage);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        MyFunctions.LogError(ex.Message, nameof(InsertOffer));
                                    }
                                    } // success

                        }
                        else
                        {
                            MyFunctions.LogError("Authentifizierung fehlgeschlagen", nameof(InsertOffer));
                        } // has tokens
                    } // client
                }
                catch (Exception ex)
                {
                    MyFunctions.LogError("Allgemeiner Fehler " + ex.Message, nameof(InsertOffer));
                }
            MainVars.ThreadIsRunning_ElmeBex = false;
            return Response;
        }
        /// <summary>
        /// Returns a tier only when both strings pass MyFunctions.IsNumeric and both parse to
        /// values above zero. Otherwise it returns null, which the callers filter out. For example,
        /// ("8,50", "10") gives price "8.50" at quantity "10", while ("0", "10") or ("", "5") gives
        /// null.
        /// </summary>
        private static TierPricing CreateTierPricing(string priceStr, string quantityStr)
        {
            if (MyFunctions.IsNumeric(priceStr) && MyFunctions.IsNumeric(quantityStr))
            {
                if (Convert.ToDouble(priceStr)> 0)
                if (Convert.ToDouble(quantityStr)>0)
                { 
                var price = new Price
                {
                    currency = "EUR",
                    value = priceStr.Replace(",", ".")
                };

                // Both strings keep their original text except that a comma becomes a dot. Nothing
                // is rounded or reformatted.
                return new TierPricing
                {
                    quantity = quantityStr.Replace(",", "."),
                    price = price
                };
                }
            }

            // Reached when either value is missing, non-numeric, zero or negative.
            return null;
        }
                      
    }
}
