/*
 * Plays the park from a finished tutorial using Play's Tap, Care and Clean helpers and its text
 * commands. It checks coins in Store.IngameStore, xp and level in Progress, the log, and the
 * screen text. Amounts are read just before each action so the asserts check differences. Long
 * waits move game time forward until a request or the day's end is due.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// the park's loop played from the host: adoption, the day, progress, achievements, deco shop, store
public class EconomyTests
{
	[Fact]
	public void AHealthyAnimalsRequestIsDeclinedOrPaysItsGoldAndEmptiesTheBox()
	{
		Play p = new Play().Tutored();
		p.Care();
		p.Run("wait 30");
		p.Tap("hud_btn_zoo");
		Assert.Contains(Play.Box(0).animal.animalName, p.Run("screen"));
		// Declining keeps the animal and logs adoptionDenied. A later request, once accepted, pays
		// 100 coins and leaves the box empty and dirty.
		p.Tap("hud_adoption_no");
		Assert.False(ParkManager.IsRequestActive());
		Assert.NotNull(Play.Box(0).animal);
		Assert.Contains("Action: adoptionDenied", p.log);

		p.Run("wait 45");
		int coins = Store.IngameStore.coins;
		p.Tap("hud_btn_zoo");
		p.Tap("hud_adoption_yes");
		Assert.Equal(coins + 100, Store.IngameStore.coins);
		Assert.Null(Play.Box(0).animal);
		Assert.False(Play.Box(0).cleaned);
	}

	// the locked skunk house's box must not keep the day from ending
	[Fact]
	public void ClockoutIsRefusedWithTheReasonUntilEveryBoxIsDoneThenPaysTheDay()
	{
		Play p = new Play().Tutored();
		p.Care();
		p.Run("wait 590");
		p.Tap("hud_btn_clockout");
		Assert.Contains("Some empty boxes still need cleaning.", p.Run("screen"));
		Assert.True(Play.Box(1).todoMarker.activeSelf);
		p.Tap("hud_tutor_close");

		p.Clean();
		Assert.True(Play.Box(1).cleaned);
		Animal a = Play.Box(0).animal;
		float weight = a.weight, wellness = a.wellness;
		int coins = Store.IngameStore.coins, xp = Progress.xp;
		// The summary shows 30 and 50. The animal ages one day, loses 0.2 weight (checked to 3
		// decimals) and loses some wellness.
		p.Tap("hud_btn_clockout");
		p.Gui("Day finished");
		p.Gui("30");
		p.Gui("50");
		Assert.Equal(1, a.days);
		Assert.Equal(weight - 0.2f, a.weight, 3);
		Assert.True(a.wellness < wellness);
		p.Tap("hud_close");
		Assert.Equal(coins + 50, Store.IngameStore.coins);
		// Xp is expected to rise by 30 and fall by 75 together with level 2; the day count moves
		// to 2 and an interstitial is logged.
		Assert.Equal(xp + 30 - 75, Progress.xp);
		Assert.Equal(2, Progress.level);
		Assert.Equal(2, DayManager.numDays);
		Assert.Contains("Interstitial shown", p.log);
	}

	[Fact]
	public void XpFromTheTutorialsActionsRaisesTheLevelAndShowsItsNewItems()
	{
		Play p = new Play().ToLevelup();
		string s = p.Run("screen");
		Assert.Contains("Level up!", s);
		Assert.Contains("deco_skunk_bed_icon", s);
		Assert.Equal(1, Progress.level);
		// The tutorial's gains of 5, 20 and 40, less 60, leave 5 xp at level 1.
		Assert.Equal(5 + 20 + 40 - 60, Progress.xp);
		p.Tap("hud_close");
		Assert.Contains("Action: closeLevelup", p.log);
		Assert.Equal(1, DecoShop.numNew);
	}

	// the coins recount the new ones: the one still waiting stays counted
	[Fact]
	public void ADoneAchievementIsCollectedForItsCoins()
	{
		Play p = new Play().Tutored();
		Assert.Equal(2, ActionCounter.numNew);
		p.Tap("hud_btn_achievements");
		int coins = Store.IngameStore.coins;
		// Collecting one of the two waiting achievements pays 20 coins and leaves one waiting; its
		// label stays on screen.
		p.Tap("Give food 1 times.");
		Assert.Equal(coins + 20, Store.IngameStore.coins);
		Assert.Equal(1, ActionCounter.numNew);
		Assert.Matches("Label [0-9 ]+ Give food 1 times", p.Run("screen"));
	}

	// after a locked tab has opened the store, the next tap acts as itself
	[Fact]
	public void TheDecoShopSellsAfterConfirmingOpensTheStoreForALockedTabAndItsBannerLink()
	{
		Play p = new Play().Tutored();
		p.Tap("hud_btn_shop");
		p.Tap("deco_tab_skunk");
		Assert.Equal(Store.IngameStoreUI.StoreState.store, Store.IngameStoreUI.state);
		p.Run("click btnStoreClose", "wait 1");
		Assert.Contains("OpenURL: market://details?id=host.park.free", p.Run("tap " + p.Gui("crosspromo_banner")));

		// The bench is shown once its purchase is confirmed. The nutbowl bought next becomes
		// available, and the coins fall to exactly 0.
		GameObject bench = Engine.objects.First(g => g.name == "deco_bench");
		Assert.False(bench.activeSelf);
		p.Tap("deco_bench_icon");
		p.Tap("deco_confirm_yes");
		Assert.True(bench.activeSelf);
		p.Tap("deco_tab_squirrel");
		p.Tap("deco_nutbowl_icon");
		p.Tap("deco_confirm_yes");
		Assert.True(Inventory.GetItemData("deco_nutbowl").available);
		Assert.Equal(0, Store.IngameStore.coins);
		Assert.Equal(Store.IngameStoreUI.StoreState.off, Store.IngameStoreUI.state);
	}

	[Fact]
	public void TheStoreOpensAtALockedHouseSellsItForCoinsKeptAfterARestartAndMoneyStaysUnpaid()
	{
		Play p = new Play().Tutored();
		p.Tap("hud_btn_back");
		p.Run("tap " + p.Where("box_skunk_0"), "wait 1");
		Assert.True(HUD.IsStoreVisible());
		// The money purchase goes unpaid, so the house stays locked until btnBuyCoins opens it and
		// spends the coins down to 0.
		p.Run("click btnBuy", "wait 1", "click btnStoreRestore", "wait 1");
		Assert.Contains("purchase not paid: house_skunk", p.log);
		Assert.Contains("IngameStore - Restore", p.log);
		Assert.False(ParkManager.IsAnimalAvailable(AnimalType.skunk));
		p.Run("click btnBuyCoins", "wait 1", "click btnStoreClose", "wait 2");
		Assert.True(ParkManager.IsAnimalAvailable(AnimalType.skunk));
		Assert.Equal(0, Store.IngameStore.coins);
		p.Run("tap " + p.Where("box_skunk_0"), "wait 3");
		Assert.Equal("box_skunk_0", ParkManager.actAnimalBox.name);
		// the list now ends with the bought house; an entry removed leaves the screen
		Store.IngameStoreUI.Show();
		Assert.Contains("Text storeEntryText Open every animal house.", p.Run("wait 1", "screen"));
		p.Call(() => Store.IngameStoreUI.RemoveEntry("house_skunk"));
		p.Call(() => Store.IngameStoreUI.RemoveEntry("bundle_all"));
		string s = p.Run("wait 1", "screen");
		Assert.DoesNotContain("Open every animal house.", s);
		Assert.Contains("Text storeEntryText Open the skunk house for new animals.", s);

		// A new Play on the same data folder restarts the game, and the house must still be open.
		new Play(p.dataDir).ToPlay();
		Assert.True(ParkManager.IsAnimalAvailable(AnimalType.skunk));
	}
}
