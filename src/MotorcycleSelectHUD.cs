/*
 * init builds the picker's texts, padlock and buttons once. setVisibility first shows all of them,
 * then calls setNewIndex, which narrows the view to one bike: buy or go, plus the cost and padlock
 * only for a locked bike. The arrows only change MenuLogic's index. Buy goes through
 * ProgressManager and either refreshes the view or opens the message layer. Go loads the game
 * level.
 */
using UnityEngine;

/// <summary>
/// Bike picker: the bikes themselves are the 3D showcase that MenuLogic slides; this screen holds
/// the arrows, the coins, the cost and padlock of a locked bike, and buy/go for the current index.
/// </summary>
public class MotorcycleSelectHUD: MonoBehaviour
{
	public MenuLogic _menuLogic;
	
	UITextInstance _coinsText;
	UITextInstance _costText;
	UITextInstance _chooseYourMotorcycleText;
	
	UIZoomButton _prevButton;
	UIZoomButton _nextButton;
	UIZoomButton _backButton;
	UIZoomButton _goButton;
	UIZoomButton _buyButton;
	
	UISprite _motorcycleLock;
	
	/// <summary>
	/// Holds the last index given to setNewIndex; it is 0 until MenuLogic reports one.
	/// </summary>
	int _currentMotorcycle = 0;
	/// <summary>
	/// Keeps setNewIndex from showing elements while the picker is hidden.
	/// </summary>
	public bool _visible = false;
	
	float screen_size;
	
	public
	void init(ref UIText text, ref UIToolkit mainToolkit)
	{
		screen_size = _menuLogic.screen_size;
		
		// The padding comes from StoreManager, scaled like the rest, and is added only along y.
		Vector3 paddingOffset = new Vector3 (0, 0, 0);
		paddingOffset.y = StoreManager.instance.padding * screen_size;
		
		_chooseYourMotorcycleText = text.addTextInstance ("CHOOSE YOUR\nMOTORCYCLE", 0.0f, 0.0f);
		_chooseYourMotorcycleText.textScale = 0.8f * screen_size;
		
		_chooseYourMotorcycleText.positionFromTop(0.01f * screen_size);
		
		// This has to come after positionFromTop, which sets the position that the padding then
		// shifts.
		_chooseYourMotorcycleText.position += paddingOffset;
		
		_coinsText = text.addTextInstance ("COINS:", 0.0f, 0.0f);
		_coinsText.textScale = 0.6f * screen_size;
		_coinsText.positionFromBottomLeft(0.25f, 0.025f);
		
		_costText = text.addTextInstance ("COST:", 0.0f, 0.0f);
		_costText.textScale = 0.6f * screen_size;
		_costText.positionFromBottomRight(0.25f, 0.025f);
		
		_motorcycleLock = mainToolkit.addSprite ("padlock.png");
		_motorcycleLock.scale = new Vector3 (screen_size * 0.8f, screen_size * 0.8f, 1.0f);
		_motorcycleLock.positionFromCenter (-0.1f, 0.0f);
		
		_prevButton = UIZoomButton.create (mainToolkit, "btn_arrow_select_moto.png", "btn_arrow_select_moto.png");
		_prevButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_prevButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		// The same arrow image, turned 180 degrees about y, serves as the back-pointing arrow.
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
		
		// Buy sits in the same corner as go; setNewIndex keeps only one of the two shown.
		_buyButton = UIZoomButton.create (mainToolkit, "btn_buy.png", "btn_buy.png");
		_buyButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_buyButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_buyButton.positionFromBottomRight(0.01f, 0.01f);
		_buyButton.onTouchUpInside += buyButtonClick;
	}
	
	/// <summary>
	/// Called by MenuLogic whenever the selected bike changes; while the picker is shown it
	/// refreshes buy/go, cost, lock and coins for that bike.
	/// </summary>
	public
	void setNewIndex(int index)
	{
		_currentMotorcycle = index;
		if(_visible)
		{
			bool unlocked = ProgressManager.getMotorcycleUnlockedStatus(index);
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
			
			// The cost is written even for an owned bike; it just stays hidden then.
			_costText.text = "COST: " + ProgressManager.getMotorcycleCost(_currentMotorcycle).ToString();
			_costText.hidden = unlocked;
			
			_motorcycleLock.hidden = unlocked;
			
			// The coins are read again on each call, so a purchase shows the new balance.
			_coinsText.text = "COINS: " + ProgressManager._coins;
		}
	}
	
	
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE START
	//////////////////////////////////////
	//////////////////////////////////////
	
	void backButtonClick(UIButton sender)
	{
		_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_ENVIRONMENT_SELECT);
	}
	
	void buyButtonClick(UIButton sender)
	{
		// On success, running setNewIndex again swaps buy for go and hides the cost and padlock.
		// On failure, the message layer opens, and its back button returns here.
		bool result = ProgressManager.buyMotorcycle(_currentMotorcycle);
		if(result)
			setNewIndex(_currentMotorcycle);
		else
			_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_MESSAGE);
	}
	
	void prevButtonClick(UIButton sender)
	{
		// There is no range check here; the picker updates when MenuLogic reports the new index.
		_menuLogic.currentSelectedMotorcycleIndex--;
	}
	
	void nextButtonClick(UIButton sender)
	{
		_menuLogic.currentSelectedMotorcycleIndex++;
	}
	
	void goButtonClick(UIButton sender)
	{
		// The round is played with Motorcycle._type, which the index setter keeps equal to the
		// shown bike; a bike that is not owned or does not fit the environment does not start it.
		if(ProgressManager.getMotorcycleUnlockedStatus(_currentMotorcycle) && CustomEnvironment.getMotoAvailableInEnvironment(_currentMotorcycle))
		{
			Application.LoadLevel(Scenes.LEVEL_GAME);
		}
	}
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE END
	//////////////////////////////////////
	//////////////////////////////////////
	
	public
	void setVisibility(bool visible)
	{
		// This is set first so the setNewIndex call at the end does its refresh.
		_visible = visible;
		
		_motorcycleLock.hidden = !visible;
		_coinsText.hidden = !visible;
		_costText.hidden = !visible;
		
		_prevButton.hidden = !visible;
		_nextButton.hidden = !visible;
		// Go and buy are both shown here for a moment; setNewIndex below then hides one of them,
		// along with the cost and padlock of an owned bike.
		_goButton.hidden = !visible;
		_backButton.hidden = !visible;
		_buyButton.hidden = !visible;
		
		_chooseYourMotorcycleText.hidden = !visible;
		
		if(visible)
		{
			// Only on showing: when hiding, every element stays hidden and nothing is refreshed.
			setNewIndex(_currentMotorcycle);
		}
	}
}
