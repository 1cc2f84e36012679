using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP listener selling the single non-consumable remove-ads product. Success is announced
/// through Messenger as MsgPurchaseSuccess.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public static string RemoveAds = "com.inhouse.brickbreaker.removeads";

    /// <summary>
    /// Static, so a Purchaser created later sees an existing connection and Start skips
    /// initializing again.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private static Purchaser _instance = null;

    /// <summary>
    /// Keyed by store-specific id, holding the localized price string, and filled only in
    /// OnInitialized. The capacity of 7 is just initial sizing.
    /// </summary>
    private Dictionary<string, string> _listPriceWithCountry = new Dictionary<string, string>(7);

    private string _sBuyProductID = string.Empty;

    private static System.Action<bool> _onPurchaseResult;

    public Dictionary<string, string> ListPriceWithCountry
    {
        get { return _listPriceWithCountry; }
    }

    /// <summary>
    /// Lazily creates a persistent GameObject. Store setup begins in Start and completes
    /// asynchronously, so calls made before OnInitialized find nothing initialized.
    /// </summary>
    public static Purchaser GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("Purchaser");
            _instance = obj.AddComponent<Purchaser>();
            DontDestroyOnLoad(obj);
        }

        return _instance;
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

    public void InitializePurchasing()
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
        builder.AddProduct(RemoveAds, ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Silently does nothing when the store is not initialized or the product is unavailable. No
    /// failure callback fires in that case.
    /// </summary>
    public void BuyProductID()
    {
        // Buy the remove-ads product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        string productId = RemoveAds;

        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                // ... buy the product.
                _sBuyProductID = productId;
                // Remembered so ProcessPurchase can tell this request apart from purchases
                // delivered without one, such as restored transactions.
                m_StoreController.InitiatePurchase(product);
            }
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
            // We are not running on an Apple device. No work is necessary to restore purchses.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // --- IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Only purchasable products get a price entry, so a missing key means the store did not
        // offer that product.
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                _listPriceWithCountry[item.definition.storeSpecificId] = item.metadata.localizedPriceString;
            }
        }
    }


    /// <summary>
    /// The references stay null after a failure, so BuyProductID remains a no-op and
    /// RestorePurchases reports not initialized. Nothing here retries.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Ordinal match against the id set by BuyProductID. A delivery with no pending request
        // (empty id) is still completed, but nothing is broadcast.
        if (String.Equals(args.purchasedProduct.definition.id, _sBuyProductID, StringComparison.Ordinal))
        {
            Messenger.Broadcast(Constant.MsgPurchaseSuccess);
            GoogleAnalyticsV4.getInstance().LogEvent("IAP", "Buy success : " + _sBuyProductID, string.Empty, 0);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        _sBuyProductID = string.Empty;
        // Complete tells Unity IAP the purchase is finished, so it is not delivered again at the
        // next launch.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A duplicate transaction means the product is already owned, so it is treated as a
        // success and the unlock is broadcast.
        if (failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
            Messenger.Broadcast(Constant.MsgPurchaseSuccess);
        }
        // Cleared on every outcome so a later delivery is not matched to this attempt.
        _sBuyProductID = string.Empty;
    }
}
