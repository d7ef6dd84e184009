/*
 * Wraps one WooCommerce store behind async methods that create, update, delete, search and publish
 * products and fetch orders. All catalogue and order calls go through a single WooCommerceNET
 * client built in the constructor against the store's wc/v3 REST route. Image files are the
 * exception: they are posted directly to the WordPress media route with HttpClient. The create and
 * update methods first parse the price, then upload any local images one by one and keep the
 * returned media ids, then turn discount tiers into attributes, and finally send one Add or Update
 * request. Each public method catches every exception, logs it through MyFunctions.LogError and
 * returns false, 0, null or an empty list instead of throwing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;

namespace Garlevex
{
    /// <summary>
    /// Holds the store URL and credentials for its whole lifetime, so one instance talks to exactly
    /// one store.
    /// </summary>
    public class WooCommerceShop
    {
        /// <summary>
        /// The URL and both credentials are kept besides _wc because UploadImageAsync bypasses
        /// WooCommerceNET and builds its own authenticated request from them.
        /// </summary>
        private readonly string _storeUrl;
        private readonly string _consumerKey;
        private readonly string _consumerSecret;
        /// <summary>
        /// Shared by every product and order method; it is created once here and never replaced.
        /// </summary>
        private readonly WCObject _wc;

        public WooCommerceShop(string storeUrl, string consumerKey, string consumerSecret)
        {
            _storeUrl = storeUrl;
            _consumerKey = consumerKey;
            _consumerSecret = consumerSecret;

            // The API path is appended to storeUrl as given, so storeUrl is expected without a
            // trailing slash; a value ending in "/" would produce "//wp-json".
            RestAPI rest = new RestAPI($"{storeUrl}/wp-json/wc/v3/", consumerKey, consumerSecret);
            _wc = new WCObject(rest);
        }

        // Methode zum Hinzufügen eines neuen Produkts
        public async Task<bool> CreateProductWithImageAsync(string productName, string price, string imagePath, List<(int quantity, string discountPrice)> discountTiers = null)
        {
            try
            {
                // The price is parsed with decimal.TryParse under the current culture. An
                // unparsable string throws here, and the catch below turns that into a logged
                // false.
                if (!decimal.TryParse(price, out decimal regularPrice))
                {
                    throw new ArgumentException("Ungültiger Preiswert");
                }

                // Stock management and an initial stock of 100 are fixed in this overload, while
                // CreateProductWithImagesAsync takes both as parameters.
                Product newProduct = new Product
                {
                    name = productName,
                    regular_price = regularPrice,
                    manage_stock = true, // Lagerbestand aktivieren
                    stock_quantity = 100 // Anfangsbestand
                };

                // Wenn ein Bild vorhanden ist, lade es hoch
                if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                {
                    // UploadImageAsync returns -1 on any failure, so the check below drops a
                    // failed upload and the product is still created, just without an image.
                    int uploadedImageId = await UploadImageAsync(imagePath, _storeUrl, _consumerKey, _consumerSecret);
                    if (uploadedImageId > 0)
                    {
                        newProduct.images = new List<ProductImage>
                        {
                            new ProductImage { id = uploadedImageId }
                        };
                    }
                }

                // Rabattstaffeln als Attribute hinzufügen
                if (discountTiers != null && discountTiers.Count > 0)
                {
                    var attributes = new List<ProductAttributeLine>();
                    // Each tier becomes its own attribute line named "Mengenrabatt" with a single
                    // option of display text; for example (10, "8,50") yields "Ab 10 Stück: 8,50
                    // EUR". The code sets no price from these tiers.
                    foreach (var (quantity, discountPrice) in discountTiers)
                    {
                        attributes.Add(new ProductAttributeLine
                        {
                            name = "Mengenrabatt",
                            options = new List<string>
                            {
                                $"Ab {quantity} Stück: {discountPrice} EUR"
                            }
                        });
                    }
                    newProduct.attributes = attributes;
                }

                // Success is judged only by the API returning a product object.
                Product createdProduct = await _wc.Product.Add(newProduct);
                return createdProduct != null;
            }
            catch (Exception ex)
            {
                // Only the message is logged, and callers get false whether the price, an upload
                // or the API call failed.
                MyFunctions.LogError(ex.Message, "CreateProductWithImageAsync");
                return false;
            }
        }

        // Methode zum Hinzufügen eines neuen Produkts mit mehreren Bildern und Rabattstaffeln
        public async Task<ulong> CreateProductWithImagesAsync(string productName, string articleNumber, string price, List<string> imagePaths, List<(int quantity, string discountPrice)> discountTiers = null, bool manage_stock = false, int stock_quantity = 100)
        {
            try
            {
                // An invalid price throws, and the catch turns it into a return value of 0.
                if (!decimal.TryParse(price, out decimal regularPrice))
                {
                    throw new ArgumentException("Ungültiger Preiswert");
                }

                // Unlike the single-image overload, stock handling comes from the parameters and
                // the article number is sent as the SKU.
                Product newProduct = new Product
                {
                    name = productName,
                    regular_price = regularPrice,
                    manage_stock = manage_stock, // Lagerbestandsverwaltung
                    stock_quantity = stock_quantity, // Anfangsbestand
                    sku = articleNumber // Artikelnummer (SKU) setzen
                };

                // Wenn Bilder vorhanden sind, lade sie hoch
                if (imagePaths != null && imagePaths.Count > 0)
                {
                    List<ProductImage> uploadedImages = new List<ProductImage>();
                    // Images are uploaded one after another in list order. Empty or missing paths
                    // and failed uploads are skipped without notice, so the product's images
                    // follow the list minus those entries.
                    foreach (string imagePath in imagePaths)
                    {
                        if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                        {
                            int uploadedImageId = await UploadImageAsync(imagePath, _storeUrl, _consumerKey, _consumerSecret);
                            if (uploadedImageId > 0)
                            {
                                uploadedImages.Add(new ProductImage { id = uploadedImageId });
                            }
                        }
                    }
                    // The images property is only assigned when at least one upload returned an
                    // id; otherwise it stays unset.
                    if (uploadedImages.Count > 0)
                    {
                        newProduct.images = uploadedImages;
                    }
                }

                // Rabattstaffeln als Attribute hinzufügen
                if (discountTiers != null && discountTiers.Count > 0)
                {
                    var attributes = new List<ProductAttributeLine>();
                    foreach (var (quantity, discountPrice) in discountTiers)
                    {
                        attributes.Add(new ProductAttributeLine
                        {
                            name = "Mengenrabatt",
                            options = new List<string>
                            {
                                $"Ab {quantity} Stück: {discountPrice} EUR"
                            }
                        });
                    }
                    newProduct.attributes = attributes;
                }

                Product createdProduct = await _wc.Product.Add(newProduct);
                // Returns the new product's id. A null response and every exception both yield 0,
                // so 0 is the failure signal for callers.
                return createdProduct?.id ?? 0;
            }
            catch (Exception ex)
            {
                MyFunctions.LogError(ex.Message, "CreateProductWithImagesAsync");
                return 0;
            }
        }

        // Methode zum Löschen eines Produkts anhand der Produkt-ID
        public async Task<bool> DeleteProductAsync(int productId)
        {
            try
            {
                // WooCommerceNET's Delete takes the id as a ulong, so the int parameter is cast
                // here.
                ulong productIdAsUlong = (ulong)productId;
                // The second argument is the API's force flag; true asks for permanent deletion
                // instead of moving the product to the trash.
                Product deletedProduct = await _wc.Product.Delete(productIdAsUlong, true);
                return deletedProduct != null;
            }
            catch (Exception ex)
            {
                // Fehlerbehandlung
                MyFunctions.LogError("Fehler beim Löschen des Produkts: " + ex.Message, "DeleteProductAsync");
                return false;
            }
        }

        // Methode zum Abrufen von Bestellungen nach Status
        public async Task<List<Order>> GetOrdersByStatusAsync(string orderStatus)
        {
            try
            {
                // per_page is 100, the largest page size the WooCommerce REST API accepts; the
                // "page" key is added inside the loop.
                var parameters = new Dictionary<string, string>
                {
                    { "status", orderStatus },
                    { "per_page", "100" }
                };

                // Seitenweise abrufen, bis eine Seite nicht mehr voll ist
                var orders = new List<Order>();
                // Pages are requested from 1 upward until one comes back with fewer than 100
                // orders. For example, 230 orders take three requests (100, 100, 30); exactly 200
                // take a third request that returns 0. If any page fails, the pages already
                // collected are discarded and an empty list is returned.
                for (int page = 1; ; page++)
                {
                    // The same dictionary is reused for every request, so overwriting "page" is
                    // all that changes between them.
                    parameters["page"] = page.ToString();
                    var pageOrders = await _wc.Order.GetAll(parameters);
                    orders.AddRange(pageOrders);
                    if (pageOrders.Count < 100) break;
                }
                return orders;
            }
            catch (Exception ex)
            {
                // Fehlerbehandlung
                MyFunctions.LogError("Fehler beim Abrufen der Bestellungen nach Status: " + ex.Message, "GetOrdersByStatusAsync");
                return new List<Order>();
            }
        }

        // Methode zur Suche nach einem Produkt anhand des Namens
        public async Task<Product> SearchProductByNameAsync(string productName)
        {
            try
            {
                // Only the first product of the search result is returned and any further hits are
                // ignored, so callers should not rely on it being an exact name match.
                var parameters = new Dictionary<string, string>
                {
                    { "search", productName } // "search" ermöglicht die Suche nach Produktname
                };

                var products = await _wc.Product.GetAll(parameters);
                return products?.Count > 0 ? products[0] : null; // Rückgabe des ersten gefundenen Produkts oder null
            }
            catch (Exception ex)
            {
                // Fehlerbehandlung
                MyFunctions.LogError("Fehler bei der Produktsuche nach Name: " + ex.Message, "SearchProductByNameAsync");
                return null;
            }
        }

        public async Task<Product> SearchProductBySkuAsync(string articleNumber)
        {
            try
            {
                // Filters by SKU instead of free-text search; the first match is returned, or null
                // if none is found or the call fails.
                var parameters = new Dictionary<string, string>
                {
                    { "sku", articleNumber } // Artikelnummer (SKU) als Suchparameter
                };

                var products = await _wc.Product.GetAll(parameters);
                return products?.Count > 0 ? products[0] : null; // Rückgabe des ersten gefundenen Produkts oder null
            }
            catch (Exception ex)
            {
                // Fehlerbehandlung
                MyFunctions.LogError("Fehler bei der Produktsuche nach SKU: " + ex.Message, "SearchProductBySkuAsync");
                return null;
            }
        }

        // Methode zum Setzen des Produktstatus
        public async Task<bool> SetProductStatusAsync(ulong productId, bool isPublished)
        {
            try
            {
                // Maps the flag to the WooCommerce post status "publish" or "draft". The update
                // sends only this field and leaves all other product data as it is.
                string status = isPublished ? "publish" : "draft";
                var updatedProduct = await _wc.Product.Update(productId, new Product { status = status });
                return updatedProduct != null;
            }
            catch (Exception ex)
            {
                // Fehlerbehandlung
                MyFunctions.LogError("Fehler beim Setzen des Produktstatus: " + ex.Message, "SetProductStatusAsync");
                return false;
            }
        }

        // Methode zum Setzen der Produktsichtbarkeit
        public async Task<bool> SetProductVisibilityAsync(ulong productId, bool isPublic)
        {
            try
            {
                // catalog_visibility is set to "visible" or "hidden"; this is separate from the
                // publish status set by SetProductStatusAsync.
                string visibility = isPublic ? "visible" : "hidden";
                var updatedProduct = await _wc.Product.Update(productId, new Product { catalog_visibility = visibility });
                return updatedProduct != null;
            }
            catch (Exception ex)
            {
                // Fehlerbehandlung
                MyFunctions.LogError("Fehler beim Setzen der Produktsichtbarkeit: " + ex.Message, "SetProductVisibilityAsync");
                return false;
            }
        }

        // Methode zum Aktualisieren eines bestehenden Produkts
        public async Task<bool> UpdateProductAsync(int productId, string newProductName, string newPrice, List<string> newImagePaths = null, List<(int quantity, string discountPrice)> discountTiers = null)
        {
            try
            {
                if (!decimal.TryParse(newPrice, out decimal regularPrice))
                {
                    throw new ArgumentException("Ungültiger Preiswert");
                }

                // Only name and price are sent, so stock, SKU and status stay unchanged. An
                // unparsable price throws above and yields false.
                Product updatedProduct = new Product
                {
                    name = newProductName,
                    regular_price = regularPrice
                };

                // Wenn neue Bilder angegeben sind, lade sie hoch und füge sie hinzu
                if (newImagePaths != null && newImagePaths.Count > 0)
                {
                    // The image list sent with the update holds only the newly uploaded ids; the
                    // product's existing image ids are not added to it.
                    List<ProductImage> uploadedImages = new List<ProductImage>();
                    foreach (string imagePath in newImagePaths)
                    {
                        if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                        {
                            int uploadedImageId = await UploadImageAsync(imagePath, _storeUrl, _consumerKey, _consumerSecret);
                            if (uploadedImageId > 0)
                            {
                                uploadedImages.Add(new ProductImage { id = uploadedImageId });
                            }
                        }
                    }
                    if (uploadedImages.Count > 0)
                    {
                        updatedProduct.images = uploadedImages;
                    }
                }

                // Rabattstaffeln aktualisieren
                if (discountTiers != null && discountTiers.Count > 0)
                {
                    // The attribute list sent here contains only the given tiers; when no tiers
                    // are passed, attributes are left out of the request entirely.
                    var attributes = new List<ProductAttributeLine>();
                    foreach (var (quantity, discountPrice) in discountTiers)
                    {
                        attributes.Add(new ProductAttributeLine
                        {
                            name = "Mengenrabatt",
                            options = new List<string>
                            {
                                $"Ab {quantity} Stück: {discountPrice} EUR"
                            }
                        });
                    }
                    updatedProduct.attributes = attributes;
                }

                // The int id is cast to the ulong that WooCommerceNET's Update expects.
                ulong productIdAsUlong = (ulong)productId;
                var product = await _wc.Product.Update(productIdAsUlong, updatedProduct);
                return product != null;
            }
            catch (Exception ex)
            {
                // Fehlerbehandlung
                MyFunctions.LogError("Fehler beim Aktualisieren des Produkts: " + ex.Message, "UpdateProductAsync");
                return false;
            }
        }

        // Methode zum Aktualisieren der Lagerbestandsmenge eines Produkts
        public async Task<bool> UpdateProductStockQuantityAsync(ulong productId, int stockQuantity)
        {
            try
            {
                // Stock management is switched on in the same request, so the quantity is written
                // to a product that tracks stock even if it did not do so before.
                var updatedProduct = await _wc.Product.Update(productId, new Product { stock_quantity = stockQuantity, manage_stock = true });
                return updatedProduct != null;
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported as false; no partial result is returned.
                MyFunctions.LogError("Fehler beim Abgleichen der Lagerbestandsmenge: " + ex.Message, "UpdateProductStockQuantityAsync");
                return false;
            }
        }

        // Methode zum Hochladen eines Bildes und Rückgabe der Bild-ID
        private async Task<int> UploadImageAsync(string imagePath, string storeUrl, string consumerKey, string consumerSecret)
        {
            try
            {
                // This check repeats the callers' File.Exists test so that a missing file still
                // ends in -1 through the catch rather than reaching ReadAllBytes.
                if (!File.Exists(imagePath))
                {
                    throw new FileNotFoundException("Bilddatei nicht gefunden", imagePath);
                }

                // The whole file is read into memory before the request is built.
                byte[] fileBytes = File.ReadAllBytes(imagePath);
                string fileName = Path.GetFileName(imagePath);

                // A new HttpClient is created and disposed for each upload, so no headers or
                // connections carry over between images.
                using (HttpClient client = new HttpClient())
                {
                    // The WooCommerce consumer key and secret are sent as HTTP Basic credentials,
                    // base64-encoded as "key:secret".
                    var authValue = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{consumerKey}:{consumerSecret}"));
                    client.DefaultRequestHeaders.Add("Authorization", $"Basic {authValue}");

                    // The bytes are sent in a multipart form field named "file", with the local
                    // file name; no content type is set on the part.
                    var formData = new MultipartFormDataContent
                    {
                        { new ByteArrayContent(fileBytes), "file", fileName }
                    };

                    // Posts to the WordPress core media route rather than the WooCommerce route
                    // used by _wc.
                    var response = await client.PostAsync($"{storeUrl}/wp-json/wp/v2/media", formData);
                    // A non-success HTTP status throws here and ends in the -1 path below.
                    response.EnsureSuccessStatusCode();

                    var responseBody = await response.Content.ReadAsStringAsync();
                    // The response is parsed dynamically and only its "id" is used. A missing or
                    // non-numeric id makes the conversion to int throw, which also returns -1.
                    dynamic jsonResponse = JsonConvert.DeserializeObject(responseBody);
                    return jsonResponse.id;
                }
            }
            catch (Exception ex)
            {
                MyFunctions.LogError("Bild-Upload fehlgeschlagen: " + ex.Message, "UploadImageAsync");
                // -1 is the failure sentinel that callers filter out with their "> 0" checks.
                return -1;
            }
        }
    }
}
