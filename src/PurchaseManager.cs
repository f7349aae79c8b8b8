/*
 * Sets up Unity IAP from the default product catalog at Start, stores the controller and extension
 * provider once initialization succeeds, and uses them to start purchases and Apple restores. Any
 * purchase that reaches ProcessPurchase is handled as the no-ads unlock: it sets the static
 * isNoAds flag, writes "true" under the "noads" PlayerPrefs key and notifies AdsManager. Awake
 * reads that key back, so the flag survives restarts. Purchase, failure and restore callbacks
 * close the loading indicator opened by OnPurchaseClicked or RestorePurchases and show a success
 * or fail HUD.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener
{      
    /// <summary>
    /// Set only in OnInitialized; IsInitialized treats this and extension both being non-null as
    /// the store being ready.
    /// </summary>
    private IStoreController controller; 
    private IExtensionProvider extension;

    /// <summary>
    /// Static so other code can read it without a reference; this class only ever sets it to true.
    /// </summary>
    public static bool isNoAds ;

    private void Awake()
    {
       // GetString returns an empty string for a missing key, so only a stored exact "true" turns
       // the flag on.
       string isAds= PlayerPrefs.GetString("noads");
       if (isAds != null && isAds == "true")
       {
            isNoAds = true;
       }
    }

    private void Start()
    {
        InitializePurchasing();
    }

    private string[] kProducts = {"No_Ads" };
    private bool IsInitialized()
    {
        return controller != null && extension != null;
    }

    private void InitializePurchasing()
    {
        // Returns early when both references are already set, so the store is initialized at most
        // once per instance.
        if (IsInitialized())
        {
          
          Debug.Log("初始化失败");
            return;
        }
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        // Only affects the editor's fake store, which then shows a standard confirm dialog.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
        var catalog = ProductCatalog.LoadDefaultCatalog();
        foreach (var product in catalog.allProducts)
        {
            // Products with store-specific IDs register each ID under its store; otherwise the
            // catalog id is used as the store id.
            if (product.allStoreIDs.Count > 0)
            {
                var ids = new IDs();
                foreach (var storeID in product.allStoreIDs)
                {
                    ids.Add(storeID.id, storeID.store);
                }
                builder.AddProduct(product.id, product.type, ids);
            }
            else
            {
                builder.AddProduct(product.id, product.type);
            }

            Debug.Log("product:"+ product.id);
        }
        // Initialization is asynchronous: the result arrives in OnInitialized or
        // OnInitializeFailed, and purchases and restores are refused until then.
        UnityPurchasing.Initialize(this, builder);
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {    Debug.Log("初始化成功");
        this.controller = controller;
        extension = extensions;
      
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
         Debug.Log("初始化失败");
    }

    /// <summary>
    /// Does not check which product was bought. Returning Complete tells Unity IAP the transaction
    /// is finished, so it is not delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        UIManager.Instance.ToggleLoading(false);
        UIManager.Instance.ShowHud(HUDCategory.HUDCategorySuccess);
        Debug.Log("购买成功！");


        isNoAds = true;
         PlayerPrefs.SetString("noads", "true");
        AdsManager._inst.noadsIapSucss();
       
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        UIManager.Instance.ToggleLoading(false);
        UIManager.Instance.ShowHud(HUDCategory.HUDCategoryFail);
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // Maps known failure reasons to log messages; any other reason falls through to the final
        // else.
        if (failureReason == PurchaseFailureReason.UserCancelled)
        {
            Debug.Log("用户取消交易");
        }
        else if(failureReason == PurchaseFailureReason.ExistingPurchasePending)
        {
            Debug.Log("上一笔交易还未完成");
        }
       else if(failureReason == PurchaseFailureReason.PaymentDeclined)
        {
            Debug.Log("拒绝付款");
        }
        else if(failureReason == PurchaseFailureReason.ProductUnavailable)
        {
            Debug.Log("商品不可用");
        }
        else if(failureReason == PurchaseFailureReason.PurchasingUnavailable)
        {
            Debug.Log("支付不可用");
        }
        else
        {
            Debug.Log("位置错误");
        }

    }

    /// <summary>
    /// Only updates the UI; the no-ads flag and saved key are set in ProcessPurchase, not here.
    /// </summary>
    public void OnPurchaseComplete(Product product)
    {
        UIManager.Instance.ToggleLoading(false);
        UIManager.Instance.ShowHud(HUDCategory.HUDCategorySuccess);
        Debug.Log("购买成功！手动回调");
    }

    /// <summary>
    /// productId must match a product registered from the catalog, or WithID finds nothing and only
    /// a log line results.
    /// </summary>
    public void OnPurchaseClicked(string productId)
    {      
        Debug.Log("OnPurchaseClicked:::::"+productId);
        if (IsInitialized())
        {
            Debug.Log("Buy ProductID: " + productId);
            Product product = controller.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The loading indicator is shown only once a purchase actually starts;
                // ProcessPurchase or OnPurchaseFailed hides it.
                UIManager.Instance.ToggleLoading(true);
                controller.InitiatePurchase(product);
            }
            else
            {
                Debug.Log(
                    "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("没出初始化");
        }
    }

    public void OnRestore()
    {
        // In the editor a restore is reported as successful without contacting any store.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            UIManager.Instance.ToggleLoading(false);
            UIManager.Instance.ShowHud(HUDCategory.HUDCategorySuccess);
            Debug.Log("Restore success!");
            return;
        }
        RestorePurchases();


    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("没出初始化");
            return;
        }
        // Apple platforms need an explicit restore; on Android this returns silently, since Google
        // Play sends owned purchases through ProcessPurchase during initialization.
        if (Application.platform == RuntimePlatform.IPhonePlayer  || Application.platform == RuntimePlatform.OSXPlayer)
        {
            var apple = extension.GetExtension<IAppleExtensions>();
            UIManager.Instance.ToggleLoading(true);
          
                // Restored transactions arrive through ProcessPurchase; HandleRestored only gets
                // the overall result.
                apple.RestoreTransactions(HandleRestored);

                      
        }
        else if (Application.platform != RuntimePlatform.Android) 
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }

  
    }

    void HandleRestored(bool result)
    {
        UIManager.Instance.ToggleLoading(false);
        if (result)
        {
            Debug.Log("Restore success!");
            UIManager.Instance.ShowHud(HUDCategory.HUDCategorySuccess);

        }
        else
        {
            Debug.Log("Restore Failed!");
            UIManager.Instance.ShowHud(HUDCategory.HUDCategoryFail);
        }
    }
    /// <summary>
    /// Deactivates this component's own GameObject and clears any loading indicator left showing.
    /// </summary>
    public void ClosePanel_Shop()
    {
       
        gameObject.SetActive(false);
        UIManager.Instance.ToggleLoading(false);
    }
}
