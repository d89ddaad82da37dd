/*
 * Defines a fixed shop catalogue of one coin currency, four coin packs bought through the market,
 * six lifetime goods and one single-use good priced in coins, and two categories that group goods
 * by item ID. Every item is a public static instance built once when the class is first used. The
 * IStoreAssets getters only wrap those shared instances in arrays, so each ID constant must match
 * across the item, any pack or price that names it, and its category list.
 */
using System.Collections.Generic;

namespace com.soomla.unity.example {

/// <summary>
/// Store definition handed to Soomla. Packs, prices and categories refer to items by the ID
/// constants above each item.
/// </summary>
public class BoxedStore : IStoreAssets {
	

	/** Virtual Currencies **/
	
	public const string COINS_CURRENCY_ITEM_ID = "currency_coins";
	/// <summary>
	/// Every pack and price below names this currency through COINS_CURRENCY_ITEM_ID rather than
	/// through this object, so changing that constant changes which currency all of them point to.
	/// </summary>
	public static VirtualCurrency COINS_CURRENCY = new VirtualCurrency(
		"COINS",
		string.Empty, 
		COINS_CURRENCY_ITEM_ID
	);
	
	/** Virtual Currency Packs **/
	
	public const string PILE_OF_COINS_PACK_ITEM_ID = "coins_100";
	public const string PILE_OF_COINS_PRODUCT_ID = "g_coins_100";
	/// <summary>
	/// Each pack pairs its own item ID, a count (70 here) and the coins currency ID with a
	/// consumable market item whose product ID and price (0.99) are kept separate from the in-game
	/// item ID.
	/// </summary>
	public static VirtualCurrencyPack PILE_OF_COINS_PACK = new VirtualCurrencyPack(
		"Pile of coins",
		string.Empty,
		PILE_OF_COINS_PACK_ITEM_ID,
		70, 
		COINS_CURRENCY_ITEM_ID,
		new PurchaseWithMarket(new MarketItem(PILE_OF_COINS_PRODUCT_ID, MarketItem.Consumable.CONSUMABLE, 0.99))
	);
	
	public const string GOLD_BAG_PACK_ITEM_ID = "coins_200";
	public const string GOLD_BAG_PRODUCT_ID = "g_coins_200";
	public static VirtualCurrencyPack GOLD_BAG_PACK = new VirtualCurrencyPack(
		"Gold bag",
		string.Empty,
		GOLD_BAG_PACK_ITEM_ID,
		150, 
		COINS_CURRENCY_ITEM_ID,
		new PurchaseWithMarket(new MarketItem(GOLD_BAG_PRODUCT_ID, MarketItem.Consumable.CONSUMABLE, 1.49))
	);
	
	public const string GOLD_POT_PACK_ITEM_ID = "coins_300";
	public const string GOLD_POT_PRODUCT_ID = "g_coins_300";
	public static VirtualCurrencyPack GOLD_POT_PACK = new VirtualCurrencyPack(
		"Gold pot",
		string.Empty,
		GOLD_POT_PACK_ITEM_ID,
		300, 
		COINS_CURRENCY_ITEM_ID,
		new PurchaseWithMarket(new MarketItem(GOLD_POT_PRODUCT_ID, MarketItem.Consumable.CONSUMABLE, 2.49))
	);
	
	public const string TREASURE_CHEST_PACK_ITEM_ID = "coins_400";
	public const string TREASURE_CHEST_PRODUCT_ID = "g_coins_400";
	public static VirtualCurrencyPack TREASURE_CHEST_PACK = new VirtualCurrencyPack(
		"Treasure Chest",
		string.Empty,
		TREASURE_CHEST_PACK_ITEM_ID,
		500, 
		COINS_CURRENCY_ITEM_ID,
		new PurchaseWithMarket(new MarketItem(TREASURE_CHEST_PRODUCT_ID, MarketItem.Consumable.CONSUMABLE, 3.99))
	);
	
	/** Virtual Goods **/
  public const string ALL_IN_ONE_GOOD_ITEM_ID = "content_all";
  public const string CHAPTER_3_AND_4_BUNDLE_GOOD_ITEM_ID = "content_ch3ch4";
  public const string REMOVE_ADS_GOOD_ITEM_ID = "content_removeads";
  public const string CHAPTER_3_SINGLE_GOOD_ITEM_ID = "content_ch3";
  public const string CHAPTER_4_SINGLE_GOOD_ITEM_ID = "item_98";
  public const string NEW_PUZZLE_PACK_GOOD_ITEM_ID = "content_puzzle";
  
  /// <summary>
  /// The lifetime goods are bought with coins only, the price being the second argument of
  /// PurchaseWithVirtualItem, 399 coins here.
  /// </summary>
  public static VirtualGood ALL_IN_ONE_GOOD = new LifetimeVG(
		"All in one",
		"All available content in one pack",
		ALL_IN_ONE_GOOD_ITEM_ID, 
		new PurchaseWithVirtualItem(COINS_CURRENCY_ITEM_ID, 399)
	);

