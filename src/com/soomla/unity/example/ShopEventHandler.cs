/*
 * Links store events to the shop UI: the constructor subscribes one method to each listed event,
 * and only three handlers act, all through static ShopController calls. Store opening hides the
 * menu, store closing shows it and refreshes the coin display, and controller initialization opens
 * the window and refreshes coins. The other handlers are empty.
 */
namespace com.soomla.unity.example {

public class ShopEventHandler {

    /// <summary>
    /// Each instance adds its own subscriptions with +=, so handlers run once for every instance
    /// that has been constructed.
    /// </summary>
    public ShopEventHandler(){
		Events.OnMarketPurchase += onMarketPurchase;
		Events.OnItemPurchased += onItemPurchased;
		
		Events.OnGoodEquipped += onGoodEquipped;
		Events.OnGoodUnEquipped += onGoodUnequipped;
		Events.OnGoodUpgrade += onGoodUpgrade;
		
		Events.OnBillingSupported += onBillingSupported;
		Events.OnBillingNotSupported += onBillingNotSupported;
		
		Events.OnMarketPurchaseStarted+= onMarketPurchaseStarted;
		Events.OnItemPurchaseStarted+= onItemPurchaseStarted;
		
		Events.OnClosingStore += onClosingStore;
		Events.OnOpeningStore += onOpeningStore;
		
		Events.OnUnexpectedErrorInStore += onUnexpectedErrorInStore;
		
		Events.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		Events.OnGoodBalanceChanged += onGoodBalanceChanged;
		
		Events.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		
		Events.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
		Events.OnRestoreTransactions += onRestoreTransactions;
		
		Events.OnStoreControllerInitialized += onStoreControllerInitialized;		
    }

    public void onMarketPurchase(PurchasableVirtualItem pvi){
	}

	public void onItemPurchased(PurchasableVirtualItem pvi){
	}
	
	public void onGoodEquipped(EquippableVG good){
	}
	
	public void onGoodUnequipped(EquippableVG good){
	}
	
	public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade){
	}
	
	public void onBillingSupported(){
	}
	
	public void onBillingNotSupported(){
	}
		
	public void onMarketPurchaseStarted(PurchasableVirtualItem pvi){
	}

	public void onItemPurchaseStarted(PurchasableVirtualItem pvi){
	}
		
	public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi){
	}
		
	/// <summary>
	/// The menu is shown again before the coin refresh, so the display reflects any coin purchases
	/// made while the store was open.
	/// </summary>
	public void onClosingStore(){
		ShopController.SetMenuVisibility(true);
		ShopController.RefreshCoins();
	}
		
	public void onUnexpectedErrorInStore(){
	}
		
	/// <summary>
	/// Hides the menu while the store is open; onClosingStore restores it.
	/// </summary>
	public void onOpeningStore(){
		ShopController.SetMenuVisibility(false);
	}
		
	public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency , int balance, int amountAdded){
	}
		
	public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded){
	}
		
	public void onRestoreTransactionsStarted(){
	}
		
	public void onRestoreTransactions(bool success){		
	}
		
	/// <summary>
	/// The window is opened first and coins refreshed after, so the balance is shown once the
	/// controller is ready.
	/// </summary>
	public void onStoreControllerInitialized() {
		ShopController.OpenWindow();
		ShopController.RefreshCoins();
	}
}

}
