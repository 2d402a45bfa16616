// Stand-in for Unity IAP (UnityEngine.Purchasing, a store billing service): the types Bank.cs uses and the entry
// UnityPurchasing.Initialize. The store is BillingStandIn: it lists the products the builder asks for that its
// catalogue prices, and answers every purchase unpaid, unless a test's own call (BillingStandIn.DeliverNextPurchase)
// makes it deliver the next one. As Unity IAP does, it answers the listener from a hidden object of its own, on a
// later frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }
	public enum PurchaseProcessingResult { Complete }
	public enum ProductType { Consumable }

	public class ProductDefinition {
		public string id { get; private set; }
		public ProductDefinition(string id) { this.id = id; }
	}

	public class ProductMetadata {
		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }
		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice) {
			localizedPriceString = priceString; localizedTitle = title; localizedDescription = description;
			isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
		}
	}

	public class Product {
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
		public Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
	}

	public class ProductCollection {
		public Product[] all { get; private set; }
		public ProductCollection(Product[] all) { this.all = all; }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; private set; }
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IExtensionProvider { }

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule {
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder {
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		internal readonly List<string> products = new List<string>();
		/// <summary>
		/// The product type is dropped, so a definition here carries only its id, unlike Unity IAP,
		/// whose ProductDefinition also keeps the type.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(id); return this; }
	}

	public static class UnityPurchasing {
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			BillingStandIn.Open(listener, builder);
		}
	}

	// The billing stand-in. Catalogue: what the store sells (settable). Each Initialize opens a new session.
	public static class BillingStandIn {
		public static List<Product> Catalogue = new List<Product> {
			new Product(new ProductDefinition("gems_100"), new ProductMetadata("0,99 €", "100 gems", "A pouch of gems", "EUR", 0.99m)),
			new Product(new ProductDefinition("gems_550"), new ProductMetadata("4,99 €", "550 gems", "A chest of gems", "EUR", 4.99m)),
		};
		static StoreSession session;

		// Test-only: the next purchase of the open session is paid and delivered.
		public static void DeliverNextPurchase() {
			if (session == null || session.destroyed) throw new InvalidOperationException("billing is not initialized");
			session.paid++;
		}

		internal static void Open(IStoreListener listener, ConfigurationBuilder builder) {
			GameObject go = new GameObject("IAPUtil");
			Object.DontDestroyOnLoad(go);
			StoreSession s = session = go.AddComponent<StoreSession>();
			s.listener = listener;
			s.products = new ProductCollection(Catalogue.FindAll(p => builder.products.Contains(p.definition.id)).ConvertAll(p => new Product(p.definition, p.metadata)).ToArray());
			s.Later(() => {
				// When none of the ids asked for is in the catalogue, this stub reports
				// PurchasingUnavailable, where Unity IAP reports NoProductsAvailable.
				if (s.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
				else listener.OnInitialized(s, s);
			});
		}
	}

	class StoreSession : MonoBehaviour, IStoreController, IExtensionProvider {
		internal IStoreListener listener;
		internal int paid;
		readonly List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();

		public ProductCollection products { get; internal set; }

		public void InitiatePurchase(string productId) {
			Product product = Array.Find(products.all, p => p.definition.id == productId);
			bool pays = product != null && paid > 0;
			if (pays) paid--;
			Later(() => {
				if (!pays) {
					listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.transactionID = Guid.NewGuid().ToString("N");
				product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + productId + "\"}";
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			});
		}

		internal void Later(Action answer) {
			answers.Add(new KeyValuePair<int, Action>(EngineHost.frameCount, answer));
		}

		void Update() {
			foreach (KeyValuePair<int, Action> a in answers.ToArray())
				if (a.Key < EngineHost.frameCount) {
					answers.Remove(a);
					a.Value();
				}
		}
	}
}
