using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Handles in-application purchases for buying diamonds.
/// </summary>
public class Purchaser : UnitySingleton<Purchaser>, IStoreListener
{
    #region Fields
    // The Unity Purchasing system.
    private static IStoreController m_StoreController;
    // The store-specific Purchasing subsystems.
    private static IExtensionProvider m_StoreExtensionProvider;

    private List<PurchaseProduct> products;
    private ShopBoostsTabItem currentPressedItem;
    #endregion
    #region MonoBehaviour methods

    void Start()
    {
        products = new List<PurchaseProduct>();

        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
    #endregion

    #region Public methods

    // Initializes purchasing
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if ( IsInitialized() )
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        var allItems = CharpSingleton<IapKeeper>.Instance.FindAllFor(item => !item.Id.Equals(string.Empty) && string.IsNullOrEmpty(item.DebugDescription));
        foreach (var item in allItems)
        {
            builder.AddProduct(item.StoreId, ProductType.Consumable);
            products.Add(new PurchaseProduct { StoreId = item.StoreId });
        }

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    // Buy diamonds
    public void BuyProduct(string productId, ShopBoostsTabItem itemPressed)
    {
        currentPressedItem = itemPressed;
        var serverData = CharpSingleton<IapKeeper>.Instance.GetById(productId);
        BuyProductID(serverData.StoreId);
    }
    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            return;
        }

        // If we are running on an Apple device ... 
        if ( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer )
        {
            // ... begin restoring purchases
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Fetch the Apple store-specific subsystem.
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((delegate(bool result)
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
            }
            )
            );
        }
        // Otherwise ...
        else
        {
            Debug.LogWarning("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    #endregion

    #region IStoreListener

    // Called when Unity IAP is ready to make purchases.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        GetProductData();
    }

    // Called when Unity IAP encounters an unrecoverable initialization error.
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("OnInitializeFailed InitializationFailureReason:" + error);
    }

    // Called when a purchase completes.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = false;
        PurchaseProduct purchaseProd = null;

        var currentID = args.purchasedProduct.definition.id;

        for (int i = 0; i < products.Count; i++)
        {
            if (string.Equals(currentID, products[i].StoreId, System.StringComparison.Ordinal))
            {
                validPurchase = true;
                purchaseProd = products[i];
                break;
            }
        }

        if (validPurchase)
        {
            OnPurchaseSucess(purchaseProd);
        }
        // We return Complete, informing IAP that the processing on our side is done and the transaction can be closed.
        return PurchaseProcessingResult.Complete;
    }

    // Called when a purchase fails.
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.LogWarning(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    #endregion
    #region Private methods

    // Checks whether purchasing has been set up
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    private void GetProductData()
    {
        var prodControl = m_StoreController.products;

        foreach (var prod in prodControl.all)
        {
            PurchaseProduct purProd = products.Find(x => x.StoreId.Equals(prod.definition.storeSpecificId));
            if (purProd != null)
            {
                purProd.Price = prod.metadata.localizedPrice;
                purProd.CurrencyType = prod.metadata.isoCurrencyCode;
                purProd.DefinitionId = prod.definition.id;
            }
        }
    }

    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // Pass in the target Product.
            Product product = m_StoreController.products.WithID(productId);

            // If the product exist and it is available for purchase ...
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                Debug.LogWarning("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            // .. call initialization function.
            InitializePurchasing();
        }
    }

    // Called when successfully buy. Applies the purchase and tracks it.
    private void OnPurchaseSucess(PurchaseProduct purchaseProd)
    {
        currentPressedItem.ApplyPurchase(purchaseProd.StoreId, purchaseProd);

        CharpSingleton<Tracking>.Instance.SendPurchaseEvent(purchaseProd.Price.ToString(), purchaseProd.CurrencyType);

        UnitySingleton< TapjoyService >.Instance.TrackPurchases( purchaseProd.StoreId, purchaseProd.CurrencyType, (double)purchaseProd.Price );
    }
    #endregion
}
