/*
 * Keeps the player's progress in static fields and persists it through PlayerPrefs: scores, coins,
 * miles, motorcycle and environment unlocks, achievements, the daily reward streak and the ads
 * flag. initialize() must run first; it loads stored values, or sets defaults when the three core
 * keys are absent, and then saves. Booleans are stored as strings and read back with
 * Convert.ToBoolean, and arrays are stored under a key prefix plus an index. The purchase methods
 * deduct coins and save at once. endOfRoundUpdate, updateAchievements and applyDailyReward change
 * memory only, so their caller must save.
 */
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Keys beginning with NA_ take an index suffix. For example, NA_MOTORCYCLE_STATUS with index 2
/// becomes "motorcycleStatus2".
/// </summary>
public class SaveKeys
{
	public const string INT_HIGH_SCORE = "highScore";
	public const string INT_COINS = "coins";
	public const string INT_ALL_TIME_COINS = "allTimeCoins";
	public const string FLOAT_MILES_DRIVEN = "milesDriven";
	public const string BOOL_HELP_VIEWED = "helpViewed";
	
	public const string NA_MOTORCYCLE_STATUS = "motorcycleStatus";
	public const string NA_ENVIRONMENT_STATUS = "environmentStatus";
	public const string NA_ACHIEVEMENT = "achievement";
	
	public const string DATE_LAST_REWARD_DATE = "lastRewardDate";
	public const string INT_REWARD_COUNTER = "rewardCounter";

	public const string BOOL_ADS_REMOVED = "adsRemoved";
}

/// <summary>
/// _type matches this entry's index in ProgressManager._achievements.
/// </summary>
public class Achievement
{
	/// <summary>
	/// Sizes the achievement arrays on both the init and the load path, so a new achievement
	/// constant needs this count raised.
	/// </summary>
	public const int TOTAL_ACHIEVEMENTS = 8;
	
	public const int ACHIEVEMENT_HIT_THE_COP = 0; 
	public const int ACHIEVEMENT_COLLECT_500_COINS = 1; 
	public const int ACHIEVEMENT_COLLECT_1000_COINS = 2; 
	public const int ACHIEVEMENT_COLLECT_2000_COINS = 3; 
	public const int ACHIEVEMENT_FIRST_BLOOD = 4; 
	public const int ACHIEVEMENT_DRIVE_100_MILES = 5; 
	public const int ACHIEVEMENT_DRIVE_300_MILES = 6; 
	public const int ACHIEVEMENT_TWO_MILES_WITHOUT_HIT = 7; 
	
	
	public int _type;
	public bool _unlocked;
	
	public Achievement(int type, bool unlocked)
	{
		_type = type;
		_unlocked = unlocked;
	}
}

public class ProgressManager : MonoBehaviour
{
	public static int					_highScore;
	public static int					_coins;
	public static int					_allTimeCoins;
	public static float					_milesDriven;
	public static bool					_helpViewed;
	
	public static bool[]				_motorcyclesStatus;
	public static bool[]				_environmentStatus;
	public static Achievement[]			_achievements;
	
	public static DateTime	_lastRewardDate;
	public static int		_rewardCounter;

	public static bool		_adsRemoved;
	

	/// <summary>
	/// Indexed by motorcycle type. Type 0 costs nothing and is the bike unlocked by default.
	/// </summary>
	private static int[] _motorcyclesCost = 	new int[]{0, 300, 700, 1200, 1800, 1400, 1600, 1600, 2000};
	
	private static int[] _environmentCost = 	new int[]{0, 500, 1000, 1500, 2000};
	
	/// <summary>
	/// Indexed by _rewardCounter. The reward doubles each consecutive day, from 25 up to 3200, and
	/// the counter then wraps back to 0.
	/// </summary>
	public static int[] _dailyRewards =			new int[]{25, 50, 100, 200, 400, 800, 1600, 3200};
	
	public static string[] _inappCost = 		new string[]{"$1.99", "$1.99", "$3.99", "$7.99"};

	///SETTINGS
	public static bool	_slowDevice = false;
	/// <summary>
	/// These settings are not written by save(), so they start from these initial values on every
	/// launch.
	/// </summary>
	public static bool	_shadowEnabled = true;
	public static int	_quality = 2;
	
