// Stand-in for Unity IAP (UnityEngine.Purchasing): the billing service. It initializes with the
// products configured; every purchase answers unpaid (OnPurchaseFailed). Only a test's own call,
// StandInStore.Pay, makes a purchase go through.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class ProductMetadata
	{
		public decimal localizedPrice { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> list = new List<Product>();
		public Product[] all { get { return list.ToArray(); } }

		public Product WithID(string id)
		{
			return list.FirstOrDefault(p => p.definition.id == id || p.definition.storeSpecificId == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore.Current = new StandInStore(listener, builder);
			Debug.Log("Billing: initialized with " + builder.products.Count + " products");
			// OnInitialized is called at once, inside Initialize, where Unity IAP reports
			// initialization later, once the store has answered.
			listener.OnInitialized(StandInStore.Current, StandInStore.Current);
		}
	}

	/// <summary>The billing stand-in's store: answers every purchase unpaid.</summary>
	public sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private readonly IStoreListener _listener;
		private readonly ProductCollection _products = new ProductCollection();

		public static StandInStore Current { get; internal set; }

		internal StandInStore(IStoreListener listener, ConfigurationBuilder builder)
		{
			_listener = listener;
			foreach (var d in builder.products)
				_products.list.Add(new Product { definition = d, availableToPurchase = true, metadata = new ProductMetadata { localizedPrice = 0.99m, isoCurrencyCode = "USD" } });
		}

		public ProductCollection products { get { return _products; } }

		public void InitiatePurchase(Product product)
		{
			Debug.Log("Billing: purchase of " + product.definition.id + " not paid");
			_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		/// <summary>For tests only: the store reports the product as paid.</summary>
		public PurchaseProcessingResult Pay(string productId)
		{
			return _listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = _products.WithID(productId) });
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return (T)(object)this;
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			// Restoring reports success at once and replays no purchases through ProcessPurchase,
			// as a real store would for products already owned.
			callback(true);
		}
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}
