/*
 * Builds and drives the touch HUD shown during a ride: health, score, coin and speed readouts,
 * nitro, brake and pause buttons, and a banner announcing achievements. init creates every sprite
 * and text once; customUpdate is then called with fresh values to rewrite the readouts, fade the
 * brake button and step the achievement banner through its show, hide and release phases. Button
 * touches write straight into the motorcycle's brake and nitro flags or the game's pause flag.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 	This Class is responsible for the ingame ui (touch ui)
 */

public class InGameHUD : MonoBehaviour {

	public GameLogic _gameLogic;
	
	public static Vector3 INITIAL_ACHIEVEMENT_POSITION;
	
	UISprite _healthBarBackground;
	UIProgressBar _healthBar;
	UISprite _healthBarContainer;
	
	UISprite _scoreContainer;
	UITextInstance _scoreText;
	
	UISprite _coinsContainer;
	UISprite _coinSprite;
	UITextInstance _coinsText;
	
	UISprite _healthContainer;
	UITextInstance _healthText;
	
	UITextInstance _cameraPos;
	
	UIZoomButton _pauseButton;
	
	UIZoomButton _nitroButton;
	UIZoomButton _brakeButton;
	/// <summary>
	/// Records which alpha the brake button was last faded to (true means the dim 0.2), so
	/// customUpdate starts a fade only when the brake state changes.
	/// </summary>
	bool _brakeButtonDisabled = false;
	
	UISprite _speedometer;
	UISprite _speedometerArrow;
	float _speedometerArrowRotation;
	Vector3 _speedometerArrowEuler;
	
	UITextInstance _speedText;
	
	/// <summary>
	/// Banner state: shown means faded in and on screen, locked means a banner cycle is still
	/// running, and the enabled time is when it started; together they allow one achievement on
	/// screen at a time.
	/// </summary>
	bool _achievementIsShown = false;
	bool _achievementIsLocked = false;
	float _achievementEnabledTime = 0;
	
	UISprite _achievementBackground;
	UITextInstance _achievementText;
	
	/// <summary>
	/// Achievements waiting for the banner, taken oldest first.
	/// </summary>
	List<int> _achievementQueue;
	
	bool helpViewed = false;
	
	float screen_size;
	float iphone5screenfix;
	
	
	public void init(ref UIText text, ref UIToolkit mainToolkit)
	{
		// Reads the scale factor from the StoreManager singleton, so that object must already
		// exist; sizes, offsets and text scales below are multiplied by it.
		screen_size = StoreManager.instance.screen_size;
		helpViewed = ProgressManager._helpViewed;
		
		Vector3 pos = new Vector3(0f,0f,0f); 
		
		//Health
		_healthContainer = new UISprite();
		mainToolkit.addSprite(_healthContainer);
		_healthContainer.setSize(100f,60f);		
		_healthText = text.addTextInstance("0",0,0);
		_healthText.textScale = 0.75f*screen_size;
		_healthText.parentUIObject = _healthContainer;
		_healthText.positionFromBottomLeft(0,0);
		_healthContainer.positionFromBottomLeft(0.03f,0.03f+iphone5screenfix);
		
		_scoreContainer = new UISprite();
		mainToolkit.addSprite(_scoreContainer);
		_scoreContainer.setSize(100f,60f);		
		_scoreText = text.addTextInstance("0",0,0);
		_scoreText.textScale = 0.75f*screen_size;
		_scoreText.parentUIObject = _scoreContainer;
		_scoreText.positionFromTopLeft(0,0);
		_scoreContainer.positionFromTopLeft(0.03f, 0.15f+iphone5screenfix);
		_scoreContainer.position += pos;
		
		//Coins
		
		_coinsContainer = new UISprite();
		mainToolkit.addSprite(_coinsContainer);
		_coinsContainer.setSize(100f,60f);		
		_coinsText = text.addTextInstance("0",0,0);
		_coinsText.textScale = 0.75f*screen_size;
		_coinsText.parentUIObject = _coinsContainer;
		_coinsText.positionFromTopLeft(0,0);
		_coinsContainer.positionFromTopLeft(0.03f,0.55f+iphone5screenfix);
		_coinsContainer.position += pos;
		
		_coinSprite = mainToolkit.addSprite("hud_coin.png",0,0);
		_coinSprite.scale = new Vector3(screen_size,screen_size,1);
		// Placed 65 units left of and 15 up from the coins container, both scaled by screen_size,
		// so it must come after the container has been positioned.
		_coinSprite.position = new Vector3(_coinsContainer.position.x-65f*screen_size,_coinsContainer.position.y+15f*screen_size,_coinsContainer.position.z);
		
		_nitroButton = UIZoomButton.create(mainToolkit,"btn_up_big.png","btn_up_big.png",0,0);
		_nitroButton.initialScale = new Vector3(screen_size,screen_size,1);
		_nitroButton.scale = new Vector3(screen_size,screen_size,1);
		_nitroButton.positionFromBottomRight(0.1f,0.1f+iphone5screenfix);
		_nitroButton.onTouchDown += nitroButtonDown;
		_nitroButton.onTouchUp += nitroButtonUp;
		_nitroButton.color = new Color(1f,1f,1f,0.7f);
		
		_brakeButton = UIZoomButton.create(mainToolkit,"btn_up_big.png","btn_up_big.png",0,0);
		// Rotated 180 degrees so the same arrow image used for nitro points the other way.
		_brakeButton.eulerAngles = new Vector3(0,0,180);
		_brakeButton.onTouchDown += brakeButtonDown;
		_brakeButton.onTouchUp += brakeButtonUp;
		
		_pauseButton = UIZoomButton.create(mainToolkit,"btn_pause.png","btn_pause.png",0,0);
		_pauseButton.initialScale = new Vector3(screen_size,screen_size,1);
		_pauseButton.scale = new Vector3(screen_size,screen_size,1);
		_pauseButton.positionFromTopLeft(0.01f,0.01f+iphone5screenfix);
		_pauseButton.onTouchUpInside += pauseButtonClick;
		_pauseButton.position += pos;
		
		_speedText = new UITextInstance(text,"0",0,0,0.65f,0,Color.white);
		_speedText.textScale = 0.75f*screen_size;
		_speedText.positionFromBottomLeft(0.1f,0.03f+iphone5screenfix);
		
		_achievementBackground = mainToolkit.addSprite("menu_ach_1.png",0,0);
		_achievementBackground.scale = new Vector3(screen_size,screen_size,1);
		// An x percent of -1 starts the banner a full screen width left of the edge, and the 0.1
		// second fades below keep it invisible until an achievement slides it in.
		_achievementBackground.positionFromTopLeft(0.1f,-1);
		_achievementBackground.position += pos;
		
		_achievementText = new UITextInstance(text, "achievement",0,0,0.75f);
		_achievementText.parentUIObject = _achievementBackground;
		_achievementText.alignMode = UITextAlignMode.Center;
		_achievementText.positionCenter();
		
		_achievementBackground.alphaTo(0.1f,0f,Easing.Sinusoidal.easeInOut);
		_achievementText.alphaTo(0.1f,0f,Easing.Sinusoidal.easeInOut);
		
		_achievementQueue = new List<int>();
		
		//IPHONE 5 FIX
		_nitroButton.initialScale = new Vector3(0.75f*screen_size,0.75f*screen_size,0.75f*screen_size);
		_nitroButton.positionFromBottomRight(0.03f,0.033f+iphone5screenfix);
		_brakeButton.initialScale = new Vector3(0.5f,0.5f,0.5f);
		_brakeButton.positionFromBottomRight(-0.5f,-0.5f);
		//IPHONE 5 FIX
	}
	