	public static bool	soundEnabled = true;
	
	public static void initialize()
	{
		// Only these three keys decide whether to load, and loadValues then reads most other keys
		// without checking them.
		bool initValuesAlreadyPresent = (
			PlayerPrefs.HasKey(SaveKeys.INT_HIGH_SCORE) &&
			PlayerPrefs.HasKey(SaveKeys.INT_COINS) &&
			PlayerPrefs.HasKey(SaveKeys.INT_ALL_TIME_COINS));
		
		
		if (initValuesAlreadyPresent)
		{
			loadValues();
		}
		else
		{
			initValues();
		}
		
		// Saving right after loading or defaulting writes every key, so the next launch finds a
		// complete set.
		save();
	}
	
	private static void initValues()
	{
		Debug.Log("Init Defaults");
		_highScore = 0;
		_coins = 0;
		_allTimeCoins = 0;
		_milesDriven = 0;
		_helpViewed = false;
	
	
		// Five motorcycles, of which only index 0 starts unlocked. Environments follow the same
		// pattern below.
		_motorcyclesStatus = new bool[5];
		
		for(int i = 0 ; i < _motorcyclesStatus.Length; i++)
		{
			if (i == 0)
			{
				_motorcyclesStatus[i] = true;
			}else
			{
				_motorcyclesStatus[i] = false;
			}
		}
		
		_environmentStatus = new bool[CustomEnvironment.TOTAL_TYPES];
		
		for(int i = 0 ; i < _environmentStatus.Length; i++)
		{
			if (i == 0)
			{
				_environmentStatus[i] = true;
			}else
			{
				_environmentStatus[i] = false;
			}
		}
		
		_achievements = new Achievement[Achievement.TOTAL_ACHIEVEMENTS];
		for(int i = 0 ; i < _achievements.Length ; i++)
		{
			_achievements[i] = new Achievement(i, false);
		}
		
		// A last reward dated yesterday makes the first checkDailyReward take the consecutive-day
		// branch. The counter then goes from -1 to 0, so the first reward is 25.
		_lastRewardDate = DateTime.Now.AddDays(-1d);
		
		_rewardCounter = -1;
		
		_adsRemoved = false;
	}
	
	
	private static void loadValues()
	{
		_highScore = PlayerPrefs.GetInt(SaveKeys.INT_HIGH_SCORE);
		_coins = PlayerPrefs.GetInt(SaveKeys.INT_COINS);
		_allTimeCoins = PlayerPrefs.GetInt(SaveKeys.INT_ALL_TIME_COINS);
		_milesDriven = PlayerPrefs.GetFloat(SaveKeys.FLOAT_MILES_DRIVEN);
		_helpViewed = Convert.ToBoolean(PlayerPrefs.GetString(SaveKeys.BOOL_HELP_VIEWED));
		
		_motorcyclesStatus = new bool[5];
		
		// A key at index 4 means all five flags were saved, so they are read one to one.
		if (PlayerPrefs.HasKey(SaveKeys.NA_MOTORCYCLE_STATUS + 4))
		{	
			for(int  i = 0  ; i < _motorcyclesStatus.Length ; i++)
			{
				_motorcyclesStatus[i] = Convert.ToBoolean(PlayerPrefs.GetString(SaveKeys.NA_MOTORCYCLE_STATUS + i));
			}	
		}
		else
		{
			// Otherwise an older four-key layout is mapped: slots 0–2 come from keys 0–2, slot 3
			// starts locked, and slot 4 reads key 3.
			for(int i = 0; i < 5; i++)
			{
				if (i < 3)
				{
					_motorcyclesStatus[i] = Convert.ToBoolean(PlayerPrefs.GetString(SaveKeys.NA_MOTORCYCLE_STATUS + i));
				}
				else if (i == 3)
				{
					_motorcyclesStatus[i] = false;		
				}
				else if (i > 3 && i < 6)
				{
					_motorcyclesStatus[i] = Convert.ToBoolean(PlayerPrefs.GetString(SaveKeys.NA_MOTORCYCLE_STATUS + (i-1)));
				}
				else if (i == 6)
				{
					_motorcyclesStatus[i] = false;		
				}
				else if (i > 6)
				{
					_motorcyclesStatus[i] = Convert.ToBoolean(PlayerPrefs.GetString(SaveKeys.NA_MOTORCYCLE_STATUS + (i-2)));
				}
				
			}
			
		}
		
		
		_environmentStatus = new bool[CustomEnvironment.TOTAL_TYPES];
			
		for(int i = 0; i < CustomEnvironment.TOTAL_TYPES ; i++)
		{
			// Environments without a stored key load as locked.
			if (PlayerPrefs.HasKey(SaveKeys.NA_ENVIRONMENT_STATUS + i))
			{
				_environmentStatus[i] = Convert.ToBoolean(PlayerPrefs.GetString(SaveKeys.NA_ENVIRONMENT_STATUS + i));		
			}
			else
			{
				_environmentStatus[i] = false;
			}
		}
		
		
		_achievements = new Achievement[Achievement.TOTAL_ACHIEVEMENTS];
		for(int i = 0 ; i < _achievements.Length ; i++)
		{
			// The achievement keys are read without an existence check.
			_achievements[i] = new Achievement(i, Convert.ToBoolean(PlayerPrefs.GetString(SaveKeys.NA_ACHIEVEMENT + i)));
		}
		
		// Parsed with the invariant culture, matching how save() writes it.
		_lastRewardDate = DateTime.Parse(PlayerPrefs.GetString(SaveKeys.DATE_LAST_REWARD_DATE), CultureInfo.InvariantCulture);
		_rewardCounter = PlayerPrefs.GetInt(SaveKeys.INT_REWARD_COUNTER);
		
		_adsRemoved = Convert.ToBoolean(PlayerPrefs.GetString(SaveKeys.BOOL_ADS_REMOVED));
		
		Debug.Log("Game Loaded");
	}
	
