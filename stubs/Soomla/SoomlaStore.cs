// Stand-in for Soomla's SoomlaStore, StoreEvents and StoreInventory (the Soomla SDK is not available here).
// Initialize takes the items of the game's IStoreAssets and raises OnSoomlaStoreInitialized. A market
// purchase answers unpaid (OnMarketPurchaseCancelled); a purchase with a virtual item takes its price from
// that item's balance and adds one to the bought item's balance.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized;
        public static Action<string> OnUnexpectedErrorInStore;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
    }

    public static class SoomlaStore
    {
        internal static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

        public static void Initialize(IStoreAssets assets)
        {
            items.Clear();
            var all = new List<VirtualItem>(assets.GetCurrencies());
            all.AddRange(assets.GetGoods());
            all.AddRange(assets.GetCurrencyPacks());
            foreach (VirtualItem item in all)
            {
                items[item.ItemId] = item;
            }
            if (StoreEvents.OnSoomlaStoreInitialized != null) StoreEvents.OnSoomlaStoreInitialized();
        }
    }

    public static class StoreInventory
    {
        /// <summary>Throws when the store does not know the item or the balance is short of its price.</summary>
        public static void BuyItem(string itemId)
        {
            VirtualItem found;
            var item = SoomlaStore.items.TryGetValue(itemId, out found) ? found as PurchasableVirtualItem : null;
            if (item == null) throw new ArgumentException("Soomla stand-in: no purchasable item " + itemId);
            var price = item.PurchaseType as PurchaseWithVirtualItem;
            if (price == null)
            {
                Debug.Log("Soomla stand-in: market purchase of " + itemId + " answered unpaid");
                if (StoreEvents.OnMarketPurchaseCancelled != null) StoreEvents.OnMarketPurchaseCancelled(item);
                return;
            }
            VirtualItem currency = SoomlaStore.items[price.TargetItemId];
            int balance = VirtualCurrencyStorage.GetBalance(currency);
            if (balance < price.Amount) throw new InvalidOperationException("Soomla stand-in: " + balance + " " + currency.ItemId + " is short of " + price.Amount + " for " + itemId);
            VirtualCurrencyStorage.SetBalance(currency, balance - price.Amount);
            VirtualCurrencyStorage.SetBalance(item, VirtualCurrencyStorage.GetBalance(item) + 1);
        }
    }
}
