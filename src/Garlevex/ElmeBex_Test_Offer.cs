/*
 * Builds one product listing as JSON from the current row of an ODBC reader, which must already be
 * positioned on a row. Both public methods resolve a category through three fallbacks: the
 * ElmeBex_Main lookup first, then the reader column named by MyFunctions.ElmeBexZusatzFeldName2,
 * then an INI value. Each method then reads the name, identifiers, images and description from the
 * row, fills the nested classes declared at the end of the file, and serializes the result with
 * Newtonsoft.Json. The two methods differ only in how they build and filter the two optional tier
 * prices. Each passes its JSON to MyFunctions.Write_ClipBoard before returning it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;

namespace Garlevex
{
    public class ElmeBex_Test_Offer
    {

        // Helper method to create a TierPricing object
        private static TierPricing CreateTierPricing(string priceStr, string quantityStr)
        {
            // TryParse leaves the value at 0 when the text is empty or not a number in the current
            // culture, so such input reaches the null return instead of throwing. For example,
            // ("12", "10") gives a tier of quantity 10 at 12 EUR, while ("12", "") gives null.
            double.TryParse(priceStr, out double price);
            double.TryParse(quantityStr, out double quantity);
            // Both values must be strictly positive, because a zero or negative price or quantity
            // means the tier is absent, and the caller drops null tiers from the list.
            if (price > 0 && quantity > 0)
            {
                return new TierPricing
                {
                    quantity = quantity,
                    price = new Price { currency = "EUR", value = price }
                };
            }
            return null; // Return null if price or quantity is not greater than 0
        }
        // Main method to generate JSON string
        public static string Generate_JSON_String(OdbcDataReader reader)
        {
            string json = "";
            // Each later source is tried only when the previous one returns null or an empty
            // string, and the resolved value feeds the category list, the supplier category path
            // and elmebexCategoryId alike.
            string kategorie = ElmeBex_Main.Get_elmeBex_Kategorie(reader);
            if (string.IsNullOrEmpty(kategorie))
            {
                // ToString on a DBNull column yields an empty string, so a null column also moves
                // on to the INI fallback.
                kategorie = reader[MyFunctions.ElmeBexZusatzFeldName2].ToString();
                if (string.IsNullOrEmpty(kategorie))
                {
                    // MyFunctions.Get_InI reads section elmeBex, key InsertCategorieID here, and
                    // its result is used without a further check, so an empty result leaves the
                    // category path holding an empty string.
                    kategorie = MyFunctions.Get_InI("elmeBex", "InsertCategorieID", "951b1a55ebb344389362f0017225c86a", "");
                }
            }
            // Generate the list of image URLs from the reader
            var imageLinksList = AFS.GetImageUrlsList(reader,1,11);

            // Construct common parts of the product information
            Name productName = new Name { en = reader["Bezeichnung"].ToString(), de = reader["Bezeichnung"].ToString() };
            // EAN, manufacturer and manufacturer number are copied as text, so empty columns
            // become empty strings rather than nulls in the JSON.
            ExternalProductIdentification ExternalProductIdentification = new ExternalProductIdentification
            {
                ean = reader["EANNummer"].ToString(),
                manufacturer = reader["Hersteller"].ToString(),
                manufacturerProductId = reader["Herstellernr"].ToString()
            };
            // The same text from AFS.Split_Werbetext fills both the en and de fields, because no
            // translation happens here.
            string Beschreibung = AFS.Split_Werbetext(reader);

            // When this returns true, the row's text is replaced by a fixed placeholder, so a run
            // from the IDE differs from a normal run only in the description.
            if (MyFunctions.IsRunningFromIDE())// It's in debug mode...Else it's in Release mode.
            {
                 Beschreibung ="Beschreibung";
                
            }
            Description description = new Description { en = Beschreibung, de = Beschreibung };

            // Create tier pricing options using the helper method
            TierPricing tierPricing1 = CreateTierPricing(reader["VK3"].ToString(), reader["ZusatzFeld01"].ToString());
            TierPricing tierPricing2 = CreateTierPricing(reader["VK4"].ToString(), reader["ZusatzFeld02"].ToString());
            

            // Create the Product object
            Product product = new Product
            {
                originalLanguage = "de",
                name = productName,
                description = description,
                externalProductIdentification = ExternalProductIdentification,
                categories = new List<Category> { new Category { categoryPath = new List<string> { kategorie } } },
                images = imageLinksList,
                supplierMetaData = new SupplierMetaData
                {
                    categoryPath = new List<string> { kategorie },
                    supplierProductId = reader["Artikelnummer"].ToString(),
                    elmebexCategoryId = kategorie
                },
                status = new Status
                {
                    listed = true,
                    buyNowEnabled = true,
                    quoteEnabled = true,
                    disabledByAdmin = false
                },
                pricing = new Pricing
                {
                    priceHidden = false,
                    price = new Price { currency = "EUR", value = Convert.ToDouble(reader["VK2"].ToString()) },
                    vatRate = 19.00,
                    tierPricing = new List<TierPricing> { tierPricing1, tierPricing2 }.Where(tier => tier != null).ToList(),
                    quantity = new Quantity { increment = 1, type = "piece" }
                },
                quantityOptions = new QuantityOptions { package = new Package { increment = "1", type = "piece" } },
                deliveryOptions = new DeliveryOptions { dispatchTime = 2, dispatchCountry = "DE" },
                shippingPricingId = "versand-palette",
                inStock = true,
                destinationCountries = new List<string>
                {
                    "BE", "EE", "LT", "AT", "SE", "CZ", "HU", "SK", "PL", "LU", "IT", "FI", "BG", "DK", "FR", "HR", "PT", "SI", "ES", "RO", "NL", "LV", "GR", "DE"
                }
            };

            

            // Default JsonConvert settings write property names exactly as declared and include
            // null values, so the attributes and video lists, which are never set here, go out as
            // null.
            json = JsonConvert.SerializeObject(product);
            // The string returned below is the same one handed to MyFunctions.Write_ClipBoard with
            // the name clipboard.txt.
            MyFunctions.Write_ClipBoard(json, "clipboard.txt");

            return json;
        }

        /// <summary>
        /// Produces the same Product shape as Generate_JSON_String and differs only in tier
        /// pricing. Here each tier object always exists, and a tier counts as unused when its price
        /// is still null, instead of the tier itself being null.
        /// </summary>
        public static string Generate_JSON_String1(OdbcDataReader reader)
        {
            string json = "";
            string kategorie = ElmeBex_Main.Get_elmeBex_Kategorie(reader);
            if (string.IsNullOrEmpty(kategorie))
            {
                kategorie = reader[MyFunctions.ElmeBexZusatzFeldName2].ToString();
                // If it's also empty then take ID from ini Setting file
                if (string.IsNullOrEmpty(kategorie))
                {
                    kategorie = MyFunctions.Get_InI("elmeBex", "InsertCategorieID", "951b1a55ebb344389362f0017225c86a", "");
                }
            }

            // Construct common parts of the product information
            Name productName = new Name { en = reader["Bezeichnung"].ToString(), de = reader["Bezeichnung"].ToString() };
            var imageLinksList = AFS.GetImageUrlsList(reader,1,11);
            ExternalProductIdentification ExternalProductIdentification = new ExternalProductIdentification
            {
                ean = reader["EANNummer"].ToString(),
                manufacturer = reader["Hersteller"].ToString(),
                manufacturerProductId = reader["Herstellernr"].ToString()
            };

            string Beschreibung = AFS.Split_Werbetext(reader);

            if (MyFunctions.IsRunningFromIDE())
            {
                Beschreibung = "Beschreibung";
              
            }
            Description description = new Description { en = Beschreibung, de = Beschreibung };

            // Check if the VK3 and VK4 prices are greater than 0
            string VK3 = reader["VK3"].ToString();
            string ZusatzFeld01 = reader["ZusatzFeld01"].ToString();

            // This tier's price stays null unless both checks pass, and the Where filter in the
            // Pricing initializer keys on that null price.
            TierPricing tierPricing1 = new TierPricing();
            if (!string.IsNullOrEmpty(VK3) && !string.IsNullOrEmpty(ZusatzFeld01) && Convert.ToDouble(VK3) > 0 && Convert.ToDouble(ZusatzFeld01) > 0)
            {
                tierPricing1.quantity = Convert.ToDouble(ZusatzFeld01);
                tierPricing1.price = new Price { currency = "EUR", value = Convert.ToDouble(VK3) };

            }


            string VK4 = reader["VK4"].ToString();
            string ZusatzFeld02 = reader["ZusatzFeld02"].ToString();

            TierPricing tierPricing2 = new TierPricing();
            // The second tier follows the same rule, using VK4 as the price and ZusatzFeld02 as
            // the quantity.
            if (!string.IsNullOrEmpty(VK4) && !string.IsNullOrEmpty(ZusatzFeld02) && Convert.ToDouble(VK4) > 0 && Convert.ToDouble(ZusatzFeld02) > 0)
            {
                tierPricing2.quantity = Convert.ToDouble(ZusatzFeld02);
                tierPricing2.price = new Price { currency = "EUR", value = Convert.ToDouble(VK4) };
            }

            // Create the Product object
            Product product = new Product
            {
                originalLanguage = "de",
                name = productName,
                description = description,
                externalProductIdentification = ExternalProductIdentification,
                categories = new List<Category> { new Category { categoryPath = new List<string> { kategorie } } },
                images = imageLinksList,
                supplierMetaData = new SupplierMetaData
                {
                    categoryPath = new List<string> { kategorie },
                    supplierProductId = reader["Artikelnummer"].ToString(),
                    elmebexCategoryId = kategorie
                },
                status = new Status
                {
                    listed = true,
                    buyNowEnabled = true,
                    quoteEnabled = true,
                    disabledByAdmin = false
                },
                pricing = new Pricing
                {
                    priceHidden = false,
                    price = new Price { currency = "EUR", value = Convert.ToDouble(reader["VK2"].ToString()) },
                    vatRate = 19.00,
                    tierPricing = new List<TierPricing> { tierPricing1, tierPricing2 }.Where(tier => tier.price != null).ToList(),
                    quantity = new Quantity { increment = 1, type = "piece" }
                },
                quantityOptions = new QuantityOptions { package = new Package { increment = "1", type = "piece" } },
                deliveryOptions = new DeliveryOptions { dispatchTime = 2, dispatchCountry = "DE" },
                shippingPricingId = "versand-palette",
                inStock = true,
                destinationCountries = new List<string>
                {
                    "BE", "EE", "LT", "AT", "SE", "CZ", "HU", "SK", "PL", "LU", "IT", "FI", "BG", "DK", "FR", "HR", "PT", "SI", "ES", "RO", "NL", "LV", "GR", "DE"
                }
            };

            // Serialize the object to a JSON string
            json = JsonConvert.SerializeObject(product);
            // Write the created JSON string in clip board
            MyFunctions.Write_ClipBoard(json, "clipboard.txt");

            return json;
        }




        /// <summary>
        /// Holds an en/de text pair, and both generators put the same source text into each field.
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

        public class ExternalProductIdentification
        {
            public string ean { get; set; } = string.Empty;
            public string manufacturer { get; set; } = string.Empty;
            public string manufacturerProductId { get; set; } = string.Empty;
        }

        /// <summary>
        /// In both generators categoryPath is a one-element list holding the resolved category.
        /// </summary>
        public class Category
        {
            public List<string> categoryPath { get; set; }
        }

        public class LabelValue
        {
            public string en { get; set; } = string.Empty;
            public string de { get; set; } = string.Empty;
        }

        public class TranslationSources
        {
            public string en { get; set; } = string.Empty;
            public string de { get; set; } = string.Empty;
        }

        public class Attribute
        {
            public LabelValue label { get; set; }
            public LabelValue value { get; set; }
            public TranslationSources labelTranslationSources { get; set; }
            public TranslationSources valueTranslationSources { get; set; }
        }

        public class SupplierMetaData
        {
            public List<string> categoryPath { get; set; }
            public string supplierProductId { get; set; } = string.Empty;
            public string elmebexCategoryId { get; set; } = string.Empty;
        }

        public class Status
        {
            public bool listed { get; set; }
            public bool buyNowEnabled { get; set; }
            public bool quoteEnabled { get; set; }
            public bool disabledByAdmin { get; set; }
        }

        public class Price
        {
            public string currency { get; set; }
            public double value { get; set; }
        }

        /// <summary>
        /// Holds one volume tier, where Generate_JSON_String1 relies on price defaulting to null to
        /// mark a tier that was never filled.
        /// </summary>
        public class TierPricing
        {
            public double quantity { get; set; }
            public Price price { get; set; }
        }

        public class Quantity
        {
            public double increment { get; set; }
            public string type { get; set; } = string.Empty;
        }

        public class Pricing
        {
            public bool priceHidden { get; set; }
            public Price price { get; set; }
            public double vatRate { get; set; }
            public List<TierPricing> tierPricing { get; set; }
            public Quantity quantity { get; set; }
        }

        /// <summary>
        /// Here increment is a string, while Quantity.increment is a double, so the JSON carries
        /// "1" under quantityOptions and 1 under pricing.
        /// </summary>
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
            public int dispatchTime { get; set; }
            public string dispatchCountry { get; set; }
        }

        /// <summary>
        /// This is the root object passed to JsonConvert, and since no attributes rename
        /// properties, each JSON key matches its property name, including its casing.
        /// </summary>
        public class Product
        {
            public Name name { get; set; }
            public Description description { get; set; }
            public ExternalProductIdentification externalProductIdentification { get; set; }
            public List<Category> categories { get; set; }
            public List<Attribute> attributes { get; set; }
            public List<string> images { get; set; }
            public List<string> video { get; set; }
            public SupplierMetaData supplierMetaData { get; set; }
            public Status status { get; set; }
            public Pricing pricing { get; set; }
            public QuantityOptions quantityOptions { get; set; }
            public DeliveryOptions deliveryOptions { get; set; }
            public string shippingPricingId { get; set; }
            public bool inStock { get; set; }
            public List<string> destinationCountries { get; set; }
            public string originalLanguage { get; set; } = string.Empty;
        }
    }
}
