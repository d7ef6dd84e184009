/*
 * Builds a flatter JSON product record from the current ODBC row, and Generate_JSON_String is its
 * only method. It fills a Product directly from row columns and fixed values, attaches tier
 * prices, fixed order and quote limits and image URLs, and serializes it with Newtonsoft.Json. Any
 * exception along the way is logged through MyFunctions.LogError, and an empty string is returned
 * instead.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Odbc;

namespace Garlevex
{
    public class elmeBex_products
    {

        public static string Generate_JSON_String(OdbcDataReader reader)
        {
            string myJSONString = "";
            try
            {
                // Convert.ToDecimal on VK2 throws for empty or non-numeric text, and the catch
                // below turns that into an empty result for the whole record.
                Product product = new Product
                {
                    productId = reader["Artikelnummer"].ToString(),
                    name = reader["Bezeichnung"].ToString(),

                    description = AFS.Split_Werbetext(reader),

                    fullTranslate = true,
                    Enabled = true,
                    Quantity = 1,
                    InStock = true,
                    Currency = "EUR",
                    Price = Convert.ToDecimal(reader["VK2"].ToString()),
                    VatRate = Convert.ToDecimal(19),

                    ShippingPricingId = "versand-palette",
                    CountryOfDispatch = "DE",
                    DestinationCountries = new List<string>
                    {
                        "BE",
                        "EE",
                        "LT",
                        "AT",
                        "SE",
                        "CZ",
                        "HU",
                        "SK",
                        "PL",
                        "LU",
                        "IT",
                        "FI",
                        "BG",
                        "DK",
                        "FR",
                        "HR",
                        "PT",
                        "SI",
                        "ES",
                        "RO",
                        "NL",
                        "LV",
                        "GR",
                        "DE"
                    },
                    Condition = "NEW"
                };

                // Both tiers start with Quantity 0 and Price 0, and only a tier whose two values
                // are above zero gets filled.
                TierPricing tierPricing1 = new TierPricing();
                TierPricing tierPricing2 = new TierPricing();

                string tp1VK3 = reader["VK3"].ToString();
                string tp1IP = reader["ZusatzFeld01"].ToString();
                // No empty check comes before conversion, so an empty VK3 or ZusatzFeld01 column
                // throws FormatException and the record comes back empty. For example, VK3 "9" and
                // ZusatzFeld01 "20" give a tier of quantity 20 at price 9.
                if (Convert.ToDouble(tp1VK3) > 0 && Convert.ToDouble(tp1IP) > 0)
                {
                    tierPricing1.Quantity = Convert.ToDouble(tp1IP);
                    tierPricing1.Price = Convert.ToDouble(tp1VK3);
                }
                // The second tier pairs VK4 with ZusatzFeld02 under the same positivity rule.
                string tp2VK3 = reader["VK4"].ToString();
                string tp2IP = reader["ZusatzFeld02"].ToString();
                if (Convert.ToDouble(tp2VK3) > 0 && Convert.ToDouble(tp2IP) > 0)
                {
                    tierPricing2.Quantity = Convert.ToDouble(tp2IP);
                    tierPricing2.Price = Convert.ToDouble(tp2VK3);
                }

                // Filtering on Quantity alone is enough, because a tier gets a nonzero Quantity
                // only when both of its values were positive.
                PriceOptions priceOptions = new PriceOptions
                {
                    Unit = "piece",
                    TierPricing = new List<TierPricing> { tierPricing1, tierPricing2 }.FindAll(t => t.Quantity > 0),
                    HidePrice = false
                };
                product.PriceOptions = priceOptions;

                // Order and quote limits are fixed at 1 to 1000 pieces for every product, and
                // nothing from the row changes them.
                QuantityOptions quantityOptions = new QuantityOptions
                {
                    Unit = "piece",
                    MinimumOrderVolume = 1,
                    MaximumOrderVolume = 1000,
                    QuantityIncrement = 1
                };
                product.QuantityOptions = quantityOptions;

                QuoteOptions quoteOptions = new QuoteOptions
                {
                    AllowQuoteRequest = true,
                    MinimumQuoteVolume = 1,
                    MaximumQuoteVolume = 1000
                };
                product.QuoteOptions = quoteOptions;

                List<string> imageUrls = AFS.GetImageUrlsList(reader,1,11);
                
                // The image URLs go into ImageIds exactly as returned, with no filtering or
                // conversion.
                product.ImageIds = imageUrls;

                myJSONString = JsonConvert.SerializeObject(product);
            }
            catch (Exception ex)
            {
                // Only the message is logged, under the method name, so callers see an empty
                // string and must treat it as a failed build.
                MyFunctions.LogError(ex.Message, "Generate_JSON_String");
            }
            return myJSONString;
        }
        public class QuantityOptions
        {
            public string Unit { get; set; }
            public int MinimumOrderVolume { get; set; }
            public int MaximumOrderVolume { get; set; }
            public decimal QuantityIncrement { get; set; }
        }
        /// <summary>
        /// Price is a bare number with no currency, so the currency appears only once, on
        /// Product.Currency.
        /// </summary>
        public class TierPricing
        {
            public double Quantity { get; set; }
            public double Price { get; set; }
        }
        public class PriceOptions
        {
            public string Unit { get; set; }
            public List<TierPricing> TierPricing { get; set; }
            public bool HidePrice { get; set; }
        }
        public class QuoteOptions
        {
            public bool AllowQuoteRequest { get; set; }
            public int MinimumQuoteVolume { get; set; }
            public int MaximumQuoteVolume { get; set; }
        }
        /// <summary>
        /// Property casing is mixed, with productId, name, description and fullTranslate in lower
        /// case and the rest in PascalCase, and default serialization writes each name as declared.
        /// </summary>
        public class Product
        {
            public string productId { get; set; } = string.Empty;
            public string name { get; set; } = string.Empty;
            public string description { get; set; } = string.Empty;
            public bool Enabled { get; set; }
            public int Quantity { get; set; }
            public QuantityOptions QuantityOptions { get; set; }
            public string Currency { get; set; } = string.Empty;
            public decimal Price { get; set; }
            public decimal VatRate { get; set; }
            public PriceOptions PriceOptions { get; set; }
            public QuoteOptions QuoteOptions { get; set; }
            public string ShippingPricingId { get; set; } = string.Empty;
            public string CountryOfDispatch { get; set; }
            public List<string> DestinationCountries { get; set; }
            public List<string> ImageIds { get; set; }
            public string Condition { get; set; } = string.Empty;
            public bool InStock { get; set; }
            public bool fullTranslate { get; set; }
        }

    }
}
