/*
 * Drives the environment picker. init builds the title, the coin and cost labels, the lock icon,
 * the arrows, the back, go and buy buttons and five environment images. After that, every index
 * change goes through setNewIndex, which swaps buy and go, refreshes the texts and slides the
 * images so the chosen one sits at mid-screen. The arrows only nudge MenuLogic's selected index,
 * and MenuUI.setActiveLayer shows or hides this HUD through setVisibility. On showing, the HUD
 * saves the active environment type; on hiding, it restores that type if the environment being
 * viewed is still locked.
 */
using UnityEngine;

public class EnvironmentSelectHUD: MonoBehaviour
{
	public MenuLogic _menuLogic;
	
	UITextInstance _coinsText;
	UITextInstance _costText;
	UITextInstance _chooseYourEnvironmentText;
	
	UIZoomButton _prevButton;
	UIZoomButton _nextButton;
	UIZoomButton _backButton;
	UIZoomButton _goButton;
	UIZoomButton _buyButton;
	
	UISprite _environmentLock;
	UISprite[] _environmentSprites;
	UISprite _lines1;
	UISprite _lines2;
	
	/// <summary>
	/// Index into _environmentSprites and into the ProgressManager environment queries; it is set
	/// only by setNewIndex.
	/// </summary>
	int _currentEnvironment = 0;
	/// <summary>
	/// Environment type saved when the HUD opens; it is written back into MenuLogic on close if the
	/// viewed environment is locked.
	/// </summary>
	int _tempEnvironment = 0;
	/// <summary>
	/// While this is false, setNewIndex only stores the index and skips every UI refresh.
	/// </summary>
	public bool _visible = false;
	
	float screen_size;
	
	public
	void init(ref UIText text, ref UIToolkit mainToolkit, ref UIToolkit additionalEnvironmentToolkit, ref UIToolkit additionalEnvironmentToolkit2)
	{
		screen_size = _menuLogic.screen_size;
		
		Vector3 paddingOffset = new Vector3 (0, 0, 0);
		paddingOffset.y = StoreManager.instance.padding * screen_size;
		
		_chooseYourEnvironmentText = text.addTextInstance ("CHOOSE YOUR\nENVIRONMENT", 0.0f, 0.0f);
		_chooseYourEnvironmentText.textScale = 0.8f * screen_size;
		
		_chooseYourEnvironmentText.positionFromTop(0.01f * screen_size);
		
		_chooseYourEnvironmentText.position += paddingOffset;
		
		_coinsText = text.addTextInstance ("COINS:", 0.0f, 0.0f);
		_coinsText.textScale = 0.6f * screen_size;
		_coinsText.positionFromBottomLeft(0.25f, 0.025f);
		
		_costText = text.addTextInstance ("COST:", 0.0f, 0.0f);
		_costText.textScale = 0.6f * screen_size;
		_costText.positionFromBottomRight(0.25f, 0.025f);
		
		_environmentLock = mainToolkit.addSprite ("padlock.png");
		_environmentLock.scale = new Vector3 (screen_size * 0.8f, screen_size * 0.8f, 1.0f);
		_environmentLock.positionFromCenter (-0.1f, 0.0f);
		
		
		_prevButton = UIZoomButton.create (mainToolkit, "btn_arrow_select_moto.png", "btn_arrow_select_moto.png");
		_prevButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_prevButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		// Uses the same arrow image as the next button, turned 180 degrees about y so it points
		// the other way.
		_prevButton.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
		_prevButton.positionFromBottomLeft(0.32f, 0.05f);
		_prevButton.onTouchUpInside += prevButtonClick;
		
		_nextButton = UIZoomButton.create (mainToolkit, "btn_arrow_select_moto.png", "btn_arrow_select_moto.png");
		_nextButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_nextButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_nextButton.positionFromBottomRight(0.32f, 0.05f);
		_nextButton.onTouchUpInside += nextButtonClick;
		
		_backButton = UIZoomButton.create (mainToolkit, "btn_back.png", "btn_back.png");
		_backButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_backButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_backButton.positionFromBottomLeft(0.01f, 0.01f);
		_backButton.onTouchUpInside += backButtonClick;
		
		_goButton = UIZoomButton.create (mainToolkit, "btn_next.png", "btn_next.png");
		_goButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_goButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_goButton.positionFromBottomRight(0.01f, 0.01f);
		_goButton.onTouchUpInside += goButtonClick;
		
		_buyButton = UIZoomButton.create (mainToolkit, "btn_buy.png", "btn_buy.png");
		_buyButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_buyButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		// Buy and go share the bottom-right spot, and while visible setNewIndex keeps exactly one
		// of them shown.
		_buyButton.positionFromBottomRight(0.01f, 0.01f);
		_buyButton.onTouchUpInside += buyButtonClick;
		
		UISprite bike = new UISprite();
		additionalEnvironmentToolkit.addSprite(bike);
		
		_environmentSprites = new UISprite[5];
		_environmentSprites[0] = additionalEnvironmentToolkit2.addSprite("env_img_5.png");
		_environmentSprites[1] = additionalEnvironmentToolkit.addSprite("env_img_2.png");
		_environmentSprites[2] = additionalEnvironmentToolkit.addSprite("env_img_3.png");
		_environmentSprites[3] = additionalEnvironmentToolkit.addSprite("env_img_1.png");
		_environmentSprites[4] = additionalEnvironmentToolkit2.addSprite("env_img_4.png");
		
		for (int i = 0; i < _environmentSprites.Length; ++i)
		{
			_environmentSprites[i].anchorInfo = new UIAnchorInfo()
			{
				OriginUIxAnchor = UIxAnchor.Center,
				OriginUIyAnchor = UIyAnchor.Center,
				ParentUIxAnchor = UIxAnchor.Center,
				ParentUIyAnchor = UIyAnchor.Center,
				UIxAnchor = UIxAnchor.Center,
				UIyAnchor = UIyAnchor.Center
			};
			
			_environmentSprites[i].gameObjectOriginInCenter = true;
			_environmentSprites[i].beginUpdates();
			
			// This initial spread of one unit per index is temporary; scrollCharacteristics later
			// replaces each x and keeps y and z.
			_environmentSprites[i].positionFromCenter(-0.1f, 0.5f + 1.0f * i);
			
			// minRes is the shorter screen side, so a 480x800 or 800x480 screen both give a scale
			// of 480/800 = 0.6.
			int minRes = Screen.width > Screen.height ? Screen.height : Screen.width;
			
			_environmentSprites[i].scale = new Vector3(minRes / 800.0f, minRes / 800.0f, 1.0f);
			if(i == 1 || i == 0)
				_environmentSprites[i].eulerAngles = new Vector3(0.0f, 0.0f, 90.0f);
			_environmentSprites[i].updateTransform();
			
			_environmentSprites[i].endUpdates();
		}
		
		// _visible is still false at this point, so this call only stores index 0 and asks
		// MenuLogic to refresh bike visibility.
		setNewIndex(_currentEnvironment);
	}
	