	public static void save()
	{
		PlayerPrefs.SetInt(SaveKeys.INT_HIGH_SCORE, _highScore);     
		PlayerPrefs.SetInt(SaveKeys.INT_COINS, _coins);
		PlayerPrefs.SetInt(SaveKeys.INT_ALL_TIME_COINS, _allTimeCoins);
		PlayerPrefs.SetFloat(SaveKeys.FLOAT_MILES_DRIVEN, _milesDriven);
		PlayerPrefs.SetString(SaveKeys.BOOL_HELP_VIEWED, _helpViewed.ToString());

		// save() walks all three arrays, so it needs initialize() to have filled them beforehand.
		for (int i = 0; i < _motorcyclesStatus.Length; i++)
		{
			PlayerPrefs.SetString(SaveKeys.NA_MOTORCYCLE_STATUS + i, _motorcyclesStatus[i].ToString());
			
		}

		for (int i = 0; i <_environmentStatus.Length; i++)
		{
			PlayerPrefs.SetString(SaveKeys.NA_ENVIRONMENT_STATUS + i, _environmentStatus[i].ToString());
		}
		
		for (int i = 0; i < _achievements.Length; i++)
		{
			PlayerPrefs.SetString(SaveKeys.NA_ACHIEVEMENT + i, _achievements[i]._unlocked.ToString());
		}
		
		// Stored with the invariant culture, so a change of the device's language keeps it readable.
		PlayerPrefs.SetString(SaveKeys.DATE_LAST_REWARD_DATE, _lastRewardDate.ToString(CultureInfo.InvariantCulture));
		PlayerPrefs.SetInt(SaveKeys.INT_REWARD_COUNTER, _rewardCounter);

		PlayerPrefs.SetString(SaveKeys.BOOL_ADS_REMOVED, _adsRemoved.ToString());

		Debug.Log("Game Saved");
	}
	
	//ACHIEVEMENTS
	
	public static bool getAchievementStatus(int type)
	{
		// type must be one of the Achievement constants, 0 to 7. Any other value throws
		// IndexOutOfRangeException.
		return _achievements[type]._unlocked;
	}
	
	///MOTORCYCLES
	public static int getMotorcycleCost(int type)
	{
		return _motorcyclesCost[type];
	}
	
