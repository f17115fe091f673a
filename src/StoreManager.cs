/*
 * Keeps one object alive across scene loads that holds screen metrics for the HUDs and bridges the
 * game to the Android activity for ads, purchases and other native calls. Outgoing calls go
 * through the activity object fetched in Start and run only on Android; elsewhere they do nothing.
 * Native code answers with string messages to the callback methods, which credit coins, remove ads
 * or update the lose screen through ProgressManager and the stored LoseHUD.
 */
using UnityEngine;

public class StoreManager : MonoBehaviour 
{

	public const string F_EVENT_GAME_FINISHED = "Game_Finished";
	public const string F_EVENT_GAME_STARTED = "Game_Started";
	public const string F_EVENT_SHOP_OPENED = "Shop_Opened";
	public const string F_EVENT_SOMETHING_PURCHASED = "_Purchased";
	
	public int screenW;
	public int screenH;
	public float screen_size;
	public float padding;
	
	private static StoreManager _instance = null;	
	public static StoreManager instance
	{
		get{
			return StoreManager._instance;
		}
	}
		
	public bool videoAdAvailable = false;
	private LoseHUD _goScreen;
	
	private int showAdsCounter = 0;
	
	void Awake ()
	{	
		// A later copy destroys its whole GameObject and returns, so the first instance and its
		// values stay in place.
		if(_instance != null && _instance != this){
			Destroy(this.gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	void Start()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
				Debug.Log("init Activity");
				// The activity object is fetched only on Android, matching the platform check
				// around every Call made on it.
				_ActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
 				_ActivityObject = _ActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
				Debug.Log("init Activity end");
		}
	}
	
	//ANDROID INIT CODE;
	private AndroidJavaClass _ActivityClass;
	public AndroidJavaObject _ActivityObject;
	
	public bool PlayServicesAutenticated;
	
	public void androidCallback(string message)
	{
		Debug.Log("androidCallback: "+message);
	}
	
	public void iniPricesCallback(string message)
	{
		Debug.Log("Prices received fom apple: "+message);
		// Prices arrive joined by '|' and fill the price table by position, so "a|b|c" sets
		// entries 0, 1 and 2.
		string[] prices = message.Split('|');
		for(int i = 0;i<prices.Length;i++)
		{
			Debug.Log("Prices in string: +1");
			ProgressManager._inappCost[i] = prices[i];
		}
		Debug.Log("Prices Receiving finished");
	}
		
	public void requestAndShowAdMobAd()
	{
		Debug.Log("requestAndShowAdMobAd");
	}
	
	public void adMobCallback(string message)
	{
		// Any message other than "YES" is logged as an error.
		if(message == "YES")
		{
			Debug.Log("CALLBACK: ADMOB AD RECEIVED");
		}
		else
		{
			Debug.Log("CALLBACK: ADMOB AD ERROR: "+message);
		}
	}
	
	public void showAdMobAd()
	{
		Debug.Log("StoreManager: Show AdMob Ad");
		if(!ProgressManager._adsRemoved)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
			_ActivityObject.Call("showAdMob");
			}
		}
	}
	
	public void hideAdMobAd()
	{
		Debug.Log("StoreManager: Hide AdMob Ad");
		// Unlike showAdMobAd, hiding does not check whether ads were removed.
		if(Application.platform == RuntimePlatform.Android)
		{
			_ActivityObject.Call("hideAdMob");
		}
	}
	
	public void showFullscreenAd()
	{
		if(!ProgressManager._adsRemoved)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				_ActivityObject.Call("chartboostShowAd");
			}
		}
	
	}
	
	public void showChartBoostAd()
	{
		if(!ProgressManager._adsRemoved)
		{
		}
	}
	
	public void showChartBoostAnyway()
	{
		if(!ProgressManager._adsRemoved)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				_ActivityObject.Call("chartboostShowAd");
			}
		}
	}
	
	public void showRevMobAd()
	{
		if(!ProgressManager._adsRemoved)
		{
		}
	}
	
	public void playhavenPreloadPlacement(string placement)
	{
	}
	
	public void playhavenShowPlacement(string placement)
	{
	}
	
	public void showMoreGames()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			_ActivityObject.Call("showMoreGames");
		}
	}
	
	public void checkInternetConnection()
	{		
	}
	
	public void checkVideoAd(LoseHUD goScreen)
	{	
		// The LoseHUD is kept for videoAdCallback and rewardVideoAd, which use it, so one of these
		// two calls must come before those callbacks.
		_goScreen = goScreen;
		if(Application.platform == RuntimePlatform.Android)
		{
			_ActivityObject.Call("checkVideoAd");
		}
	}
	
	public void showVideAd(LoseHUD goScreen)
	{
		_goScreen = goScreen;
		
		if(Application.platform == RuntimePlatform.Android)
		{
			_ActivityObject.Call("showVideoAd");
		}
	}
	
	public void videoAdCallback(string message)
	{
		if(message == "YES")
		{
			Debug.Log("Video Callback: ad available");
			_goScreen.setTv(true);			
		}
		else
		{
			Debug.Log("Video Callback: ad not available");
			_goScreen.setTv(false);
		}	
	}
	
	/// <summary>
	/// Only "YES" grants the reward: 50 coins go to both the spendable and all-time totals and are
	/// saved before the lose screen is told; sound is unmuted whatever the message.
	/// </summary>
	public void rewardVideoAd(string message)
	{
		Debug.Log("Unity: Reward Player: "+message);
		if(message == "YES")
		{
			ProgressManager._coins += 50;
			ProgressManager._allTimeCoins += 50;
			ProgressManager.save();
			_goScreen.rewardPlayer();
		}
		muteSound(false);
	}
	
	/// <summary>
	/// Mutes or unmutes the music object's audio source, so AudioMusic.instance must exist.
	/// </summary>
	public void muteSound(bool _mute)
	{
			AudioMusic.instance.audio.mute = _mute;
	}
	
	public static void wp8pc_temp(PurchaseEventArgs args)
	{
	}
	
	public void wp8PurchaseCallback(System.Object sender, System.EventArgs e)
	{
		Debug.Log("WP8 Purchase Callback Received");
		Debug.Log("Purchased ID: "+(e as PurchaseEventArgs).productId);
		Debug.Log("Purchase Success ? : "+(e as PurchaseEventArgs).success);
		
		
		// Each product id leads to the same callback the Android path uses, passed "YES" since
		// success was already checked; ids matching none of the four do nothing.
		if((e as PurchaseEventArgs).success == "YES")
		{
			string productId = (e as PurchaseEventArgs).productId;
			if(productId == "500coins_beta")
			{
				buy500CoinsCallback("YES");
			}
			if(productId == "1500coins_beta")
			{
				buy1500CoinsCallback("YES");
			}
			if(productId == "4500coins_beta")
			{
				buy4500CoinsCallback("YES");
			}
			if(productId == "removeads")
			{
				buyNoAdsCallback("YES");
			}
		}
		else
		{
			Debug.Log("Purchase error: "+(e as PurchaseEventArgs).success);
		}
	}
	
	public void wp8customAction(string _action)
	{
	}
	
	public void checkInternetConnectionCallback(string message)
	{
	}
	
	/// <summary>
	/// The message is the purchased product id; each known id triggers its callback with "YES", and
	/// any other string is ignored.
	/// </summary>
	public void androidPurchaseCallback(string message)
	{
		if(message == "crazycar_500" )
		{
			buy500CoinsCallback("YES");
		}
		if(message == "crazycar_1500" )
		{
			buy1500CoinsCallback("YES");
		}
		if(message == "crazycar_4500" )
		{
			buy4500CoinsCallback("YES");
		}
		if(message == "crazycar_noads" )
		{
			buyNoAdsCallback("YES");
		}
	}
	
	public void buyNoAds()
	{
		if(Application.platform == RuntimePlatform.Android)
    	{
			string productId = "crazycar_noads";
			// androidPurchaseCallback matches this same id string.
			_ActivityObject.Call("buyProduct",productId);
    	}	
	}
	
	public void buyNoAdsCallback(string message)
	{
		if(message == "YES")
		{
			// Ads are hidden at once, and the shop is refreshed only when MenuLogic is found on
			// the object named "Main Camera" and the shop layer is active.
			ProgressManager.inAppRemoveAds();
			ProgressManager.save();
			AdsManager.hide();
			MenuLogic local_menuLogic = GameObject.Find("Main Camera").GetComponent(typeof(MenuLogic)) as MenuLogic;
			if(local_menuLogic)
			{
				if(MenuUI._activeLayer == MenuUI.LAYER_SHOP)
					local_menuLogic._menuUI._shopHUD.updateState();
			}
		}
	}
	
	public void buy500Coins()
	{
		
		if(Application.platform == RuntimePlatform.Android)
    	{
			string productId = "crazycar_500";
			_ActivityObject.Call("buyProduct",productId);
    	}	
	}
	
	public void buy500CoinsCallback(string message)
	{
		if(message == "YES")
		{
			// Adds 500 coins through ProgressManager and saves before refreshing the shop, the
			// same steps the 1500 and 4500 callbacks follow.
			ProgressManager.inAppCoinsPurchase(500);
			ProgressManager.save();
			MenuLogic local_menuLogic = GameObject.Find("Main Camera").GetComponent(typeof(MenuLogic)) as MenuLogic;
			if(local_menuLogic)
			{
				if(MenuUI._activeLayer == MenuUI.LAYER_SHOP)
					local_menuLogic._menuUI._shopHUD.updateState();
			}
		}
	}
	
	public void buy1500Coins()
	{
		if(Application.platform == RuntimePlatform.Android)
    	{
			string productId = "crazycar_1500";
			_ActivityObject.Call("buyProduct",productId);
    	}
	}
	public void buy1500CoinsCallback(string message)
	{
		if(message == "YES")
		{
			ProgressManager.inAppCoinsPurchase(1500);
			ProgressManager.save();
			MenuLogic local_menuLogic = GameObject.Find("Main Camera").GetComponent(typeof(MenuLogic)) as MenuLogic;
			if(local_menuLogic)
			{
				if(MenuUI._activeLayer == MenuUI.LAYER_SHOP)
					local_menuLogic._menuUI._shopHUD.updateState();
			}
		}
	}
	
	public void buy4500Coins()
	{
		if(Application.platform == RuntimePlatform.Android)
    	{
			string productId = "crazycar_4500";
			_ActivityObject.Call("buyProduct",productId);
    	}	
	}
	
	public void buy4500CoinsCallback(string message)
	{
		if(message == "YES")
		{
			ProgressManager.inAppCoinsPurchase(4500);
			ProgressManager.save();
			MenuLogic local_menuLogic = GameObject.Find("Main Camera").GetComponent(typeof(MenuLogic)) as MenuLogic;
			if(local_menuLogic)
			{
				if(MenuUI._activeLayer == MenuUI.LAYER_SHOP)
					local_menuLogic._menuUI._shopHUD.updateState();
			}
		}
	}
	
	public void flurryLogEvent(string type)
	{
		
	}
	
	public void flurryLogEventWithParams(string type, string moto, string score,string coins)
	{
		
	}
	
	public void restorePurchases()
	{
	}
	
	public void restorePurchasesCallback(string message)
	{
		if(message == "YES")
		{
		}	
	}
	
	public void lockScreen()
	{
	}
	public void unlockScreen()
	{
	}
	
	public bool isMusicPlaying()
	{
		return false;
	}
	
	public void gameQuit(string message)
	{
		// The message is not used; any call quits.
		Application.Quit();
	}
	

}
