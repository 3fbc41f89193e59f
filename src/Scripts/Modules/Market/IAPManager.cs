using System;
using System.Collections.Generic;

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

// The store side of in-app purchases. There is no store here: the catalog is taken as it is,
// prices are unknown and every purchase is answered unpaid. A later job builds the real flow.
public class IAPManager
{
    private static IAPManager instance;
    private bool initialized;

    public static IAPManager Instance
    {
        get { return instance ?? (instance = new IAPManager()); }
    }

    public static EPurchasePlatform CurrentPlatform
    {
        get { return EPurchasePlatform.GooglePlay; }
    }

    public static bool IsNeedInit { get; set; }

    public bool IsInitialized()
    {
        return initialized && !IsNeedInit;
    }

    public void InitializePurchasing()
    {
        initialized = true;
        IsNeedInit = false;
    }

    public string GetPriceProduct(string productId)
    {
        return string.Empty;
    }

    public void BuyProductID(string productId, Action<bool> callback)
    {
        if (callback != null)
        {
            callback(false);
        }
    }
}
