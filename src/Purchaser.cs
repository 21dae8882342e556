using System;
using UnityEngine;
using UnityEngine.Purchasing;

//Unity IAP

public class Purchaser: MonoBehaviour, IStoreListener {
    public static Purchaser I;

    public const string donate_pack_1 = "donate_pack_1";
    public const string donate_pack_2 = "donate_pack_2";
    public const string donate_pack_3 = "donate_pack_3";
    public const string donate_pack_4 = "donate_pack_4";
    public const string donate_pack_5 = "donate_pack_5";

    private const string store_donate_pack_1 = "com.talrinix.game.zombiederby2_donate_pack_1";
    private const string store_donate_pack_2 = "com.talrinix.game.zombiederby2_donate_pack_2";
    private const string store_donate_pack_3 = "com.talrinix.game.zombiederby2_donate_pack_3";
    private const string store_donate_pack_4 = "com.talrinix.game.zombiederby2_donate_pack_4";
    private const string store_donate_pack_5 = "com.talrinix.game.zombiederby2_donate_pack_5";

    /*
    Google Play Signature
    */
    public string google_play_signature_key = string.Empty;

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public static bool is_can_buy = true;

    private bool is_can_save;
		
    void Start() {
        // On these platforms the component is disabled and the store is never initialised from
        // here.
        if (BridgePHP.sn == SN_PLATFORM.PREMIUM || BridgePHP.sn == SN_PLATFORM.PREMIUM_NO_WWW
            || BridgePHP.sn == SN_PLATFORM.WEBGL_VK
            || BridgePHP.sn == SN_PLATFORM.WEBGL_KONG
            || BridgePHP.sn == SN_PLATFORM.IFREE || BridgePHP.sn == SN_PLATFORM.WEBGL_PORTALS) {
            this.enabled = false;
        } else {
            // The controller is static, so an instance created after initialisation neither
            // re-initialises nor replaces I.
            if (m_StoreController == null) {
                I = this;

                InitializePurchasing();
            }
        }
    }

    public void InitializePurchasing() {
        Main.DebugLog("InitializePurchasing is starting...");
        // Resetting is_can_buy here unblocks buying if an earlier purchase never got a callback.
        is_can_buy = true;

        // If we have already connected to Purchasing ...
        if (IsInitialized()) 
            return;


        // Products are registered under the general ids used by BuyProductID and ProcessPurchase,
        // each mapped to a per-store id; pack 1 is consumable, packs 3 and 4 non-consumable.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance ());

        builder.AddProduct (donate_pack_1, ProductType.Consumable, new IDs{
            { store_donate_pack_1, AppleAppStore.Name },
            { store_donate_pack_1, GooglePlay.Name },
            { store_donate_pack_1, AmazonApps.Name },
            { "000000597633", TizenStore.Name },
            { store_donate_pack_1, WinRT.Name }
        });

        builder.AddProduct (donate_pack_3, ProductType.NonConsumable, new IDs{
            { store_donate_pack_3, AppleAppStore.Name },
            { store_donate_pack_3, GooglePlay.Name },
            { store_donate_pack_3, AmazonApps.Name },
            { "000000597635", TizenStore.Name },
            { store_donate_pack_3, WinRT.Name }
        });

        builder.AddProduct (donate_pack_4, ProductType.NonConsumable, new IDs{
            { store_donate_pack_4, AppleAppStore.Name },
            { store_donate_pack_4, GooglePlay.Name },
            { store_donate_pack_4, AmazonApps.Name },
            { "000000597636", TizenStore.Name },
            { store_donate_pack_4, WinRT.Name }
        });

        // Initialisation is asynchronous: the result arrives in OnInitialized or
        // OnInitializeFailed, and IsInitialized stays false until then.
        UnityPurchasing.Initialize(this, builder);
        Main.DebugLog("InitializePurchasing is finish...");
    }

