/*
 * Syncs address records from ODBC sources into the company contacts of a PBX OpenAPI, and wraps
 * further API calls for organizations, phonebooks, call records and live calls. Each request
 * method other than the two token calls builds a URL from BaseUrl with the access token in the
 * query and parses the JSON reply. On errcode 10004 it asks GetToken for a token and calls itself
 * again when that token differs from the one it was given. GetToken serves the token kept in
 * static fields and the user settings file, renews it through RenewToken, or fetches a new one
 * through FetchNewToken under a semaphore. Update_ODBC_Contacts and Update_AFS_Contacts turn
 * source rows into CreateContact or UpdateContact payloads, send them through AddCompanyContact or
 * UpdateCompanyContact, write new contact ids back to the source table, and may save an HTML list
 * of failed rows and mail it through SendEmail.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.IO;

namespace Garlevex
{
    /// <summary>
    /// Each instance owns its HttpClient and token semaphore. The access token, the refresh token
    /// and both expiry times are static, so every instance in the process shares them.
    /// </summary>
    public class Yeastar
    {
        #region CLASSES
        /// <summary>
        /// One call record from the data list of the cdr/search reply, filled by SearchSpecificCDR
        /// through CDRResponseSearch. Without attributes, Newtonsoft binds each property to the
        /// JSON key spelled like it.
        /// </summary>
        public class CdrData
        {
            public int id { get; set; }
            public string time { get; set; }
            public string call_from { get; set; }
            public string call_to { get; set; }
            public int timestamp { get; set; }
            public string uid { get; set; }
            public string src_addr { get; set; }
            public string dst_trunk { get; set; }
            /// <summary>
            /// The durations are int?, so a JSON null leaves the property null instead of making
            /// Newtonsoft fail to convert null into a plain int.
            /// </summary>
            public int? duration { get; set; } // nullable int
            public int? talk_duration { get; set; }
            public string disposition { get; set; }
            public string call_type { get; set; }
            public string dod_number { get; set; }
            public string record_file { get; set; }
            public string reason { get; set; }
        }

        /// <summary>
        /// The shape of the whole cdr/search body. SearchSpecificCDR deserializes the complete
        /// response into it, so errcode, errmsg and total_number arrive next to the list of CdrData
        /// records.
        /// </summary>
        public class CDRResponseSearch
        {
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public int total_number { get; set; }
            public List<CdrData> data { get; set; }
        }

        /// <summary>
        /// One call record from the cdr/list reply read by QueryCDRList. Unlike CdrData it carries
        /// ring_duration, a long timestamp and plain int durations, so a JSON null in one of those
        /// fields makes deserialization throw, and QueryCDRList then returns null through its
        /// catch.
        /// </summary>
        public class CDRItem
        {
            public int id { get; set; }
            /// <summary>
            /// When deserializing, Newtonsoft falls back to a case-insensitive name match, so a key
            /// spelled time in lowercase still fills this capitalized property.
            /// </summary>
            public string Time { get; set; }
            public string call_from { get; set; }
            public string call_to { get; set; }
            public long timestamp { get; set; }
            public string uid { get; set; }
            public string src_addr { get; set; }
            public int duration { get; set; }
            public int ring_duration { get; set; }
            public int talk_duration { get; set; }
            public string disposition { get; set; }
            public string call_type { get; set; }
            public string record_file { get; set; }
            public string reason { get; set; }
        }

        /// <summary>
        /// The body of the cdr/list reply used by QueryCDRList; it holds at most one page of the 20
        /// records per page that the request asks for.
        /// </summary>
        public class CDRResponse
        {
            public int errcode { get; set; }
            public string errmsg { get; set; }
            public int total_number { get; set; }
            /// <summary>
            /// Data binds to a lowercase data key through the same case-insensitive fallback used
            /// for Time.
            /// </summary>
            public List<CDRItem> Data { get; set; }
        }

        /// <summary>
        /// The organization record that GetOrganizationInfo reads from the organization_info object
        /// of the organization/get reply.
        /// </summary>
        public class OrganizationInfo
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public int ParentId { get; set; }
            public int Order { get; set; }
        }

        /// <summary>
        /// A node of the organization list returned by SearchOrganizations. Children nests further
        /// nodes of the same type, so the returned list is a forest that a caller walks
        /// recursively.
        /// </summary>
        public class Organization
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public int ParentId { get; set; }
            public int Order { get; set; }
            public int ExtNumber { get; set; }
            public List<Organization> Children { get; set; }
            public List<int> ExtList { get; set; }
        }

        /// <summary>
        /// The typed body of organization/search. SearchOrganizations deserializes into it and
        /// branches on Errcode as a number, while the other request methods read errcode from a
        /// JObject instead.
        /// </summary>
        public class OrganizationListResponse
        {
            public int Errcode { get; set; }
            public string Errmsg { get; set; }
            public List<Organization> OrganizationList { get; set; }
        }

        /// <summary>
        /// A company contact as returned in the data array of the company_contact list and search
        /// replies. Contact_name and Business_fax bind to keys of the same spelling through the
        /// case-insensitive name match.
        /// </summary>
        public class Contact
        {
            public int Id { get; set; }
            public string Contact_name { get; set; }
            public string Company { get; set; }
            public string Email { get; set; }
            public string Business { get; set; }
            public string Business2 { get; set; }
            public string Business_fax { get; set; }
            public string Mobile { get; set; }
            public string Mobile2 { get; set; }
            public string Home { get; set; }
            public string Home2 { get; set; }
            public string Home_fax { get; set; }
            public string Other { get; set; }
            public List<Phonebook> PhonebookList { get; set; }
        }

        /// <summary>
        /// A phonebook entry, filled from the data array of phonebook/search in
        /// SearchSpecificPhonebooks and from the nested PhonebookList inside Contact.
        /// </summary>
        public class Phonebook
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public int Total { get; set; }
            public string MemberSelect { get; set; }
        }

        /// <summary>
        /// The payload for an existing contact, built by the sync methods when the source row
        /// already stores a numeric contact id. UpdateCompanyContact forwards only id, the names,
        /// company, email, address fields and number_list, so phonebook_id_list, remark and state
        /// stay out of the request.
        /// </summary>
        public class UpdateContact
        {
            public int id { get; set; }
            public string first_name { get; set; }
            public string last_name { get; set; }
            public string company { get; set; }
            public string email { get; set; }
            public List<int> phonebook_id_list { get; set; }
            public string remark { get; set; }
            public string zip_code { get; set; }
            public string street { get; set; }
            public string city { get; set; }
            public string state { get; set; }
            public string country { get; set; }
            public List<NumberList> number_list { get; set; }
        }

        /// <summary>
        /// The payload for a new contact: UpdateContact without id. AddCompanyContact sends every
        /// field, and the id the API assigns comes back as its return value for the sync methods to
        /// store in the source row.
        /// </summary>
        public class CreateContact
        {
            public string first_name { get; set; }
            public string last_name { get; set; }
            public string company { get; set; }
            public string email { get; set; }
            public List<int> phonebook_id_list { get; set; }
            public string remark { get; set; }
            public string zip_code { get; set; }
            public string street { get; set; }
            public string city { get; set; }
            public string state { get; set; }
            public string country { get; set; }
            public List<NumberList> number_list { get; set; }
        }

        /// <summary>
        /// One phone entry in number_list. The sync methods create it only through
        /// AddNumberIfNotEmpty, with num_type set to mobile_number, business_number,
        /// business_number2 or business_fax.
        /// </summary>
        public class NumberList
        {
            public string num_type { get; set; }
            public string number { get; set; }
        }

        public class PhoneNumber
        {
            public string Number { get; set; }
            public string NumType { get; set; }
        }

        /// <summary>
        /// A single contact that GetContactDetails reads from the data object of
        /// company_contact/get. Each property has an explicit JsonProperty name, so snake_case keys
        /// bind to PascalCase properties without relying on case-insensitive matching.
        /// </summary>
        public class ContactDatail
        {
            [JsonProperty("first_name")]
            public string FirstName { get; set; }

            [JsonProperty("last_name")]
            public string LastName { get; set; }

            [JsonProperty("email")]
            public string Email { get; set; }

            [JsonProperty("company")]
            public string Company { get; set; }

            [JsonProperty("zip_code")]
            public string ZipCode { get; set; }

            [JsonProperty("street")]
            public string Street { get; set; }

            [JsonProperty("city")]
            public string City { get; set; }

            [JsonProperty("state")]
            public string State { get; set; }

            [JsonProperty("country")]
            public string Country { get; set; }

            /// <summary>
            /// This list uses NumberContactDatail, a different type from the NumberList class the
            /// write payloads use, although both carry num_type and number.
            /// </summary>
            [JsonProperty("number_list")]
            public List<NumberContactDatail> NumberList { get; set; }

            [JsonProperty("id")]
            public int Id { get; set; }

            /// <summary>
            /// Phonebook memberships are read here as id and name only, a narrower shape than the
            /// Phonebook class the search methods return.
            /// </summary>
            [JsonProperty("phonebook_list")]
            public List<PhonebookContactDatail> PhonebookList { get; set; }

            [JsonProperty("remark")]
            public string Remark { get; set; }
        }

        /// <summary>
        /// A number entry inside ContactDatail, bound through explicit JSON names.
        /// </summary>
        public class NumberContactDatail
        {
            [JsonProperty("num_type")]
            public string NumType { get; set; }

            [JsonProperty("number")]
            public string Number { get; set; }
        }

        /// <summary>
        /// A phonebook reference inside ContactDatail, holding only id and name.
        /// </summary>
        public class PhonebookContactDatail
        {
            [JsonProperty("id")]
            public int Id { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }
        }

        #endregion

        #region fields
        /// <summary>
        /// This instance initializer uses the static BaseUrl declared further down. Static field
        /// initializers run before any instance is constructed, so BaseUrl already holds its value
        /// here.
        /// </summary>
        private readonly string _authUrl = BaseUrl + "/openapi/v1.0/get_token";
        /// <summary>
        /// The token fields are public and static, so every instance and any outside code share one
        /// token. GetToken overwrites _accessToken from the user settings file on each call before
        /// checking it.
        /// </summary>
        public static string _accessToken;
        /// <summary>
        /// Kept in local time because GetToken compares it with DateTime.Now. The default
        /// DateTime.MinValue makes any token look expired until a value is parsed or set.
        /// </summary>
        public static DateTime _accessTokenExpiry;
        /// <summary>
        /// Held only in memory: FetchNewToken and RenewToken never write it to the settings file.
        /// After a restart, GetToken cannot take the renewal path until a full fetch in this
        /// process has set it.
        /// </summary>
        public static string _refreshToken;
        /// <summary>
        /// GetToken compares it with DateTime.Now to decide whether RenewToken may be used.
        /// </summary>
        public static DateTime _refreshTokenExpiry;
        /// <summary>
        /// One client per instance, reused for every request. Header changes that FetchNewToken
        /// makes on DefaultRequestHeaders apply to all later requests through this instance.
        /// </summary>
        private readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// Admits one holder at a time and guards only the FetchNewToken call in GetToken. Because
        /// it is an instance field, two instances do not wait for each other even though the token
        /// fields are static.
        /// </summary>
        private readonly SemaphoreSlim _tokenSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Read once from the BaseURL key of the settings section named after the class, when the
        /// type is first used. Later edits to that setting take effect only after the process
        /// restarts.
        /// </summary>
        private static readonly string BaseUrl = MyFunctions.Get_InI("Yeastar", "BaseURL", "https://pbx-tenant.example");

        /// <summary>
        /// Maps API errcode values to a label and a description. Only GetErrorMessage reads it, and
        /// only HangUpCall and MakeCall call that, for codes other than 0 and 10004.
        /// </summary>
        private static readonly Dictionary<int, (string errorMessage, string description)> ErrorCodes = new Dictionary<int, (string, string)>
        {
            { -2, ("INTERNAL SERVER ERROR", "Internal server error.") },
            { -1, ("FAILURE", "API request fail.") },
            { 0, ("SUCCESS", "API request success.") },
            { 1, ("PARTIAL SUCCESS", "API request partially success.") },
            { 2, ("PROCESSING", "The request is in progressing.") },
            { 10001, ("INTERFACE NOT EXISTED", "The interface does not exist.") },
            { 10002, ("API VERSION OUT OF MAINTENANCE", "The API version is out of maintenance.") },
            { 10003, ("API VERSION UNSUPPORTED", "The API version is not supported.") },
            { 10004, ("TOKEN EXPIRED", "The access token or web session is time out.") },
            { 10005, ("ACCESS DENIED", "No access permission.") },
            { 40001, ("PARAMETER SYNTAX ERROR", "Wrong parameter syntax.") },
            { 40002, ("PARAMETER ERROR", "Invalid parameter.") },
            { 40003, ("DUPLICATE KEY VALUE", "Duplicated parameter value.") },
            { 40004, ("FILE SIZE EXCEEDED", "The size of the uploaded or imported file exceeds the limit.") },
            { 60001, ("DATA NOT FOUND", "The data does not exist.") },
            { 60002, ("MAX LIMITATION EXCEEDED", "Creating operation fails as the existing quantity has reached the limit.") },
            { 60101, ("ROLE NOT EXISTED", "The role does not exist.") },
            { 70004, ("ACCOUNT IP BLOCKED", "The IP address has been blocked.") },
            { 70082, ("OVERLOAD_TASK_RUNNING", "An overload task is running.") },
            { 70084, ("ACTION FORBIDDEN", "The action is forbidden.") },
            { 70087, ("IP FORBIDDEN", "The request IP is forbidden.") },
            { 70091, ("CONNECTION_RELATION_EXISTED", "The item has relation connection with other existing items.") },
            { 70093, ("PHONEBOOK_NOT_EXISTED", "The phonebook does not exist.") },
            { 70106, ("RATE_NOT_EXISTED", "The rate does not exist.") },
            { 70120, ("ORGANIZATION DISABLED", "Operation fails as the organization is disabled.") },
            { 70123, ("API UNAVAILABLE", "API feature is unavailable.") },
            { 70128, ("CONTACTS_NOT_EXISTED", "The contact does not exist.") },
            { 70130, ("CHANNEL ID NOT FOUND", "The call channel ID does not exist.") },
            { 70132, ("OPERATION NOT SUPPORTED", "The channel operation is not supported.") },
            { 70510, ("MAX PARTICIPANTS EXCEEDED", "The number of participants in an audio conference has reached the limit.") },
            { 70516, ("WAKEUP CALL ALARM NOT EXISTED", "The alarm does not exist.") },
            { 70524, ("CAN'T CHECKOUT WHEN PMS CHECKIN", "Check-out operation could not be performed through this interface when the system is integrated with PMS.") },
            { 70525, ("CAN'T OPERATE WITH PMS CONNECT", "Operation through this interface is NOT allowed when the system is integrated with PMS.") }
        };
        #endregion

        /// <summary>
        /// Returns true when Title contains the text ZusatzFeld with exactly that case, since
        /// string.Contains compares ordinally. For example, ZusatzFeld07 gives true, zusatzfeld07
        /// or an empty string gives false, and a null Title throws.
        /// </summary>
        public static Boolean VerifyZusatzFeld(string Title)
        {
            bool result = false;
            if (Title.Contains("ZusatzFeld"))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Finds a free extra field in the adressen table. For the configured mandant it counts the
        /// rows where ZusatzFeld24, then 23, and so on down to 01 holds text, and returns the first
        /// field with no such row, so the highest-numbered unused field wins. It returns an empty
        /// string when no connection string is built or every field is in use.
        /// </summary>
        public string Find_ZusatzFeld()
        {
            string result = "";
            // Stores the built connection string in AFS.DatabaseConnectionString, the same static
            // property that Update_AFS_Contacts sets and reads.
            AFS.DatabaseConnectionString = AFS.Create_AFS_ConnectionStrg();
            if (!String.IsNullOrEmpty(AFS.DatabaseConnectionString))
            {
                // A type of 0 selects bracket-quoted identifiers; any other value selects
                // backtick-quoted ones. Both settings go through int.Parse, so a non-numeric value
                // throws out of this method, which has no catch.
                int Server_Type = int.Parse(MyFunctions.Get_InI("AFS-Database", "Type", "1"));
                int Mandant = int.Parse(MyFunctions.Get_InI("AFS-Database", "Mandant", "1"));

                using (OdbcConnection Connection = new OdbcConnection(AFS.DatabaseConnectionString))
                {
                    Connection.Open();
                    // Counting down makes the result the highest free number. For example, if only
                    // ZusatzFeld24 holds data for this mandant and ZusatzFeld23 is empty in every
                    // row, the loop stops on its second pass and returns ZusatzFeld23.
                    for (int i = 24; i >= 1; i--)
                    {
                        // The 00 format pads to two digits, so i = 7 yields ZusatzFeld07 and i =
                        // 24 yields ZusatzFeld24.
                        string fieldName = string.Format("ZusatzFeld{0:00}", i);
                        // The column name goes into the SQL text because ODBC ? placeholders stand
                        // only for values; here it comes from the loop counter, and only mandant
                        // is a parameter. COALESCE turns NULL into an empty string, so NULL and
                        // empty both count as unused.
                        string query = Server_Type == 0
                            ? "SELECT COUNT(*) FROM [adressen] WHERE [mandant] = ? AND COALESCE([" + fieldName + "], '') <> ''"
                            : "SELECT COUNT(*) FROM `adressen` WHERE `mandant` = ? AND COALESCE(`" + fieldName + "`, '') <> ''";
                        using (OdbcCommand command = new OdbcCommand(query, Connection))
                        {
                            // OdbcCommand binds ? placeholders by position, so the parameter name
                            // matches nothing; this one parameter fills the one ?.
                            command.Parameters.Add(new OdbcParameter("@Mandant", Mandant));
                            // ExecuteScalar returns the COUNT(*) value; zero means no row of this
                            // mandant has text in the field.
                            int count = Convert.ToInt32(command.ExecuteScalar());
                            if (count == 0)
                            {
                                result = fieldName;
                                break;
                            }
                        }
                    }
                }
            }
            // Stays an empty string when the connection string is empty or all 24 fields are in
            // use. VerifyZusatzFeld then returns false for it.
            return result;
        }

        /// <summary>
        /// Appends a NumberList entry only for a non-null, non-empty number. The order of the calls
        /// therefore fixes the order of entries in number_list, and an empty number adds no entry.
        /// </summary>
        private void AddNumberIfNotEmpty(List<NumberList> numberList, string numType, string number)
        {
            if (!string.IsNullOrEmpty(number))
            {
                numberList.Add(new NumberList { num_type = numType, number = number });
            }
        }

        /// <summary>
        /// Looks the code up in ErrorCodes. For example, 10005 yields ACCESS DENIED with its
        /// description, while an unlisted code such as 99999 yields the UNKNOWN ERROR CODE pair.
        /// </summary>
        public static (string errorMessage, string description) GetErrorMessage(int errorCode)
        {
            if (ErrorCodes.TryGetValue(errorCode, out var error))
            {
                return error;
            }
            return ("UNKNOWN ERROR CODE", "Unknown error or error code not listed.");
        }

        /// <summary>
        /// Lists organizations through organization/search and returns the OrganizationList of the
        /// reply. Every failure, including HTTP errors and exceptions, returns an empty list, so an
        /// empty result does not tell a caller whether the request succeeded.
        /// </summary>
        public async Task<List<Organization>> SearchOrganizations(string accessToken, bool isAll)
        {
            try
            {
                string url = $"{BaseUrl}/openapi/v1.0/organization/search?access_token={accessToken}&is_all={(isAll ? "1" : "0")}";
                url = $"{BaseUrl}/openapi/v1.0/organization/search?access_token={accessToken}&is_all=0";
                HttpResponseMessage response = await _client.GetAsync(url);
                // EnsureSuccessStatusCode throws HttpRequestException for any non-2xx status, and
                // the catch below turns that into the empty list.
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                if (responseBody != null)
                {
                    OrganizationListResponse jsonResponse = JsonConvert.DeserializeObject<OrganizationListResponse>(responseBody);
                    // Errcode 0 means success. Errcode 10004 means the token timed out and leads
                    // to a fetch through GetToken.
                    if (jsonResponse.Errcode == 0)
                    {
                        return jsonResponse.OrganizationList;
                    }
                    else if (jsonResponse.Errcode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        // Retrying only with a token that differs from the rejected one stops the
                        // recursion when GetToken hands back the same cached token, for instance
                        // while the stored expiry still lies in the future.
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            // The recursive call repeats the whole request, including this error
                            // check, with the new token and the same isAll argument.
                            return await SearchOrganizations(accessToken, isAll);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return new List<Organization>();
                        }
                    }
                    else
                    {
                        Console.WriteLine("Error searching organizations: " + jsonResponse.Errmsg);
                        // Any other errcode prints errmsg to the console and returns an empty
                        // list.
                        return new List<Organization>();
                    }
                }
                return new List<Organization>();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception when trying to search organizations: " + ex.Message);
                return new List<Organization>();
            }
        }

        /// <summary>
        /// Fetches one organization through organization/get. It returns null on a token failure, a
        /// non-zero errcode, an HTTP error or any exception.
        /// </summary>
        public async Task<OrganizationInfo> GetOrganizationInfo(string accessToken, int organizationId)
        {
            try
            {
                string url = $"{BaseUrl}/openapi/v1.0/organization/get?id={organizationId}&access_token={accessToken}";
                HttpResponseMessage response = await _client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);
                if (json.ContainsKey("errcode"))
                {
                    // int.Parse throws on a non-numeric errcode, which ends in the catch and
                    // returns null.
                    int errorCode = int.Parse(json["errcode"].ToString());
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await GetOrganizationInfo(accessToken, organizationId);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return null;
                        }
                    }
                }
                // Success is detected by comparing the errcode text with 0, so a numeric 0 in the
                // JSON passes through its text form.
                if (json.ContainsKey("errcode") && json["errcode"].ToString() == "0")
                {
                    // If a reply has errcode 0 but no organization_info, ToObject runs on a null
                    // token, throws, and ends in the catch with null.
                    OrganizationInfo organizationInfo = json["organization_info"].ToObject<OrganizationInfo>();
                    return organizationInfo;
                }
                else
                {
                    Console.WriteLine($"Error fetching organization info: {json["errmsg"]}");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception when trying to fetch organization info: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Imports contacts from the ODBC sources listed in an XML file. Each XML row names a
        /// connection string, a query and the source column for every contact field. Each record of
        /// the query becomes an update when it already stores a contact id, or a create otherwise,
        /// and the new id is written back. Returns a three-line summary of created, updated and
        /// failed contacts; once the optional event is set, the record loop of the current source
        /// stops.
        /// </summary>
        public async Task<string> Update_ODBC_Contacts(ManualResetEvent _shutdownEvent = null)
        {
            // UCounter counts updates, NCounter counts creates whose id was written back, and
            // FCounter counts records that failed or lacked a first name. Records without any
            // phone number are counted in none of them.
            int UCounter = 0;
            int NCounter = 0;
            int FCounter = 0;
            // Collects the failure entries as one string, later passed to ConvertToHTMLTable
            // together with the header text Kundennummer;Bemerkung.
            string FehlerHafte = "";
            string ClientID = MyFunctions.Get_InI("Yeastar", "ClientID", "");
            string ClientSecret = MyFunctions.Get_InI("Yeastar", "ClientSecret", "");

            // Without both credentials no token can be fetched, so the method stops before
            // touching any source. Both keys are written as empty strings into the settings file,
            // and the returned message names that file.
            if (string.IsNullOrEmpty(ClientID) || string.IsNullOrEmpty(ClientSecret))
            {
                MyFunctions.Write_INI("Yeastar", "ClientID", "");
                MyFunctions.Write_INI("Yeastar", "ClientSecret", "");
                return "ClientID oder ClientSecret für Yeastar nicht in der " + Environment.NewLine + MyFunctions.IniFileName + " eingetragen";
            }

            // The import definition file lives in MainForm.BasisFolder.
            string myLokalFolderFile = Path.Combine(MainForm.BasisFolder, "yeastarimport.xml");
            // The columns are declared before ReadXml because DataTable.ReadXml does not infer a
            // schema. The declared names are the keys each source row is read by below.
            var dt = new DataTable("Settings");
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("DatabaseConnectionString", typeof(string));
            dt.Columns.Add("Query", typeof(string));
            dt.Columns.Add("UpdateTabelle", typeof(string));
            dt.Columns.Add("UpdateField", typeof(string));
            dt.Columns.Add("IDField", typeof(string));
            dt.Columns.Add("Firma", typeof(string));
            dt.Columns.Add("Vorname", typeof(string));
            dt.Columns.Add("Nachname", typeof(string));
            dt.Columns.Add("EMail", typeof(string));
            dt.Columns.Add("Handy", typeof(string));
            dt.Columns.Add("Telefon", typeof(string));
            dt.Columns.Add("Telefon2", typeof(string));
            dt.Columns.Add("Telefax", typeof(string));
            dt.Columns.Add("Strasse", typeof(string));
            dt.Columns.Add("PLZ", typeof(string));
            dt.Columns.Add("Ort", typeof(string));
            dt.Columns.Add("Land", typeof(string));

            // A missing or zero-length file skips all imports. The counters stay at zero and the
            // report step below still runs.
            if (File.Exists(myLokalFolderFile) && new FileInfo(myLokalFolderFile).Length > 0)
            {
                dt.ReadXml(myLokalFolderFile);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // Each row of the table is one independent import source, processed in
                        // file order.
                        string connectionString = row["DatabaseConnectionString"].ToString();
                        string importquery = row["Query"].ToString();

                        // A row without a connection string or query ends the whole method with
                        // this message. Later sources are skipped, the counts from earlier rows
                        // are not returned, and no report is written.
                        if (string.IsNullOrEmpty(connectionString) || string.IsNullOrEmpty(importquery))
                        {
                            return "Der ConnectionString oder der Query wurden nicht in der " + Environment.NewLine + myLokalFolderFile + " Datei festgelegt";
                        }

                        try
                        {
                            using (OdbcConnection connection = new OdbcConnection(connectionString))
                            {
                                // Opens the source. An exception here or anywhere in this block is
                                // caught below and logged, and the loop moves on to the next
                                // source row.
                                await connection.OpenAsync();
                                using (OdbcCommand command = new OdbcCommand(importquery, connection))
                                {
                                    using (OdbcDataReader reader = (OdbcDataReader)await command.ExecuteReaderAsync())
                                    {
                                        while (await reader.ReadAsync())
                                        {
                                            // The FN_ values are column names in the query result,
                                            // not data. An empty name means the field is not
                                            // imported, and the matching value stays empty.
                                            string FN_firma = row["Firma"].ToString();
                                            string FN_vorname = row["Vorname"].ToString();
                                            string FN_nachname = row["Nachname"].ToString();
                                            string FN_email = row["EMail"].ToString();
                                            string FN_handy = row["Handy"].ToString();
                                            string FN_telefon = row["Telefon"].ToString();
                                            string FN_telefon2 = row["Telefon2"].ToString();
                                            string FN_telefax = row["Telefax"].ToString();
                                            string FN_street = row["Strasse"].ToString();
                                            string FN_zipCode = row["PLZ"].ToString();
                                            string FN_city = row["Ort"].ToString();
                                            string FN_country = row["Land"].ToString();

                                            // UpdateField names the source column that holds a
                                            // stored contact id, IDField the key column of the
                                            // source row, and UpdateTabelle the table the new id
                                            // is written into.
                                            string UpdateField = row["UpdateField"].ToString();
                                            string UpdateTabelle = row["UpdateTabelle"].ToString();
                                            string IDField = row["IDField"].ToString();

                                            // GetToken runs once per record. It normally returns
                                            // the stored token and contacts the API only when that
                                            // token counts as expired.
                                            string accessToken = await GetToken();
                                            // Convert.ToString turns DBNull into an empty string
                                            // and a number into its text, so a key of 42 becomes
                                            // 42 as text for the failure entries and the
                                            // write-back.
                                            string AdresseValue = string.IsNullOrEmpty(IDField) ? "" : Convert.ToString(reader[IDField]);
                                            // The as string cast yields null for DBNull and for
                                            // any value the driver returns as a non-string type.
                                            // Both become an empty id, which sends the record down
                                            // the create path.
                                            string currentYeastarID = string.IsNullOrEmpty(UpdateField) ? "" : reader[UpdateField] as string ?? "";
                                            string first_name = string.IsNullOrEmpty(FN_vorname) ? "" : reader[FN_vorname] as string ?? "";
                                            string last_name = string.IsNullOrEmpty(FN_nachname) ? "" : reader[FN_nachname] as string ?? "";
                                            // LimitStringWithoutCuttingWords shortens the company
                                            // text to MyFunctions.CompanyMaxLength, and the result
                                            // is trimmed. The second argument is empty because
                                            // this path reads only one company column.
                                            string company = string.IsNullOrEmpty(FN_firma) ? "" : MyFunctions.LimitStringWithoutCuttingWords(reader[FN_firma] as string, "", MyFunctions.CompanyMaxLength).Trim();

                                            // A contact needs a first name, so an empty one is
                                            // filled from the company or, if that is empty, from
                                            // the last name, and the source field is then cleared.
                                            // For example, an empty first name with last name L
                                            // and company C gives first name C, last name L and an
                                            // empty company.
                                            if (string.IsNullOrEmpty(first_name))
                                            {
                                                if (!string.IsNullOrEmpty(company))
                                                {
                                                    first_name = company;
                                                    company = "";
                                                }
                                                else if (!string.IsNullOrEmpty(last_name))
                                                {
                                                    first_name = last_name;
                                                    last_name = "";
                                                }
                                            }

                                            // The email is kept only when ValidateEmail accepts
                                            // it; otherwise an empty string is sent instead of the
                                            // raw value.
                                            string email = string.IsNullOrEmpty(FN_email) ? "" : MyFunctions.ValidateEmail(reader[FN_email] as string ?? "") ? (reader[FN_email] as string ?? "") : "";
                                            string zipCode = string.IsNullOrEmpty(FN_zipCode) ? "" : reader[FN_zipCode] as string ?? "";
                                            string street = string.IsNullOrEmpty(FN_street) ? "" : reader[FN_street] as string ?? "";
                                            string city = string.IsNullOrEmpty(FN_city) ? "" : reader[FN_city] as string ?? "";
                                            string country = string.IsNullOrEmpty(FN_country) ? "" : reader[FN_country] as string ?? "";

                                            // Each number passes through ValidateTelephoneNumber
                                            // with TelephoneMinLength. An empty result drops that
                                            // number, and AddNumberIfNotEmpty later skips it.
                                            string Handy = string.IsNullOrEmpty(FN_handy) ? "" : MyFunctions.ValidateTelephoneNumber(reader[FN_handy] as string ?? "", MyFunctions.TelephoneMinLength);
                                            string Telefon = string.IsNullOrEmpty(FN_telefon) ? "" : MyFunctions.ValidateTelephoneNumber(reader[FN_telefon] as string ?? "", MyFunctions.TelephoneMinLength);
                                            string Telefon2 = string.IsNullOrEmpty(FN_telefon2) ? "" : MyFunctions.ValidateTelephoneNumber(reader[FN_telefon2] as string ?? "", MyFunctions.TelephoneMinLength);
                                            string Telefax = string.IsNullOrEmpty(FN_telefax) ? "" : MyFunctions.ValidateTelephoneNumber(reader[FN_telefax] as string ?? "", MyFunctions.TelephoneMinLength);

                                            // A record is sent only when at least one of the four
                                            // numbers passed validation.
                                            bool hasValidPhoneNumber = !string.IsNullOrEmpty(Handy) || !string.IsNullOrEmpty(Telefon) || !string.IsNullOrEmpty(Telefon2) || !string.IsNullOrEmpty(Telefax);

                                            if (hasValidPhoneNumber)
                                            {
                                                if (!string.IsNullOrEmpty(first_name))
                                                {
                                                    // A non-empty stored id means the contact already
                                                    // exists in the API and is updated in place.
                                                    if (currentYeastarID != "")
                                                    {
                                                        // The stored id must parse as an int. For example,
                                                        // 123 updates contact 123, while text like abc
                                                        // counts as a failure with the invalid-format note.
                                                        if (int.TryParse(currentYeastarID, out int currentYeastarIDInt))
                                                        {
                                                            // phonebook_id_list, remark and state are filled
                                                            // empty, and UpdateCompanyContact does not forward
                                                            // them anyway.
                                                            var newContact = new UpdateContact
                                                            {
                                                                id = currentYeastarIDInt,
                                                                first_name = first_name,
                                                                last_name = last_name,
                                                                company = company,
                                                                email = email,
                                                                phonebook_id_list = new List<int>(),
                                                                remark = "",
                                                                zip_code = zipCode,
                                                                street = street,
                                                                city = city,
                                                                state = "",
                                                                country = country,
                                                                number_list = new List<NumberList>()
                                                            };

                                                            // The four calls map mobile, phone, second phone and
                                                            // fax to the API number types in that order,
                                                            // skipping empty ones.
                                                            AddNumberIfNotEmpty(newContact.number_list, "mobile_number", Handy);
                                                            AddNumberIfNotEmpty(newContact.number_list, "business_number", Telefon);
                                                            AddNumberIfNotEmpty(newContact.number_list, "business_number2", Telefon2);
                                                            AddNumberIfNotEmpty(newContact.number_list, "business_fax", Telefax);

                                                            // UpdateCompanyContact returns true only for errcode
                                                            // 0, including after a token retry; every other
                                                            // outcome counts as a failure.
                                                            bool OK = await UpdateCompanyContact(accessToken, newContact);
                                                            if (OK)
                                                            {
                                                                UCounter++;
                                                            }
                                                            else
                                                            {
                                                                FehlerHafte = FehlerHafte + ";Fehler beim Update";
                                                                FCounter++;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            FCounter++;
                                                            FehlerHafte = FehlerHafte + ";Ungültiges YeastarID-Format";
                                                            Console.WriteLine("Ungültiges YeastarID-Format");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // An empty stored id means the contact is new. After
                                                        // creation its id is written back, so the next run
                                                        // takes the update path for this record.
                                                        var newContact = new CreateContact
                                                        {
                                                            first_name = first_name,
                                                            last_name = last_name,
                                                            company = company,
                                                            email = email,
                                                            phonebook_id_list = new List<int>(),
                                                            remark = "",
                                                            zip_code = zipCode,
                                                            street = street,
                                                            city = city,
                                                            state = "",
                                                            country = country,
                                                            number_list = new List<NumberList>()
                                                        };

                                                        AddNumberIfNotEmpty(newContact.number_list, "mobile_number", Handy);
                                                        AddNumberIfNotEmpty(newContact.number_list, "business_number", Telefon);
                                                        AddNumberIfNotEmpty(newContact.number_list, "business_number2", Telefon2);
                                                        AddNumberIfNotEmpty(newContact.number_list, "business_fax", Telefax);

                                                        // AddCompanyContact returns the new id, or -1 for an
                                                        // API error, -2 for an exception and -3 when no
                                                        // fresh token was obtained. A reply without an id
                                                        // converts to 0, so only values above zero count as
                                                        // created.
                                                        int contactId = await AddCompanyContact(accessToken, newContact);
                                                        if (contactId > 0)
                                                        {
                                                            // The write-back needs all three configured names.
                                                            // When any of them is empty, the contact is still
                                                            // created in the API, but its id is not stored in
                                                            // the source.
                                                            if (!string.IsNullOrEmpty(UpdateField) && !string.IsNullOrEmpty(UpdateTabelle) && !string.IsNullOrEmpty(IDField))
                                                            {
                                                                // The table and column names come from the XML row
                                                                // and go into the SQL text with bracket quoting;
                                                                // only the two values are parameters.
                                                                var updateSQL = "Update " + UpdateTabelle + " set [" + UpdateField + "] = ? WHERE [" + IDField + "] = ?";
                                                                using (OdbcConnection updateConnection = new OdbcConnection(connectionString))
                                                                using (OdbcCommand cmdUpdate = new OdbcCommand(updateSQL, updateConnection))
                                                                {
                                                                    // A second connection is opened because the open
                                                                    // reader still holds the first one, and ADO.NET runs
                                                                    // no other command on a connection while a data
                                                                    // reader is open on it.
                                                                    updateConnection.Open();
                                                                    // Placeholders bind by position: the first ?
                                                                    // receives the new contact id and the second the
                                                                    // source key, whatever the parameters are named.
                                                                    cmdUpdate.Parameters.Add(UpdateField ?? "", OdbcType.VarChar).Value = contactId;
                                                                    cmdUpdate.Parameters.Add("IDField", OdbcType.Int).Value = AdresseValue;

                                                                    // NCounter rises only when the update changed at
                                                                    // least one row, so a key that matches no row leaves
                                                                    // the contact created but uncounted.
                                                                    if (cmdUpdate.ExecuteNonQuery() > 0)
                                                                    {
                                                                        Console.WriteLine("Adresse ID: " + AdresseValue + " wurde erfolgreich upgedatet");
                                                                        Console.WriteLine($"Kontakt wurde erfolgreich erstellt. ID: {contactId}");
                                                                        NCounter++;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            FCounter++;
                                                            // Failure entries start with the source key,
                                                            // followed by a semicolon and the note.
                                                            FehlerHafte = FehlerHafte + AdresseValue + ";Fehler beim Erstellen des Kontakts";
                                                            Console.WriteLine("Fehler beim Erstellen des Kontakts.");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    FCounter++;
                                                    FehlerHafte = FehlerHafte + AdresseValue + ";Kein gültiger erforderlicher Vorname";
                                                    Console.WriteLine("Kein Vorname");
                                                }
                                            }
                                            else
                                            {
                                                Console.WriteLine("Keine Telefonnummer");
                                            }

                                            // WaitOne(0) polls the event without blocking. Once it
                                            // is set, the break ends only this source's record
                                            // loop; the outer loop still waits a second and opens
                                            // the next source.
                                            if (_shutdownEvent != null && _shutdownEvent.WaitOne(0))
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error is only written to the console, and the method continues
                            // with the next source. The exception itself adds nothing to FCounter
                            // or FehlerHafte.
                            Console.WriteLine("Fehler beim Verarbeiten der Datenbankdatensätze: " + ex.Message);
                        }
                        // A one-second pause follows every source row, including the last one and
                        // any that failed.
                        await Task.Delay(1000);
                    }
                }
            }
            else
            {
                Console.WriteLine("Die XML-Datei ist leer oder existiert nicht.");
            }

            // The report step runs only when PrintReport is 1 in the settings, and it writes a
            // file only if at least one failure entry was collected.
            bool PrintReport = MyFunctions.Get_InI("Yeastar", "PrintReport", "0") == "1";
            if (PrintReport)
            {
                // The yyyy_MM_dd format gives one report name per day, so a second run on the same
                // day replaces the earlier file.
                string datum = DateTime.Now.ToString("yyyy_MM_dd");
                string OutputFolder = MyFunctions.Get_InI("Yeastar", "ErgebnissPath", "");
                // With no configured folder, the fixed c:\temp folder is used if it exists,
                // otherwise the user's temp path. The choice is saved so later runs reuse it.
                if (OutputFolder == "")
                {
                    if (Directory.Exists(@"c:\temp"))
                    {
                        OutputFolder = @"c:\temp";
                    }
                    else
                    {
                        OutputFolder = Path.GetTempPath();
                    }
                    MyFunctions.Write_INI("Yeastar", "ErgebnissPath", OutputFolder);
                }

                string Reciever = MyFunctions.Get_InI("Yeastar", "EmailReciever", "");

                if (FehlerHafte != "")
                {
                    string dateiname = Path.Combine(OutputFolder, "Yeastar_Fehlerhafte_" + datum + ".html");
                    if (File.Exists(dateiname))
                    {
                        File.Delete(dateiname);
                    }
                    // The same HTML text is written to the file and used as the mail body.
                    string MailBody = MyFunctions.ConvertToHTMLTable(FehlerHafte, "Kundennummer;Bemerkung");
                    File.WriteAllText(dateiname, MailBody);

                    // Creates the Enabled key with 0 if it is absent, so mailing stays off until
                    // the setting is changed to 1.
                    MyFunctions.Write_Missing_INI("EmailSettings", "Enabled", "0");
                    bool Email_Enabled = MyFunctions.Get_InI("EmailSettings", "Enabled", "0") == "1";
                    if (Email_Enabled)
                    {
                        // Mail is sent only when IsValidEmail accepts the receiver text, and the
                        // bool returned by SendEmail is not checked.
                        if (MyFunctions.IsValidEmail(Reciever))
                        {
                            SendEmail(Reciever, MailBody);
                        }
                    }
                }
            }
            // For example, with 3 creates, 5 updates and 1 failure the result reads 3 Kontakte
            // angelegt, 5 Kontakte upgedatet and 1 Fehlerhafte oder unvollständige Kontakte, on
            // three lines.
            return NCounter.ToString() + " Kontakte angelegt" + Environment.NewLine + UCounter.ToString() + " Kontakte upgedatet" + Environment.NewLine + FCounter.ToString() + " Fehlerhafte oder unvollständige Kontakte";
        }

        /// <summary>
        /// Imports company addresses from the AFS database into the API's contacts. It picks the
        /// rows of the configured mandant whose anrede is Firma and whose LandName is set,
        /// optionally filtered by a substring of Firma1, and creates or updates one contact per row
        /// that has a phone number. The id of each new contact is stored in a ZusatzFeld column of
        /// the row; that column is found and saved to the settings on first use. Counters, failure
        /// report and return text work as in Update_ODBC_Contacts.
        /// </summary>
        public async Task<string> Update_AFS_Contacts(string SuchBegriff, ManualResetEvent _shutdownEvent = null)
        {
            int UCounter = 0;
            int NCounter = 0;
            int FCounter = 0;
            string FehlerHafte = "";

            // Rebuilds the connection string on each call. If the result is empty, the import is
            // skipped, but the report step below still runs.
            AFS.DatabaseConnectionString = AFS.Create_AFS_ConnectionStrg();
            if (!string.IsNullOrEmpty(AFS.DatabaseConnectionString))
            {
                int ServerTyp = int.Parse(MyFunctions.Get_InI("AFS-Database", "Type", "1"));
                int Mandant = int.Parse(MyFunctions.Get_InI("AFS-Database", "Mandant", "1"));
                // The column for stored contact ids comes from the settings. When it is not set
                // yet, Find_ZusatzFeld picks the highest-numbered extra field that no row of the
                // mandant uses.
                string UpdateField = MyFunctions.Get_InI("Yeastar", "UpdateField", "");
                if (string.IsNullOrEmpty(UpdateField))
                {
                    UpdateField = Find_ZusatzFeld();
                    // Only a name containing ZusatzFeld is saved, together with placeholder
                    // credentials if none exist. An empty result from Find_ZusatzFeld saves
                    // nothing and makes the check further down skip the import.
                    if (VerifyZusatzFeld(UpdateField))
                    {
                        MyFunctions.Write_INI("Yeastar", "UpdateField", UpdateField);
                        MyFunctions.Write_Missing_INI("Yeastar", "ClientID", "YOUR_CLIENT_ID");
                        MyFunctions.Write_Missing_INI("Yeastar", "ClientSecret", "YOUR_CLIENT_SECRET");
                    }
                }

                string ClientID = MyFunctions.Get_InI("Yeastar", "ClientID", "");
                string ClientSecret = MyFunctions.Get_InI("Yeastar", "ClientSecret", "");

                // Placeholder credentials are non-empty and pass this check. Only empty ones stop
                // the method here, after both keys are written as empty strings.
                if (string.IsNullOrEmpty(ClientID) || string.IsNullOrEmpty(ClientSecret))
                {
                    MyFunctions.Write_INI("Yeastar", "ClientID", "");
                    MyFunctions.Write_INI("Yeastar", "ClientSecret", "");
                    return "ClientID oder ClientSecret für Yeastar nicht in der " + Environment.NewLine + MyFunctions.IniFileName + " eingetragen";
                }

                // Without a ZusatzFeld column name there is nowhere to store new ids, so the whole
                // database step is skipped and all counters stay at zero.
                if (VerifyZusatzFeld(UpdateField))
                {
                    using (OdbcConnection Connection = new OdbcConnection(AFS.DatabaseConnectionString))
                    {
                        Connection.Open();

                        // Both variants select the same rows and differ only in identifier quoting
                        // for the configured server type; Firma is a literal compared with anrede.
                        string queryBase = ServerTyp == 0
                            ? "SELECT * FROM [adressen] WHERE [mandant] = ? AND [anrede] = 'Firma' AND COALESCE([LandName], '') <> ''"
                            : "SELECT * FROM `adressen` WHERE `mandant` = ? AND `anrede` = 'Firma' AND COALESCE(`LandName`, '') <> ''";

                        // A search term adds a LIKE filter on Firma1; without one, every matching
                        // row of the mandant is processed.
                        string query = string.IsNullOrEmpty(SuchBegriff)
                            ? queryBase
                            : queryBase + (ServerTyp == 0 ? " AND [Firma1] like ?" : " AND `Firma1` like ?");

                        using (OdbcCommand command = new OdbcCommand(query, Connection))
                        {
                            // Parameters are added in placeholder order, mandant first and the
                            // search pattern second, because ODBC binds ? by position.
                            command.Parameters.Add(new OdbcParameter("@Mandant", Mandant));
                            if (!string.IsNullOrEmpty(SuchBegriff))
                            {
                                // The term is wrapped in % on both sides, so bau matches any
                                // Firma1 that contains bau.
                                command.Parameters.Add(new OdbcParameter("@Firma1", "%" + SuchBegriff + "%"));
                            }
                            try
                            {
                                using (OdbcDataReader reader = (OdbcDataReader)command.ExecuteReader())
                                {
                                    // A token is requested once per run, and only when the query
                                    // returned rows. Every contact call of the run uses it, and
                                    // the per-call retry takes over if it expires.
                                    if (reader.HasRows)
                                    {
                                        string accessToken = await GetToken();
                                        Console.WriteLine(query + Environment.NewLine + " enthält Datensätze");
                                        while (reader.Read())
                                        {
                                            // The as int? cast yields null when the driver returns
                                            // the key as anything other than a boxed int, such as
                                            // a long or DBNull; the key then becomes 0.
                                            int? Adresse = reader["Adresse"] as int?;
                                            int AdresseValue = Adresse ?? 0;
                                            // As in the ODBC import, only a string value in the
                                            // ZusatzFeld column counts as a stored id.
                                            string currentYeastarID = reader[UpdateField] as string ?? "";
                                            string first_name = reader["Vorname"] as string ?? "";
                                            string last_name = reader["Name"] as string ?? "";
                                            // LimitStringWithoutCuttingWords combines Firma1 and
                                            // Firma2 into one company text within
                                            // CompanyMaxLength, and the result is trimmed.
                                            string company = MyFunctions.LimitStringWithoutCuttingWords(reader["Firma1"] as string, reader["Firma2"] as string, MyFunctions.CompanyMaxLength).Trim();

                                            if (string.IsNullOrEmpty(first_name))
                                            {
                                                if (!string.IsNullOrEmpty(company))
                                                {
                                                    first_name = company;
                                                    company = "";
                                                }
                                                else if (!string.IsNullOrEmpty(last_name))
                                                {
                                                    first_name = last_name;
                                                    last_name = "";
                                                }
                                            }

                                            // The column names here are fixed to the adressen
                                            // layout. A missing column makes the indexer throw,
                                            // which ends the whole loop in the catch below.
                                            string email = MyFunctions.ValidateEmail(reader["E-Mail"] as string ?? "") ? (reader["E-Mail"] as string ?? "") : "";
                                            string zipCode = reader["Plz"] as string ?? "";
                                            string street = reader["Strasse"] as string ?? "";
                                            string city = reader["Ort"] as string ?? "";
                                            string country = reader["Land"] as string ?? "";

                                            string Handy = MyFunctions.ValidateTelephoneNumber(reader["Handy"] as string ?? "", MyFunctions.TelephoneMinLength);
                                            string Telefon = MyFunctions.ValidateTelephoneNumber(reader["Telefon"] as string ?? "", MyFunctions.TelephoneMinLength);
                                            string Telefon2 = MyFunctions.ValidateTelephoneNumber(reader["Telefon2"] as string ?? "", MyFunctions.TelephoneMinLength);
                                            string Telefax = MyFunctions.ValidateTelephoneNumber(reader["Telefax"] as string ?? "", MyFunctions.TelephoneMinLength);

                                            bool hasValidPhoneNumber = !string.IsNullOrEmpty(Handy) || !string.IsNullOrEmpty(Telefon) || !string.IsNullOrEmpty(Telefon2) || !string.IsNullOrEmpty(Telefax);

                                            if (hasValidPhoneNumber)
                                            {
                                                if (!string.IsNullOrEmpty(first_name))
                                                {
                                                    // This is the same decision as in the ODBC import: a
                                                    // stored id means update, an empty id means create.
                                                    if (currentYeastarID != "")
                                                    {
                                                        if (int.TryParse(currentYeastarID, out int currentYeastarIDInt))
                                                        {
                                                            var newContact = new UpdateContact
                                                            {
                                                                id = currentYeastarIDInt,
                                                                first_name = first_name,
                                                                last_name = last_name,
                                                                company = company,
                                                                email = email,
                                                                phonebook_id_list = new List<int>(),
                                                                remark = "",
                                                                zip_code = zipCode,
                                                                street = street,
                                                                city = city,
                                                                state = "",
                                                                country = country,
                                                                number_list = new List<NumberList>()
                                                            };

                                                            AddNumberIfNotEmpty(newContact.number_list, "mobile_number", Handy);
                                                            AddNumberIfNotEmpty(newContact.number_list, "business_number", Telefon);
                                                            AddNumberIfNotEmpty(newContact.number_list, "business_number2", Telefon2);
                                                            AddNumberIfNotEmpty(newContact.number_list, "business_fax", Telefax);

                                                            bool OK = await UpdateCompanyContact(accessToken, newContact);
                                                            if (OK)
                                                            {
                                                                UCounter++;
                                                            }
                                                            else
                                                            {
                                                                // Failure entries start with the Nummer column of
                                                                // the row, which lines up with the Kundennummer
                                                                // header passed to the report.
                                                                FehlerHafte = FehlerHafte + $"{reader["Nummer"]}" + ";Fehler beim Update";
                                                                FCounter++;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            FCounter++;
                                                            FehlerHafte = FehlerHafte + $"{reader["Nummer"]}" + ";Ungültiges YeastarID-Format";
                                                            Console.WriteLine("Ungültiges YeastarID-Format");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        var newContact = new CreateContact
                                                        {
                                                            first_name = first_name,
                                                            last_name = last_name,
                                                            company = company,
                                                            email = email,
                                                            phonebook_id_list = new List<int>(),
                                                            remark = "",
                                                            zip_code = zipCode,
                                                            street = street,
                                                            city = city,
                                                            state = "",
                                                            country = country,
                                                            number_list = new List<NumberList>()
                                                        };
                                                        AddNumberIfNotEmpty(newContact.number_list, "mobile_number", Handy);
                                                        AddNumberIfNotEmpty(newContact.number_list, "business_number", Telefon);
                                                        AddNumberIfNotEmpty(newContact.number_list, "business_number2", Telefon2);
                                                        AddNumberIfNotEmpty(newContact.number_list, "business_fax", Telefax);

                                                        int contactId = await AddCompanyContact(accessToken, newContact);
                                                        if (contactId > 0)
                                                        {
                                                            // The id is written into the ZusatzFeld column of
                                                            // the row whose Adresse matches. The column name
                                                            // goes into the text because placeholders cannot
                                                            // stand for identifiers.
                                                            string updateSQL = ServerTyp == 0
                                                                ? "Update [adressen] set [" + UpdateField + "] = ? WHERE [Adresse] = ?"
                                                                : "Update `adressen` set `" + UpdateField + "` = ? WHERE `Adresse` = ?";

                                                            // A separate connection is needed because the open
                                                            // reader still holds the first one.
                                                            using (OdbcConnection updateConnection = new OdbcConnection(AFS.DatabaseConnectionString))
                                                            using (OdbcCommand cmdUpdate = new OdbcCommand(updateSQL, updateConnection))
                                                            {
                                                                updateConnection.Open();
                                                                // The first ? gets the contact id and the second ?
                                                                // the Adresse key, in binding order.
                                                                cmdUpdate.Parameters.Add(UpdateField ?? "", OdbcType.VarChar).Value = contactId;
                                                                cmdUpdate.Parameters.Add("Adresse", OdbcType.Int).Value = AdresseValue;

                                                                if (cmdUpdate.ExecuteNonQuery() > 0)
                                                                {
                                                                    Console.WriteLine($"Adresse ID: {Adresse} wurde erfolgreich upgedatet");
                                                                    Console.WriteLine($"Kontakt wurde erfolgreich erstellt. ID: {contactId}");
                                                                    NCounter++;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            FCounter++;
                                                            FehlerHafte = FehlerHafte + $"{reader["Nummer"]}" + ";Fehler beim Erstellen des Kontakts";
                                                            Console.WriteLine("Fehler beim Erstellen des Kontakts.");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    FCounter++;
                                                    FehlerHafte = FehlerHafte + $"{reader["Nummer"]}" + ";Kein gültiger erforderlicher Vorname";
                                                    Console.WriteLine("Kein Vorname");
                                                }
                                            }
                                            else
                                            {
                                                Console.WriteLine("Keine Telefonnummer");
                                            }

                                            // The event is polled after each row. The break ends
                                            // the only record loop, so the method moves straight
                                            // on to the report.
                                            if (_shutdownEvent != null && _shutdownEvent.WaitOne(0))
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception stops the remaining rows. It is logged through
                                // LogError instead of the console, and the counts gathered so far
                                // are kept for the summary.
                                MyFunctions.LogError(ex.Message, "Update_AFS_Contacts");
                            }
                        }
                        if (Connection.State == ConnectionState.Open) Connection.Close();
                    }
                }
            }
            // The report step is the same as in Update_ODBC_Contacts and writes to the same daily
            // file name, so running both imports on one day leaves only the later report.
            bool PrintReport = MyFunctions.Get_InI("Yeastar", "PrintReport", "0") == "1";

            if (PrintReport)
            {
                string datum = DateTime.Now.ToString("yyyy_MM_dd");
                string OutputFolder = MyFunctions.Get_InI("Yeastar", "ErgebnissPath", "");
                if (OutputFolder == "")
                {
                    if (Directory.Exists(@"c:\temp"))
                    {
                        OutputFolder = @"c:\temp";
                    }
                    else
                    {
                        OutputFolder = Path.GetTempPath();
                    }
                    MyFunctions.Write_INI("Yeastar", "ErgebnissPath", OutputFolder);
                }

                string Reciever = MyFunctions.Get_InI("Yeastar", "EmailReciever", "");

                if (FehlerHafte != "")
                {
                    string dateiname = Path.Combine(OutputFolder, "Yeastar_Fehlerhafte_" + datum + ".html");
                    if (File.Exists(dateiname))
                    {
                        File.Delete(dateiname);
                    }
                    string MailBody = MyFunctions.ConvertToHTMLTable(FehlerHafte, "Kundennummer;Bemerkung");
                    File.WriteAllText(dateiname, MailBody);

                    MyFunctions.Write_Missing_INI("EmailSettings", "Enabled", "0");
                    bool Email_Enabled = MyFunctions.Get_InI("EmailSettings", "Enabled", "0") == "1";
                    if (Email_Enabled)
                    {
                        if (MyFunctions.IsValidEmail(Reciever))
                        {
                            SendEmail(Reciever, MailBody);
                        }
                    }
                }
            }
            // Returns the same three-line summary as the ODBC import.
            return NCounter.ToString() + " Kontakte angelegt" + Environment.NewLine + UCounter.ToString() + " Kontakte upgedatet" + Environment.NewLine + FCounter.ToString() + " Fehlerhafte oder unvollständige Kontakte";
        }

        /// <summary>
        /// Sends one HTML mail through SMTP using settings from the EmailSettings section. It
        /// returns true only after SmtpClient.Send completes; a disabled setting, a missing
        /// receiver, sender, server or port, or any exception returns false.
        /// </summary>
        private static bool SendEmail(string Empfaenger, string body)
        {
            bool Email_Enabled = MyFunctions.Get_InI("EmailSettings", "Enabled", "0") == "1";
            // The Enabled flag is checked here as well, so no caller can send mail while it is
            // off.
            if (!Email_Enabled) return false;

            string from = MyFunctions.Get_InI("EmailSettings", "From");
            string FromName = MyFunctions.Get_InI("EmailSettings", "FromName");
            string SMTP_Server = MyFunctions.Get_InI("EmailSettings", "SMTP-Server");
            string SMTP_Port = MyFunctions.Get_InI("EmailSettings", "SMTP-Server-Port", "25");
            string username = MyFunctions.Get_InI("EmailSettings", "Username");
            string password = MyFunctions.Get_InI("EmailSettings", "Passwort");
            bool SSL = MyFunctions.Get_InI("EmailSettings", "SSL", "0") == "1";
            // A stored password is passed through MyFunctions.Decrypt before use; an empty one
            // stays empty.
            password = !string.IsNullOrEmpty(password) ? MyFunctions.Decrypt(password) : password;
            // Without a configured display name, the sender shows MyFunctions.PKtName.
            FromName = string.IsNullOrEmpty(FromName) ? MyFunctions.PKtName : FromName;

            // Receiver, sender, server and port must be set, while username and password may be
            // empty.
            if (String.IsNullOrEmpty(Empfaenger) || String.IsNullOrEmpty(from) || String.IsNullOrEmpty(SMTP_Server) || String.IsNullOrEmpty(SMTP_Port))
            {
                return false;
            }

            try
            {
                using (System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage())
                {
                    // The body is HTML text, so the message is marked as HTML.
                    mail.IsBodyHtml = true;
                    mail.From = new System.Net.Mail.MailAddress(from, FromName);

                    // Several receivers are separated by semicolons. For a;b;c, a goes to To and b
                    // and c to Bcc, hidden from each other. Empty parts are dropped, and a text of
                    // only semicolons leaves no first entry, which throws and returns false
                    // through the catch.
                    if (Empfaenger.Contains(";"))
                    {
                        var Empf = Empfaenger.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        mail.To.Add(Empf[0].Trim());
                        for (int i = 1; i < Empf.Length; i++)
                        {
                            mail.Bcc.Add(Empf[i].Trim());
                        }
                    }
                    else
                    {
                        mail.To.Add(Empfaenger);
                    }

                    mail.Subject = "USt-IdNr. Überprüfung";
                    mail.Body = body;


                    // Convert.ToInt32 throws on a non-numeric port, and the catch turns that into
                    // false.
                    using (System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(SMTP_Server, Convert.ToInt32(SMTP_Port)))
                    {
                        smtpClient.EnableSsl = SSL;
                        // For a server name containing office365, the host, port 587, the STARTTLS
                        // target name and explicit credentials replace the configured server and
                        // port; EnableSsl still comes from the SSL setting.
                        if (SMTP_Server.Contains("office365"))
                        {
                            smtpClient.Host = "smtp.office365.com";
                            smtpClient.Port = 587;
                            smtpClient.UseDefaultCredentials = false;
                            smtpClient.TargetName = "STARTTLS/smtp.office365.com";
                            smtpClient.Credentials = new System.Net.NetworkCredential(username, password);
                        }
                        else
                        {
                            // The process's default credentials are used when either the username
                            // or the password is empty; otherwise the pair is sent as network
                            // credentials.
                            smtpClient.UseDefaultCredentials = string.IsNullOrEmpty(password) || string.IsNullOrEmpty(username);
                            if (!smtpClient.UseDefaultCredentials)
                            {
                                smtpClient.Credentials = new System.Net.NetworkCredential(username, password);
                            }
                        }

                        // Send blocks until the server accepts or rejects the mail.
                        smtpClient.Send(mail);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MyFunctions.LogError("Fehler: " + ex.Message, "SendEmail");
                return false;
            }
        }

        /// <summary>
        /// Updates one company contact through company_contact/update and returns true only for
        /// errcode 0, retrying with a fresh token on 10004. HTTP errors and exceptions return
        /// false.
        /// </summary>
        public async Task<bool> UpdateCompanyContact(string accessToken, UpdateContact contact)
        {
            try
            {
                string url = $"{BaseUrl}/openapi/v1.0/company_contact/update?access_token={accessToken}";

                // The anonymous object fixes the JSON keys that are sent; phonebook_id_list,
                // remark and state are not part of the update request.
                var requestBody = new
                {
                    id = contact.id,
                    first_name = contact.first_name,
                    last_name = contact.last_name,
                    company = contact.company,
                    email = contact.email,
                    zip_code = contact.zip_code,
                    street = contact.street,
                    city = contact.city,
                    country = contact.country,
                    number_list = contact.number_list
                };

                var content = new StringContent(JsonConvert.SerializeObject(requestBody), Encoding.UTF8, "application/json");
                // The serialized request, including names, email and numbers, is also printed to
                // the console.
                Console.WriteLine(JsonConvert.SerializeObject(requestBody));
                HttpResponseMessage response = await _client.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);

                // Only 10004 leads to a token fetch; any other code falls through to the success
                // test below.
                if (json.ContainsKey("errcode"))
                {
                    int errorCode = int.Parse(json["errcode"].ToString());
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await UpdateCompanyContact(accessToken, contact);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return false;
                        }
                    }
                }

                // For a reply without errcode, json["errcode"] is null and ToString on it throws,
                // so that case ends in the catch and returns false.
                if (json["errcode"].ToString() == "0")
                {
                    return true;
                }
                else
                {
                    Console.WriteLine($"Error updating company contact: {json["errmsg"]}");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error updating company contact: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Creates one company contact through company_contact/create and returns its new id.
        /// Negative values mark failures, so the sync methods can tell a failure from a real id.
        /// </summary>
        public async Task<int> AddCompanyContact(string accessToken, CreateContact contact)
        {
            try
            {
                string url = $"{BaseUrl}/openapi/v1.0/company_contact/create?access_token={accessToken}";

                // Unlike the update request, every field of CreateContact is sent, including the
                // empty phonebook list, remark and state.
                var requestBody = new
                {
                    first_name = contact.first_name,
                    last_name = contact.last_name,
                    company = contact.company,
                    email = contact.email,
                    phonebook_id_list = contact.phonebook_id_list,
                    remark = contact.remark,
                    zip_code = contact.zip_code,
                    street = contact.street,
                    city = contact.city,
                    state = contact.state,
                    country = contact.country,
                    number_list = contact.number_list
                };

                var content = new StringContent(JsonConvert.SerializeObject(requestBody), Encoding.UTF8, "application/json");
                Console.WriteLine(JsonConvert.SerializeObject(requestBody));
                HttpResponseMessage response = await _client.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);

                if (json.ContainsKey("errcode"))
                {
                    int errorCode = int.Parse(json["errcode"].ToString());
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await AddCompanyContact(accessToken, contact);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return -3; // Fehlercode für Token-Erneuerungsfehler
                        }
                    }
                }

                if (json["errcode"].ToString() == "0")
                {
                    // Convert.ToInt32 reads the id token of the reply. A missing id converts from
                    // null to 0, which callers treat as a failed create.
                    int contactId = Convert.ToInt32(json["id"]);
                    return contactId;
                }
                else
                {
                    Console.WriteLine($"Error adding company contact: {json["errmsg"]}");
                    return -1; // Fehlercode für Erstellen des Kontakts
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error adding company contact: " + ex.Message);
                return -2; // Allgemeiner Fehlercode
            }
        }

        /// <summary>
        /// Reads one contact by id through company_contact/get and returns it as a one-element
        /// list. A token failure, a reply without data, an HTTP error or an exception yields an
        /// empty list.
        /// </summary>
        public async Task<List<ContactDatail>> GetContactDetails(string IDValue, string accessToken)
        {
            try
            {
                string url = BaseUrl + "/openapi/v1.0/company_contact/get?id=" + IDValue + "&access_token=" + accessToken;
                HttpResponseMessage response = await _client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject jsonResponse = JObject.Parse(responseBody);
                if (jsonResponse.ContainsKey("errcode"))
                {
                    int errorCode = int.Parse(jsonResponse["errcode"].ToString());
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await GetContactDetails(IDValue, accessToken);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return new List<ContactDatail>();
                        }
                    }
                }
                if (jsonResponse != null)
                {
                    if (jsonResponse.ContainsKey("data"))
                    {
                        // The data object is mapped through the JsonProperty names of
                        // ContactDatail.
                        JToken contactData = jsonResponse["data"];
                        ContactDatail contact = contactData.ToObject<ContactDatail>();
                        return new List<ContactDatail> { contact };
                    }
                    else
                    {
                        Console.WriteLine($"No contacts found or error: {jsonResponse["errmsg"]}");
                        return new List<ContactDatail>();
                    }
                }
                return new List<ContactDatail>();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error fetching contacts: " + ex.Message);
                return new List<ContactDatail>();
            }
        }

        /// <summary>
        /// Searches company contacts by free text through company_contact/search, sorted by contact
        /// name. Failures return an empty list and are also written through MyFunctions.LogError.
        /// </summary>
        public async Task<List<Contact>> SearchContact(string SearchValue, string accessToken)
        {
            try
            {
                string url = BaseUrl + "/openapi/v1.0/company_contact/search?search_value=" + SearchValue + "&access_token=" + accessToken + "&sort_by=contact_name";
                HttpResponseMessage response = await _client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);
                if (json.ContainsKey("errcode"))
                {
                    int errorCode = int.Parse(json["errcode"].ToString());
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await SearchContact(SearchValue, accessToken);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return new List<Contact>();
                        }
                    }
                }
                // Success is decided by the presence of a data key rather than by errcode;
                // otherwise errmsg is logged.
                if (json.ContainsKey("data"))
                {
                    // ToObject maps each element of the data array onto Contact by property name.
                    List<Contact> contactList = json["data"].ToObject<List<Contact>>();
                    return contactList;
                }
                else
                {
                    Console.WriteLine($"No contacts found or error: {json["errmsg"]}");
                    MyFunctions.LogError($"No contacts found or error: {json["errmsg"]}", "SearchContact");
                    return new List<Contact>();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error fetching contacts: " + ex.Message);
                MyFunctions.LogError("Error fetching contacts: " + ex.Message, "SearchContact");
                return new List<Contact>();
            }
        }

        /// <summary>
        /// Requests the role menu options through system/get_menuoptions. The reply content is not
        /// returned, so the result only separates an exception, reported as Exception, from every
        /// other outcome, reported as an empty string.
        /// </summary>
        public async Task<string> GetMenuOptions(string accessToken)
        {
            try
            {
                string url = BaseUrl + "/openapi/v1.0/system/get_menuoptions?access_token=" + accessToken + "&menu=role";
                HttpResponseMessage response = await _client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);
                if (json.ContainsKey("errcode"))
                {
                    int errorCode = int.Parse(json["errcode"].ToString());
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await GetMenuOptions(accessToken);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return "";
                        }
                    }
                }
                // The result is an empty string whether or not data is present; only the console
                // output differs.
                if (json.ContainsKey("data"))
                {
                    return "";
                }

                else
                {
                    Console.WriteLine($"No GetMenuOptions found or error: {json["errmsg"]}");

                    return "";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception when trying GetMenuOptions: " + ex.Message);

                return "Exception";
            }
        }

        /// <summary>
        /// Searches call records between two times for one number, filtering on call_to when
        /// Inbound is true and on call_from otherwise. Returns the whole deserialized reply, or
        /// null on a token failure, a reply without data, or an exception.
        /// </summary>
        public async Task<CDRResponseSearch> SearchSpecificCDR(string accessToken, string caller, DateTime start_time, DateTime end_time, bool Inbound)
        {
            try
            {
                // Times are sent as yyyy/MM/dd HH:mm:ss in the invariant culture with a 24-hour
                // clock, so 2:05:09 in the afternoon becomes 14:05:09 after the date part.
                string formattedStartTime = start_time.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                string formattedEndTime = end_time.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);

                string url = BaseUrl + "/openapi/v1.0/cdr/search?start_time=" + formattedStartTime + "&end_time=" + formattedEndTime + "&access_token=" + accessToken + "&call_from=" + caller;

                if (Inbound)
                {
                    url = BaseUrl + "/openapi/v1.0/cdr/search?start_time=" + formattedStartTime + "&end_time=" + formattedEndTime + "&access_token=" + accessToken + "&call_to=" + caller;
                }
                else
                {
                    url = BaseUrl + "/openapi/v1.0/cdr/search?start_time=" + formattedStartTime + "&end_time=" + formattedEndTime + "&access_token=" + accessToken + "&call_from=" + caller;
                }

                HttpResponseMessage response = await _client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);

                if (json.ContainsKey("errcode"))
                {
                    // Convert.ToInt32 on the token accepts an errcode whether it arrives as a JSON
                    // number or as digit text.
                    int errorCode = Convert.ToInt32(json["errcode"]);
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token expired. Requesting a new token.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await SearchSpecificCDR(accessToken, caller, start_time, end_time, Inbound);
                        }
                        else
                        {
                            Console.WriteLine("Error getting the new token.");
                            return null;
                        }
                    }
                }
                if (json.ContainsKey("data"))
                {
                    // The body is deserialized a second time into CDRResponseSearch, so errcode
                    // and total_number come along with the records.
                    CDRResponseSearch jsonResponse = JsonConvert.DeserializeObject<CDRResponseSearch>(responseBody);
                    return jsonResponse;
                }
                else
                {
                    Console.WriteLine($"SearchSpecificCDR not found or error: {json["errmsg"]}");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception when trying SearchSpecificCDR: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Fetches the newest call records through cdr/list, sorted by time in descending order
        /// with a page size of 20. Returns the deserialized reply, or null on any failure.
        /// </summary>
        public async Task<CDRResponse> QueryCDRList(string accessToken)
        {
            try
            {
                string url = BaseUrl + "/openapi/v1.0/cdr/list?access_token=" + accessToken + "&sort_by=time&order_by=desc&page_size=20";
                HttpResponseMessage response = await _client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);
                if (json.ContainsKey("errcode"))
                {
                    int errorCode = Convert.ToInt32(json["errcode"]);
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await QueryCDRList(accessToken);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return null;
                        }
                    }
                }
                if (json.ContainsKey("data"))
                {
                    CDRResponse jsonResponse = JsonConvert.DeserializeObject<CDRResponse>(responseBody);
                    return jsonResponse;
                }
                else
                {
                    Console.WriteLine($"No QueryCDRList found or error: {json["errmsg"]}");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception when trying QueryCDRList: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Asks call/query about one call id and returns the call_id of the first element of the
        /// data array. Returns an empty string when data is missing, not an array or empty; null
        /// when no fresh token was obtained; and Exception on an exception.
        /// </summary>
        public async Task<string> QueryCalls(string accessToken, string callid)
        {
            try
            {
                string url = BaseUrl + "/openapi/v1.0/call/query?access_token=" + accessToken + "&call_id=" + callid;
                HttpResponseMessage response = await _client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);
                if (json.ContainsKey("errcode"))
                {
                    int errorCode = Convert.ToInt32(json["errcode"]);
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await QueryCalls(accessToken, callid);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return null;
                        }
                    }
                }
                if (json.ContainsKey("data"))
                {
                    var dataToken = json["data"];
                    // The pattern match checks that data is an array and casts it in one step; an
                    // object or null in data falls through to the empty result.
                    if (dataToken is JArray dataArray)
                    {
                        if (dataArray.Count > 0)
                        {
                            var callIdValue = dataArray[0]?["call_id"]?.ToString(); // Zugriff auf call_id im ersten Element des Arrays
                            if (!string.IsNullOrEmpty(callIdValue))
                            {
                                Console.WriteLine("Der Wert von 'call_id' ist: " + callIdValue);
                                return callIdValue;
                            }
                        }
                    }
                    // Reached for a non-array, an empty array or a first element without call_id.
                    return "";
                }
                else
                {
                    Console.WriteLine($"QueryCalls found or error: {json["errmsg"]}");
                    return "";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception when trying QueryCalls: " + ex.Message);
                return "Exception";
            }
        }

        /// <summary>
        /// Requests extension call statistics through call_report/list for the extension ids in
        /// caller over a time span. The reply list is not returned, so the result only separates
        /// Exception from an empty string, with null on a token failure.
        /// </summary>
        public async Task<string> QueryCallReportList(string accessToken, string caller, DateTime start_time, DateTime end_time)
        {
            try
            {
                // Unlike SearchSpecificCDR, this format uses a 12-hour clock with an AM or PM
                // marker: 14:05:09 is sent as 02:05:09 PM after the date part.
                string formattedStartTime = start_time.ToString("yyyy/MM/dd hh:mm:ss tt", CultureInfo.InvariantCulture);
                string formattedEndTime = end_time.ToString("yyyy/MM/dd hh:mm:ss tt", CultureInfo.InvariantCulture);

                string url = BaseUrl + "/openapi/v1.0/call_report/list?type=extcallstatistics&start_time=" + formattedStartTime + "&end_time=" + formattedEndTime + "&ext_id_list=" + caller + "&access_token=" + accessToken + "&communication_type=Inbound";
                url = BaseUrl + "/openapi/v1.0/call_report/list?type=extcallstatistics&start_time=" + formattedStartTime + "&end_time=" + formattedEndTime + "&ext_id_list=" + caller + "&access_token=" + accessToken;
                HttpResponseMessage response = await _client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);
                if (json.ContainsKey("errcode"))
                {
                    int errorCode = Convert.ToInt32(json["errcode"]);
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await QueryCallReportList(accessToken, caller, start_time, end_time);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return null;
                        }
                    }
                }
                // The result is an empty string whether or not the statistics list is present;
                // only the console output differs.
                if (json.ContainsKey("ext_call_statistics_list"))
                {
                    return "";
                }
                else
                {
                    Console.WriteLine($"No QueryCallReportList found or error: {json["errmsg"]}");
                    return "";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception when trying QueryCallReportList: " + ex.Message);
                return "Exception";
            }
        }

        /// <summary>
        /// Hangs up the call on one channel through call/hangup and returns the call_id of the
        /// reply on success. Failures return Error and exceptions return Exception, so callers must
        /// compare against these two words.
        /// </summary>
        public async Task<string> HangUpCall(string accessToken, string channel_id)
        {
            try
            {
                string url = BaseUrl + "/openapi/v1.0/call/hangup?access_token=" + accessToken;
                var requestData = new
                {
                    channel = channel_id
                };
                var content = new StringContent(JsonConvert.SerializeObject(requestData), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await _client.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);
                if (json.ContainsKey("errcode"))
                {
                    // Here every errcode is handled: 10004 retries, 0 reads call_id, and any other
                    // code is looked up in ErrorCodes for the console message. A reply without
                    // errcode counts as an error.
                    int errorCode = int.Parse(json["errcode"].ToString());
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await HangUpCall(accessToken, channel_id);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return "Error";
                        }
                    }

                    else if (errorCode == 0)
                    {
                        // Errcode 0 alone is not enough: a successful reply without call_id still
                        // yields Error.
                        if (json.ContainsKey("call_id"))
                        {
                            return json["call_id"].ToString();
                        }
                        else
                        {
                            Console.WriteLine("Error: 'call_id' not found in response");
                            return "Error";
                        }
                    }
                    else
                    {
                        var (errorMessage, errorDescription) = GetErrorMessage(errorCode);
                        Console.WriteLine($"Error HangUpCall: {errorMessage} - {errorDescription}");
                        return "Error";
                    }
                }
                else
                {
                    Console.WriteLine("Error: No error code in response");
                    return "Error";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception when trying to HangUpCall: " + ex.Message);
                return "Exception";
            }
        }

        /// <summary>
        /// Starts a call from the extension in caller to callee through call/dial and returns the
        /// call_id of the new call, with the same Error and Exception results as HangUpCall.
        /// </summary>
        public async Task<string> MakeCall(string accessToken, string caller, string callee)
        {
            try
            {
                string url = BaseUrl + "/openapi/v1.0/call/dial?access_token=" + accessToken;

                // The API field src_ext_id receives caller, and the field callee receives callee.
                var requestData = new
                {
                    src_ext_id = caller,
                    callee = callee,
                };

                var content = new StringContent(JsonConvert.SerializeObject(requestData), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await _client.PostAsync(url, content);
                response.EnsureSuccessStatusCode();

                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);

                if (json.ContainsKey("errcode"))
                {
                    int errorCode = int.Parse(json["errcode"].ToString());

                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await MakeCall(accessToken, caller, callee);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return "Error";
                        }
                    }

                    else if (errorCode == 0)
                    {
                        if (json.ContainsKey("call_id"))
                        {
                            return json["call_id"].ToString();
                        }
                        else
                        {
                            Console.WriteLine("Error: 'call_id' not found in response");
                            return "Error";
                        }
                    }
                    else
                    {
                        var (errorMessage, errorDescription) = GetErrorMessage(errorCode);
                        Console.WriteLine($"Error making call: {errorMessage} - {errorDescription}");
                        return "Error";
                    }
                }
                else
                {
                    Console.WriteLine("Error: No error code in response");
                    return "Error";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception when trying to make a call: " + ex.Message);
                return "Exception";
            }
        }

        /// <summary>
        /// Lists all company contacts through company_contact/list, sorted by contact name, and
        /// returns an empty list on any failure.
        /// </summary>
        public async Task<List<Contact>> GetContacts(string accessToken)
        {
            try
            {
                string url = BaseUrl + "/openapi/v1.0/company_contact/list?access_token=" + accessToken + "&sort_by=contact_name";
                HttpResponseMessage response = await _client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);
                if (json.ContainsKey("errcode"))
                {
                    int errorCode = int.Parse(json["errcode"].ToString());
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await GetContacts(accessToken);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return new List<Contact>();
                        }
                    }
                }
                if (json.ContainsKey("data"))
                {
                    List<Contact> contactList = json["data"].ToObject<List<Contact>>();
                    return contactList;
                }
                else
                {
                    Console.WriteLine($"No contacts found or error: {json["errmsg"]}");
                    return new List<Contact>();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error fetching contacts: " + ex.Message);
                return new List<Contact>();
            }
        }

        /// <summary>
        /// Requests a new token pair from get_token with the client id and secret from the
        /// settings. Stores the token, the refresh token and the expiry times in the static fields,
        /// saves the token and both expiry times to the user settings file, and returns the access
        /// token or null.
        /// </summary>
        private async Task<string> FetchNewToken()
        {
            var tokenRequestBody = new
            {
                client_id = MyFunctions.Get_InI("Yeastar", "ClientID"),
                client_secret = MyFunctions.Get_InI("Yeastar", "ClientSecret")
            };
            // The User-Agent header is added to the client's default headers before the token
            // request, and removed again after a token has been read from the reply.
            _client.DefaultRequestHeaders.Add("User-Agent", "OpenAPI");

            var content = new StringContent(JsonConvert.SerializeObject(tokenRequestBody), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await _client.PostAsync(_authUrl, content);

            if (response.IsSuccessStatusCode)
            {
                string responseBody = await response.Content.ReadAsStringAsync();

                JObject json = JObject.Parse(responseBody);
                if (json != null && json.ContainsKey("access_token"))
                {
                    _accessToken = json["access_token"].ToString();
                    // The expire time is read as seconds: 1800 gives an expiry 30 minutes after
                    // the current UTC time, converted to local time so GetToken can compare it
                    // with DateTime.Now.
                    int expiresIn = Convert.ToInt32(json["access_token_expire_time"]);
                    _accessTokenExpiry = DateTime.UtcNow.AddSeconds(expiresIn);
                    _accessTokenExpiry = _accessTokenExpiry.ToLocalTime();

                    _refreshToken = json["refresh_token"].ToString();
                    int refreshExpiresIn = Convert.ToInt32(json["refresh_token_expire_time"]);
                    _refreshTokenExpiry = DateTime.UtcNow.AddSeconds(refreshExpiresIn);
                    _accessTokenExpiry = _accessTokenExpiry.ToLocalTime();

                    _client.DefaultRequestHeaders.Remove("User-Agent");
                    // These values go to the user settings file, which GetToken reads back on
                    // every call; the refresh token itself is not written.
                    MyFunctions.Write_INI("Yeastar", "accessTokenExpiry", _accessTokenExpiry.ToString(), MyFunctions.IniUserFileName);
                    MyFunctions.Write_INI("Yeastar", "refreshTokenExpiry", _refreshTokenExpiry.ToString(), MyFunctions.IniUserFileName);
                    MyFunctions.Write_INI("Yeastar", "accessToken", _accessToken.ToString(), MyFunctions.IniUserFileName);
                    return _accessToken;
                }
                else if (json != null && json.ContainsKey("errmsg"))
                {
                    string errMsgValue = json["errmsg"].ToString();
                    Console.WriteLine("Fehler beim Abrufen des Tokens. Statuscode: " + errMsgValue);
                    // A 2xx reply without access_token but with errmsg prints that message and
                    // returns null; a reply without either returns null without a message.
                    return null;
                }
                else
                {
                    return null;
                }
            }
            // A non-2xx status is printed with its status code and returns null; no exception is
            // thrown for it here.
            Console.WriteLine($"Fehler beim Abrufen des Tokens. Statuscode: {response.StatusCode}");
            return null;
        }

        /// <summary>
        /// Returns an access token in three steps: the stored token while its stored expiry lies in
        /// the future, a renewed token while a refresh token in memory is still valid, or else a
        /// newly fetched one. Returns null when the fetch fails.
        /// </summary>
        public async Task<string> GetToken()
        {
            // The stored token replaces the in-memory one on every call, so the settings file, not
            // the static field, decides which token is cached.
            _accessToken = MyFunctions.Get_InI("Yeastar", "accessToken", "", MyFunctions.IniUserFileName);
            string accessTokenExpiryString = MyFunctions.Get_InI("Yeastar", "accessTokenExpiry", "", MyFunctions.IniUserFileName);
            string refreshTokenExpiryString = MyFunctions.Get_InI("Yeastar", "refreshTokenExpiry", "", MyFunctions.IniUserFileName);

            // The stored expiry counts only if it matches yyyy-MM-ddTHH:mm:ss exactly. Text in any
            // other form leaves the field unchanged, and at first start that is DateTime.MinValue,
            // which forces the renew or fetch path.
            if (DateTime.TryParseExact(accessTokenExpiryString, "yyyy-MM-ddTHH:mm:ss",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime accessTokenExpiry))
            {
                _accessTokenExpiry = accessTokenExpiry;
            }

            if (DateTime.TryParseExact(refreshTokenExpiryString, "yyyy-MM-ddTHH:mm:ss",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime refreshTokenExpiry))
            {
                _refreshTokenExpiry = refreshTokenExpiry;
            }

            // The stored token is returned as long as DateTime.Now lies before the expiry.
            if (!string.IsNullOrEmpty(_accessToken) && DateTime.Now < _accessTokenExpiry)
                return _accessToken;
            // This path needs _refreshToken from an earlier FetchNewToken or RenewToken in the
            // same process, and it runs outside the semaphore.
            if (!string.IsNullOrEmpty(_refreshToken) && DateTime.Now < _refreshTokenExpiry)
            {
                return await RenewToken();
            }

            // Lets only one fetch run at a time in this instance; the Release in finally frees the
            // slot even when the fetch throws.
            await _tokenSemaphore.WaitAsync();
            try
            {
                string newToken = await FetchNewToken();
                if (!string.IsNullOrEmpty(newToken))
                {
                    _accessToken = newToken;
                    // After a successful fetch, the in-memory expiry is set to 30 minutes from
                    // now, replacing the value FetchNewToken derived from the reply. The settings
                    // file keeps the value FetchNewToken wrote.
                    _accessTokenExpiry = DateTime.Now.AddMinutes(30);
                    return newToken;
                }
                else
                {
                    Console.WriteLine("Fehler beim Abrufen des Tokens.");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Fehler beim Abrufen des Tokens: " + ex.Message);
                return null;
            }
            finally
            {
                _tokenSemaphore.Release();
            }
        }

        /// <summary>
        /// Searches company contacts by free text through company_contact/search without a sort
        /// parameter. Returns the data array as Contact objects, or an empty list on any failure.
        /// </summary>
        public async Task<List<Contact>> SearchSpecificCompanyContacts(string accessToken, string searchValue)
        {
            try
            {
                string url = $"{BaseUrl}/openapi/v1.0/company_contact/search?access_token={accessToken}&search_value={searchValue}";
                HttpResponseMessage response = await _client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);
                if (json.ContainsKey("errcode"))
                {
                    int errorCode = int.Parse(json["errcode"].ToString());
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await SearchSpecificCompanyContacts(accessToken, searchValue);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return new List<Contact>();
                        }
                    }
                }
                if (json.ContainsKey("data"))
                {
                    List<Contact> contacts = json["data"].ToObject<List<Contact>>();
                    return contacts;
                }
                else
                {
                    Console.WriteLine($"No specific company contacts found or error: {json["errmsg"]}");
                    return new List<Contact>();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error searching specific company contacts: " + ex.Message);
                return new List<Contact>();
            }
        }

        /// <summary>
        /// Searches phonebooks by a search text through phonebook/search. Returns the data array as
        /// Phonebook objects, or an empty list on any failure.
        /// </summary>
        public async Task<List<Phonebook>> SearchSpecificPhonebooks(string accessToken, string searchValue)
        {
            try
            {
                string url = $"{BaseUrl}/openapi/v1.0/phonebook/search?access_token={accessToken}&search_value={searchValue}";
                HttpResponseMessage response = await _client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();
                JObject json = JObject.Parse(responseBody);
                if (json.ContainsKey("errcode"))
                {
                    int errorCode = int.Parse(json["errcode"].ToString());
                    if (errorCode == 10004)
                    {
                        Console.WriteLine("Token abgelaufen. Neuen Token anfordern.");
                        string newToken = await GetToken();
                        if (!string.IsNullOrEmpty(newToken) && newToken != accessToken)
                        {
                            accessToken = newToken;
                            return await SearchSpecificPhonebooks(accessToken, searchValue);
                        }
                        else
                        {
                            Console.WriteLine("Fehler beim Abrufen des neuen Tokens.");
                            return new List<Phonebook>();
                        }
                    }
                }
                if (json.ContainsKey("data"))
                {
                    List<Phonebook> phonebooks = json["data"].ToObject<List<Phonebook>>();
                    return phonebooks;
                }
                else
                {
                    Console.WriteLine($"No specific phonebooks found or error: {json["errmsg"]}");
                    return new List<Phonebook>();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error searching specific phonebooks: " + ex.Message);
                return new List<Phonebook>();
            }
        }

        /// <summary>
        /// Trades the in-memory refresh token for a new token pair through refresh_token and
        /// updates the static fields and the user settings file as FetchNewToken does. Returns the
        /// new access token, or null when errcode is not 0 or an exception occurs.
        /// </summary>
        private async Task<string> RenewToken()
        {
            try
            {
                string url = BaseUrl + "/openapi/v1.0/refresh_token";
                var tokenRequestBody = new
                {
                    refresh_token = _refreshToken
                };

                var content = new StringContent(JsonConvert.SerializeObject(tokenRequestBody), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await _client.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();

                JObject json = JObject.Parse(responseBody);

                // Success here means errcode 0, whereas FetchNewToken checks for the presence of
                // access_token instead.
                if (json["errcode"].ToString() == "0")
                {
                    _accessToken = json["access_token"].ToString();
                    int expiresIn = Convert.ToInt32(json["access_token_expire_time"]);
                    _accessTokenExpiry = DateTime.UtcNow.AddSeconds(expiresIn);
                    _accessTokenExpiry = _accessTokenExpiry.ToLocalTime();

                    _refreshToken = json["refresh_token"].ToString();
                    int refreshExpiresIn = Convert.ToInt32(json["refresh_token_expire_time"]);
                    _refreshTokenExpiry = DateTime.UtcNow.AddSeconds(refreshExpiresIn);
                    _accessTokenExpiry = _accessTokenExpiry.ToLocalTime();
                    MyFunctions.Write_INI("Yeastar", "accessTokenExpiry", _accessTokenExpiry.ToString(), MyFunctions.IniUserFileName);
                    MyFunctions.Write_INI("Yeastar", "refreshTokenExpiry", _refreshTokenExpiry.ToString(), MyFunctions.IniUserFileName);
                    MyFunctions.Write_INI("Yeastar", "accessToken", _accessToken.ToString(), MyFunctions.IniUserFileName);
                    return _accessToken;
                }
                else
                {
                    Console.WriteLine($"Error renewing token: {json["errmsg"]}");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error renewing token: " + ex.Message);
                return null;
            }
        }
    }
}
