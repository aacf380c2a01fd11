using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace BrivoTro
{
	// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
	public class Purchaser : MonoBehaviour, IStoreListener
	{
		/// <summary>
		/// These are static so the store connection outlives this component and a later Purchaser
		/// skips initializing. Both stay null until OnInitialized runs.
		/// </summary>
		private static IStoreController m_StoreController;          // The Unity Purchasing system.
		private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
		/// <summary>
		/// ProcessPurchase compares product ids to this with an ordinal, case-sensitive match.
		/// </summary>
		public static string kProductIDConsumable = "android.test.purchased";

		/// <summary>
		/// This must be assigned, because every failure and receipt is reported through it.
		/// </summary>
		public BuyerController buyerController;
		public TextAsset csv; 


		// Use this for initialization
		void Start ()
		{
			// If we haven't set up the Unity Purchasing reference
			if (m_StoreController == null)
			{
				// Begin to configure our connection to Purchasing
				InitializePurchasing();
			}
		}


		/// <summary>
		/// 初始化
		/// </summary>
		public void InitializePurchasing()
		{
			Debug.Log ("IAP >>>>>>>>>>> Purchaser 如果我們已經連接到採購...");
			// If we have already connected to Purchasing ...
			if (IsInitialized())
			{
				// ... we are done here.
				return;
			}


			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance ());
		


            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            string[,] tableSetting = CSVReader.SplitCsvGrid(csv.text);
            // Column index 0 is skipped and the loop stops before GetUpperBound(1). If the second
            // dimension has length 5, GetUpperBound(1) is 4, so indices 1 to 3 are added.
            for (int index = 1; index < tableSetting.GetUpperBound(1); index++)
            {
                // Every id from the CSV is registered as NonConsumable.
                builder.AddProduct(tableSetting[0, index], ProductType.NonConsumable);
                Debug.Log("IAP >>>>>>>>>>>> "+tableSetting[0, index]);

            }


			// Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed.
			// Until then IsInitialized is false and any buy ends in BuyLost.
			UnityPurchasing.Initialize (this, builder);
		}


		/// <summary>
		/// 如果我们已经初始化或者檢查採購要約，請檢查。這個設備支持此功能
		/// </summary>
		/// <returns><c>true</c>, if initialized was ised, <c>false</c> otherwise.</returns>
		private bool IsInitialized()
		{
			// 只是說我們已經設置了我們的商店和商店擴展
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}


		/// <summary>
		/// 購買
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		public void BuyMyProduct (string productId)
		{
			BuyProductID (productId);
			Debug.Log ("IAP >>>>>>>>>>> //使用通用標識符購買耗材。也期待回應 lorvalio.clothes.8");
		}



        /// <summary>
        /// 購買消耗品
        /// </summary>
        public void BuyConsumable()
		{
		}



        /// <summary>
        /// 購買非消耗品
        /// </summary>
        public void BuyNonConsumable()
		{
		}



        /// <summary>
        /// 購買訂閱
        /// </summary>
        public void BuySubscription()
		{
		}



		private void BuyProductID(string productId)
		{
			// If Purchasing has been initialized ...
			if (IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = m_StoreController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					Debug.Log (string.Format ("IAP >>>>>>>>>>> 購買產品期望通過 Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					m_StoreController.InitiatePurchase(product);
				}
				// Otherwise ...
				else
				{
					// ... report the product look-up failure situation  
					Debug.Log ("IAP >>>>>>>>>>> 報告產品查找失敗情況 BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

				    // An empty message marks a lookup or initialization failure. OnPurchaseFailed
				    // always passes a non-empty text.
				    buyerController.BuyLost(string.Empty);   
				}
			}
				// Otherwise ...
			else
			{
				// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
				// retrying initiailization.
				Debug.Log ("IAP >>>>>>>>>>> BuyProductID FAIL. Not initialized.");

			    buyerController.BuyLost(string.Empty);
            }
		}


		/// <summary>
		/// 恢復購買物品，主要用在了Apple設備
		/// </summary>
		public void RestorePurchases()
		{
			// If Purchasing has not yet been set up ...
			if (!IsInitialized())
			{
				// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
				Debug.Log("IAP >>>>>>>>>>> RestorePurchases FAIL. Not initialized.");

				// buyerController is not told that the restore failed.
				return;
			}


			// If we are running on an Apple device ... 
			if (Application.platform == RuntimePlatform.IPhonePlayer || 
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				// ... begin restoring purchases
                Debug.Log("IAP >>>>>>>>>>> RestorePurchases started ...");

				// Fetch the Apple store-specific subsystem.
				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions((result) => {
					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
					Debug.Log("IAP >>>>>>>>>>> RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
				// Otherwise ...
			else
			{
				// We are not running on an Apple device. No work is necessary to restore purchases.
				Debug.Log("IAP >>>>>>>>>>> RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}
	


		/// <summary>
		/// 初始化成功
		/// </summary>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log("IAP >>>>>>>>>>> OnInitialized: PASS - 採購已成功初始化。 收集我們的採購參考。");
			// Purchasing has succeeded initializing. Collect our Purchasing references.
			// All Purchasing references - Store Controller && Store Extension Provider.
			m_StoreController = controller;
			// IsInitialized needs both references, so both are set here together.
			m_StoreExtensionProvider = extensions;
		}

		/// <summary>
		/// 初始化失败
		/// </summary>
		/// <param name="error">Error.</param>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// Nothing retries here, so IsInitialized stays false until another Purchaser starts
			// with m_StoreController still null.
			Debug.Log("IAP >>>>>>>>>>> OnInitializeFailed InitializationFailureReason:" + error);
		}

		/// <summary>
		/// ProcessPurchase 处理成功
		/// </summary>
		/// <returns>The purchase.</returns>
		/// <param name="args">Arguments.</param>
		public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
		{
			// Both branches pass the receipt to GetReceipt, so this match changes only what is
			// logged.
			if (string.Equals (args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal) ) 
			{
				Debug.Log(string.Format("IAP >>>>>>>>>>> 已成功購買消耗 ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				buyerController.GetReceipt (args.purchasedProduct.receipt);
			} 
			else 
			{
				Debug.Log(string.Format("IAP >>>>>>>>>>> 此用戶已購買了未知產品 ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

				//测试价钱
				Debug.Log ("IAP >>>>>>>>>>> price:" + args.purchasedProduct.metadata.localizedPriceString);
				//测试描述
				Debug.Log (args.purchasedProduct.metadata.localizedTitle + args.purchasedProduct.metadata.localizedDescription);
				//交易号
				Debug.Log ("IAP >>>>>>>>>>> //交易号 storeSpecificId:" + args.purchasedProduct.definition.storeSpecificId);
				//回执单
				Debug.Log ("IAP >>>>>>>>>>> //回执单 receipt:" + args.purchasedProduct.receipt);
				//商品的id号
				Debug.Log ("IAP >>>>>>>>>>> //商品的id号 transactionID:" + args.purchasedProduct.transactionID);
				Debug.Log ("IAP >>>>>>>>>>> 成功了！！！！");

				// Complete is returned right after this call, so the store treats the purchase as
				// finished and does not deliver it again at the next launch.
				buyerController.GetReceipt (args.purchasedProduct.receipt);
			}

			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
			// saving purchased products to the cloud, and when that save is delayed. 
			return PurchaseProcessingResult.Complete;
		}



		/// <summary>
		/// 購買失敗
		/// </summary>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
			// this reason with the user to guide their troubleshooting actions.
			Debug.Log(string.Format("IAP >>>>>>>>>>> OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

			String failMessage = string.Empty;
			// Every reason yields a message. UserCancelled and PaymentDeclined share one text, and
			// the default shows the enum name for any reason not listed.
			switch (failureReason)
			{
				case PurchaseFailureReason.PurchasingUnavailable: //购买不可用
					failMessage = "購買失敗\n原因:購買不可用";
				break;
				case PurchaseFailureReason.ExistingPurchasePending://其他购买进行中
					failMessage = "購買失敗\n原因:其他購買進行中, 請先完成購買再試";
				break;
				case PurchaseFailureReason.ProductUnavailable://商品不可用
					failMessage = "購買失敗\n原因:商品不可用";
				break;
				case PurchaseFailureReason.SignatureInvalid://签署无效			
					failMessage = "購買失敗\n原因:簽署無效";
				break;
				case PurchaseFailureReason.UserCancelled://取消购买user_cancel用户取消购买	//iOS不同點
					failMessage = "已取消購買";
				break;
				case PurchaseFailureReason.PaymentDeclined://由于支付方式问题付款失败
					failMessage = "已取消購買";
				break;
				case PurchaseFailureReason.DuplicateTransaction://相同Google play帳號买过一次道具
					failMessage = "購買失敗\n原因:相同Google play帳號只能購買一次相同道具";
					break;
				case PurchaseFailureReason.Unknown://未知原因
					failMessage = "購買失敗\n原因:不明";
					break;
				default:
					failMessage = "購買失敗\n原因:"+failureReason.ToString();
					break;
			}

            // failMessage is never empty here, which sets it apart from the lookup failures in
            // BuyProductID.
            buyerController.BuyLost(failMessage);  

		}
	}
}