	/// <summary>
	/// Only queues the id; customUpdate takes it off the queue when no banner is running.
	/// </summary>
	public void activateAchievement(int achievement)
	{
		_achievementQueue.Add(achievement);
	}
	
	/// <summary>
	/// Down and up handlers pair up as hold controls: the flag stays true only while the finger is
	/// on the button.
	/// </summary>
	void brakeButtonDown(UIButton sender)
	{	
		_gameLogic._motorcycle.brake = true;
	}
	
	void brakeButtonUp(UIButton sender)
	{
		_gameLogic._motorcycle.brake = false;
	}
	
	void nitroButtonUp(UIButton sender)
	{	
		_gameLogic._motorcycle.nitroEnabled = false;
	}
	
	void nitroButtonDown(UIButton sender)
	{
		_gameLogic._motorcycle.nitroEnabled = true;
	}
	
	void pauseButtonClick(UIButton sender)
	{
		_gameLogic.isPaused = true;
	}
	
	public void customUpdate(int motorcycleHealth, int coinsCollected, int score, float motorcycleSpeed, bool motorcycleBrakeEnabled)
	{
		_healthText.text = "HEALTH: "+motorcycleHealth;
		_scoreText.text = ""+score;
		_coinsText.text = ""+coinsCollected;
		// The factors multiply to 100, so a speed of 1.234 shows as 123 mph after rounding.
		_speedText.text = Mathf.RoundToInt(motorcycleSpeed*100000f*0.00125f*0.8f).ToString() + " mph";
		
		// Dims the brake to 0.2 alpha when braking is unavailable and raises it to 0.7 when it
		// returns; the flag keeps the fade from restarting every frame.
		if(!motorcycleBrakeEnabled && !_brakeButtonDisabled)
		{
			_brakeButtonDisabled = true;
			_brakeButton.alphaTo(0.1f, 0.2f, Easing.Sinusoidal.easeInOut);
		}
		else if(motorcycleBrakeEnabled && _brakeButtonDisabled)
		{
			_brakeButtonDisabled = false;
			_brakeButton.alphaTo(0.1f,0.7f,Easing.Sinusoidal.easeInOut);
		}
		
		
		// A new banner starts only when the queue is not empty and no earlier banner is shown or
		// still locked.
		if(_achievementQueue.Count > 0 && !_achievementIsShown && !_achievementIsLocked)
		{
			_achievementIsShown = true;
			_achievementIsLocked = true;

			// Ids without a case keep the previous banner's text.
			int achievement = _achievementQueue[0];
			_achievementQueue.RemoveAt(0);
			
			switch(achievement)
			{
			case Achievement.ACHIEVEMENT_COLLECT_1000_COINS:
				_achievementText.text = "COLLECT\n1000 COINS";
				break;
			case Achievement.ACHIEVEMENT_COLLECT_2000_COINS:
				_achievementText.text = "COLLECT\n2000 COINS";
				break;
			case Achievement.ACHIEVEMENT_COLLECT_500_COINS:
				_achievementText.text = "COLLECT\n500 COINS";
				break;
			case Achievement.ACHIEVEMENT_DRIVE_100_MILES:
				_achievementText.text = "DRIVE\n100 MILES";
				break;
			case Achievement.ACHIEVEMENT_DRIVE_300_MILES:
				_achievementText.text = "DRIVE\n300 MILES";
				break;
			case Achievement.ACHIEVEMENT_FIRST_BLOOD:
				_achievementText.text = "FIRST BLOOD";
				break;
			case Achievement.ACHIEVEMENT_HIT_THE_COP:
				_achievementText.text = "HIT THE COP";
				break;
			case Achievement.ACHIEVEMENT_TWO_MILES_WITHOUT_HIT:
				_achievementText.text = "TWO MILES\nWITHOUT HIT";
				break;
			default:
				break;
			}
			
			// Re-centred because the new text can differ in width and line count.
			_achievementText.positionCenter();
			
			_achievementBackground.alphaTo(3f,1f,Easing.Sinusoidal.easeInOut);
			_achievementText.alphaTo(3f,1f,Easing.Sinusoidal.easeInOut);
			// The banner stops 20% below the top when ads are not removed and help was viewed,
			// otherwise 10% below.
			if(!ProgressManager._adsRemoved && helpViewed)
			{
				_achievementBackground.positionTo(1.5f,new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left,Screen.width,0.01f),UIRelative.yPercentFrom(UIyAnchor.Top,Screen.height,-0.2f),1),Easing.Quartic.easeInOut);
			}
			else
			{
				_achievementBackground.positionTo(1.5f,new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left,Screen.width,0.01f),UIRelative.yPercentFrom(UIyAnchor.Top,Screen.height,-0.1f),1),Easing.Quartic.easeInOut);
			}
			// Start time for the checks below; a banner started at 10 s is hidden on the first
			// update at or after 12 s and released at or after 14 s.
			_achievementEnabledTime = Time.time;
			
			Debug.Log("START");
		}
		
		// The hide only fires while 2 to 4 seconds have passed, so customUpdate must run within
		// that window; the banner fades out over 1 s and slides back off the left edge at the same
		// height.
		if(_achievementIsLocked && _achievementIsShown && Time.time-_achievementEnabledTime >= 2 && Time.time-_achievementEnabledTime < 4)
		{
			_achievementIsShown = false;
			_achievementBackground.alphaTo(1f,0f,Easing.Sinusoidal.easeInOut);
			_achievementText.alphaTo(1f,0f,Easing.Sinusoidal.easeInOut);
			if(!ProgressManager._adsRemoved && helpViewed)
			{
				_achievementBackground.positionTo(1.5f,new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left,Screen.width,-1f),UIRelative.yPercentFrom(UIyAnchor.Top,Screen.height,-0.2f),1),Easing.Quartic.easeInOut);
			}
			else
			{
				_achievementBackground.positionTo(1.5f,new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left,Screen.width,-1f),UIRelative.yPercentFrom(UIyAnchor.Top,Screen.height,-0.1f),1),Easing.Quartic.easeInOut);
			}
			Debug.Log("HIDE");
		}
		else if(_achievementIsLocked && !_achievementIsShown && Time.time-_achievementEnabledTime >= 4)
		{
			_achievementIsLocked = false;
			_achievementEnabledTime = 0;
			Debug.Log("NEXT");
		}
	}
	
	public void setActivity(bool active)
	{
		_brakeButton.disabled = !active;
		_nitroButton.disabled = !active;
		_pauseButton.disabled = !active;
	}
	
	public void setVisibility(bool visible)
	{
		_brakeButton.hidden = !visible;
		_nitroButton.hidden = !visible;
		_achievementBackground.hidden = !visible;
		_achievementText.hidden = !visible;
		_pauseButton.hidden = !visible;
		_scoreText.hidden = !visible;
		_coinsText.hidden = !visible;
		
		_coinSprite.hidden = !visible;
		
		_speedText.hidden = !visible;
		
		_healthContainer.hidden = !visible;
		_healthText.hidden = !visible;
		
		// Showing the HUD resets the brake to its dimmed state, so the next customUpdate with
		// braking available fades it back up.
		if(visible)
		{
			_brakeButtonDisabled = true;
			_brakeButton.color = new Color(1f,1f,1f,0.2f);
		}
	}
}