	public static bool buyMotorcycle(int type)
	{
		// A purchase needs both enough coins and a bike not yet owned. For example, with 500
		// coins, buying type 1 (cost 300) succeeds and leaves 200. A second attempt then fails
		// because the bike is owned.
		bool ableToBuy = ableToBuyMotorcycle(type) && !_motorcyclesStatus[type];
		
		if (ableToBuy)
		{
			_motorcyclesStatus[type] = true;
			_coins -= getMotorcycleCost(type);
			save();
			return true;
		}
		
		return false;
	}
	
	public static bool ableToBuyMotorcycle(int type)
	{
		// An exact balance is enough: 700 coins buys type 2, because 700 − 700 = 0 is not
		// negative.
		return (_coins - getMotorcycleCost(type)) >= 0 ? true : false;
	}
	
	public static bool getMotorcycleUnlockedStatus(int type)
	{
		return _motorcyclesStatus[type];
	}
	
	public static bool newBikeAvailable()
	{
		// Scans the five bikes in order and stops at the first locked one the player can afford.
		for(int i = 0 ; i < 5 ; i++)
		{
			if (!getMotorcycleUnlockedStatus(i) && ableToBuyMotorcycle(i))
			{
				return true;
			}
		}
		
		return false;
	}
	
	///ENVIRONMENT
	public static int getEnvironmentCost(int type)
	{
		return _environmentCost[type];
	}
	
	public static bool buyEnvironment(int type)
	{
		// Same rule as buyMotorcycle, using the environment costs and flags.
		bool ableToBuy = ableToBuyEnvironment(type) && !_environmentStatus[type];
		
		if (ableToBuy)
		{
			_environmentStatus[type] = true;
			_coins -= getEnvironmentCost(type);
			save();
			return true;
		}
		
		return false;
	}
	
	public static bool ableToBuyEnvironment(int type)
	{
		return (_coins - getEnvironmentCost(type)) >= 0 ? true : false;
	}
	
	public static bool getEnvironmentUnlockedStatus(int type)
	{
		return _environmentStatus[type];
	}
	
	////DAILY AWARD
	public static int checkDailyReward(MenuLogic menuLogic)
	{
		// Days are compared through their local long-date strings, so only the calendar day
		// counts, not elapsed hours. A return of -1 means claimed today, 1 means a consecutive
		// day, and 0 means the streak broke. This method leaves _lastRewardDate unchanged; only
		// applyDailyReward moves it.
		if (_lastRewardDate.ToLongDateString() == DateTime.Now.ToLongDateString())
		{
			Debug.Log("ALREADY GOT AWARD TODAY");
			return -1;
		}
		else if (_lastRewardDate.AddDays(1d).ToLongDateString() == DateTime.Now.ToLongDateString())
		{
			Debug.Log("COUNTER INCREASED! COME AGAIN");
			// On a consecutive day the counter advances. From 7, the last index, it wraps to 0.
			if (_rewardCounter < (_dailyRewards.Length -1))
			{
				_rewardCounter++;
			}else
			{
				_rewardCounter = 0;
			}
			return 1;
		}
		else if (_lastRewardDate.AddDays(1d).ToLongDateString() != DateTime.Now.ToLongDateString())
		{
			Debug.Log("COUNTER RESETED. COME EVERYDAY TO GET BONUSES");
			// After a gap of two or more days, or a stored date in the future, the streak restarts
			// at the first reward.
			_rewardCounter = 0;
			return 0;
		}
		
		return -1;
	}
	
	public static void applyDailyReward()
	{
		// Needs _rewardCounter between 0 and 7, so checkDailyReward must run first. The -1 set by
		// initValues would throw here.
		_allTimeCoins += _dailyRewards[_rewardCounter];
		_coins += _dailyRewards[_rewardCounter];
		_lastRewardDate = DateTime.Now;
	}
	
	
	///END ROUND!!!!
	public static void endOfRoundUpdate(int score, int coinsCollected, float milesDriven)
	{
		// The high score changes only when the round's score is strictly higher.
		if (_highScore < score)
		{
			_highScore = score;
		}
		
		_coins += coinsCollected;
		_allTimeCoins += coinsCollected;
		_milesDriven += milesDriven;
	}
	
