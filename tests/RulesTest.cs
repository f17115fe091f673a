/*
 * Tests the game's progress, achievement, collision, lane, intersection and store rules against a
 * running game. RulesTest adds three helpers: one loads a round and returns its GameLogic, one
 * lists the unlocked achievement types, and one pulls reported achievements from the log.
 * Persistence is checked in a fixed order: change ProgressManager state, optionally call save(),
 * call reset(), then initialize() again. Only values that survive that sequence count as stored.
 * The collision tests build enemies and palms by hand and drive the bike's private trigger handler
 * through reflection, so no physics step is needed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The game's rules, tested on their own.
public abstract class RulesTest : GameTest
{
	/// <summary>
	/// The round is reached through the main menu, so ProgressManager and the menu are set up
	/// before the Game level loads.
	/// </summary>
	protected GameLogic startRound()
	{
		startToMainMenu();
		Application.LoadLevel("Game");
		// LoadLevel takes effect on a later frame, so the wait lets the new scene exist before its
		// camera is looked up.
		run("wait 2");
		return GameObject.Find("Main Camera").GetComponent<GameLogic>();
	}

	protected static string unlocked()
	{
		// Types of the unlocked achievements, joined in list order with commas, and an empty
		// string when none are unlocked. In the save test, unlocking indexes 2 and 7 is expected
		// to give "2,7".
		return string.Join(",", ProgressManager._achievements.Where(a => a._unlocked).Select(a => a._type));
	}

	protected string reported()
	{
		// Every "ACHIEVEMENT UNLOCKED: n" line in the log is kept in order, duplicates included. A
		// second report of the same achievement would therefore show up, for example as "0,4,0,4".
		return string.Join(",", Regex.Matches(log(), @"ACHIEVEMENT UNLOCKED: (\d+)").Select(m => m.Groups[1].Value));
	}
}

public class ProgressRulesTest : RulesTest
{
	/// <summary>
	/// Rows trace the streak. Yesterday with counter 3 gives reward 1 and counter 4. Yesterday with
	/// counter 7 wraps to 0. A three-day gap restarts at 0 with result 0. The same day gives -1 and
	/// leaves the counter alone.
	/// </summary>
	[Theory]
	[InlineData(0, 3, -1, 3)]	// the same day
	[InlineData(1, 3, 1, 4)]	// the next day
	[InlineData(1, 7, 1, 0)]	// the next day past the last table entry
	[InlineData(3, 5, 0, 0)]	// after a gap
	public void dailyRewardFollowsTheStreak(int daysAgo, int counter, int result, int counterAfter)
	{
		ProgressManager.initialize();
		// The date is set relative to now, so "days ago" is measured from the day the test runs.
		ProgressManager._lastRewardDate = DateTime.Now.AddDays(-daysAgo);
		ProgressManager._rewardCounter = counter;
		Assert.Equal(result, ProgressManager.checkDailyReward(null));
		Assert.Equal(counterAfter, ProgressManager._rewardCounter);
		if(result >= 0)
		{
			ProgressManager.applyDailyReward();
			// Coins must equal the table entry exactly, which holds only if initialize left both
			// coin totals at zero.
			Assert.Equal(ProgressManager._dailyRewards[counterAfter], ProgressManager._coins);
			Assert.Equal(ProgressManager._dailyRewards[counterAfter], ProgressManager._allTimeCoins);
			// Applying the reward has to record today, or the same-day check would offer it again.
			Assert.Equal(-1, ProgressManager.checkDailyReward(null));
		}
	}

	[Fact]
	public void aNewPlayerOwnsTheFirstItemsAndGetsTheFirstRewardOncePerDay()
	{
		ProgressManager.initialize();
		// Of the five slots, only the first bike and the first environment start owned.
		Assert.Equal(new[]{true, false, false, false, false}, ProgressManager._motorcyclesStatus);
		Assert.Equal(new[]{true, false, false, false, false}, ProgressManager._environmentStatus);
		Assert.Equal(1, ProgressManager.checkDailyReward(null));
		ProgressManager.applyDailyReward();
		ProgressManager.save();
		// Reset before reloading makes the 25 coins and the already-claimed day come from the
		// saved data, not from memory.
		reset();
		ProgressManager.initialize();
		Assert.Equal(25, ProgressManager._coins);
		Assert.Equal(-1, ProgressManager.checkDailyReward(null));
	}

	[Theory]
	[InlineData(true, 4, 1800)]
	[InlineData(false, 4, 2000)]
	public void aPurchaseNeedsThePriceAndAnItemNotOwned(bool bike, int type, int price)
	{
		ProgressManager.initialize();
		// Both delegates let one sequence of steps cover bikes and environments, with the row
		// choosing which.
		Func<bool> buy = () => bike ? ProgressManager.buyMotorcycle(type) : ProgressManager.buyEnvironment(type);
		Func<bool> owned = () => bike ? ProgressManager._motorcyclesStatus[type] : ProgressManager._environmentStatus[type];
		// One coin short must fail and leave the coins and the item unchanged. The exact price
		// must succeed and bring coins to 0.
		ProgressManager._coins = price - 1;
		Assert.False(buy());
		Assert.Equal(price - 1, ProgressManager._coins);
		Assert.False(owned());
		ProgressManager._coins = price;
		Assert.True(buy());
		Assert.Equal(0, ProgressManager._coins);
		Assert.True(owned());
		ProgressManager._coins = price * 2;
		// Buying an owned item fails and keeps the coins, even with twice the price available.
		Assert.False(buy());
		Assert.Equal(price * 2, ProgressManager._coins);
		// save() is never called here, so the purchase must be stored by the buy call itself.
		reset();
		ProgressManager.initialize();
		Assert.True(owned());
		Assert.Equal(0, ProgressManager._coins);
	}

	[Fact]
	public void aNewBikeIsAvailableOnlyWhenALockedOneIsAffordable()
	{
		ProgressManager.initialize();
		// Only bike 4 is locked, and its price in the purchase test is 1800, so 1799 coins are not
		// enough and 1800 are.
		ProgressManager._motorcyclesStatus = new[]{true, true, true, true, false};
		ProgressManager._coins = 1799;
		Assert.False(ProgressManager.newBikeAvailable());
		ProgressManager._coins = 1800;
		Assert.True(ProgressManager.newBikeAvailable());
		ProgressManager._motorcyclesStatus[4] = true;
		ProgressManager._coins = 5000;
		// With every bike owned, no amount of coins makes a new bike available.
		Assert.False(ProgressManager.newBikeAvailable());
	}

	[Fact]
	public void everySavedValueLoadsBack()
	{
		ProgressManager.initialize();
		ProgressManager._highScore = 1234;
		ProgressManager._coins = 567;
		ProgressManager._allTimeCoins = 8910;
		ProgressManager._milesDriven = 12.5f;
		ProgressManager._helpViewed = true;
		ProgressManager._motorcyclesStatus = new[]{true, false, true, false, true};
		ProgressManager._environmentStatus = new[]{true, true, false, false, true};
		ProgressManager._achievements[2]._unlocked = true;
		ProgressManager._achievements[7]._unlocked = true;
		DateTime date = new DateTime(2020, 3, 4, 5, 6, 7);
		ProgressManager._lastRewardDate = date;
		ProgressManager._rewardCounter = 5;
		ProgressManager._adsRemoved = true;
		// Saved under one language and loaded under another.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// The German culture writes decimals with a comma and dates in day-month order. A save
		// that depended on the current culture would not read back 12.5 miles or the date under US
		// English.
		ProgressManager.save();
		reset();
		CultureInfo.CurrentCulture = new CultureInfo("en-US");
		ProgressManager.initialize();
		Assert.Equal(1234, ProgressManager._highScore);
		Assert.Equal(567, ProgressManager._coins);
		Assert.Equal(8910, ProgressManager._allTimeCoins);
		Assert.Equal(12.5f, ProgressManager._milesDriven);
		Assert.True(ProgressManager._helpViewed);
		Assert.Equal(new[]{true, false, true, false, true}, ProgressManager._motorcyclesStatus);
		Assert.Equal(new[]{true, true, false, false, true}, ProgressManager._environmentStatus);
		Assert.Equal("2,7", unlocked());
		Assert.Equal(date, ProgressManager._lastRewardDate);
		Assert.Equal(5, ProgressManager._rewardCounter);
		Assert.True(ProgressManager._adsRemoved);
	}

	[Fact]
	public void anOlderSaveWithoutTheFifthBikeIsRemapped()
	{
		// PlayerPrefs is written directly in the older layout: four bike keys, two environment
		// keys, and a date in the current culture's text form.
		PlayerPrefs.SetInt("highScore", 700);
		PlayerPrefs.SetInt("coins", 40);
		PlayerPrefs.SetInt("allTimeCoins", 900);
		PlayerPrefs.SetFloat("milesDriven", 3.5f);
		PlayerPrefs.SetString("helpViewed", "True");
		string[] bikes = {"True", "False", "True", "True"};
		for(int i = 0; i < bikes.Length; i++)
		{
			PlayerPrefs.SetString("motorcycleStatus" + i, bikes[i]);
		}
		PlayerPrefs.SetString("environmentStatus0", "True");
		PlayerPrefs.SetString("environmentStatus1", "True");
		for(int i = 0; i < Achievement.TOTAL_ACHIEVEMENTS; i++)
		{
			PlayerPrefs.SetString("achievement" + i, (i == 1).ToString());
		}
		PlayerPrefs.SetString("lastRewardDate", DateTime.Now.AddDays(-1).ToString());
		PlayerPrefs.SetInt("rewardCounter", 2);
		PlayerPrefs.SetString("adsRemoved", "False");
		ProgressManager.initialize();
		// The old slots 0 to 2 keep their places, old slot 3 moves to slot 4, and the new slot 3
		// starts locked.
		Assert.Equal(new[]{true, false, true, false, true}, ProgressManager._motorcyclesStatus);
		Assert.Equal(new[]{true, true, false, false, false}, ProgressManager._environmentStatus);
		Assert.Equal("1", unlocked());
		// Yesterday's date with counter 2 still continues the streak, giving reward 1 and counter
		// 3.
		Assert.Equal(1, ProgressManager.checkDailyReward(null));
		Assert.Equal(3, ProgressManager._rewardCounter);
		// The start saved the five-slot layout, so the next load keeps the remapped bikes.
		reset();
		ProgressManager.initialize();
		Assert.Equal(new[]{true, false, true, false, true}, ProgressManager._motorcyclesStatus);
	}

	[Fact]
	public void endOfRoundAddsCoinsAndMilesAndOnlyRaisesTheHighScore()
	{
		ProgressManager.initialize();
		ProgressManager._highScore = 100;
		ProgressManager._coins = 5;
		ProgressManager._allTimeCoins = 50;
		ProgressManager._milesDriven = 1.5f;
		// 80 is below the high score of 100, so it stays. Coins go 5+10=15, all-time 50+10=60, and
		// miles 1.5+2.25=3.75, which is exact in binary floating point.
		ProgressManager.endOfRoundUpdate(80, 10, 2.25f);
		Assert.Equal(100, ProgressManager._highScore);
		Assert.Equal(15, ProgressManager._coins);
		Assert.Equal(60, ProgressManager._allTimeCoins);
		Assert.Equal(3.75f, ProgressManager._milesDriven);
		ProgressManager.endOfRoundUpdate(120, 0, 0f);
		Assert.Equal(120, ProgressManager._highScore);
	}
}

public class AchievementRulesTest : RulesTest
{
	/// <summary>
	/// Each pair of rows places one threshold between a failing and a passing value, counting the
	/// round on top of the totals. 1 unlocks between 499 and 500 coins (400+99 vs 400+100). 2
	/// unlocks at 1000 (900+99 vs 900+100). 5 unlocks at 100 miles (50+49.5 vs 50+50) and 6 at 300
	/// (250+49.5 vs 250+50). 7 unlocks between 1.99 and 2 miles without a hit. The last pair
	/// separates 3 by a single round coin.
	/// </summary>
	[Theory]
	[InlineData(400, 99, 50f, 49.5f, 1.99f, "")]
	[InlineData(400, 100, 50f, 50f, 2f, "1,5,7")]
	[InlineData(900, 99, 250f, 49.5f, 0f, "1,5")]
	[InlineData(900, 100, 250f, 50f, 0f, "1,2,5,6")]
	[InlineData(1500, 499, 0f, 0f, 0f, "1,2")]
	[InlineData(1500, 500, 0f, 0f, 0f, "1,2,3")]
	public void countedAchievementsUnlockAtTheirThresholds(int allTimeCoins, int roundCoins, float milesDriven, float roundMiles, float milesWithoutHit, string expected)
	{
		GameLogic gameLogic = startRound();
		ProgressManager._allTimeCoins = allTimeCoins;
		ProgressManager._milesDriven = milesDriven;
		ProgressManager.updateAchievements(false, roundCoins, false, roundMiles, milesWithoutHit, gameLogic);
		Assert.Equal(expected, unlocked());
		// The log must name exactly the unlocked achievements, in the same order.
		Assert.Equal(expected, reported());
	}

	[Fact]
	public void copAndCrashAchievementsUnlockOnTheirFlagsAndAreReportedOnce()
	{
		GameLogic gameLogic = startRound();
		ProgressManager.updateAchievements(false, 0, false, 0f, 0f, gameLogic);
		Assert.Equal("", unlocked());
		// The first and third flags unlock 0 and 4. Calling twice, with reported still giving
		// "0,4", shows an already unlocked achievement is not reported again.
		ProgressManager.updateAchievements(true, 0, true, 0f, 0f, gameLogic);
		ProgressManager.updateAchievements(true, 0, true, 0f, 0f, gameLogic);
		Assert.Equal("0,4", unlocked());
		Assert.Equal("0,4", reported());
	}
}

public class CollisionRulesTest : RulesTest
{
	GameLogic _gameLogic;
	Motorcycle _bike;

	/// <summary>
	/// xUnit builds a new instance for each test, so every collision test starts with its own fresh
	/// round.
	/// </summary>
	public CollisionRulesTest()
	{
		_gameLogic = startRound();
		_bike = _gameLogic._motorcycle;
	}

	Collider car(float x, float z, float speed, float mass, bool cop = false)
	{
		GameObject body = new GameObject("TestCar");
		body.transform.position = new Vector3(x, 0f, z);
		Collider collider = body.AddComponent<BoxCollider>();
		Enemy enemy = body.AddComponent<Enemy>();
		enemy._container = body;
		enemy._mass = mass;
		enemy._isCop = cop;
		typeof(Enemy).GetField("_speed", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(enemy, speed);
		body.AddComponent<EnemyCollider>()._enemy = enemy;
		return collider;
	}

	// The damage one stay frame does to a full-health bike at the origin.
	float hit(Collider other, float bikeSpeed = 1.2f, float bikeMass = 250f, float health = 100f)
	{
		// The bike sits at the origin, so the other object's x position alone decides which side
		// it is on.
		_bike._container.transform.position = Vector3.zero;
		_bike._speed = bikeSpeed;
		_bike._mass = bikeMass;
		_bike.health = health;
		// OnTriggerStay is a private Unity message, invoked directly for exactly one frame.
		typeof(MotorcycleCollider).GetMethod("OnTriggerStay", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(_bike.GetComponent<MotorcycleCollider>(), new object[]{other});
		return health - _bike.health;
	}

	[Fact]
	public void damageGrowsWithTheSpeedAndMassDifferences()
	{
		// Hits count only while the game is not paused, which the cop test checks.
		_gameLogic.isPaused = false;
		// Equal speeds give no damage however different the masses are, and equal masses give none
		// at any speed gap.
		Assert.Equal(0f, hit(car(2f, 0f, 1.2f, 1500f)));
		Assert.Equal(0f, hit(car(2f, 0f, 0.7f, 250f)));
		// sqrt(|speed diff| × |mass diff| × 0.00005) × 50 × the bike's hit ratio 0.5
		Assert.Equal(4.419f, hit(car(2f, 0f, 0.7f, 1500f)), 3);
		// Speed gap 1.0 and mass gap 1250 give sqrt(0.0625)=0.25, times 50 is 12.5, times 0.5 is
		// 6.25. The gap 0.5 above gives sqrt(0.03125)≈0.1768, leading to 4.419. The third argument
		// is the decimal precision.
		Assert.Equal(6.25f, hit(car(2f, 0f, 0.2f, 1500f)), 3);
	}

	[Fact]
	public void aPalmDamagesAndTheLastHealthStartsTheCrash()
	{
		_gameLogic.isPaused = false;
		GameObject body = new GameObject("TestPalm");
		body.transform.position = new Vector3(1f, 0f, 0f);
		Collider collider = body.AddComponent<BoxCollider>();
		Palm palm = body.AddComponent<Palm>();
		palm._container = body;
		body.AddComponent<PalmCollider>()._palm = palm;
		Assert.Equal(6.124f, hit(collider), 3);
		Assert.False(_bike._advancedHitPlay);
		// Damage is capped at the remaining health: 5 health loses exactly 5, not 6.124, and
		// reaching zero starts the crash.
		Assert.Equal(5f, hit(collider, health: 5f));
		Assert.True(_bike._advancedHitPlay);
	}

	[Theory]
	[InlineData(2f, 1f, -1f)]
	[InlineData(-2f, -1f, 1f)]
	public void theObjectsSideDecidesTheKnockBack(float x, float z, float direction)
	{
		_gameLogic.isPaused = false;
		// The car starts at the origin, so the signs alone show the direction of the knock-back. A
		// car on the right pushes the bike to negative x with negative Y and positive Z rotation,
		// and the mirrored row flips all three.
		hit(car(x, z, 0.5f, 1500f));
		Assert.Equal(direction, Math.Sign(_bike._container.transform.position.x));
		Assert.Equal(direction, Math.Sign(_bike._rotationY));
		Assert.Equal(-direction, Math.Sign(_bike._rotationZ));
	}

	[Fact]
	public void aCopHitCountsOnlyWhilePlaying()
	{
		Assert.True(_gameLogic.isPaused);	// the help screen of the first round
		_gameLogic._milesWithoutHit = 1.5f;
		// While paused, a cop hit does no damage, sets no flag and keeps the miles without a hit.
		Assert.Equal(0f, hit(car(2f, 0f, 0.5f, 1600f, true)));
		Assert.False(_gameLogic._hitTheCop);
		Assert.Equal(1.5f, _gameLogic._milesWithoutHit);
		_gameLogic.isPaused = false;
		// A non-cop hit while playing resets the miles without a hit but does not set the cop
		// flag.
		hit(car(2f, 0f, 0.5f, 1500f));
		Assert.False(_gameLogic._hitTheCop);
		Assert.Equal(0f, _gameLogic._milesWithoutHit);
		Assert.True(hit(car(2f, 0f, 0.5f, 1600f, true)) > 0f);
		Assert.True(_gameLogic._hitTheCop);
	}
}

public class LaneRulesTest : RulesTest
{
	[Theory]
	[InlineData(1, -3f)]
	[InlineData(2, 0f)]
	[InlineData(3, 3f)]
	[InlineData(4, 1f)]
	public void eachLaneHasItsCentre(int lane, float x)
	{
		// Centres sit 3 apart, with lane 2 at 0.
		Assert.Equal(x, CustomTerrain.getXPositionByLane(lane));
	}

	[Theory]
	[InlineData(-2.6f, 1)]
	[InlineData(0.4f, 2)]
	[InlineData(2.6f, 3)]
	[InlineData(1.6f, 1)]
	public void aDriftedPositionMapsToItsLane(float x, int lane)
	{
		// Positions drifted 0.4 from a centre still map to that centre's lane.
		Assert.Equal(lane, CustomTerrain.getLaneByXPosition(x));
	}

	[Fact]
	public void otherLanesAreEitherOfTheOthersOrTheNearest()
	{
		for(int lane = 1; lane <= 3; lane++)
		{
			// The draws are random. With 200 samples, both other lanes should appear, and the
			// current lane must never appear.
			int[] others = Enumerable.Range(0, 200).Select(_ => CustomTerrain.getOtherLane(lane)).Distinct().OrderBy(l => l).ToArray();
			Assert.Equal(new[]{1, 2, 3}.Where(l => l != lane), others);
		}
		// From the middle lane the nearest other lane may be either side. From an edge lane it is
		// always lane 2.
		Assert.Equal(new[]{1, 3}, Enumerable.Range(0, 200).Select(_ => CustomTerrain.getOtherNearestLane(2)).Distinct().OrderBy(l => l));
		for(int i = 0; i < 50; i++)
		{
			Assert.Equal(2, CustomTerrain.getOtherNearestLane(1));
			Assert.Equal(2, CustomTerrain.getOtherNearestLane(3));
		}
	}

	[Fact]
	public void randomLanesStayInTheirRanges()
	{
		int[] lanes = Enumerable.Range(0, 1000).Select(_ => CustomTerrain.getRandomLane()).ToArray();
		Assert.All(lanes, lane => Assert.InRange(lane, 1, 3));
		// Superset takes the larger set first, so this checks that the drawn lanes are within 1 to
		// 3, not that all of them appear.
		Assert.Superset(new[]{1, 2, 3}.ToHashSet(), lanes.ToHashSet());
		int[] menuLanes = Enumerable.Range(0, 1000).Select(_ => CustomTerrain.getRandomLaneInMenu()).ToArray();
		Assert.All(menuLanes, lane => Assert.InRange(lane, 1, 3));
		// In the menu only lanes 2 and 3 may be drawn.
		Assert.Superset(new[]{2, 3}.ToHashSet(), menuLanes.ToHashSet());
	}
}

public class IntersectionRulesTest : RulesTest
{
	static Collider box(float x, float z)
	{
		GameObject body = new GameObject("Box");
		body.transform.position = new Vector3(x, 0f, z);
		// A default box collider is a unit cube, so boxes 0.5 apart overlap and boxes 3 apart do
		// not.
		return body.AddComponent<BoxCollider>();
	}

	[Fact]
	public void anyOverlappingPairCounts()
	{
		Assert.True(IntersectionTest.testTwoObjects(new[]{box(0f, 0f)}, new[]{box(0.5f, 0f)}));
		Assert.False(IntersectionTest.testTwoObjects(new[]{box(0f, 0f)}, new[]{box(3f, 0f)}));
		Collider[] several = {box(0f, 10f), box(0f, 20f), box(0f, 30f)};
		// One overlapping pair is enough: the box at (0.5, 30.5) overlaps the one at (0, 30),
		// while (5, 0) overlaps nothing.
		Assert.True(IntersectionTest.testTwoObjects(several, new[]{box(5f, 0f), box(0.5f, 30.5f)}));
		Assert.False(IntersectionTest.testTwoObjects(several, new[]{box(5f, 0f), box(5f, 30f)}));
	}
}

public class StoreRulesTest : RulesTest
{
	/// <summary>
	/// A null first column takes the Android path. Otherwise the Windows Phone path runs, and its
	/// success field must be "YES". Unknown product ids and failed purchases credit nothing.
	/// </summary>
	[Theory]
	[InlineData(null, "crazycar_500", 500, false)]
	[InlineData(null, "crazycar_1500", 1500, false)]
	[InlineData(null, "crazycar_4500", 4500, false)]
	[InlineData(null, "crazycar_noads", 0, true)]
	[InlineData(null, "crazycar_5000", 0, false)]
	[InlineData("YES", "1500coins_beta", 1500, false)]
	[InlineData("YES", "removeads", 0, true)]
	[InlineData("NO", "500coins_beta", 0, false)]
	public void purchaseCallbacksCreditOnlyAKnownPaidProduct(string wp8Success, string product, int coins, bool adsRemoved)
	{
		startToMainMenu();
		// Coins are read after reaching the menu, so whatever the player holds then does not upset
		// the comparison.
		int before = ProgressManager._coins;
		if(wp8Success == null)
		{
			StoreManager.instance.androidPurchaseCallback(product);
		}
		else
		{
			StoreManager.instance.wp8PurchaseCallback(null, new PurchaseEventArgs{productId = product, success = wp8Success});
		}
		Assert.Equal(before + coins, ProgressManager._coins);
		Assert.Equal(before + coins, ProgressManager._allTimeCoins);
		Assert.Equal(adsRemoved, ProgressManager._adsRemoved);
		// No save() is called, so the credit and the ad removal must be stored by the callback
		// itself.
		reset();
		ProgressManager.initialize();
		Assert.Equal(before + coins, ProgressManager._coins);
		Assert.Equal(adsRemoved, ProgressManager._adsRemoved);
	}
}
