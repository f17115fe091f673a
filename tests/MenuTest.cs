/*
 * Plays the menu scene from the main menu with taps, key presses and waits through GameTest's
 * helpers, then checks what UI.show lists, the ProgressManager statics, PlayerPrefs and the Java
 * and Social calls written to the captured log. Some cases set ProgressManager fields before
 * tapping to skip earning coins, and some call StoreManager callbacks by hand where the platform
 * would answer. A reset in mid-case restarts the game: statics return to their start values while
 * the PlayerPrefs file stays, so whatever comes back after it must have been saved.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu's screens and services, played from level 0 with taps and keys.
public class MenuTest : GameTest
{
	static MenuLogic menu()
	{
		return GameObject.Find("Main Camera").GetComponent<MenuLogic>();
	}

	// The last banner request the game made: "Show" or "Hide".
	string lastBanner()
	{
		// Takes the second space-separated word of the last log line holding " AdMob Ad"; Last
		// throws if no banner request has been logged yet.
		return log().Split('\n').Last(line => line.Contains(" AdMob Ad")).Split(' ')[1];
	}

	// From the main menu through the first Play's daily reward to the environment picker.
	void playToEnvironmentPicker()
	{
		tap("btn_play.png");
		// This first btn_next.png tap closes the daily reward screen, so the helper expects the
		// first Play of a session.
		tap("btn_next.png");
		Assert.True(shows("ENVIRONMENT"));
	}

	[Fact]
	public void progressIsKeptBetweenRuns()
	{
		startToMainMenu();
		// Coins end at 100 only if this Play's daily reward adds 200: 400 + 200 - 500 for
		// environment 1.
		ProgressManager._coins = 400;
		ProgressManager._rewardCounter = 2;
		playToEnvironmentPicker();
		tap("btn_arrow_select_moto.png", 1);
		tap("btn_buy.png");
		reset();
		// Setting the path again drops PlayerPrefs' cached values, so the second start reads
		// coins, environments and reward state back from the file the first run wrote.
		PlayerPrefs.path = _prefsPath;
		startToMainMenu();
		Assert.Equal(100, ProgressManager._coins);
		Assert.True(ProgressManager._environmentStatus[1]);
		Assert.Equal(DateTime.Today, ProgressManager._lastRewardDate.Date);
		Assert.Equal(3, ProgressManager._rewardCounter);
		tap("btn_play.png");
		Assert.False(shows("DAILY REWARD"));
	}

	[Fact]
	public void firstPlayOfASessionGivesTheDailyReward()
	{
		startToMainMenu();
		tap("btn_play.png");
		Assert.True(shows("DAY 1: 25 - TODAY"));
		Assert.Equal(25, ProgressManager._coins);
		Assert.Equal(25, PlayerPrefs.GetInt(SaveKeys.INT_COINS));
		tap("btn_next.png");
		tap("btn_back.png");
		tap("btn_play.png");
		Assert.False(shows("DAILY REWARD"));
		Assert.True(shows("COINS: 25"));
	}

	[Fact]
	public void environmentPickerBrowsesBuysAndChangesTheScenery()
	{
		startToMainMenu();
		playToEnvironmentPicker();
		MenuLogic logic = menu();
		tap("btn_arrow_select_moto.png", 1);
		Assert.True(shows("COST: 500") && shows("padlock.png"));
		// The scenery changes while the screen is black, then the fade clears.
		float alphaAtChange = -1f;
		// Records the fade alpha in the first frame that environment 1's setup is active; the -1
		// start means not seen yet.
		for(int i = 0; i < 10; i++)
		{
			if(alphaAtChange < 0f && logic._envSetups[1].active)
			{
				alphaAtChange = logic._menuUI._fullFadeBackground.color.a;
			}
			run("wait 1");
		}
		Assert.True(alphaAtChange >= 1f, "alpha at the change " + alphaAtChange);
		Assert.True(!logic._envSetups[0].active && logic._menuUI._fullFadeBackground.color.a == 0f);
		Assert.Equal(logic._sunlightColors[1], logic._sunLight.color);
		tap("btn_buy.png");
		Assert.True(shows("NOT ENOUGH COINS"));
		tap("btn_back.png");
		ProgressManager._coins = 600;
		tap("btn_arrow_select_moto.png", 1);
		tap("btn_buy.png");
		Assert.True(shows("btn_next.png") && shows("COINS: 100"));
		Assert.False(shows("padlock.png"));
		tap("btn_next.png");
		Assert.True(shows("MOTORCYCLE"));
	}

	[Fact]
	public void bikePickerSlidesBuysAndStartsTheRound()
	{
		startToMainMenu();
		ProgressManager._coins = 400;
		playToEnvironmentPicker();
		tap("btn_next.png");
		run("wait 30");
		Transform bike = menu()._motorcycles[1].transform;
		// Slot 1's bike waits at z 0; the arrow tap starts a slide that is still midway on that
		// frame and reaches z 5 within 15 more frames.
		Assert.Equal(0f, bike.position.z, 3);
		tap("btn_arrow_select_moto.png", 1);
		Assert.InRange(bike.position.z, 0.1f, 4.9f);
		run("wait 15");
		Assert.Equal(5f, bike.position.z, 3);
		Assert.True(shows("COST: 300"));
		tap("btn_buy.png");
		// The 400 set above plus the 25 daily reward, less the bike's cost of 300, leaves 125.
		Assert.True(shows("COINS: 125"));
		tap("btn_next.png");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, Motorcycle._type);
	}

	[Fact]
	public void shopBuysGoToBillingAndOnlyItsCallbacksCredit()
	{
		startToMainMenu();
		tap("btn_shop.png");
		Assert.True(shows("500 COINS") && shows("$7.99") && shows("COINS: 0"));
		for(int i = 0; i < 4; i++)
		{
			// Each of the four shop buttons only sends a buyProduct Java call, checked below;
			// nothing is credited yet.
			tap("btn_clear.png", i);
		}
		foreach(string product in new[]{"noads", "500", "1500", "4500"})
		{
			Assert.Contains("Java call: buyProduct(crazycar_" + product + ")", log());
		}
		Assert.True(shows("COINS: 0") && !ProgressManager._adsRemoved);
		// Calling the purchase callback by hand plays the billing answer; only then are the coins
		// and the no-ads flag set.
		StoreManager.instance.androidPurchaseCallback("crazycar_500");
		StoreManager.instance.androidPurchaseCallback("crazycar_noads");
		run("wait 20");
		Assert.True(shows("COINS: 500") && ProgressManager._adsRemoved);
		Assert.Contains("alpha 0.50", show().First(line => line.Contains("btn_clear.png")));
		tap("btn_back.png");
		Assert.True(shows("btn_play.png"));
	}

	[Fact]
	public void settingsToggleSoundAndQuality()
	{
		startToMainMenu();
		tap("btn_gear.png");
		tap("btn_clear.png", 0);
		Assert.True(AudioMusic.instance.audio.mute && shows("\"OFF\""));
		tap("btn_clear.png", 1);
		Assert.True(ProgressManager._quality == 3 && ProgressManager._shadowEnabled && shows("\"HIGH\""));
		tap("btn_back.png");
		Assert.True(shows("btn_play.png"));
	}

	[Fact]
	public void otherMainMenuButtonsOpenTheirScreensAndServices()
	{
		// Set before the start, because the stub's Authenticate answers with this flag at the
		// moment it is called.
		Social.localUser.authenticated = true;
		startToMainMenu();
		tap("btn_more.png");
		tap("btn_gk_ach.png");
		tap("btn_gk_score.png");
		Assert.Contains("Java call: showMoreGames()", log());
		Assert.Contains("Social.ShowAchievementsUI", log());
		Assert.Contains("Social.ShowLeaderboardUI", log());
		tap("btn_credits.png");
		Assert.True(shows("CREDITS"));
		tap("btn_back.png");
		ProgressManager._achievements[Achievement.ACHIEVEMENT_HIT_THE_COP]._unlocked = true;
		tap("btn_achievements.png");
		Assert.True(shows("HIT THE COP: UNLOCKED") && shows("FIRST BLOOD: LOCKED"));
		tap("btn_back.png");
		Assert.True(shows("btn_play.png"));
	}

	[Fact]
	public void backKeyStepsBackThroughTheLayersAndQuitsFromTheMainMenu()
	{
		startToMainMenu();
		tap("btn_play.png");
		run("key escape");
		Assert.True(shows("ENVIRONMENT"));
		tap("btn_next.png");
		run("key escape");
		Assert.True(shows("ENVIRONMENT"));
		tap("btn_arrow_select_moto.png", 1);
		tap("btn_buy.png");
		// With 25 coins the buy shows NOT ENOUGH COINS; escape leaves that message for the picker,
		// and a second escape reaches the main menu.
		run("key escape");
		Assert.True(shows("ENVIRONMENT"));
		run("key escape");
		Assert.True(shows("btn_play.png"));
		foreach(string screen in new[]{"btn_shop.png", "btn_credits.png"})
		{
			tap(screen);
			run("key escape");
			Assert.True(shows("btn_play.png") && !Engine.quit);
		}
		run("key escape");
		Assert.True(Engine.quit);
		reset();
		startToMainMenu();
		MenuUI menuUI = GameObject.Find("Main Camera").GetComponent<MenuUI>();
		// Opened by code so the message sits over the daily reward; escape then returns to the
		// daily reward, not the main menu.
		menuUI.setActiveLayer(MenuUI.LAYER_DAILY_REWARD);
		menuUI.setActiveLayer(MenuUI.LAYER_MESSAGE);
		run("key escape");
		Assert.True(shows("DAILY REWARD"));
	}

	[Fact]
	public void adBannerIsHiddenOnCreditsAndShownOnTheMainMenu()
	{
		startToMainMenu();
		Assert.Equal("Show", lastBanner());
		tap("btn_credits.png");
		Assert.Equal("Hide", lastBanner());
		// The credits screen's hide request is the last thing logged, so nothing shows the banner
		// again after it.
		Assert.EndsWith("Java call: hideAdMob()", log().Trim());
		tap("btn_back.png");
		Assert.Equal("Show", lastBanner());
		Assert.EndsWith("Java call: showAdMob()", log().Trim());
	}
}
