/// <summary>
/// The ad banner: hands each request on to StoreManager, which talks to the ad network.
/// </summary>
public class AdsManager
{
	private static AdsManager _instance = null;
	public static AdsManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new AdsManager();
			}
			return _instance;
		}
	}
	
	public void requestAd()
	{
		StoreManager.instance.requestAndShowAdMobAd();
	}
	
	public static void show()
	{
		StoreManager.instance.showAdMobAd();
	}
	
	public static void hide()
	{
		StoreManager.instance.hideAdMobAd();
	}
}