  public static VirtualGood CHAPTER_3_AND_4_BUNDLE_GOOD = new LifetimeVG(
			"Chapter 3 and 4 Bundle",
			"Only available if chapter 1 and 2 are completed",
			CHAPTER_3_AND_4_BUNDLE_GOOD_ITEM_ID, 
			new PurchaseWithVirtualItem(COINS_CURRENCY_ITEM_ID, 249)
		);

  public static VirtualGood REMOVE_ADS_GOOD = new LifetimeVG(
			"Remove Ads",
			"Ban all advertisements forever",
			REMOVE_ADS_GOOD_ITEM_ID, 
			new PurchaseWithVirtualItem(COINS_CURRENCY_ITEM_ID, 99)
		);

  public static VirtualGood CHAPTER_3_SINGLE_GOOD = new LifetimeVG(
			"Chapter 3 single",
			"Only available if chapter 1 and 2 are completed",
			CHAPTER_3_SINGLE_GOOD_ITEM_ID, 
			new PurchaseWithVirtualItem(COINS_CURRENCY_ITEM_ID, 99)
		);

  public static VirtualGood CHAPTER_4_SINGLE_GOOD = new LifetimeVG(
			"Chapter 4 single",
			"Only available if chapter 1, 2 and 3 are completed",
			CHAPTER_4_SINGLE_GOOD_ITEM_ID, 
			new PurchaseWithVirtualItem(COINS_CURRENCY_ITEM_ID, 199)
		);

  public static VirtualGood NEW_PUZZLE_PACK_GOOD = new LifetimeVG(
			"New Puzzle Pack",
			"Four new puzzles with new pictures",
			NEW_PUZZLE_PACK_GOOD_ITEM_ID, 
			new PurchaseWithVirtualItem(COINS_CURRENCY_ITEM_ID, 99)
		);
	
	/** Virtual Goods Attempts **/

	public const string EXTRA_ATTEMPT_GOOD_ITEM_ID = "attempt_1";
	/// <summary>
	/// This is the only single-use good, priced at 2 coins, and it sits alone in ATTEMPTS_CATEGORY.
	/// </summary>
	public static VirtualGood EXTRA_ATTEMPT_GOOD = new SingleUseVG(
		"Extra Attempt",
		"Buy more extra attempts or try it again",
		EXTRA_ATTEMPT_GOOD_ITEM_ID, 
		new PurchaseWithVirtualItem(COINS_CURRENCY_ITEM_ID, 2)
	);

	/** CATEGORIES **/
  public static VirtualCategory CONTENT__CATEGORY = new VirtualCategory(
  "Content ", new List<string>() {ALL_IN_ONE_GOOD_ITEM_ID, CHAPTER_3_AND_4_BUNDLE_GOOD_ITEM_ID, REMOVE_ADS_GOOD_ITEM_ID, CHAPTER_3_SINGLE_GOOD_ITEM_ID, CHAPTER_4_SINGLE_GOOD_ITEM_ID, NEW_PUZZLE_PACK_GOOD_ITEM_ID});
  
	/// <summary>
	/// Categories hold item IDs, not objects, so a good added to GetGoods also needs its ID in one
	/// of these lists to be grouped.
	/// </summary>
	public static VirtualCategory ATTEMPTS_CATEGORY = new VirtualCategory(
		"Attempts", new List<string>() {EXTRA_ATTEMPT_GOOD_ITEM_ID});

	/// <summary>
	/// Returns a constant 0 whatever the catalogue holds.
	/// </summary>
	public int GetVersion() {
		return 0;
	}
	
	/** IStoreAssets **/
	
	public VirtualCurrency[] GetCurrencies() {
		// Each getter builds a new array on every call, but the elements are the same static
		// instances, so changes to an element are seen through later calls.
		return new VirtualCurrency[]{COINS_CURRENCY};
	}
	
	public VirtualGood[] GetGoods() {
		// The extra-attempt good comes first here, ahead of the six lifetime goods in their
		// declaration order.
		return new VirtualGood[]{EXTRA_ATTEMPT_GOOD, ALL_IN_ONE_GOOD, CHAPTER_3_AND_4_BUNDLE_GOOD, REMOVE_ADS_GOOD, CHAPTER_3_SINGLE_GOOD, CHAPTER_4_SINGLE_GOOD, NEW_PUZZLE_PACK_GOOD};
	}

	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{PILE_OF_COINS_PACK, GOLD_BAG_PACK, GOLD_POT_PACK, TREASURE_CHEST_PACK};
	}

	public VirtualCategory[] GetCategories() {
		// The trailing space in the content category's name is passed through as it stands.
		return new VirtualCategory[] {CONTENT__CATEGORY, ATTEMPTS_CATEGORY};
	}
	
	public NonConsumableItem[] GetNonConsumableItems(){
		// No non-consumable items are defined, so an empty array is returned rather than null.
		return new NonConsumableItem[] {};
	}
}
}
