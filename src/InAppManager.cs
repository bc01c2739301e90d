/*
 * Sells and restores a single non-consumable no-ads product through Unity IAP. Start ties store
 * initialization to InternetManager, so a failed start is retried each time the connection
 * returns, and applies no-ads at once if an earlier purchase was recorded. Purchases are checked
 * against the store receipt in ProcessPurchase, or again on a DuplicateTransaction failure.
 * ProcessNoAds then records the purchase once in PlayerPrefs and removes banner and interstitial
 * ads. The store controller and the purchased flag are static, so every instance shares them and
 * the flag can be read before the store connects.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

public class InAppManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Both are set only in OnInitialized; IsInitialized requires the pair.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    public static string kProductIDNoAds = "com.example.idleballs.iap.noads";

    /// <summary>
    /// LoadPurchases sets this from PlayerPrefs and ApplyNoAds sets it to true; GameManager reads
    /// it before fetching ads.
    /// </summary>
    public static bool HasPurchasedNoAds;

    /// <summary>
    /// Only the presence of this PlayerPrefs key matters; its stored value is never read.
    /// </summary>
    const string k_HasPurchasedNoAds = "HasPurchasedNoAds";

    [SerializeField]
    private InternetManager internetManager;

    private AdManager adManager;

    public event Action OnNoAdsPurchased;
    public event Action OnStoreConnect;

    void Start()
    {
        adManager = FindObjectOfType<AdManager>();
        // Subscribed before the first attempt, so a store that could not connect while offline is
        // tried again on reconnect.
        internetManager.OnInternetConnect += TryInitialize;
        TryInitialize();
        LoadPurchases();
        if (HasPurchasedNoAds)
            ApplyNoAds();
    }

    void TryInitialize()
    {
        // When a controller already exists, nothing is re-initialized and OnStoreConnect is raised
        // again so listeners can refresh.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
        else if(OnStoreConnect != null)
        {
            OnStoreConnect();
        }
    }

    public static void LoadPurchases()
    {
        HasPurchasedNoAds = PlayerPrefs.HasKey(k_HasPurchasedNoAds);
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductIDNoAds, ProductType.NonConsumable);

        // This call is asynchronous; the outcome arrives in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyNoAds()
    {
        BuyProductID(kProductIDNoAds);
    }


    public string GetProductPrice()
    {
        // The price comes from store metadata once connected; before that a fixed fallback string
        // is returned.
        if (m_StoreController != null)
        {
            Product product = m_StoreController.products.WithID(kProductIDNoAds);
            return product.metadata.localizedPriceString;
        }
        else
        {
            return "$3.49";
        }
    }


    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                MyLog(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // The result comes back through ProcessPurchase on success or through
                // OnPurchaseFailed otherwise.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                MyLog("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }

        else
        {
            MyLog("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            MyLog("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore is attempted only on Apple platforms; elsewhere it only logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
        Application.platform == RuntimePlatform.OSXPlayer)
        {
            MyLog("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((bool result) => 
            {
                MixpanelManager.Instance.TrackRestorePurchases();
                MyLog("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            MyLog("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // --- IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        MyLog("OnInitialized: PASS");

        // Stored statically, so TryInitialize and later instances see the connected store.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        if (OnStoreConnect != null)
            OnStoreConnect();
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        MyLog("OnInitializeFailed InitializationFailureReason:" + error);
    }

    //Buy remove ads from IAP
    public void ProcessNoAds(Product product)
    {
        bool hasKey = PlayerPrefs.HasKey(k_HasPurchasedNoAds);

        // The key guards one-time work: recording and analytics happen only on the first delivery,
        // while ApplyNoAds below runs every time, so a repeat or restore just re-applies.
        if (!hasKey)
        {
            PlayerPrefs.SetString(k_HasPurchasedNoAds, "true");

            //Track Mixpanel purchase event
            MixpanelManager.Instance.TrackPurchase("No ads");

            //Track Tenjin event
            TenjinManager.Instance.TrackNoAdsPurchased();

            if (product != null)
            {
                // The outer receipt JSON carries a Payload string, which is parsed again to get
                // the signature sent with the purchase report.
                var receipt = JsonUtility.FromJson<StoreReceipt>(product.receipt);
                var payload = JsonUtility.FromJson<GooglePayload>(receipt.Payload);

                TenjinManager.Instance.CompletedAndroidPurchase(product.definition.id, product.metadata.isoCurrencyCode, 1,
                    (double)product.metadata.localizedPrice, product.transactionID, payload.signature);
            }
        }

        ApplyNoAds();
    }

    /**
     * Check if receipt is authorized
     * Then deliver IAP depending on the product bought
     */ 
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        bool validPurchase = true;

        // Checks the receipt against the app's store key data and its identifier; an invalid
        // receipt throws IAPSecurityException.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            // On Google Play, result has a single product ID.

            // On Apple stores, receipts contain multiple products.

            var result = validator.Validate(e.purchasedProduct.receipt);

            // For informational purposes, we list the receipt(s)

            MyLog("InApp: Receipt is valid. Contents:");

            // These entries are only logged. Delivery depends solely on Validate not throwing, not
            // on which products are listed.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                MyLog(productReceipt.productID);
                MyLog(productReceipt.purchaseDate.ToString());
                MyLog(productReceipt.transactionID);

                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;

                if (null != google)
                {
                    MyLog(google.transactionID);
                    MyLog(google.purchaseState.ToString());
                }

                AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;

                if (null != apple)
                {
                    MyLog(apple.originalTransactionIdentifier);
                    MyLog(apple.subscriptionExpirationDate.ToString());
                    MyLog(apple.cancellationDate.ToString());
                    MyLog(apple.quantity.ToString());
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("InApp: Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase)
        {
            // Unlock the appropriate content here.
            Debug.Log("InApp: Valid purchase");
            OnProcessPurchaseComplete(e);
        }
        Debug.Log("InApp: End of validation");
        // Complete is returned whether or not validation passed, so the store treats the
        // transaction as finished in both cases.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Runs at startup when a purchase is recorded and on every delivery: it sets the flag, removes
    /// banner and interstitial ads, and notifies OnNoAdsPurchased listeners.
    /// </summary>
    void ApplyNoAds()
    {
        HasPurchasedNoAds = true;
        adManager.DeleteBannerAndFS();
        if(OnNoAdsPurchased != null)
            OnNoAdsPurchased();
    }

    public void OnProcessPurchaseComplete(PurchaseEventArgs args)
    {
        // An ordinal comparison, so the id must match exactly, case included.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDNoAds, StringComparison.Ordinal))
        {
            MyLog(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            ProcessNoAds(args.purchasedProduct);
        }
        else
        {
            MyLog(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        MyLog(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));

        // A duplicate transaction means the store holds an earlier purchase; no-ads is delivered
        // only if that receipt validates and lists the no-ads id.
        if(failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
            if (HasValidNoAdsReceipt(product))
            {
                MyLog("OnPurchaseFailed: Duplicate product: processing...");
                ProcessNoAds(product);
            }
            else
            {
                MyLog("OnPurchaseFailed: Duplicate product: invalid receipt, not unlocking content");
            }
        }
    }

    /// <summary>
    /// Returns false for a missing product or receipt, for a receipt that fails validation, or for
    /// one with no entry carrying the no-ads id.
    /// </summary>
    private bool HasValidNoAdsReceipt(Product product)
    {
        if (product == null || !product.hasReceipt)
            return false;

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            foreach (IPurchaseReceipt productReceipt in validator.Validate(product.receipt))
            {
                if (String.Equals(productReceipt.productID, kProductIDNoAds, StringComparison.Ordinal))
                    return true;
            }
        }
        catch (IAPSecurityException)
        {
        }
        return false;
    }

    /// <summary>
    /// JsonUtility maps fields by name, so these field names must match the keys in the receipt
    /// JSON.
    /// </summary>
    [Serializable]
    private class StoreReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    [Serializable]
    private class GooglePayload
    {
        public string json;
        public string signature;
    }

    /// <summary>
    /// Writes to both the on-screen debug text and the Unity console.
    /// </summary>
    void MyLog(string text)
    {
        DebugText.Log(text);
        Debug.Log(text);
    }
}
