/*
 * Plays rounds from the main menu and checks speed, health, score and coins by parsing the HUD
 * lines that UI.show lists. Input goes through the host's commands (tap, down, up, tilt, key,
 * wait), while pick-ups, hits and crashes are forced by placing prefab copies at the bike or by
 * setting Motorcycle fields; private GameLogic fields are read by reflection. Cases that call
 * reset in the middle start a second game that keeps only what was saved to PlayerPrefs.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// A round of play, each case started from level 0 and played through the menu's buttons.
public class RoundTest : GameTest
{
	// Play, the daily reward when it comes, the environment and bike pickers' go buttons; then the
	// help screen's button if asked.
	void startRound(bool passHelp = true)
	{
		startToMainMenu();
		tap("btn_play.png");
		run("wait 10");
		if(shows("DAILY REWARD"))
		{
			tap("btn_next.png");
			run("wait 10");
		}
		tap("btn_next.png");
		run("wait 20");
		tap("btn_next.png");
		run("wait 20");
		// HOW TO PLAY appears on a first round; once it has been passed, a round after reset
		// starts without it.
		if(passHelp && shows("HOW TO PLAY"))
		{
			tap("btn_next.png");
		}
	}

	GameLogic game()
	{
		return GameObject.Find("Main Camera").GetComponent<GameLogic>();
	}

	float bikeX()
	{
		return game()._motorcycle._container.transform.position.x;
	}

	// The number in the nth HUD line that matches the pattern.
	int hud(string pattern, int nth = 0)
	{
		// Runs the pattern over every shown line, parses group 1 of each match and takes the nth;
		// score and coins share one pattern and differ only by order, and ElementAt throws when
		// fewer lines match.
		return show().Select(line => Regex.Match(line, pattern)).Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ElementAt(nth);
	}

	int mph() { return hud(@"^text ""(\d+) mph"""); }
	int health() { return hud(@"^text ""HEALTH: (\d+)"""); }
	int score() { return hud(@"^text ""(\d+)"""); }
	int coins() { return hud(@"^text ""(\d+)""", 1); }

	// Presses and holds the centre of the nth visible thing whose line holds the fragment.
	void hold(string fragment, int nth = 0)
	{
		run("down " + centre(fragment, nth));
	}

	// Puts a copy of the prefab at the bike, as if it had driven into it.
	void atBike(Component prefab)
	{
		// Instantiate names the copy with a (Clone) suffix, which onRoad searches for.
		Component copy = (Component)Object.Instantiate(prefab);
		copy.transform.position = game()._motorcycle._container.transform.position;
		copy.gameObject.SetActive(true);
	}

	static object field(object target, string name)
	{
		// Reads only non-public instance fields of the object's own type; a wrong name gives a
		// null FieldInfo and so a NullReferenceException.
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	// Whether any of the pools' copies of these prefabs is out on the road.
	static bool onRoad(params string[] names)
	{
		return names.Any(name => GameObject.Find(name + "(Clone)") != null);
	}

	// The roadside slot that GameLogic last picked.
	OtherEnvironmentObject roadside()
	{
		return ((System.Collections.Generic.List<OtherEnvironmentObject>)field(game(), "_otherEnvironmentObjectsPool"))[(int)field(game(), "_oeoIndex")];
	}

	static readonly string[] ENEMIES = {"Enemy1", "Enemy2", "Enemy3", "Enemy4", "EnemyCop"};

	// The last health gone: the bike is out of control and rolls to a stop.
	void crash()
	{
		// Zero health together with the hit flag; 40 frames are enough for the roll to stop and
		// the lose screen to show.
		game()._motorcycle.health = 0f;
		game()._motorcycle._advancedHitPlay = true;
		run("wait 40");
	}

	float alpha(string fragment)
	{
		Match match = Regex.Match(show().First(line => line.Contains(fragment)), @"alpha ([\d.]+)$");
		// A line with no alpha suffix counts as fully opaque.
		return match.Success ? float.Parse(match.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) : 1f;
	}

	[Fact]
	public void theBikeRidesThroughTraffic()
	{
		startRound();
		int start = mph();
		run("wait 30");
		Assert.True(mph() > start, "no acceleration: " + mph());
		// No traffic in the first 30 frames and difficulty still 0; after 90 frames the speed has
		// reached 120.
		Assert.False(onRoad(ENEMIES));
		Assert.Equal(0, (int)field(game(), "_difficultyLevel"));
		run("wait 60");
		Assert.Equal(120, mph());
		float x = bikeX();
		run("tilt 0.5", "wait 10", "tilt 0");
		Assert.True(bikeX() > x + 1f, "no steering: " + bikeX());
		hold("btn_up_big.png");
		run("wait 30");
		Assert.True(mph() > 130, "no nitro: " + mph());
		run("up");
		int fast = mph();
		// The second btn_up_big.png is the brake: holding it for 10 frames must cut more than 30
		// mph.
		hold("btn_up_big.png", 1);
		run("wait 10");
		Assert.True(mph() < fast - 30, "no brake: " + mph());
		run("up");
		Assert.True(onRoad(ENEMIES), "no traffic");
		Assert.True(onRoad("Palm1", "Palm2") && onRoad("Coin"), "no palms or coins");
		Assert.True((int)field(game(), "_difficultyLevel") > 0);
		// Every roadside timer has run out: the bridge's turn comes first, then a house's.
		game()._motorcycle._coveredDistance += 1000f;
		run("wait 1");
		Assert.True(roadside()._isBridge);
		run("wait 1");
		Assert.True(roadside()._isHouse);
	}

	[Fact]
	public void pickUpsGiveScoreCoinsAndHealth()
	{
		startRound();
		run("wait 90");
		int before = score();
		run("wait 1");
		// The step is what one frame of driving adds, so the coin's own score is the gain beyond
		// it, about 10.
		int step = score() - before;
		before = score();
		atBike(game()._coinPrefab);
		run("wait 1");
		Assert.InRange(score() - before - step, 9, 11);
		Assert.Equal(1, coins());
		game()._motorcycle.health = 50f;
		// Health set to 50 so that the pack's 20 shows as 70.
		atBike(game()._healthPackPrefab);
		run("wait 1");
		Assert.Equal(70, health());
	}

	[Fact]
	public void enemiesHurtAndKnockTheBike()
	{
		startRound();
		run("wait 60");
		float x = bikeX();
		Assert.Null(GameObject.Find("SparksBurst(Clone)"));
		atBike(game()._enemy1Prefab);
		// Three frames after the hit there is damage, a sideways knock and sparks; the sparks are
		// gone 30 frames later.
		run("wait 3");
		Assert.True(health() < 100, "no damage");
		Assert.True(Mathf.Abs(bikeX() - x) > 0.1f, "no knock-back");
		Assert.NotNull(GameObject.Find("SparksBurst(Clone)"));
		Assert.False(game()._hitTheCop);
		run("wait 30");
		Assert.Null(GameObject.Find("SparksBurst(Clone)"));
		atBike(game()._enemyCopPrefab);
		run("wait 1");
		Assert.True(game()._hitTheCop);
	}

	[Fact]
	public void pauseAndHelpHoldTheRound()
	{
		startRound(false);
		Assert.True(shows("HOW TO PLAY"));
		int held = score();
		run("wait 30");
		Assert.Equal(held, score());
		tap("btn_next.png");
		run("wait 30");
		Assert.False(shows("HOW TO PLAY"));
		int before = score();
		tap("btn_pause.png");
		Assert.True(shows("PAUSED") && !shows(" mph"));
		run("wait 30");
		tap("btn_play.png");
		Assert.False(shows("PAUSED"));
		int paused = score() - before;
		run("wait 34");
		// Score gained across the pause must be under a third of the gain in the 34 frames after
		// it.
		Assert.True(paused * 3 < score() - before - paused, "the round went on in the pause");
		run("key escape");
		Assert.True(shows("PAUSED"));
		run("key escape");
		Assert.True(shows(" mph") && !shows("PAUSED"));
		reset();
		startRound(false);
		Assert.False(shows("HOW TO PLAY"));
		Assert.True(mph() > 0);
	}

	[Fact]
	public void aCrashEndsTheRoundOnTheLoseScreen()
	{
		startRound();
		run("wait 30");
		ProgressManager._coins = 300;
		game()._motorcycle.health = 1f;
		atBike(game()._enemy1Prefab);
		// Health 1 and one enemy hit end the round; the saved coins stay at the 300 set before it.
		run("wait 40");
		Assert.True(shows("GAME OVER") && shows("COINS: 0") && shows("NEW BIKE AVAILABLE!"));
		int final = hud(@"^text ""SCORE: (\d+)""");
		Assert.True(final > 0);
		Assert.Equal(final, PlayerPrefs.GetInt(SaveKeys.INT_HIGH_SCORE));
		Assert.Equal(300, PlayerPrefs.GetInt(SaveKeys.INT_COINS));
		Assert.False(shows("btn_tv.png"));
		// The video ad button shows only after this callback answers YES; the reward callback then
		// adds 50 and hides it.
		StoreManager.instance.videoAdCallback("YES");
		tap("btn_tv.png");
		Assert.Contains("Java call: showVideoAd()", log());
		StoreManager.instance.rewardVideoAd("YES");
		Assert.True(shows("COINS: 0 + 50") && !shows("btn_tv.png"));
		reset();
		startRound();
		// The 300 plus the 50 from the video ad, kept across the restart, with no second daily
		// reward on the same day.
		Assert.Equal(350, ProgressManager._coins);
		crash();
		tap("btn_restart.png");
		run("wait 30");
		Assert.True(shows("HEALTH: 100") && mph() > 0 && !shows("GAME OVER"));
		crash();
		tap("btn_back.png");
		run("wait 10");
		Assert.True(shows("ENVIRONMENT"));
	}

	[Fact]
	public void aCrashUnlocksFirstBlood()
	{
		startRound();
		run("wait 90");
		Assert.False(shows("FIRST BLOOD"));
		game()._motorcycle.health = 0f;
		game()._motorcycle._advancedHitPlay = true;
		run("wait 5");
		float faint = alpha("FIRST BLOOD");
		run("wait 10");
		Assert.True(alpha("FIRST BLOOD") > faint);
		run("wait 30");
		Assert.True(shows("GAME OVER"));
		reset();
		startToMainMenu();
		Assert.True(ProgressManager.getAchievementStatus(Achievement.ACHIEVEMENT_FIRST_BLOOD));
		Assert.False(ProgressManager.getAchievementStatus(Achievement.ACHIEVEMENT_HIT_THE_COP));
	}

	[Fact]
	public void theRoundEndsWithAFullScreenAdUnlessAdsWereRemoved()
	{
		startRound();
		// Marks the log's length so that only the calls made after it are searched.
		int from = log().Length;
		crash();
		Assert.Contains("Java call: chartboostShowAd()", log().Substring(from));
		ProgressManager._adsRemoved = true;
		tap("btn_restart.png");
		run("wait 10");
		Assert.True(shows(" mph"));
		from = log().Length;
		crash();
		Assert.True(shows("GAME OVER"));
		Assert.DoesNotContain("chartboostShowAd", log().Substring(from));
	}
}
