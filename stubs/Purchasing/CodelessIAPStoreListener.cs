// Stand-in for Unity IAP's codeless store (billing service, not rebuilt): initialises with its catalog and no receipts, never sells.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
		public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public ProductMetadata(string localizedPriceString, string isoCurrencyCode) { this.localizedPriceString = localizedPriceString; this.isoCurrencyCode = isoCurrencyCode; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true in this stub, while in Unity IAP it is true only when the store reports the
		/// product as available.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; private set; }
		public bool hasReceipt { get { return receipt != null; } }

		public Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }

		// Test hook: only a test puts a receipt on a product; the store itself never does.
		public void SetReceiptForTest(string receipt)
		{
			this.receipt = receipt;
			EngineHost.Print("[iap] test receipt on " + definition.id);
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }
		internal ProductCollection(Product[] all) { this.all = all; }
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		Dictionary<string, string> GetIntroductoryPriceDictionary();
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
	}

	public class CodelessIAPStoreListener
	{
		// Host/test knob: the catalog the store initialises with (empty by default, cleared by EngineHost.Reset).
		public static readonly List<Product> Catalog = new List<Product>();

		static CodelessIAPStoreListener instance;
		static bool complete;
		static int generation;

		static CodelessIAPStoreListener()
		{
			EngineHost.Resetting += () => { Catalog.Clear(); instance = null; complete = false; generation++; };
		}

		// The first touch starts the store; it reports initialised on a later frame.
		public static CodelessIAPStoreListener Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CodelessIAPStoreListener(new ProductCollection(Catalog.ToArray()));
					int g = generation;
					EngineHost.RunNextFrame(() =>
					{
						if (g != generation) return;
						complete = true;
						EngineHost.Print("[iap] store initialised with " + instance.StoreController.products.all.Length + " products");
					});
				}
				return instance;
			}
		}

		public static bool initializationComplete { get { return Instance != null && complete; } }

		public IStoreController StoreController { get; private set; }
		public IExtensionProvider ExtensionProvider { get; private set; }

		CodelessIAPStoreListener(ProductCollection products)
		{
			var store = new Store(products);
			StoreController = store;
			ExtensionProvider = store;
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public ProductCollection products { get; private set; }
			public Store(ProductCollection products) { this.products = products; }
			public T GetExtension<T>() where T : IStoreExtension { return this is T ext ? ext : default(T); }
			/// <summary>
			/// Always empty in this stub, while Unity IAP on Apple fills it with introductory price
			/// data keyed by product id.
			/// </summary>
			public Dictionary<string, string> GetIntroductoryPriceDictionary() { return new Dictionary<string, string>(); }
		}
	}
}
