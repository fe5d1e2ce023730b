using UnityEngine;


using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
/// <summary>
/// Store listener for a single non-consumable no-ads product. Controller and extensions are static,
/// so they outlive this component and any scene load.
/// </summary>
public class InAppManager : MonoBehaviour, IStoreListener
{

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    // product
    public string AndroidNonConsumableProductID;
    public string IOSNonConsumableProductID;
    
    private static System.Action<bool> action;
    void Start()
    {
        // A previous instance may already have initialised the store through the static fields.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // OnInitialized sets both references together, so a null in either means initialisation
        // has not completed.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Only the Android ID is added to the product catalog.
        if (AndroidNonConsumableProductID != null)
        {
            builder.AddProduct(AndroidNonConsumableProductID, ProductType.NonConsumable);
        }

        // Asynchronous; the outcome arrives later in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyNonConsumable()
    {
        string productId = string.Empty;

        // The Android ID is used on every platform.
        productId = AndroidNonConsumableProductID;

        BuyProductID(productId);
    }

    void BuyProductID(string productId)
    {
        // Before initialisation, or for an unknown or unavailable product, this returns with no
        // purchase and no callback.
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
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
            // ... stop restoring. Consider either waiting longer, or retrying initialization.
            return;
        }
        
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                if(result)
                {
                    // A successful restore hides the restore button. Unity's bool conversion is
                    // false for a missing or destroyed RestorePurchase.
                    if(RestorePurchase.Instance)
                    {
                        RestorePurchase.Instance.restoreButton.gameObject.SetActive(false);
                    }
                    else {
                        RestorePurchase.Instance.restoreButton.gameObject.SetActive(true);
                    }
                }
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
        }
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // IsInitialized depends on both of these being set here.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }
    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Starts true; only an IAPSecurityException from Validate sets it to false.
        bool validPurchase = true;

        {
            // Prepare the validator with the secrets we prepared in the Editor
            // obfuscation window.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
                AppleTangle.Data(), Application.identifier);
            try
            {
                // On Google Play, result will have a single product enumerated in it. On Apple stores
                // receipts contain multiple products.
                var result = validator.Validate(args.purchasedProduct.receipt);
            }
            catch (IAPSecurityException)
            {
                validPurchase = false;
            }
        }

        if (validPurchase)
        {
            // Ordinal comparison, so the product ID must match exactly, including case.
            if (string.Equals(args.purchasedProduct.definition.id, AndroidNonConsumableProductID, System.StringComparison.Ordinal))
            {
                NoMoreAds();
            }
            else if (string.Equals(args.purchasedProduct.definition.id, IOSNonConsumableProductID, System.StringComparison.Ordinal))
            {
                NoMoreAds();
            }
        }

        // Complete is returned even for a receipt that fails validation, so no purchase is left
        // pending with the store.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
    }

    void NoMoreAds()
    {
        // LevelPass.singleton must exist whenever a purchase is processed.
        LevelPass.singleton.ShowAds = false;
    }
}
