using System;
using UnityEngine.Purchasing;

using UnityEngine;


public class Purchaser : MonoBehaviour, IStoreListener {

    public static Purchaser instance;

    /// <summary>
    /// Pack numbers 1 to 4 map to gem pack indices 0 to 3 in OnPurchaseGemPack, to price slots 0 to
    /// 3, and to the values 1 to 4 that DetermineWhichProductWasNotConsumed returns.
    /// </summary>
    public static string consumableGems1 = "com.ixratia.railroadmadness.gems_pack_1";
    public static string consumableGems2 = "com.ixratia.railroadmadness.gems_pack_2";
    public static string consumableGems3 = "com.ixratia.railroadmadness.gems_pack_3";
    public static string consumableGems4 = "com.ixratia.railroadmadness.gems_pack_4";

    /// <summary>
    /// Static, so the connection outlives this component; a later instance finds it set and skips
    /// initialization in Start.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private string[] gemPackPrices;

    private bool isStoreInitialized = false;

    private PurchaserCallbacks callback;

    public interface PurchaserCallbacks
    {
        void OnPurchaseCompleted();
        void OnPurchaseFailed();
    }

    /// <summary>
    /// Only the first instance is kept as the shared one; later instances do not replace it.
    /// </summary>
    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }

    }


    public void InitializePurchasing ()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(consumableGems1, ProductType.Consumable);
        builder.AddProduct(consumableGems2, ProductType.Consumable);
        builder.AddProduct(consumableGems3, ProductType.Consumable);
        builder.AddProduct(consumableGems4, ProductType.Consumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize (this, builder);
    }


    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// The callback is stored before the purchase starts because ProcessPurchase or
    /// OnPurchaseFailed report back to it asynchronously. Indices outside 0 to 3 buy nothing, but
    /// they still replace the callback.
    /// </summary>
    public void OnPurchaseGemPack(PurchaserCallbacks callback, int gemPackIndex)
    {
        this.callback = callback;

        switch (gemPackIndex)
        {
            case 0:
                BuyProductID(consumableGems1);
                break;
            case 1:
                BuyProductID(consumableGems2);
                break;
            case 2:
                BuyProductID(consumableGems3);
                break;
            case 3:
                BuyProductID(consumableGems4);
                break;
        }
    }

    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    #region Overriden Methods

    // --- IStoreListener

    //Called when Unity IAP is ready to make purchases.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Slot i holds the price of gem pack index i. The array stays null until initialization
        // succeeds, so callers should check IsStoreInitialized before GetGemPackPrices.
        gemPackPrices = new string[4];
        gemPackPrices[0] = controller.products.WithID(consumableGems1).metadata.localizedPriceString;
        gemPackPrices[1] = controller.products.WithID(consumableGems2).metadata.localizedPriceString;
        gemPackPrices[2] = controller.products.WithID(consumableGems3).metadata.localizedPriceString;
        gemPackPrices[3] = controller.products.WithID(consumableGems4).metadata.localizedPriceString;

        isStoreInitialized = true;
    }

    //Called when Unity IAP encounters an unrecoverable initialization error.
    //Note that this will not be called if Internet is unavailable; Unity IAP will attempt initialization until it becomes available.
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // On failure the prices are never filled and IsStoreInitialized stays false.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    //Called when a purchase completes, including for a deferred payment.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");

        // The callback is never cleared, so once any pack was requested in this session, every
        // later purchase event goes to that callback. A null callback means the purchase arrived
        // without a request in this session, for example one left over from an earlier launch.
        if (callback != null)
        {
            callback.OnPurchaseCompleted();
        }
        else
        {
            print("We have a not consumed product here: " + args.purchasedProduct.definition.id);
            // An unknown product id passes -1 on to ConsumePreviouslyPurchasedPack.
            int gemPoints = DetermineWhichProductWasNotConsumed(args.purchasedProduct.definition.id);
            ShopGemPackManager.ConsumePreviouslyPurchasedPack(gemPoints);
        }

        print("Product has been consumed: " + args.purchasedProduct.definition.id);

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Returns the pack number 1 to 4 for a known product id, and -1 for any other id.
    /// </summary>
    private int DetermineWhichProductWasNotConsumed(string id)
    {
        if (id.Equals(consumableGems1))
        {
            return 1;
        }
        else if (id.Equals(consumableGems2))
        {
            return 2;
        }
        else if (id.Equals(consumableGems3))
        {
            return 3;
        }
        else if (id.Equals(consumableGems4))
        {
            return 4;
        }
        else
        {
            return -1;
        }
    }

    //Called when a purchase fails.
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // This relies on OnPurchaseGemPack having set a callback. A failure before any request in
        // this session has nothing to report to.
        callback.OnPurchaseFailed();
    }

    /// <summary>
    /// This flag is set only in OnInitialized, while IsInitialized looks at the static references.
    /// </summary>
    public bool IsStoreInitialized()
    {
        return isStoreInitialized;
    }

    public string[] GetGemPackPrices()
    {
        return gemPackPrices;
    }

    #endregion
}
