// Stand-in for the in-app billing plug-in: products are registered and every purchase is declined unpaid.
// Test-only: a test's own code may set UnityPurchasing.TestPays = true to make purchases pay (nothing in src/, host/ or settings sets it);
// a paid purchase reaches ProcessPurchase with a JSON receipt {"TransactionID":..., "Payload":...} built from the product id and a new transaction id.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public class StandardPurchasingModule
	{
		static StandardPurchasingModule instance;
		public static StandardPurchasingModule Instance() { return instance ??= new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		/// <summary>
		/// The module argument is ignored, and each call gives a new, empty builder.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
		public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
	}

	public class ProductMetadata
	{
		/// <summary>
		/// All metadata is empty text here, where Unity fills price, title and description from the
		/// store.
		/// </summary>
		public string localizedPriceString { get; } = string.Empty;
		public string localizedTitle { get; } = string.Empty;
		public string localizedDescription { get; } = string.Empty;
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get; } = true;
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
		internal Product(ProductDefinition definition) { this.definition = definition; }
	}

	public class ProductCollection
	{
		readonly List<Product> all = new List<Product>();
		internal ProductCollection(IEnumerable<ProductDefinition> definitions) { foreach (ProductDefinition d in definitions) all.Add(new Product(d)); }
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public static class UnityPurchasing
	{
		// Test-only switch (see the file's first lines).
		public static bool TestPays { get; set; }

		/// <summary>
		/// OnInitialized or OnInitializeFailed runs inside this call, where Unity answers later,
		/// once the store has replied.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
			Store store = new Store(listener, new ProductCollection(builder.products));
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			readonly IStoreListener listener;
			readonly List<Product> owned = new List<Product>();
			public ProductCollection products { get; }

			public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

			public void InitiatePurchase(Product product)
			{
				if (product == null || products.WithID(product.definition.id) != product) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				else if (product.definition.type != ProductType.Consumable && owned.Contains(product)) listener.OnPurchaseFailed(product, PurchaseFailureReason.DuplicateTransaction);
				else if (!TestPays) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				else
				{
					product.transactionID = Guid.NewGuid().ToString("N");
					JsonObject payload = new JsonObject { ["productId"] = product.definition.id, ["transactionId"] = product.transactionID, ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
					// The receipt has no Store field, which Unity's receipts carry next to
					// TransactionID and Payload.
					product.receipt = new JsonObject { ["TransactionID"] = product.transactionID, ["Payload"] = payload.ToJsonString(plain) }.ToJsonString(plain);
					if (product.definition.type != ProductType.Consumable) owned.Add(product);
					// The result that ProcessPurchase returns is ignored, so Pending leaves
					// nothing pending here as it would in Unity.
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				}
			}

			public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default; }

			public void RestoreTransactions(Action<bool> callback)
			{
				// Replays only the non-consumables bought through this store object since it was
				// initialized, not purchases the store keeps for the user's account.
				foreach (Product p in owned.ToArray()) listener.ProcessPurchase(new PurchaseEventArgs(p));
				callback(true);
			}
		}
	}
}
