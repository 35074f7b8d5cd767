// Stand-in for the Unity IAP billing service (not Unity's code): the product catalogue, read
// from IAPProductCatalog.json in the Resources folder: {"products": [{"id", "type", "price",
// "storeIDs": [{"store", "id"}]}]}.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine.Purchasing
{
    public partial class StoreID
    {
        public string store;
        public string id;
    }

    public partial class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        /// <summary>Stand-in only: the price the store shows for the product.</summary>
        public string price;
        public List<StoreID> storeIDs = new List<StoreID>();
        public ICollection<StoreID> allStoreIDs { get { return storeIDs; } }
    }

    public partial class ProductCatalog
    {
        public List<ProductCatalogItem> products = new List<ProductCatalogItem>();
        public ICollection<ProductCatalogItem> allProducts { get { return products; } }

        public static ProductCatalog LoadDefaultCatalog()
        {
            string path = Path.Combine(Resources.root, "IAPProductCatalog.json");
            if (!File.Exists(path)) return new ProductCatalog();
            var options = new JsonSerializerOptions { IncludeFields = true };
            options.Converters.Add(new JsonStringEnumConverter());
            return JsonSerializer.Deserialize<ProductCatalog>(File.ReadAllText(path), options);
        }
    }
}
