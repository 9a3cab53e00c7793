/*
 * Connects the shop to Unity IAP. Start registers one non-consumable premium product and four
 * consumable pack bundles, and Unity IAP then calls back into OnInitialized, ProcessPurchase and
 * the failure handlers. The purchase methods use the controller that OnInitialized stores, so they
 * depend on initialization having finished. ProcessPurchase turns each bought product into packs
 * through PackCounterScript and saves PlayerState before reporting the purchase as complete.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;


public class Purchasing : MonoBehaviour, IStoreListener
{
    // Unity IAP objects

    private IStoreController controller;
    private IExtensionProvider extensions;

    /// <summary>
    /// These constants are registered in Start and matched in ProcessPurchase, so an id added in
    /// one place needs the other as well.
    /// </summary>
    private class ProductIds
    {
        public const string Premium = "com.syvevik.syvevik.premium";
        public const string Packs_2 = "com.syvevik.syvevik.packs_2";
        public const string Packs_7 = "com.syvevik.syvevik.packs_7";
        public const string Packs_15 = "com.syvevik.syvevik.packs_15";
        public const string Packs_40 = "com.syvevik.syvevik.packs_40";
    }

    // Use this for initialization
    void Start()
    {
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

        builder
            .AddProduct(ProductIds.Premium, ProductType.NonConsumable)
            .AddProduct(ProductIds.Packs_2, ProductType.Consumable)
            .AddProduct(ProductIds.Packs_7, ProductType.Consumable)
            .AddProduct(ProductIds.Packs_15, ProductType.Consumable)
            .AddProduct(ProductIds.Packs_40, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// An account that already has premium does not start a new premium purchase.
    /// </summary>
    public void PurchasePremium()
    {
        if (PlayerState.Instance.Premium)
            return;

        controller.InitiatePurchase(ProductIds.Premium);
    }


    public void Purchase2Packs()
    {
        controller.InitiatePurchase(ProductIds.Packs_2);
    }

    public void Purchase7Packs()
    {
        controller.InitiatePurchase(ProductIds.Packs_7);
    }

    public void Purchase15Packs()
    {
        controller.InitiatePurchase(ProductIds.Packs_15);
    }

    public void Purchase40Packs()
    {
        controller.InitiatePurchase(ProductIds.Packs_40);
    }

    /// <summary>
    /// Uses the Apple store extension and ignores the result flag. Under Unity IAP, restored
    /// transactions are delivered again through ProcessPurchase.
    /// </summary>
    public void RestorePurchase()
    {
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) =>
        {
        });
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchasing initialization failure: " + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var productId = e.purchasedProduct.definition.id;

        Debug.Log("Purchase: " + productId);

        switch (productId)
        {
            case ProductIds.Premium:
                // Premium grants 5 packs only the first time, so restoring premium on an account
                // that already has it adds nothing.
                if (!PlayerState.Instance.Premium)
                {
                    PlayerState.Instance.Premium = true;
                    PackCounterScript.Instance.AddPacks(5);
                }
                break;
            case ProductIds.Packs_2:
                PackCounterScript.Instance.AddPacks(2);
                break;
            case ProductIds.Packs_7:
                PackCounterScript.Instance.AddPacks(7);
                break;
            case ProductIds.Packs_15:
                PackCounterScript.Instance.AddPacks(15);
                break;
            case ProductIds.Packs_40:
                PackCounterScript.Instance.AddPacks(40);
                break;
            default:
                // An unknown id throws, which skips both the Save call and the Complete result.
                throw new ApplicationException("Unknown purchase product id: " + productId);
        }

        PlayerState.Instance.Save();

        // Complete tells Unity IAP the purchase has been handled, so a consumable is not delivered
        // to this handler again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log($"Purchasing failed on {product.definition.id}: {reason}");
        
    }

    /// <summary>
    /// Stores the references that the purchase and restore methods rely on.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("Purchasing initialized");

        this.controller = controller;
        this.extensions = extensions;
    }

    //buy a board game link
    public void PurchaseBoardGame()
    {
        Application.OpenURL("https://store.example/product-page/game");
    }
}
