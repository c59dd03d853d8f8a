/*
 * Drives the game through a host session and checks the HUD by its screen dump and log: the start
 * screen's buttons, taps on buttons that are not drawn, input blocked by an open store or cross
 * promotion, and queued popups. Free brings a new Play into play, sets the tutorial ahead and
 * closes the popup still open. Taps aim at positions from Play.Gui's record, or from
 * HUD.GetButtonCenter through At when the button is not drawn.
 */
using System;
using UnityEngine;
using Xunit;

// the HUD's own parts: start screen, play buttons, popups and their queue, as the host shows them
public class HudTests
{
	/// <summary>
	/// Truncates a point to ints as "X Y", the form a tap command takes; (120.7, 45.2) gives "120
	/// 45".
	/// </summary>
	static string At(Vector2 _v) { return (int)_v.x + " " + (int)_v.y; }

	// in play with the tutorial over, the welcome popup closed
	static Play Free()
	{
		Play p = new Play().ToPlay();
		p.Call(() => Tutorial.SetState(7));
		p.Tap("hud_tutor_close");
		return p;
	}

	[Fact]
	public void StartScreenOpensTheNewsAndPlayStartsTheGame()
	{
		Play p = new Play();
		p.Run("wait 8");
		Assert.Contains("DrawTexture 212 60 600 200 title_en", p.Run("screen"));
		Assert.Contains("Button btnStoreStart", p.Run("screen"));
		Assert.DoesNotContain("rate my app", p.Run("screen"));
		Assert.Contains("OpenURL: http://news.example.com/en", p.Run("tap " + p.Gui("news_en")));
		p.Run("tap " + p.Gui("hud_start_play"), "wait 2");
		Assert.Equal(Game.GameState.ingame, Game.state);
		Assert.Contains("CrossPromoWrapper: Show False", p.log);
		string s = p.Run("screen");
		Assert.DoesNotContain("btnStoreStart", s);
		Assert.Contains("Welcome to the rescue park!", s);
	}

	[Fact]
	public void ButtonsHiddenByTheTutorialOrTheCrossPromotionDoNothing()
	{
		Play p = new Play().ToPlay();
		p.Tap("hud_tutor_close");
		p.Tap("hud_tutor_close");
		// Two closes leave the tutorial at its first step, where neither the shop nor the back
		// button is drawn.
		Assert.Equal(1, Tutorial.actState);
		string s = p.Run("screen");
		Assert.Contains("Day 1", s);
		Assert.DoesNotContain("hud_btn_shop", s);
		Assert.DoesNotContain("hud_btn_back", s);
		// Gui would fail on a button that is not drawn, so the shop's place comes from
		// GetButtonCenter; the tap opens nothing and the camera stays on the box.
		p.Run("tap " + At(HUD.GetButtonCenter(TutorialTarget.btnShop)), "wait 1");
		Assert.False(HUD.IsPopupActive());
		Assert.Equal(CamState.box, CamControl.state);

		p.Call(() => Tutorial.SetState(7));
		p.Run("wait 1");
		Assert.Contains("hud_btn_shop", p.Run("screen"));
		p.Call(() => CrossPromoWrapper.Show(true));
		// With the promotion's news open the HUD buttons are not drawn, and the same tap on the
		// shop's place does nothing until the news closes.
		p.Run("click crossPromoNews", "wait 1");
		Assert.DoesNotContain("hud_btn_shop", p.Run("screen"));
		p.Run("tap " + At(HUD.GetButtonCenter(TutorialTarget.btnShop)), "wait 1");
		Assert.False(HUD.IsPopupActive());
		p.Run("click crossPromoClose", "wait 1");
		p.Tap("hud_btn_shop");
		Assert.Contains("Deco shop", p.Run("screen"));
	}

