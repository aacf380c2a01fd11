using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using System;


namespace BrivoTro
{
    /// <summary>
    /// Registers every StoneShop item as a consumable and passes purchase results back to that
    /// StoneShop.
    /// </summary>
    public class StonePurchaser : MonoBehaviour, IStoreListener
    {
        public static string kProductIDConsumable = "android.test.purchased";

        /// <summary>
        /// These are static, so one store connection is shared by all instances and kept across
        /// scene loads.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        private StoneShop stoneShop;

           /// <summary>
           /// Caches the shop. InitializePurchasing fetches it again because it may run before
           /// Start.
           /// </summary>
           private void Start()
        {
            stoneShop = this.GetComponent<StoneShop>();
        }


        // 進行初始化作業
        public void InitializePurchasing()
        {
            //看看我們是否已經設置好。
            if (m_StoreController != null)
            {
                return;

            }

            Debug.Log("Stone Store IAP >>>>>>>>>>> Purchaser 如果我們已經連接到採購...");

            if (IsInitialized())
            {
                Debug.Log("IsInitialized().....................");
                return;
            }


            Debug.Log("Stone Store IAP >>>>>>>>>>> 創建一個構建器，首先傳入一套Unity提供的商店。");

            // 創建一個構建器，首先傳入一套Unity提供的      「 StandardPurchasingModule 」商店。
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            stoneShop = this.GetComponent<StoneShop>();
            // Without a StoneShop nothing is initialized, and every later purchase attempt takes
            // the not-initialized path.
            if (stoneShop == null) return;

            // Android registers the Play store ids and every other platform registers the App
            // Store ids, so BuyMyProduct must receive the id for the current platform.
            if (Application.platform == RuntimePlatform.Android)
            {
                foreach (StoneShopItem sitem in stoneShop.stoneShopItemList)
                {
                    string appStore_ProductId = sitem.playstore_product_id;
                    builder.AddProduct(appStore_ProductId, ProductType.Consumable);
                    Debug.Log("安卓:" + appStore_ProductId);
                }
            }
            else
            {
                foreach (StoneShopItem sitem in stoneShop.stoneShopItemList)
                {
                    string appStore_ProductId = sitem.appstore_product_id;
                    builder.AddProduct(appStore_ProductId, ProductType.Consumable);
                    Debug.Log("非安卓:" + appStore_ProductId);
                }
            }

            // Asynchronous. Until OnInitialized arrives, purchases report "無法連接商店".
            UnityPurchasing.Initialize(this, builder);
        }



        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        /// <summary>
        /// 購買
        /// </summary>
        /// <param name="productId"></param>
        public void BuyMyProduct(string productId)
        {

            // Nothing is bought until the store has initialized; the result comes back through
            // ProcessPurchase or OnPurchaseFailed.
            BuyProductID(productId);
            Debug.Log("Stone Store IAP >>>>>>>>>>> //使用通用標識符購買耗材。也期待回應 " + productId);
        }



        public void BuyConsumable()
        {
        }


        public void BuyNonConsumable()
        {
        }


        public void BuySubscription()
        {
        }


