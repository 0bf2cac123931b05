/*
 * A store-button component that turns enum values set on the component into Soomla item ids.
 * StoreType tells which enum applies. AmountDollars and GemType work out their ids through the
 * switch methods on each read, so they always follow the current enum values.
 */
using UnityEngine;

/// <summary>
/// Store item type.
/// This script is attached to a particular item button of the store.
/// ItemType and GemPackType are used to know the id of the respective store item.
/// </summary>
public class StoreItemType : MonoBehaviour {

	public enum StoreTypeEnum {
		BisonDollars,
		RealMoney
	};

	public enum RealMoneyItemTypeEnum {
		OneEuro,
		ThreeEuro,
		FiveEuro,
		TenEuro,
		TwentyEuro,
		ThirtyEuro
	};

	public enum GemsItemTypeEnum {
		FrequentGem,
		InfrequentGem,
		RareGem,
		ThreePAck,
		SevenPack,
		RefillPack
	};

	/// <summary>
	/// StoreType is not read in this class. Callers use it to choose between AmountDollars and
	/// GemType.
	/// </summary>
	public StoreTypeEnum StoreType;
	public string AmountDollars {
		get {
			return GetBisonDollarPackName ();
		}
		// The setter is empty, so any value assigned to the property is discarded.
		private set {
		}
	}

	public RealMoneyItemTypeEnum ItemType;

	public GemsItemTypeEnum GemPackType;
	public string GemType {
		get {
			return GetGemPackName ();
		}
		private set {
		}
	}

	/// <summary>
	/// This method maps ItemType to the matching market id. For example, TenEuro returns
	/// "ten_euro_pack". A value outside the enum matches no case and returns string.Empty.
	/// </summary>
	public string GetBisonDollarPackName() {
		switch (ItemType) {
		    case RealMoneyItemTypeEnum.OneEuro:
			    return StoreAssets.ONE_EURO;
		    case RealMoneyItemTypeEnum.ThreeEuro:
			    return StoreAssets.THREE_EURO;
		    case RealMoneyItemTypeEnum.FiveEuro:
			    return StoreAssets.FIVE_EURO;
		    case RealMoneyItemTypeEnum.TenEuro:
			    return StoreAssets.TEN_EURO;
		    case RealMoneyItemTypeEnum.TwentyEuro:
			    return StoreAssets.TWENTY_EURO;
		    case RealMoneyItemTypeEnum.ThirtyEuro:
			    return StoreAssets.THIRTY_EURO;
		}
		return string.Empty;
	}

	/// <summary>
	/// This method maps GemPackType in the same way. For example, RareGem returns "gem_rare", and
	/// any unlisted value returns string.Empty.
	/// </summary>
	public string GetGemPackName() {
		switch (GemPackType) {
		case GemsItemTypeEnum.FrequentGem:
			return StoreAssets.GEM_FREQUENT;
		case GemsItemTypeEnum.InfrequentGem:
			return StoreAssets.GEM_INFREQUENT;
		case GemsItemTypeEnum.RareGem:
			return StoreAssets.GEM_RARE;
		case GemsItemTypeEnum.ThreePAck:
			return StoreAssets.PACK_THREE_GEMS;
		case GemsItemTypeEnum.SevenPack:
			return StoreAssets.PACK_SEVEN_GEMS;
		case GemsItemTypeEnum.RefillPack:
			return StoreAssets.REFILL_GEMS;
		}
		return string.Empty;
	}
}