	//ON ROUND END
	public static void updateAchievements(bool hitTheCop, int currentCoinsCollected, bool motorcycleIsDead, float currentMilesDriven, float milesWithoutHit, GameLogic gameLogic)
	{
		// Each achievement unlocks at most once and notifies gameLogic at that moment. The coin
		// and mile checks add this round's values to the stored totals. They therefore expect to
		// run before endOfRoundUpdate, which would otherwise count the round twice.
		if (!_achievements[Achievement.ACHIEVEMENT_HIT_THE_COP]._unlocked && hitTheCop)
		{
			_achievements[Achievement.ACHIEVEMENT_HIT_THE_COP]._unlocked = true;
			gameLogic.activateAchievement(Achievement.ACHIEVEMENT_HIT_THE_COP);
		}
		
		// For example, 450 stored coins plus 60 from this round give 510, which unlocks the
		// 500-coin achievement.
		if (!_achievements[Achievement.ACHIEVEMENT_COLLECT_500_COINS]._unlocked && (currentCoinsCollected + _allTimeCoins) >= 500)
		{
			_achievements[Achievement.ACHIEVEMENT_COLLECT_500_COINS]._unlocked = true;
			gameLogic.activateAchievement(Achievement.ACHIEVEMENT_COLLECT_500_COINS);
		}
		
		if (!_achievements[Achievement.ACHIEVEMENT_COLLECT_1000_COINS]._unlocked && (currentCoinsCollected + _allTimeCoins) >= 1000)
		{
			_achievements[Achievement.ACHIEVEMENT_COLLECT_1000_COINS]._unlocked = true;
			gameLogic.activateAchievement(Achievement.ACHIEVEMENT_COLLECT_1000_COINS);
		}
		
		if (!_achievements[Achievement.ACHIEVEMENT_COLLECT_2000_COINS]._unlocked && (currentCoinsCollected + _allTimeCoins) >= 2000)
		{
			_achievements[Achievement.ACHIEVEMENT_COLLECT_2000_COINS]._unlocked = true;
			gameLogic.activateAchievement(Achievement.ACHIEVEMENT_COLLECT_2000_COINS);
		}
		
		if (!_achievements[Achievement.ACHIEVEMENT_FIRST_BLOOD]._unlocked && motorcycleIsDead)
		{
			_achievements[Achievement.ACHIEVEMENT_FIRST_BLOOD]._unlocked = true;
			gameLogic.activateAchievement(Achievement.ACHIEVEMENT_FIRST_BLOOD);
		}
		
		if (!_achievements[Achievement.ACHIEVEMENT_DRIVE_100_MILES]._unlocked && (_milesDriven + currentMilesDriven) >= 100)
		{
			_achievements[Achievement.ACHIEVEMENT_DRIVE_100_MILES]._unlocked = true;
			gameLogic.activateAchievement(Achievement.ACHIEVEMENT_DRIVE_100_MILES);
		}
		
		if (!_achievements[Achievement.ACHIEVEMENT_DRIVE_300_MILES]._unlocked && (_milesDriven + currentMilesDriven) >= 300)
		{
			_achievements[Achievement.ACHIEVEMENT_DRIVE_300_MILES]._unlocked = true; 
			gameLogic.activateAchievement(Achievement.ACHIEVEMENT_DRIVE_300_MILES);
		}
		
		// Unlike the mile totals, milesWithoutHit is compared on its own and is not added to any
		// stored value.
		if (!_achievements[Achievement.ACHIEVEMENT_TWO_MILES_WITHOUT_HIT]._unlocked && milesWithoutHit >= 2)
		{
			_achievements[Achievement.ACHIEVEMENT_TWO_MILES_WITHOUT_HIT]._unlocked = true; 
			gameLogic.activateAchievement(Achievement.ACHIEVEMENT_TWO_MILES_WITHOUT_HIT);
		}
	}
		
	
	
	// IN APP
	public static void inAppRemoveAds()
	{
		StoreManager.instance.flurryLogEvent("RemoveAds_Purchased");
		_adsRemoved = true;
		save();
	}
	
	public static void inAppCoinsPurchase(int coins)
	{
		// The event name is built from the amount. For example, 500 coins logs
		// "500Coins_Purchased".
		StoreManager.instance.flurryLogEvent(coins + "Coins_Purchased");
		// Bought coins raise the all-time total too, which feeds the coin achievements.
		_coins += coins;
		_allTimeCoins += coins;
	
		save();
	}
}
