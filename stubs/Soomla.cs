// Stand-in for the Soomla store plug-in: the catalogue types that BoxedStore builds, the events that
// ShopEventHandler subscribes to, and balances kept in memory. It sells nothing and reaches no
// app store: no purchase is ever made here, only a test's own call gives an item.
using System;
using System.Collections.Generic;

namespace com.soomla.unity
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
        NonConsumableItem[] GetNonConsumableItems();
    }

    public abstract class VirtualItem
    {
        public readonly string name;
        public readonly string description;
        public readonly string itemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            this.name = name;
            this.description = description;
            this.itemId = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId)
        {
        }
    }

    public abstract class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public readonly MarketItem marketItem;

        public PurchaseWithMarket(MarketItem marketItem)
        {
            this.marketItem = marketItem;
        }
    }

    public class MarketItem
    {
        public enum Consumable { CONSUMABLE }

        public readonly string productId;
        public readonly Consumable consumable;
        public readonly double price;

        public MarketItem(string productId, Consumable consumable, double price)
        {
            this.productId = productId;
            this.consumable = consumable;
            this.price = price;
        }
    }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        public readonly string targetItemId;
        public readonly int amount;

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            this.targetItemId = targetItemId;
            this.amount = amount;
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public readonly PurchaseType purchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            this.purchaseType = purchaseType;
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public readonly int currencyAmount;
        public readonly string currencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId,
            PurchaseType purchaseType) : base(name, description, itemId, purchaseType)
        {
            this.currencyAmount = currencyAmount;
            this.currencyItemId = currencyItemId;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public abstract class EquippableVG : LifetimeVG
    {
        protected EquippableVG() : base(null, null, null, null)
        {
        }
    }

    public abstract class UpgradeVG : LifetimeVG
    {
        protected UpgradeVG() : base(null, null, null, null)
        {
        }
    }

    public abstract class NonConsumableItem : PurchasableVirtualItem
    {
        protected NonConsumableItem() : base(null, null, null, null)
        {
        }
    }

    public class VirtualCategory
    {
        public readonly string name;
        public readonly List<string> itemIds;

        public VirtualCategory(string name, List<string> itemIds)
        {
            this.name = name;
            this.itemIds = itemIds;
        }
    }

    public static class Events
    {
        public static Action<PurchasableVirtualItem> OnMarketPurchase;
        public static Action<PurchasableVirtualItem> OnItemPurchased;
        public static Action<EquippableVG> OnGoodEquipped;
        public static Action<EquippableVG> OnGoodUnEquipped;
        public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
        public static Action OnBillingSupported;
        public static Action OnBillingNotSupported;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static Action OnClosingStore;
        public static Action OnOpeningStore;
        public static Action OnUnexpectedErrorInStore;
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static Action OnRestoreTransactionsStarted;
        public static Action<bool> OnRestoreTransactions;
        public static Action OnStoreControllerInitialized;
    }

    public static class StoreController
    {
        /// <summary>
        /// The catalogue that Initialize was handed.
        /// </summary>
        public static IStoreAssets storeAssets { get; private set; }

        private static bool windowOpen;

        public static void Initialize(IStoreAssets assets)
        {
            storeAssets = assets;
            Events.OnStoreControllerInitialized?.Invoke();
        }

        /// <summary>
        /// The store's own window opens; closing it is the host's part.
        /// </summary>
        public static void StoreOpening()
        {
            windowOpen = true;
            Events.OnOpeningStore?.Invoke();
        }

        /// <summary>
        /// The open window closes; with none open nothing happens.
        /// </summary>
        public static void StoreClosing()
        {
            if (!windowOpen)
                return;
            windowOpen = false;
            Events.OnClosingStore?.Invoke();
        }
    }

    /// <summary>
    /// Balances kept in memory.
    /// </summary>
    public static class StoreInventory
    {
        /// <summary>
        /// Any item id is accepted here, whether or not it is in the catalogue that Initialize was
        /// handed, and an unknown id reads as 0; Soomla's StoreInventory throws
        /// VirtualItemNotFoundException for an id that is not among the store's assets.
        /// </summary>
        private static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            return balances.TryGetValue(itemId, out int balance) ? balance : 0;
        }

        public static void GiveItem(string itemId, int amount)
        {
            // No OnCurrencyBalanceChanged or OnGoodBalanceChanged event is raised here, unlike
            // Soomla, whose give and take calls report each balance change through those events.
            balances[itemId] = GetItemBalance(itemId) + amount;
        }

        public static void TakeItem(string itemId, int amount)
        {
            balances[itemId] = Math.Max(0, GetItemBalance(itemId) - amount);
        }
    }
}