    private bool IsInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId) {
        Main.DebugLog("BuyProductID: " + productId + ", is_can_buy: " + is_can_buy);
        if (!is_can_buy)
            return;
        
        // Marks that this purchase began in this session, so ProcessPurchase saves results to the
        // server only once per purchase started here.
        is_can_save = true;
        try {
            if (IsInitialized()) {
                // Blocks a second purchase until ProcessPurchase or OnPurchaseFailed sets it back;
                // it is also reset at once if the product is unavailable or an exception is
                // thrown.
                is_can_buy = false;
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase) {
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else {
                    // ... report the product look-up failure situation  
                    Main.DebugLogError("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    is_can_buy = true;
                }
            }
            // Otherwise ...
            else {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Main.DebugLogError("BuyProductID FAIL. Not initialized.");
            }
        } catch (Exception e) {
            Main.DebugLogError("BuyProductID: FAIL. Exception during purchase. " + e);
            is_can_buy = true;
        }
    }

    public void RestorePurchases() {
        if (!IsInitialized()) {
            Main.DebugLogError("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if ((Application.platform == RuntimePlatform.IPhonePlayer) || 
            (Application.platform == RuntimePlatform.OSXPlayer) ||
            (Application.platform == RuntimePlatform.tvOS)) {
            // ... begin restoring purchases
            Main.DebugLog("RestorePurchases started ...");
                
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Main.DebugLog("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                // Runs when the store answers, after RestorePurchases has returned.
                Menu.I.ShowRestorePurchasesWindow(result);
            });
        }
        // Otherwise ...
        else {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Main.DebugLog("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Main.DebugLog("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;

        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
       
        // If the menu does not exist yet when the store finishes, the price labels keep their
        // current text.
        if (Menu.I != null) {
            foreach (DonateItem item in Menu.I.donate_items) {
                Product product = m_StoreController.products.WithID(item.id);

                // Menu items whose id is not a registered product, or that have no price label,
                // are skipped.
                if (product != null && item.price != null) {
                    //is price contains '$','€','£','¥' then not modify
                    string[] symbols = new string[] {"$","€","£","¥"};
                    bool is_found = false;
                    foreach(string symbol in symbols) {
                        if (product.metadata.localizedPriceString.Contains(symbol)) {
                            is_found = true;
                            break;
                        }
                    }

                    if (is_found) {
                        item.price.text = product.metadata.localizedPriceString;
                    } else {
                        item.price.text = product.metadata.localizedPrice + " " + product.metadata.isoCurrencyCode;
                    }

                    Main.DebugLog(product.metadata.localizedTitle
                        + ", " + product.metadata.localizedPriceString + ", price_int" + product.metadata.localizedPrice + ", iso: " + product.metadata.isoCurrencyCode
                        + ", product.transactionID: " + product.transactionID
                    );
                }
            }
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error) {
        // Purchasing set-up has not succeeded. Check error for reason.
        Main.DebugLogError("OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        string id = args.purchasedProduct.definition.id;
        Main.DebugLog("ProcessPurchase is starting... ID: " + id + ", iso: " + args.purchasedProduct.metadata.isoCurrencyCode + ", title: " + args.purchasedProduct.metadata.localizedTitle + ", price: " + args.purchasedProduct.metadata.localizedPrice);
        Main.DebugLog("Receipt: " + args.purchasedProduct.receipt);

        // The product identifier
        string receipt = string.Empty, signature = string.Empty;

        // Matching uses Contains on the general id, not equality.
        if (id.Contains(donate_pack_1)) {
            // Packs 1 and 5 add 1000 and 5000 coins; packs 2 to 4 set a flag in secure prefs and
            // refresh the shop items.
            Menu.I.AddCoins(1000, "Purchase", donate_pack_1);
                
            Main.AnalyticsBusinessEvent(args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.metadata.localizedPrice
                , donate_pack_1, receipt, signature);
				
            Main.DebugLog(string.Format("ProcessPurchase: SUCCESS. Product: '{0}'", id));
        } else if (id.Contains(donate_pack_5)) {
            Menu.I.AddCoins(5000, "Purchase", donate_pack_5);
			
            Main.AnalyticsBusinessEvent(args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.metadata.localizedPrice
                , donate_pack_5, receipt, signature);
				
			Main.DebugLog(string.Format("ProcessPurchase: SUCCESS. Product: '{0}'", id));
        } else if (id.Contains(donate_pack_2)) {
			Main.AnalyticsBusinessEvent(args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.metadata.localizedPrice, donate_pack_2
                , receipt, signature);

			Main.SET_SecurePlayersPrefs ("d2", 1);
			Main.DebugLog("ProcessPurchase: SUCCESS. Product: Remove Ads");

			Menu.I.CheckDonateItems();
        } else if (id.Contains(donate_pack_3)) {
			Main.AnalyticsBusinessEvent(args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.metadata.localizedPrice, donate_pack_3
                , receipt, signature);

			Main.SET_SecurePlayersPrefs ("d3", 1);
			Main.DebugLog("ProcessPurchase: SUCCESS. Product: Coins Doubler + Remove Ads");

			Menu.I.CheckDonateItems();
        } else if (id.Contains(donate_pack_4)) {
			Main.AnalyticsBusinessEvent(args.purchasedProduct.metadata.isoCurrencyCode, args.purchasedProduct.metadata.localizedPrice, donate_pack_4
                , receipt, signature);

			Main.SET_SecurePlayersPrefs ("d4", 1);
			Main.DebugLog("ProcessPurchase: SUCCESS. Product: Remove Fuel + Coins Doubler + Remove Ads");

			Menu.I.CheckDonateItems();
        } else {
            Main.DebugLogError(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", id));

            // Pending leaves the transaction unconfirmed, so the store can deliver it again later.
            return PurchaseProcessingResult.Pending;
        }

		// Saves once, and only for purchases started through BuyProductID in this session.
		if (is_can_save) {
			BridgePHP.I.StartUser(WWW_MODE.SAVE_RESULTS);
			is_can_save = false;
		}

        is_can_buy = true;
        // Complete confirms delivery to the store, which lets a consumable be bought again.
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Main.DebugLogError(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        is_can_buy = true;
    }

    private void OnTransactionsRestored(bool success) {
        Main.DebugLog("Transactions restored.");
    }
}
