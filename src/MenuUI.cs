/*
 * Owns the menu's UIToolkit layers, the shared font text, every HUD and the background
 * GUITextures, and acts as the single switch between menu screens. init must run first: it creates
 * the shared UIText, passes it and the toolkits to each HUD's init, then sizes the top and bottom
 * background bands. setActiveLayer shows one HUD, hides the rest, picks a full or banded
 * background and ad visibility, and records the layer in static fields read by Escape handling.
 * Update also drives a full-screen fade to black, calls MenuLogic.changeEnvironment at full black,
 * then fades back.
 */
using UnityEngine;

public class MenuUI : MonoBehaviour
{
	public MenuLogic _menuLogic;
	
	public UIToolkit _mainToolkit;
	public UIToolkit _additionalEnvironmentToolkit;
	public UIToolkit _additionalEnvironmentToolkit2;
	public UIText _text;
	
	public MainMenuHUD _mainMenuHUD;
	public MotorcycleSelectHUD _motorcycleSelectHUD;
	public CreditsHUD _creditsHUD;
	public AchievementsHUD _achievementsHUD;
	public EnvironmentSelectHUD _environmentSelectHUD;
	public DailyRewardHUD _dailyRewardHUD;
	public ShopHUD _shopHUD;
	public MessageHUD _messageHUD;
	public SettingsHUD _settingsHUD;
	
	public GameObject _splashScreen;
	
	public GUITexture _fullBackground;
	public GUITexture _topBackground;
	public GUITexture _bottomBackground;
	public GUITexture _fullFadeBackground;
	/// <summary>
	/// Working copy of the fade texture's colour; only its alpha is stepped, and Update writes it
	/// back every frame.
	/// </summary>
	Color _fullFadeBackgroundColor;
	
	/// <summary>
	/// At most one of these is true: startFadingBlack and startFadingVisible each set one and clear
	/// the other, and Update moves from black to visible by itself.
	/// </summary>
	bool _ffbFadeBlack = false;
	bool _ffbFadeVisible = false;
	
	// --------	
	// layers	
	// --------
	public static int _previousLayer = LAYER_MAIN_MENU;
	/// <summary>
	/// Both fields are static, so every MenuUI shares them, and both start at the main menu.
	/// _previousLayer is the target Escape uses from the message layer.
	/// </summary>
	public static int _activeLayer = LAYER_MAIN_MENU;
	public const int LAYER_MAIN_MENU = 1;
	public const int LAYER_MOTORCYCLE_SELECT = 2;
	public const int LAYER_CREDITS = 3;
	public const int LAYER_ACHIEVEMENTS = 4;
	public const int LAYER_ENVIRONMENT_SELECT = 5;
	public const int LAYER_DAILY_REWARD = 6;
	public const int LAYER_SHOP = 7;
	public const int LAYER_MESSAGE = 8;
	public const int LAYER_SPLASH = 9;
	public const int LAYER_SETTINGS = 10;
	
	
	
	public
	void init()
	{		
		// Created before any HUD init, since each HUD receives this text and the main toolkit by
		// ref to add its own labels and sprites.
		_text = new UIText(_mainToolkit, "moto_font", "moto_font.png");
		
		/// init HUDS
		_mainMenuHUD.init(ref _text, ref _mainToolkit, ref _additionalEnvironmentToolkit);
		
		_motorcycleSelectHUD.init(ref _text, ref _mainToolkit);
		
		_creditsHUD.init(ref _text, ref _mainToolkit);
		
		_achievementsHUD.init(ref _text, ref _mainToolkit);
		
		_environmentSelectHUD.init(ref _text, ref _mainToolkit, ref _additionalEnvironmentToolkit, ref _additionalEnvironmentToolkit2);
		
		_dailyRewardHUD.init(ref _text, ref _mainToolkit);
		
		_shopHUD.init(ref _text, ref _mainToolkit);
		_messageHUD.init(ref _text, ref _mainToolkit);

		_settingsHUD.init (ref _text, ref _mainToolkit);
		
		_fullFadeBackgroundColor = _fullFadeBackground.color;
		
		// The top band overhangs the left, right and top edges by 2 pixels and has a negative
		// height, so it hangs down from the top. With screenH 800 it starts at y 802 with height
		// -172 + 4 = -168, reaching down to y 634.
		_topBackground.pixelInset = new Rect (-2, StoreManager.instance.screenH + 2, StoreManager.instance.screenW + 4, -21.5f * StoreManager.instance.screenH/100 + 4);
		// The bottom band starts 2 pixels below the screen and is 31% of the height plus 4. With
		// screenH 800 that is 252, reaching up to y 250.
		_bottomBackground.pixelInset = new Rect (-2, -2, StoreManager.instance.screenW + 4, (31 * StoreManager.instance.screenH/100) + 4);
	}
	
