/*
 * Sets up Unity IAP with the two non-consumable racket products and records purchases in
 * PlayerPrefs. Start begins initialization, OnInitialized keeps the controller in a static field,
 * and BuyProductID uses that field, so buying works only after initialization has succeeded.
 * ProcessPurchase marks the product as bought, saves, and asks GameEngine to refresh its store
 * buttons.
 */
using UnityEngine;
using UnityEngine.Purchasing;

// 인앱 결제: watanab, hard 라켓
public class IAPMgr : MonoBehaviour, IStoreListener
{
    public static IStoreController storeController;
    public static IExtensionProvider extensionProvider;

    public const string productWatanabe = "watanab";
    public const string productHard = "hard";

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(productWatanabe, ProductType.NonConsumable);
        builder.AddProduct(productHard, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        Product product = storeController.products.WithID(productId);
        // An unknown id or an unavailable product does nothing.
        if (product != null && product.availableToPurchase)
        {
            storeController.InitiatePurchase(product);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        extensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP init failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        switch (args.purchasedProduct.definition.id)
        {
            case productWatanabe:
                PlayerPrefs.SetInt("watanabeBought", 1);
                break;
            case productHard:
                PlayerPrefs.SetInt("hardBought", 1);
                break;
        }
        PlayerPrefs.Save();
        GameEngine.instance.StartCoroutine(GameEngine.instance.StoreButtonInitialize());
        // Complete tells Unity IAP that the purchase is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("purchase failed: " + product.definition.id + " " + reason);
    }
}
