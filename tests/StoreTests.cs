/*
 * Drives the menu's Shop button. Opening the shop hides the current screen and its overlays.
 * Closing it restores them and takes the coin count from the saved value. Reopening keeps the same
 * catalogue, and the second test pins down that catalogue's contents.
 */
using System.Linq;
using com.soomla.unity;
using com.soomla.unity.example;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu's Shop through ShopController, ShopEventHandler and BoxedStore.
/// </summary>
public class StoreTests : GameTest
{
    /// <summary>
    /// The button is clicked before Shop to reach each screen; an empty string opens the shop from
    /// the main screen.
    /// </summary>
    [Theory]
    [InlineData("", "MainScreen")]
    [InlineData("1Puzzle", "PuzzleScreen")]
    [InlineData("2New", "ChapterScreen")]
    public void ShopHidesTheMenuAndClosingItBringsBackThatScreenWithTheEarnedCoins(string button, string screen)
    {
        LaunchAgain();
        if (button.Length > 0)
            Host.Click(button);
        Host.Click("Shop");
        Assert.False(Active(screen) || Active("Overlay") || Active("ShopCorner") || Active("MenuAd"));
        IStoreAssets catalogue = StoreController.storeAssets;
        // Coins are saved while the store is open, so closing must carry them into both the label
        // and the store balance.
        PlayerPrefs.SetInt("coins", 7);
        Host.CloseStore();
        Assert.True(Active(screen) && Active("Overlay") && Active("MenuAd"));
        Assert.Equal("7", Text("Coins"));
        Assert.Equal(7, StoreInventory.GetItemBalance(BoxedStore.COINS_CURRENCY_ITEM_ID));
        Host.Click("Shop");
        // The same reference shows the store assets are not rebuilt on a second open.
        Assert.Same(catalogue, StoreController.storeAssets);
    }

    [Fact]
    public void TheStoreGetsOneCurrencyFourCoinPacksSevenGoodsAndTwoCategoriesAtTheirPrices()
    {
        LaunchAgain();
        Host.Click("Shop");
        IStoreAssets store = StoreController.storeAssets;
        Assert.Equal(BoxedStore.COINS_CURRENCY_ITEM_ID, Assert.Single(store.GetCurrencies()).itemId);
        VirtualCurrencyPack[] packs = store.GetCurrencyPacks();
        Assert.Equal(new[] { 70, 150, 300, 500 }, packs.Select(pack => pack.currencyAmount));
        Assert.Equal(new[] { 0.99, 1.49, 2.49, 3.99 }, packs.Select(pack => ((PurchaseWithMarket)pack.purchaseType).marketItem.price));
        Assert.Equal(new[] { 2, 399, 249, 99, 99, 199, 99 }, store.GetGoods().Select(good => ((PurchaseWithVirtualItem)good.purchaseType).amount));
        Assert.Equal(new[] { 6, 1 }, store.GetCategories().Select(category => category.itemIds.Count));
        Assert.Empty(store.GetNonConsumableItems());
    }
}