	void Update()
	{
		// Alpha climbs 0.3 per frame, reading 0.3, 0.6, 0.9 and then 1.2 from 0. The next frame
		// clamps it to 1, calls changeEnvironment while the screen is covered, and starts the fade
		// back.
		if(_ffbFadeBlack)
		{
			if(this._fullFadeBackgroundColor.a < 1.0f)
			{
				this._fullFadeBackgroundColor.a += 0.3f;
			}
			else
			{
				this._fullFadeBackgroundColor.a = 1.0f;
				_ffbFadeBlack = false;
				_menuLogic.changeEnvironment();
				_ffbFadeVisible = true;
			}
		}
		else if(_ffbFadeVisible)
		{
			// Fading back drops alpha 0.3 per frame, from 1 to 0.7, 0.4, 0.1 and -0.2, then clamps
			// it to 0 and stops.
			if(this._fullFadeBackgroundColor.a > 0.0f)
			{
				this._fullFadeBackgroundColor.a -= 0.3f;
			}
			else
			{
				this._fullFadeBackgroundColor.a = 0.0f;
				_ffbFadeVisible = false;
			}
		}
		this._fullFadeBackground.color = _fullFadeBackgroundColor;
		
		// The checks below are separate ifs on the current _activeLayer. Message and Daily Reward
		// share one chain, so a message opened over Daily Reward goes back to it and no further.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// The main menu is tested first, so a press that has just moved another layer to the
			// main menu doesn't also quit.
			if(_activeLayer == LAYER_MAIN_MENU)
			{
				Application.Quit();
			}
			
			// Only these three layers go back to the main menu; motorcycle select steps back to
			// environment select below.
			if(_activeLayer == LAYER_SHOP || _activeLayer == LAYER_CREDITS || _activeLayer == LAYER_ENVIRONMENT_SELECT)
			{
				setActiveLayer(LAYER_MAIN_MENU);
			}
			
			if(_activeLayer == LAYER_MOTORCYCLE_SELECT)
			{
				setActiveLayer(LAYER_ENVIRONMENT_SELECT);
			}
			
			if(_activeLayer == LAYER_MESSAGE)
			{
				setActiveLayer(_previousLayer);
			}
			else if(_activeLayer == LAYER_DAILY_REWARD)
			{
				setActiveLayer(LAYER_ENVIRONMENT_SELECT);
			}
		}
	}
	
	public
	void startFadingBlack()
	{
		_ffbFadeBlack = true;
		_ffbFadeVisible = false;
	}
	
	public
	void startFadingVisible()
	{
		_ffbFadeBlack = false;
		_ffbFadeVisible = true;
	}
	
	
	public
	void setActiveLayer(int layer)
	{
		// Shop and message are never stored as the previous layer. A message opened from a shop
		// reached from the main menu returns to the main menu on Escape, while a failed purchase
		// in environment select returns there.
		if(_activeLayer != LAYER_SHOP && _activeLayer != LAYER_MESSAGE) 
			_previousLayer = _activeLayer;
		// A layer number with no case changes no HUD but is still recorded as active.
		switch(layer)
		{
			case LAYER_MAIN_MENU:
			{
				Debug.Log("MenuUI:setActiveLayer LAYER_MAIN_MENU");
				
				_mainMenuHUD.setVisibility(true);
				_motorcycleSelectHUD.setVisibility(false);
				_creditsHUD.setVisibility(false);
				_achievementsHUD.setVisibility(false);
				_environmentSelectHUD.setVisibility(false);
				_dailyRewardHUD.setVisibility(false);
				_shopHUD.setVisibility(false);
				_messageHUD.setVisibility(false);
				
				_fullBackground.gameObject.SetActiveRecursively(true);
				_topBackground.gameObject.SetActiveRecursively(false);
				_bottomBackground.gameObject.SetActiveRecursively(false);
				
				_splashScreen.SetActiveRecursively(false);

				_settingsHUD.setVisibility(false);
				
				_menuLogic.isMainMenu = true;
				
				AdsManager.show();
			} break;
			
			case LAYER_MOTORCYCLE_SELECT:
			{
				_mainMenuHUD.setVisibility(false);
				_motorcycleSelectHUD.setVisibility(true);
				_creditsHUD.setVisibility(false);
				_achievementsHUD.setVisibility(false);
				_environmentSelectHUD.setVisibility(false);
				_dailyRewardHUD.setVisibility(false);
				_shopHUD.setVisibility(false);
				_messageHUD.setVisibility(false);
				
				// Motorcycle and environment select use the top and bottom bands; every other
				// layer except splash uses the full background.
				_fullBackground.gameObject.SetActiveRecursively(false);
				_topBackground.gameObject.SetActiveRecursively(true);
				_bottomBackground.gameObject.SetActiveRecursively(true);
				
				_splashScreen.SetActiveRecursively(false);

				_settingsHUD.setVisibility(false);
				
				// Motorcycle select is the only case that sets isMainMenu to false.
				_menuLogic.isMainMenu = false;
				
				AdsManager.show();
			} break;
			
			case LAYER_CREDITS:
			{
				_mainMenuHUD.setVisibility(false);
				_motorcycleSelectHUD.setVisibility(false);
				_creditsHUD.setVisibility(true);
				_achievementsHUD.setVisibility(false);
				_environmentSelectHUD.setVisibility(false);
				_dailyRewardHUD.setVisibility(false);
				_shopHUD.setVisibility(false);
				_messageHUD.setVisibility(false);
				
				_fullBackground.gameObject.SetActiveRecursively(true);
				_topBackground.gameObject.SetActiveRecursively(false);
				_bottomBackground.gameObject.SetActiveRecursively(false);
				
				_splashScreen.SetActiveRecursively(false);

				_settingsHUD.setVisibility(false);
				
				_menuLogic.isMainMenu = true;

				// Credits is the only layer that hides ads; splash makes no AdsManager call.
				AdsManager.hide();
			} break;
			
			case LAYER_ACHIEVEMENTS:
			{
				_mainMenuHUD.setVisibility(false);
				_motorcycleSelectHUD.setVisibility(false);
				_creditsHUD.setVisibility(false);
				_achievementsHUD.setVisibility(true);
				_environmentSelectHUD.setVisibility(false);
				_dailyRewardHUD.setVisibility(false);
				_messageHUD.setVisibility(false);
				
				_fullBackground.gameObject.SetActiveRecursively(true);
				_topBackground.gameObject.SetActiveRecursively(false);
				_bottomBackground.gameObject.SetActiveRecursively(false);
				
				_splashScreen.SetActiveRecursively(false);

				_settingsHUD.setVisibility(false);
				
				_menuLogic.isMainMenu = true;
				
				AdsManager.show();
			} break;
			
			case LAYER_ENVIRONMENT_SELECT:
			{
				_mainMenuHUD.setVisibility(false);
				_motorcycleSelectHUD.setVisibility(false);
				_creditsHUD.setVisibility(false);
				_achievementsHUD.setVisibility(false);
				_environmentSelectHUD.setVisibility(true);
				_dailyRewardHUD.setVisibility(false);
				_shopHUD.setVisibility(false);
				_messageHUD.setVisibility(false);
				
				_fullBackground.gameObject.SetActiveRecursively(false);
				_topBackground.gameObject.SetActiveRecursively(true);
				_bottomBackground.gameObject.SetActiveRecursively(true);
				
				_splashScreen.SetActiveRecursively(false);

				_settingsHUD.setVisibility(false);
				
				_menuLogic.isMainMenu = true;
				
				AdsManager.show();
			} break;
			
			case LAYER_DAILY_REWARD:
			{
				_mainMenuHUD.setVisibility(false);
				_motorcycleSelectHUD.setVisibility(false);
				_creditsHUD.setVisibility(false);
				_achievementsHUD.setVisibility(false);
				_environmentSelectHUD.setVisibility(false);
				_dailyRewardHUD.setVisibility(true);
				_shopHUD.setVisibility(false);
				_messageHUD.setVisibility(false);
				
				_fullBackground.gameObject.SetActiveRecursively(true);
				_topBackground.gameObject.SetActiveRecursively(false);
				_bottomBackground.gameObject.SetActiveRecursively(false);
				
				_splashScreen.SetActiveRecursively(false);

				_settingsHUD.setVisibility(false);
				
				_menuLogic.isMainMenu = true;
				
				AdsManager.show();
			} break;
			
			case LAYER_SHOP:
			{
				_mainMenuHUD.setVisibility(false);
				_motorcycleSelectHUD.setVisibility(false);
				_creditsHUD.setVisibility(false);
				_achievementsHUD.setVisibility(false);
				_environmentSelectHUD.setVisibility(false);
				_dailyRewardHUD.setVisibility(false);
				_shopHUD.setVisibility(true);
				_messageHUD.setVisibility(false);
				
				_fullBackground.gameObject.SetActiveRecursively(true);
				_topBackground.gameObject.SetActiveRecursively(false);
				_bottomBackground.gameObject.SetActiveRecursively(false);
				
				_splashScreen.SetActiveRecursively(false);

				_settingsHUD.setVisibility(false);
				
				_menuLogic.isMainMenu = true;
				
				AdsManager.show();
			} break;

			case LAYER_SETTINGS:
			{
				_mainMenuHUD.setVisibility(false);
				_motorcycleSelectHUD.setVisibility(false);
				_creditsHUD.setVisibility(false);
				_achievementsHUD.setVisibility(false);
				_environmentSelectHUD.setVisibility(false);
				_dailyRewardHUD.setVisibility(false);
				_shopHUD.setVisibility(false);
				_messageHUD.setVisibility(false);
				
				_fullBackground.gameObject.SetActiveRecursively(true);
				_topBackground.gameObject.SetActiveRecursively(false);
				_bottomBackground.gameObject.SetActiveRecursively(false);
				
				_splashScreen.SetActiveRecursively(false);

				_settingsHUD.setVisibility(true);
				
				_menuLogic.isMainMenu = true;
				
				AdsManager.show();
			} break;
			
			case LAYER_MESSAGE:
			{
				_mainMenuHUD.setVisibility(false);
				_motorcycleSelectHUD.setVisibility(false);
				_creditsHUD.setVisibility(false);
				_achievementsHUD.setVisibility(false);
				_environmentSelectHUD.setVisibility(false);
				_dailyRewardHUD.setVisibility(false);
				_shopHUD.setVisibility(false);
				_messageHUD.setVisibility(true);
				
				_fullBackground.gameObject.SetActiveRecursively(true);
				_topBackground.gameObject.SetActiveRecursively(false);
				_bottomBackground.gameObject.SetActiveRecursively(false);
				
				_splashScreen.SetActiveRecursively(false);

				_settingsHUD.setVisibility(false);
				
				// isMainMenu is left as the layer beneath set it.
				AdsManager.show();
			} break;
			
			case LAYER_SPLASH:
			{
				_mainMenuHUD.setVisibility(false);
				_motorcycleSelectHUD.setVisibility(false);
				_creditsHUD.setVisibility(false);
				_achievementsHUD.setVisibility(false);
				_environmentSelectHUD.setVisibility(false);
				_dailyRewardHUD.setVisibility(false);
				_shopHUD.setVisibility(false);
				_messageHUD.setVisibility(false);
				
				// Splash turns off every background and HUD, then turns on its own object and
				// starts its fade.
				_fullBackground.gameObject.SetActiveRecursively(false);
				_topBackground.gameObject.SetActiveRecursively(false);
				_bottomBackground.gameObject.SetActiveRecursively(false);
				
				_settingsHUD.setVisibility(false);

				_splashScreen.SetActiveRecursively(true);
				_splashScreen.GetComponent<SplashScreen>().fade();
			} break;
		}
		// Recorded last, after the previous-layer update at the top; the Escape checks later in
		// the same Update already see this new value.
		_activeLayer = layer;
	}
}
