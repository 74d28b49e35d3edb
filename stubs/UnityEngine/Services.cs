// Stand-ins for the ads, billing and sign-in services (not the real SDKs): plain, local, and
// printing what they do. Ads: a shown rewarded ad finishes. Billing: prices from a small table,
// every purchase is refused (unpaid). Sign-in: the machine's user signs in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>
        /// Always true in this stub, whereas Unity Ads' IsReady reports whether the placement has
        /// an ad loaded and ready to show.
        /// </summary>
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options)
        {
            Host.Log("ad shown: " + placementId);
            // The result callback runs before Show returns. The real SDK reports the result only
            // after the ad has played.
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IExtensionProvider { }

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
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static readonly Dictionary<string, string> prices = new Dictionary<string, string> { { "watanab", "$0.99" }, { "hard", "$1.99" } };

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (ProductDefinition d in builder.products)
                store.products.all.Add(new Product
                {
                    definition = d,
                    metadata = new ProductMetadata { localizedPriceString = prices.TryGetValue(d.id, out string p) ? p : "$0.00" }
                });
            Host.Log("billing: store ready with " + string.Join(", ", builder.products.Select(d => d.id)));
            // Initialization ends before Initialize returns and always reaches OnInitialized.
            // Unity IAP initializes asynchronously and can call OnInitializeFailed instead.
            listener.OnInitialized(store, new Extensions());
        }

        class Extensions : IExtensionProvider { }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();
            public Store(IStoreListener listener) { this.listener = listener; }

            // Nothing is paid here: every purchase is refused.
            public void InitiatePurchase(Product product)
            {
                Host.Log("billing: purchase of " + product.definition.id + " refused (unpaid)");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated;
        public string userName;
        public Texture2D image;

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in here always succeeds and calls back at once. In Unity, the outcome depends
            // on the active social platform and can be a failure.
            authenticated = true;
            userName = Environment.UserName;
            image = new Texture2D { name = userName + " picture" };
            Host.Log("sign-in: signed in as " + userName);
            callback(true);
        }
    }

    public static class Social
    {
        public static LocalUser localUser = new LocalUser();
        public static void ShowAchievementsUI() => Host.Log("sign-in: achievements screen");
        public static void ShowLeaderboardUI() => Host.Log("sign-in: leaderboard screen");
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static void Activate() => UnityEngine.Host.Log("sign-in: Play Games platform active");

        public void SignOut()
        {
            UnityEngine.Social.localUser.authenticated = false;
            UnityEngine.Host.Log("sign-in: signed out");
        }
    }
}
