// Stand-in for the Unity engine's in-app purchasing (Unity IAP), a billing stand-in: the store
// lists the products added, priced from the host's price list, and declines every purchase as
// unpaid unless a test's own call has set it paid. Restoring finds nothing to restore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AmazonApps { public const string Name = "AmazonApps"; }
	public static class TizenStore { public const string Name = "TizenStore"; }
	public static class WinRT { public const string Name = "WinRT"; }

	/// <summary>A product's id in each store.</summary>
	public class IDs : IEnumerable
	{
		internal readonly List<string> ids = new List<string>();
		/// <summary>
		/// The store names are ignored and AddProduct uses only the first id, unlike Unity IAP,
		/// which keeps an id for each store.
		/// </summary>
		public void Add(string id, params string[] stores) => ids.Add(id);
		public IEnumerator GetEnumerator() => ids.GetEnumerator();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule first) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new ProductDefinition { id = id, storeSpecificId = storeIDs.ids.FirstOrDefault() ?? id });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
	}

	public class ProductMetadata
	{
		/// <summary>
		/// The description argument is not kept, and no localized description is offered, unlike
		/// Unity IAP's ProductMetadata.
		/// </summary>
		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}

		public string localizedPriceString { get; }
		public string localizedTitle { get; }
		public string isoCurrencyCode { get; }
		public decimal localizedPrice { get; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase => true;
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) => purchasedProduct = product;
		public Product purchasedProduct { get; }
	}

	public static class UnityPurchasing
	{
		/// <summary>The host's price list by product id; a product with no price is not sold.</summary>
		public static Dictionary<string, ProductMetadata> prices = new Dictionary<string, ProductMetadata>();
		/// <summary>Unpaid unless a test sets it.</summary>
		public static bool paid;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener };
			foreach (ProductDefinition d in builder.products.Where(d => prices.ContainsKey(d.id)))
				store.products.all.Add(new Product { definition = d, metadata = prices[d.id] });
			// Here the products are filled in and OnInitialized is called before Initialize
			// returns, whereas Unity IAP initializes asynchronously.
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection();
			public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
			public void RestoreTransactions(Action<bool> callback) => callback(true);

			public void InitiatePurchase(Product product)
			{
				if (!paid)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.transactionID = Guid.NewGuid().ToString("N");
				product.receipt = "{\"Store\":\"stand-in\",\"TransactionID\":\"" + product.transactionID + "\"}";
				// The returned result is ignored here, so a Pending purchase is never delivered
				// again, as Unity IAP would deliver it.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}
}
