/*
 * Defines the Soomla store economy: one virtual currency, six real-money packs that credit it, six
 * consumable gem goods paid for with it, and a lifetime no-ads good bought through the market. The
 * string constants are the shared item ids. Packs and goods refer to the currency by its id, and
 * StoreItemType maps button settings onto the same ids. The getter methods hand these static
 * instances to Soomla, so an item reaches the store only if one of the arrays lists it.
 */
using UnityEngine;
using Soomla.Store;

/// <summary>
/// This class defines our game's economy, which includes virtual goods, virtual currency and currency packs.
/// </summary>
public class StoreAssets : IStoreAssets {

	/** Static Final Members **/
	public const string BISON_DOLLAR_CURRENCY_ID = "currency_bison";
	/// <summary>
	/// This id is used twice: as the no-ads good's item id and as its market product id.
	/// </summary>
	public const string NO_ADS_IAP = "no_adds_iap";

	/// <summary>
	/// These are the market product ids for the currency packs. Each pack also uses the same string
	/// literal as its own item id.
	/// </summary>
	public const string ONE_EURO = "ninetynine_euro_pack";
	public const string THREE_EURO = "three_euro_pack";
	public const string FIVE_EURO = "five_euro_pack";
	public const string TEN_EURO = "ten_euro_pack";
	public const string TWENTY_EURO = "twenty_euro_pack";
	public const string THIRTY_EURO = "thirty_euro_pack";

	/// <summary>
	/// These are the item ids of the gem goods. StoreItemType.GetGemPackName returns them, so
	/// changing a value changes which item the store buttons look up.
	/// </summary>
	public const string GEM_FREQUENT = "gem_frequent";
	public const string GEM_INFREQUENT = "gem_infrequent";
	public const string GEM_RARE = "gem_rare";
	public const string PACK_THREE_GEMS = "pack_3";
	public const string PACK_SEVEN_GEMS = "pack_7";
	public const string REFILL_GEMS = "refill_gems";

	/** Virtual Currencies **/

	public static VirtualCurrency BISON_DOLAR = new VirtualCurrency("BisonDollar", string.Empty, StoreAssets.BISON_DOLLAR_CURRENCY_ID);

	/** Virtual Currency Packs **/

	public static VirtualCurrencyPack ONE_EURO_PACK = new VirtualCurrencyPack("1000 Piños", string.Empty, "ninetynine_euro_pack", 1000, BISON_DOLLAR_CURRENCY_ID, new PurchaseWithMarket(ONE_EURO,0.99f));
	/// <summary>
	/// A pack is bought through the market at the listed price and then credits the stated amount
	/// to the currency with BISON_DOLLAR_CURRENCY_ID. For example, the ten-euro pack adds 15000,
	/// enough for 150 frequent gems at 100 each.
	/// </summary>
	public static VirtualCurrencyPack THREE_EURO_PACK = new VirtualCurrencyPack("3500 Bison Dollars", "Do you have some for a coffee", "three_euro_pack", 3500, BISON_DOLLAR_CURRENCY_ID, new PurchaseWithMarket(THREE_EURO,2.99f));
	public static VirtualCurrencyPack FIVE_EURO_PACK = new VirtualCurrencyPack("6500 Bison Dollars", string.Empty, "five_euro_pack", 6500, BISON_DOLLAR_CURRENCY_ID, new PurchaseWithMarket(FIVE_EURO,4.99f));
	public static VirtualCurrencyPack TEN_EURO_PACK = new VirtualCurrencyPack("15000 Bison Dollars", string.Empty, "ten_euro_pack", 15000, BISON_DOLLAR_CURRENCY_ID, new PurchaseWithMarket(TEN_EURO,9.99f));
	public static VirtualCurrencyPack TWENTY_EURO_PACK = new VirtualCurrencyPack("35000 Bison Dollars", string.Empty, "twenty_euro_pack", 35000, BISON_DOLLAR_CURRENCY_ID, new PurchaseWithMarket(TWENTY_EURO,19.99f));
	public static VirtualCurrencyPack THIRTY_EURO_PACK = new VirtualCurrencyPack("50000 Bison Dollars", string.Empty, "thirty_euro_pack", 50000, BISON_DOLLAR_CURRENCY_ID, new PurchaseWithMarket(THIRTY_EURO,29.99f));

	/** Virtual Goods **/

	public static VirtualGood GEM_FREQUENT_PACK = new SingleUseVG("1 Gem Frequent", "A frequent gem", GEM_FREQUENT, new PurchaseWithVirtualItem(BISON_DOLLAR_CURRENCY_ID, 100));
	/// <summary>
	/// A SingleUseVG can be bought again and again. Each purchase takes the listed amount of
	/// currency and adds one to the good's balance. For example, a refill at 1000 uses exactly the
	/// currency from the 1000-unit pack.
	/// </summary>
	public static VirtualGood GEM_INFREQUENT_PACK = new SingleUseVG("1 Gem Frequent", "A frequent gem", GEM_INFREQUENT, new PurchaseWithVirtualItem(BISON_DOLLAR_CURRENCY_ID, 150));
	public static VirtualGood GEM_RARE_PACK = new SingleUseVG("1 Gem Frequent", "A frequent gem", GEM_RARE, new PurchaseWithVirtualItem(BISON_DOLLAR_CURRENCY_ID, 250));
	public static VirtualGood THREE_GEMS_PACK = new SingleUseVG("1 Gem Frequent", "A frequent gem", PACK_THREE_GEMS, new PurchaseWithVirtualItem(BISON_DOLLAR_CURRENCY_ID, 300));
	public static VirtualGood SEVEN_GEMS_PACK = new SingleUseVG("1 Gem Frequent", "A frequent gem", PACK_SEVEN_GEMS, new PurchaseWithVirtualItem(BISON_DOLLAR_CURRENCY_ID, 600));
	public static VirtualGood REFILL_GEMS_PACK = new SingleUseVG("1 Gem Frequent", "A frequent gem", REFILL_GEMS, new PurchaseWithVirtualItem(BISON_DOLLAR_CURRENCY_ID, 1000));

	/// <summary>
	/// A LifetimeVG is owned once and kept. Unlike the gems, it is paid for through the market
	/// rather than with currency.
	/// </summary>
	public static VirtualGood NO_ADS_LTVG = new LifetimeVG("No Ads", "Enjoy the Random Fighters experience without ads!", NO_ADS_IAP, new PurchaseWithMarket(NO_ADS_IAP, 0.79));

	/// <summary>
	/// The version is always 0.
	/// </summary>
	public int GetVersion() {
		return 0;
	}

	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{BISON_DOLAR};
	}
	
	/// <summary>
	/// The no-ads good is listed here with the gems, because it is a VirtualGood even though it is
	/// paid for with real money.
	/// </summary>
	public VirtualGood[] GetGoods() {
		return new VirtualGood[]{GEM_FREQUENT_PACK, GEM_INFREQUENT_PACK, GEM_RARE_PACK, THREE_GEMS_PACK, SEVEN_GEMS_PACK, REFILL_GEMS_PACK, NO_ADS_LTVG};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{ONE_EURO_PACK, THREE_EURO_PACK, FIVE_EURO_PACK, TEN_EURO_PACK, TWENTY_EURO_PACK, THIRTY_EURO_PACK};
	}
	
	/// <summary>
	/// No categories are defined, so an empty array is returned rather than null.
	/// </summary>
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{};
	}
}
