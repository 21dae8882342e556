/*
 * Runs the in-app shop on a menu with a test store and server, covering price labels, declined and
 * paid purchases with their rewards, restore on Apple platforms, and the shop being switched off
 * on the premium platform.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
	[Fact]
	public void Shop_ShowsStorePrices_APurchaseIsDeclinedUnpaid_AndAPaidOneIsGiven()
	{
		GameServer server = Game.Server();
		MenuScene scene = Game.Menu(SN_PLATFORM.PC_GAMETOP, server.url);
		Host.Frame(0.02f);
		// Items that have no store price show an empty label.
		Assert.Equal(new[] { "$0.99", "", "149 RUB", "€4.99", "" }, scene.menu.donate_items.Select(item => item.price.text));

		// While unpaid, the purchase logs OnPurchaseFailed, grants no coins and leaves buying
		// allowed.
		Assert.Contains("OnPurchaseFailed", Game.Errors(() => scene.purchaser.BuyProductID(Purchaser.donate_pack_1)));
		Assert.Equal(0, Main.GET_SecurePlayersPrefs("coins"));
		Assert.True(Purchaser.is_can_buy);

		// Once paid, pack 1 adds 1000 coins, and a server request follows that sets the player id
		// to 15.
		UnityPurchasing.paid = true;
		scene.purchaser.BuyProductID(Purchaser.donate_pack_1);
		Assert.Equal(1000, Main.GET_SecurePlayersPrefs("coins"));
		Game.FramesUntil(() => !BridgePHP.is_loading);
		Assert.Equal(15, BridgePHP.player.id);
		// Pack 3 sets the d3 flag and hides the third shop item.
		scene.purchaser.BuyProductID(Purchaser.donate_pack_3);
		Assert.Equal(1, Main.GET_SecurePlayersPrefs("d3"));
		Assert.Equal(new[] { true, true, false, true, true }, scene.menu.donate_items.Select(item => item.gameObject.activeSelf));
		Game.FramesUntil(() => !BridgePHP.is_loading);
		server.Stop();
	}

	[Fact]
	public void Shop_RestoresOnApplePlatformsOnly_AndIsOffOnPremium()
	{
		MenuScene scene = Game.Menu();
		Host.Frame(0.02f);
		// Off Apple platforms the restore window stays hidden, while on iPhone it opens with the
		// restored message.
		scene.purchaser.RestorePurchases();
		Assert.False(scene.menu.restore_purchases_window.activeSelf);
		Application.platform = RuntimePlatform.IPhonePlayer;
		scene.purchaser.RestorePurchases();
		Assert.True(scene.menu.restore_purchases_window.activeSelf);
		Assert.Equal("Purchases restored.", scene.menu.restore_purchases_label.text);

		scene = Game.Menu(SN_PLATFORM.PREMIUM);
		Host.Frame(0.02f);
		// On premium the purchaser is disabled and every price label is blank.
		Assert.False(scene.purchaser.enabled);
		Assert.All(scene.menu.donate_items, item => Assert.Equal("", item.price.text));
	}
}
