// Stand-in for Unity IAP's product catalog (UnityEngine.Purchasing): reads Resources/IAPProductCatalog with JsonUtility.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    [Serializable]
    public class StoreID
    {
        public string store;
        public string id;
    }

    [Serializable]
    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public List<StoreID> storeIDs = new List<StoreID>();

        public ICollection<StoreID> allStoreIDs
        {
            get { return storeIDs ?? new List<StoreID>(); }
        }
    }

    [Serializable]
    public class ProductCatalog
    {
        public List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allProducts
        {
            get { return products ?? new List<ProductCatalogItem>(); }
        }

        public static ProductCatalog LoadDefaultCatalog()
        {
            TextAsset asset = Resources.Load<TextAsset>("IAPProductCatalog");
            if (asset == null)
            {
                Debug.Log("IAPProductCatalog not found; the catalog is empty");
                return new ProductCatalog();
            }
            return JsonUtility.FromJson<ProductCatalog>(asset.text) ?? new ProductCatalog();
        }
    }
}