        private void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                // Lookup the product by target ID that was already registered in the Initialization; if the product is known to Unity Purchasing.
                // 查找已註冊目標ID的產品, 如果該產品為Unity Purchasing.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                //如果查找在此設備的商店找到了該產品並且該產品已準備好出售
                if (product != null && product.availableToPurchase)
                {
                    //購買產品期望通過 ProcessPurchase
                    Debug.Log(string.Format("Stone Store IAP >>>>>>>>>>> 購買產品期望通過 Purchasing product asychronously: '{0}'",
                        product.definition.id));

                    // .. 並通過ProcessPurchase重定向到該過程。

                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    //...報告產品查找失敗情況可用於採購...
                    Debug.Log("Stone Store IAP >>>>>>>>>>> 報告產品查找失敗情況 BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    // An empty message means the id is not registered or the store does not offer
                    // it.
                    stoneShop.BuyLost(string.Empty);
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet.

                //報告情況，採購還沒有成功初始化。
                Debug.Log("Stone Store IAP >>>>>>>>>>> BuyProductID FAIL. Not initialized.");
                stoneShop.BuyLost("無法連接商店");
            }
        }


        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            //如果採購尚未啟動 
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring.
                // 報告的情況, 停止恢復。
                Debug.Log("Stone Store IAP >>>>>>>>>>> RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("Stone Store IAP >>>>>>>>>>> RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                //定位Apple store 特定子系統。
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                // 開始異步進程的恢復購買。期待一個確認回應由下面的Action <boo>l, 如果有以前購買的產品狀態下的ProcessPurchase。
                apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    //恢復的第一階段。 如果沒有更多的回應ProcessPurchase然後 有沒有購買可以恢復。
                    Debug.Log("Stone Store IAP >>>>>>>>>>> RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            // Otherwise ...
            else
            {
                Debug.Log("Stone Store IAP >>>>>>>>>>> RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }



        // --- IStoreListener ---

        //當Unity Purchasing successfully initializes 說 ... 
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.
            // 採購已成功初始化。 收集我們的採購參考。
            Debug.Log("Stone Store IAP >>>>>>>>>>> OnInitialized: PASS - 採購已成功初始化。 收集我們的採購參考。");

            // Overall Purchasing system, configured with products for this application.
            //總體購買系統, 配置此應用產品。
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            //設備的特點的子系統, 訪問特定設備的店鋪。
            m_StoreExtensionProvider = extensions;
        }

        // 當Unity Purchasing 初始化失敗
        public void OnInitializeFailed(InitializationFailureReason error)
        {

            // Only logged. The controller stays null, so InitializePurchasing may be called again.
            Debug.Log("Stone Store IAP >>>>>>>>>>> OnInitializeFailed InitializationFailureReason:" + error);

        }

        /// <summary>
        /// Both branches hand the receipt to StoneShop.GetReceipt and differ only in logging. The
        /// method returns Complete straight away, so the store will not redeliver the purchase on
        /// next launch.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log("args.purchasedProduct.definition.id " + args.purchasedProduct.definition.id);
            String productId = args.purchasedProduct.definition.id;
            if (String.Equals(productId, kProductIDConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("Stone Store IAP >>>>>>>>>>> 已成功購買消耗 ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                
                stoneShop.GetReceipt(args.purchasedProduct.receipt);
                
            }
            else
            {
                Debug.Log(string.Format("Stone Store IAP >>>>>>>>>>> 此用戶已購買了產品 ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

                Debug.Log("Stone Store IAP >>>>>>>>>>> price:" + args.purchasedProduct.metadata.localizedPriceString);
                Debug.Log(args.purchasedProduct.metadata.localizedTitle + args.purchasedProduct.metadata.localizedDescription);


                //交易号 
                Debug.Log("Stone Store IAP >>>>>>>>>>> //交易号 storeSpecificId:" + args.purchasedProduct.definition.storeSpecificId);
                //回执单 
                Debug.Log("Stone Store IAP >>>>>>>>>>> //回执单 receipt length:" + (args.purchasedProduct.receipt == null ? 0 : args.purchasedProduct.receipt.Length));
                //商品的id号 
                Debug.Log("Stone Store IAP >>>>>>>>>>> //商品的id号 transactionID:" + args.purchasedProduct.transactionID);
                Debug.Log("Stone Store IAP >>>>>>>>>>> 成功了！！！！");

                stoneShop.GetReceipt(args.purchasedProduct.receipt);

            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }


        /// <summary>
        /// Turns the failure reason into a message for StoneShop. UserCancelled and PaymentDeclined
        /// share one message, and unlisted reasons show their enum name.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            //產品採購嘗試沒有成功。 檢查失敗原因為更多的細節。 考慮與用戶共享的原因, 引導其故障排除操作。
            Debug.Log(string.Format("Stone Store IAP >>>>>>>>>>> OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

            string title = string.Empty;
            switch (failureReason)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
                    title = "購買失敗\n原因:購買不可用";
                    break;
                case PurchaseFailureReason.ExistingPurchasePending:
                    title = "購買失敗\n原因:其他購買進行中, 請先完成購買再試";
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    title = "購買失敗\n原因:商品不可用";
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                    title = "購買失敗\n原因:簽署無效";
                    break;
                case PurchaseFailureReason.UserCancelled:
                    title = "已取消購買";
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    title = "已取消購買";
                    break;
                case PurchaseFailureReason.DuplicateTransaction:
                    title = "購買失敗\n原因:相同Google play帳號只能購買一次相同道具";
                    break;
                case PurchaseFailureReason.Unknown:
                    title = "購買失敗\n原因:不明";
                    break;
                default:
                    title = "購買失敗\n原因:" + failureReason.ToString();
                    break;
            }
            stoneShop.BuyLost(title);
        }
    }
}
