using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Both references are static, so once OnInitialized has run, every Purchaser instance
        /// counts as initialized and later InitializePurchasing calls do nothing.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        /// <summary>
        /// Set by BuyProductID just before InitiatePurchase. ProcessPurchase hands a product to
        /// onPurchaseProcess only when its id equals this value. It stays empty until the first
        /// purchase attempt.
        /// </summary>
        string itemKey = string.Empty;

        // 課金の際にClosureで渡しているが、map使うとライフサイクルの都合
        // 直ぐに解放されてしまう可能性があるのでメンバ変数で保持しておく。
        public OnPurchaseProsess onPurchaseProcess;

        // Product identifiers for products you wish to purchase.
        // For all products, always include the ones you wish to present in your
        // catalog. Otherwise, your requests to purchase them will fail.

        // For consumable products, always include the ones you want to buy
        // multiple times. For all others, include each product once only.

        // Apple App StoreとGoogle Playストアで使用する決済用の商品IDを定義
        //
        // 例えばiPhone版・Android版を公開するゲームがあったとして、
        // ある商品を「小プレゼント10個」と定義し、値段を300円と決めで販売したいと考える
        // 
        // 上記の場合 Apple App Storeで 60003 、Google Playストアで 10004 という商品IDを決め、
        // Apple App Storeでは 60003 という商品IDは「小プレゼント10個」 300円
        // Google Playストアでは 10004 という商品IDは「小プレゼント10個」 300円
        // に関連付けて登録しておき、これらの商品IDに関するレシートが返ってきた時に、
        // どの商品が購入されたか判別できるようにしておく
        //
        // 併せてApple App StoreとGoogle Playストアでレシートの検証に利用する鍵を登録しておく必要があります

        // Google Playストアにて商品IDと公開鍵を関連付けて登録する場合は、「公開鍵」 に登録する公開鍵を利用します
        private static string android_public_key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

        // Apple App StoreとGoogle Playストアで商品IDを登録する場合は、「商品ID」に登録したIDが使われます
        private static string kProductIDConsumable = "consumable";
        /// <summary>
        /// These general ids are used only by the Buy* helpers and ProcessPurchase.
        /// InitializePurchasing registers just the keys it is given, so these ids are in the
        /// catalog only if a caller passes them.
        /// </summary>
        private static string kProductIDNonConsumable = "nonconsumable";
        private static string kProductIDSubscription = "subscription";

        private static string kProductNameAppleConsumable = "com.unity3d.test.services.purchasing.consumable";
        private static string kProductNameAppleNonConsumable = "game.casual.stack.adoff.ios";
        private static string kProductNameAppleSubscription = "com.unity3d.test.services.purchasing.subscription";

        private static string kProductNameGooglePlayConsumable = "com.unity3d.test.services.purchasing.consumable";
        private static string kProductNameGooglePlayNonConsumable = "game.casual.stack.adoff";
        private static string kProductNameGooglePlaySubscription = "com.unity3d.test.services.purchasing.subscription";

        void Start()
        {
        }

        /// <summary>
        /// Registers every key as a Consumable product and starts asynchronous initialization.
        /// IsInitialized stays false until OnInitialized runs, so a second call while the first is
        /// pending starts another initialization. A null list throws in the foreach.
        /// </summary>
        public void InitializePurchasing(List<string> itemKeyList)
        {
            if (IsInitialized())
            {
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            var configuration = builder.Configure<IGooglePlayConfiguration>();
            configuration.SetPublicKey(android_public_key);
            
            foreach(string key in itemKeyList) { 
                // Add a product to sell / restore by way of its identifier, associating the general identifier
                // with its store-specific identifiers.
                IDs ids = new IDs();
                // The Google Play id is the general key itself, so each key must equal the product
                // id registered in Google Play exactly.
                ids.Add(key, new string[] { "GooglePlay" });
                builder.AddProduct(key, ProductType.Consumable, ids);
            }
            
            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }


        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        public void BuyConsumable()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID (kProductIDConsumable);
        }


        public void BuyNonConsumable()
        {
            // Buy the non-consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID (kProductIDNonConsumable);
        }


        public void BuySubscription()
        {
            // Buy the subscription product using its the general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID (kProductIDSubscription);
        }


        /// <summary>
        /// Only starts the purchase; the result arrives later in ProcessPurchase or
        /// OnPurchaseFailed. Starting without initialization, or an exception, is only logged, and
        /// the caller gets no signal.
        /// </summary>
        public void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            try {
                if (IsInitialized ()) {
                    // Recorded before InitiatePurchase so the id is in place when the asynchronous
                    // ProcessPurchase compares against it.
                    itemKey = productId;
                    m_StoreController.InitiatePurchase (productId);
                } else {
                    // ... report the product look-up failure situation  
                    Debug.Log ("BuyProductID FAIL. Not initialized.");
                }
            }
            catch (Exception e) {
                // ... report the unknown failure situation
                Debug.Log ("BuyProductID: FAIL. Exception during purchase. " + e);
            }
        }
        
        // Restore purchases previously made by this user. Not recommended for consumable products.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized()) {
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
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions ((result) => {
                    // Any successful restore sets "stack.isPurchased" to 1, whichever products
                    // came back; nothing here ever clears it.
                    if(result) {
                        PlayerPrefs.SetInt("stack.isPurchased", 1);
                    }
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        // 
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");
            
            // The extension provider is stored last, so IsInitialized stays false until the prices
            // have reached PurchaseManager. If the lookup or setList throws, the store stays
            // uninitialized.
            m_StoreController = controller;

            List<string> priceList = new List<string>(); // 追加

            // Prices follow the order of controller.products.all. setList pairs each position with
            // its own fixed coin table, so the position decides which coin amount a price is shown
            // with.
            foreach(Product product in controller.products.all) {
                priceList.Add(product.metadata.localizedPrice.ToString());
            }
           

            // Requires an active object named ManagerObject with a PurchaseManager component;
            // without it this throws before the provider is stored.
            PurchaseManager manager = GameObject.Find("ManagerObject").GetComponent<PurchaseManager>();
            manager.setList(priceList);

            m_StoreExtensionProvider = extensions;
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// Every branch returns Complete, so the store finishes the transaction whether or not the
        /// callback ran. A product that does not match itemKey is only logged.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // The itemKey match is checked first, so a product equal both to itemKey and to a
            // general id goes to the callback.
            if (string.Equals(args.purchasedProduct.definition.id, itemKey, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // With no callback assigned, the purchase is still completed but nothing is
                // granted.
                if (onPurchaseProcess != null) {
                    onPurchaseProcess (args);
                }
            } else if (string.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            // Or ... a subscription product has been purchased by this user.
            else if (string.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            else
            {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }

            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
            
        }

        /// <summary>
        /// Signature of the handler PurchaseManager assigns before each purchase.
        /// </summary>
        public delegate void OnPurchaseProsess(PurchaseEventArgs args);
    }
}
