using UnityEngine;

namespace com.soomla.unity.example {

/// <summary>
/// The menu's way into the store: the catalogue is handed to the store once, the store's window
/// opens, and coins earned in play move into the coin balance that the menu shows.
/// </summary>
public static class ShopController {

	private static ShopEventHandler handler;

	/// <summary>
	/// The first call creates the one ShopEventHandler and initializes the store, whose ready event
	/// opens the window; later calls open the window at once.
	/// </summary>
	public static void OpenStore() {
		if (handler == null) {
			handler = new ShopEventHandler();
			StoreController.Initialize(new BoxedStore());
		} else {
			OpenWindow();
		}
	}

	public static void OpenWindow() {
		StoreController.StoreOpening();
	}

	public static void SetMenuVisibility(bool visible) {
		Menu().SetMenuVisibility(visible);
	}

	/// <summary>
	/// Moves the coins earned in play (pref "coins") into the balance, saves the balance as
	/// "coins_displayed" and shows it on the menu.
	/// </summary>
	public static void RefreshCoins() {
		StoreInventory.GiveItem(BoxedStore.COINS_CURRENCY_ITEM_ID, PlayerPrefs.GetInt("coins"));
		PlayerPrefs.SetInt("coins", 0);

		int balance = StoreInventory.GetItemBalance(BoxedStore.COINS_CURRENCY_ITEM_ID);
		PlayerPrefs.SetInt("coins_displayed", balance);
		Menu().updateCoins(balance + string.Empty);
	}

	public static void GiveCoins() {
		StoreInventory.GiveItem(BoxedStore.COINS_CURRENCY_ITEM_ID, 100);
		RefreshCoins();
	}

	public static void ResetCoins() {
		StoreInventory.TakeItem(BoxedStore.COINS_CURRENCY_ITEM_ID, StoreInventory.GetItemBalance(BoxedStore.COINS_CURRENCY_ITEM_ID));
		PlayerPrefs.SetInt("coins", 0);
		PlayerPrefs.SetInt("coins_displayed", 0);
	}

	private static MenuController Menu() {
		return GameObject.FindGameObjectWithTag("_application").GetComponent<MenuController>();
	}
}
}