	[Fact]
	public void TheStartScreensStoreButtonOpensTheStoreAndTheOpenPromotionHoldsThePlayButton()
	{
		Play p = new Play();
		p.Run("wait 8", "click btnStoreStart");
		Assert.Equal(Store.IngameStoreUI.StoreState.store, Store.IngameStoreUI.state);
		// opened again before the closed store's hide delay ends, it stays visible
		p.Run("click btnStoreClose", "wait 0.5");
		p.Call(() => Store.IngameStoreUI.Show());
		p.Run("wait 2");
		Assert.True(HUD.IsStoreVisible());
		Assert.True(Store.IngameStoreUI.visible);
		p.Run("click btnStoreClose", "wait 2", "click crossPromoNews");
		// The open news locks focus, so the play button's tap leaves the game at the start screen.
		Assert.True(FocusManager.locked);
		p.Run("tap " + p.Gui("hud_start_play"), "wait 2");
		Assert.Equal(Game.GameState.start, Game.state);
		p.Run("click crossPromoClose", "tap " + p.Gui("hud_start_play"), "wait 2");
		Assert.Equal(Game.GameState.ingame, Game.state);
	}

	[Fact]
	public void ATapThroughTheOpenStoreEntersNoBox()
	{
		Play p = new Play().Tutored();
		p.Tap("hud_btn_back");
		p.Run("tap " + p.Where("box_skunk_0"), "wait 1");
		Assert.True(HUD.IsStoreVisible());
		string box = "tap " + p.Where("box_squirrel_1");
		// While the store shows, a tap on another box does not enter it, even after three seconds;
		// once the store closes, the same tap does.
		p.Run(box, "wait 3");
		Assert.Null(ParkManager.actAnimalBox);
		p.Run("click btnStoreClose", "wait 2", box, "wait 3");
		Assert.Equal("box_squirrel_1", ParkManager.actAnimalBox.name);
	}

	// the map button lies over the locked skunk house's box: the tap opens the map only
	[Fact]
	public void ATapOnAButtonOverAHouseReachesOnlyTheButton()
	{
		Play p = Free();
		p.Tap("hud_btn_back");
		Assert.Equal(CamState.free, CamControl.state);
		Vector2 map = HUD.GetButtonCenter(TutorialTarget.btnMap);
		// ClickRayCast is given y measured from the screen's bottom, so the GUI y is flipped; this
		// checks the test's precondition that the box lies under the button.
		Assert.Equal("box_skunk_0", ClickRayCast.GetObjectUnderPoint((int)map.x, Screen.height - (int)map.y).name);
		p.Run("tap " + At(map), "wait 1");
		Assert.Contains("Park map", p.Run("screen"));
		Assert.False(HUD.IsStoreVisible());
		Assert.Equal(CamState.free, CamControl.state);
		p.Tap("Skunks");
		Assert.True(HUD.IsStoreVisible());
		Assert.False(HUD.IsPopupActive());
		Assert.Contains("Action: closeMap", p.log);
	}

	[Fact]
	public void AQueuedPopupFollowsAndTheClockoutPaysOnClosing()
	{
		Play p = Free();
		Assert.DoesNotContain("hud_btn_clockout", p.Run("screen"));
		p.Call(() => DayManager.SetEvening());
		p.Run("wait 1");
		p.Tap("hud_btn_clockout");
		Assert.Contains("Some animals still need food.", p.Run("screen"));
		// Both calls run before a frame: the clockout popup waits behind the open hint, and asking
		// for store logs an error.
		p.Call(() => { HUD.ShowPopup(PopupType.clockout); HUD.ShowPopup(PopupType.store); });
		Assert.Contains("Error: HUD: no popup for store", p.log);
		p.Tap("hud_tutor_close");
		Assert.Contains("Day finished", p.Run("screen"));
		int coins = Store.IngameStore.coins;
		p.Tap("hud_close");
		// Closing the day's popup pays moneyPerDay and moves the game to day 2.
		Assert.Equal(coins + ParkManager.instance.moneyPerDay, Store.IngameStore.coins);
		Assert.Equal(2, DayManager.numDays);
		Assert.False(HUD.IsPopupActive());
	}
}
