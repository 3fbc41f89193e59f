using System;
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.Purchasing;

// Store platforms; the names are the keys of an in-app item's "purchaseId" (any case).
public enum EPurchasePlatform
{
    GooglePlay,
    IOS
}

// The in-app products that the market asked for.
public static class ProductsManager
{
    public static List<string> Productids { get; } = new List<string>();

    public static void AddProductid(string productId)
    {
        if (!Productids.Contains(productId))
        {
            Productids.Add(productId);
        }
    }
}

// The store side of in-app purchases (Unity Purchasing): the catalog of ProductsManager, the store's prices,
// and purchases whose receipts the game server validates.
public class IAPManager : MonoBehaviour, IStoreListener
{
    private IStoreController storeController;
    private IExtensionProvider storeExtensionProvider;
    private Action<bool> onPurchased;

    public static IAPManager Instance { get; private set; }

    public static EPurchasePlatform CurrentPlatform
    {
        get
        {
#if UNITY_IOS
            return EPurchasePlatform.IOS;
#else
            return EPurchasePlatform.GooglePlay;
#endif
        }
    }

    public static bool IsNeedInit { get; set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (storeController == null && ProductsManager.Productids.Count > 0)
        {
            InitializePurchasing();
        }
    }

    // Initialized with the whole catalog: a product that the market adds later needs a new initialization.
    public bool IsInitialized()
    {
        return storeController != null && storeExtensionProvider != null && !IsNeedInit;
    }

    public void InitializePurchasing()
    {
        IsNeedInit = false;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string productId in ProductsManager.Productids)
        {
            builder.AddProduct(productId, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public string GetPriceProduct(string productId)
    {
        Product product = IsInitialized() ? storeController.products.WithID(productId) : null;
        return product != null ? product.metadata.localizedPriceString : string.Empty;
    }

    public void BuyProductID(string productId, Action<bool> callback)
    {
        Product product = IsInitialized() ? storeController.products.WithID(productId) : null;
        if (product != null && product.availableToPurchase)
        {
            Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
            onPurchased = callback;
            storeController.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("BuyProductID: FAIL. Not initialized, or the product is not found or not available for purchase: " + productId);
            callback.SafeInvoke(false);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAPManager OnInitialized: PASS");
        storeController = controller;
        storeExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAPManager OnInitializeFailed InitializationFailureReason:" + error);
    }

    // The receipt's payload goes to the game server, which validates it and gives the goods.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        GSData receipt = new GSData(GSJson.From(args.purchasedProduct.receipt) as IDictionary<string, object>);
        string payload = receipt.GetString("Payload");
        if (CurrentPlatform == EPurchasePlatform.IOS)
        {
            GameSparksManager.Instance.IOSBuyGoodsRequest(payload, OnPurchaseValidated);
        }
        else
        {
            GSData googleReceipt = new GSData(GSJson.From(payload) as IDictionary<string, object>);
            GameSparksManager.Instance.GooglePlayBuyGoodsRequest(googleReceipt.GetString("signature"), googleReceipt.GetString("json"), OnPurchaseValidated);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.id, failureReason));
        OnPurchaseValidated(false);
    }

    private void OnPurchaseValidated(bool success)
    {
        Action<bool> callback = onPurchased;
        onPurchased = null;
        callback.SafeInvoke(success);
    }
}
