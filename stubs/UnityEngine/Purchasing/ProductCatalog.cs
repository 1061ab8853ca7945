// Stand-in for Unity IAP's product catalog, read from a plain JSON file (data/IAPProductCatalog.json).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine.Purchasing
{
    public class ProductCatalog
    {
        // Where LoadDefaultCatalog reads from; relative paths are under the current directory.
        public static string path = "data/IAPProductCatalog.json";

        public List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allValidProducts { get { return products.FindAll(p => !string.IsNullOrEmpty(p.id)); } }

        /// <summary>
        /// Reads the JSON file named by path; Unity IAP loads its catalog from a project resource
        /// instead.
        /// </summary>
        public static ProductCatalog LoadDefaultCatalog()
        {
            var options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
            options.Converters.Add(new JsonStringEnumConverter());
            return JsonSerializer.Deserialize<ProductCatalog>(File.ReadAllText(path), options);
        }
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public string price;
        public List<StoreID> allStoreIDs = new List<StoreID>();
        public List<ProductCatalogPayout> Payouts = new List<ProductCatalogPayout>();
    }

    public class StoreID
    {
        public string store;
        public string id;
    }

    public class ProductCatalogPayout
    {
        public string typeString;
        public string subtype;
        public double quantity;
        public string data;
    }
}