	public
	void setNewIndex(int index)
	{
		_currentEnvironment = index;
		if(_visible)
		{
			// An unlocked environment shows go and hides buy, cost and lock; a locked one does the
			// reverse, so cost and lock appear only for environments still for sale.
			bool unlocked = ProgressManager.getEnvironmentUnlockedStatus(index);
			if(unlocked)
			{
				_buyButton.hidden = true;
				_goButton.hidden = false;
			}
			else
			{
				_buyButton.hidden = false;
				_goButton.hidden = true;
			}
			
			_costText.text = "COST: " + ProgressManager.getEnvironmentCost(_currentEnvironment).ToString();
			_costText.hidden = unlocked;
			
			_environmentLock.hidden = unlocked;

			_coinsText.text = "COINS: " + ProgressManager._coins;
			scrollCharacteristics();
		}
		// This runs whether or not the HUD is visible.
		_menuLogic.updateBikesVisibility();
	}
	
	/// <summary>
	/// Each sprite i is tweened over 0.36 s to an x of 0.5 + (i - current) screen widths from the
	/// left edge, keeping y and z. With current 2, sprite 2 lands at 0.5 (centre), sprite 3 at 1.5
	/// (off to the right) and sprite 0 at -1.5 (off to the left).
	/// </summary>
	void scrollCharacteristics()
	{
		for(int i = 0; i < _environmentSprites.Length; ++i)
		{
			_environmentSprites[i].positionTo(0.36f,
						new Vector3(UIRelative.xPercentFrom(UIxAnchor.Left, Screen.width, 0.5f + 1 * (i - _currentEnvironment)),
							_environmentSprites[i].position.y,
							_environmentSprites[i].position.z), Easing.Sinusoidal.easeInOut);
		}
	}
	
	
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE START
	//////////////////////////////////////
	//////////////////////////////////////
	
	void backButtonClick(UIButton sender)
	{
		_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_MAIN_MENU);
	}
	
	void buyButtonClick(UIButton sender)
	{
		// On success, setNewIndex runs again to swap buy for go and refresh the coin text. On
		// failure the message layer opens, and MenuUI records this layer as the one Escape returns
		// to.
		bool result = ProgressManager.buyEnvironment(_currentEnvironment);
		if(result)
			setNewIndex(_currentEnvironment);
		else
			_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_MESSAGE);
	}

	void prevButtonClick(UIButton sender)
	{
		// Only shifts MenuLogic's index by one; this HUD keeps no range of its own.
		_menuLogic.currentSelectedEnvironmentIndex--;
	}
	
	void nextButtonClick(UIButton sender)
	{
		_menuLogic.currentSelectedEnvironmentIndex++;
	}
	
	void goButtonClick(UIButton sender)
	{
		_menuLogic.isMainMenu = false;
		_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_MOTORCYCLE_SELECT);
	}
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE END
	//////////////////////////////////////
	//////////////////////////////////////
	
	public
	void setVisibility(bool visible)
	{
		_visible = visible;
		// Every element follows visible, including buy, go, cost and lock. When shown, setNewIndex
		// then hides again whichever of those the current environment doesn't need.
		foreach(UISprite spr in _environmentSprites)
			spr.hidden = !visible;
		
		_environmentLock.hidden = !visible;
		_coinsText.hidden = !visible;
		_costText.hidden = !visible;
		
		_prevButton.hidden = !visible;
		_nextButton.hidden = !visible;
		_goButton.hidden = !visible;
		_backButton.hidden = !visible;
		_buyButton.hidden = !visible;
		
		_chooseYourEnvironmentText.hidden = !visible;
		
		if(visible)
		{
			// Snapshot of the active type, taken before any browsing changes the selection.
			_tempEnvironment = CustomEnvironment._type;
			setNewIndex(_currentEnvironment);
		}
		else
		{
			// MenuUI.setActiveLayer hides this HUD for every layer except environment select, so
			// this fade-back request runs on each such switch.
			_menuLogic._menuUI.startFadingVisible();
			// Leaving while a locked environment is shown puts MenuLogic's selection back to the
			// type saved on opening. _currentEnvironment must be a valid index into
			// _environmentStatus.
			if(ProgressManager._environmentStatus[_currentEnvironment] == false)
			{
				_menuLogic.currentSelectedEnvironmentIndex = _tempEnvironment;
				_tempEnvironment = 0;
			}
		}
	}
}
