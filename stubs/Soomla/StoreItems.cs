// Stand-in for the Soomla Store economy (Soomla.Store); the Soomla SDK is not available here.
// Items carry their names, ids and prices; balances are kept in PlayerPrefs under "soomla.balance.<itemId>".
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class VirtualItem
    {
        public string Name;
        public string Description;
        public string ItemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    /// <summary>How an item is paid for.</summary>
    public abstract class PurchaseType
    {
    }

    /// <summary>Paid with real money through the app store (answers unpaid here).</summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId;
        public double Price;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    /// <summary>Paid with an amount of another virtual item, usually a currency.</summary>
    public class PurchaseWithVirtualItem : PurchaseType
    {
        public string TargetItemId;
        public int Amount;

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    /// <summary>Credits CurrencyAmount of the currency CurrencyItemId when bought.</summary>
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    /// <summary>A good bought again and again, one unit each time.</summary>
    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    /// <summary>A good owned once and kept.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class VirtualCategory
    {
    }

    /// <summary>Currency balances, kept in PlayerPrefs.</summary>
    public static class VirtualCurrencyStorage
    {
        public static int GetBalance(VirtualItem item)
        {
            return PlayerPrefs.GetInt("soomla.balance." + item.ItemId, 0);
        }

        public static void SetBalance(VirtualItem item, int balance)
        {
            PlayerPrefs.SetInt("soomla.balance." + item.ItemId, balance);
        }
    }
}
