/*
 * Switches the gameplay screen between four UI layers: in-game HUD, pause menu, lose menu and
 * tutorial. init builds one shared text renderer and passes it, with the toolkit, to each of the
 * four HUDs, so it must run before setActiveLayer or ingameCustomUpdate use them. Each layer
 * choice sets which HUDs are shown, whether the in-game buttons take input, whether the full
 * background is on, and whether ads are shown or hidden.
 */
using UnityEngine;

/*
 *	This class is responsible for all the gameplay's ui
 */

public class GameplayUI : MonoBehaviour {

	/// <summary>
	/// Layer ids accepted by setActiveLayer; any other value falls to the default case and changes
	/// nothing.
	/// </summary>
	public const int LAYER_INGAME = 1;
	public const int LAYER_PAUSE = 2;
	public const int LAYER_LOSE = 3;
	public const int LAYER_TUTORIAL = 4;
	
	public UIText _text;
	public UIToolkit _mainToolkit;
	
	public InGameHUD _inGameHUD;
	public PauseHUD _pauseMenu;
	public LoseHUD _loseMenu;
	public TutorialHUD _tutorialHUD;
	
	public GUITexture _backgroundFull;
	
	/// <summary>
	/// Copied once in init, so pause and lose screens keep hiding ads until init runs again after
	/// help has been viewed.
	/// </summary>
	bool _tutorialViewed = false;
	
	public void init()
	{
		_text = new UIText(_mainToolkit, "moto_font", "moto_font.png");
		_inGameHUD.init(ref _text, ref _mainToolkit);
		_pauseMenu.init(ref _text, ref _mainToolkit);
		_loseMenu.init(ref _text, ref _mainToolkit);
		_tutorialHUD.init(ref _text, ref _mainToolkit);
		_tutorialViewed = ProgressManager._helpViewed;
	}
	
	public void ingameCustomUpdate(int motorcycleHealth, int coinsCollected, int score, float motorcycleSpeed, bool brakeEnabled)
	{
		_inGameHUD.customUpdate(motorcycleHealth,coinsCollected,score,motorcycleSpeed,brakeEnabled);
	}
	
	public void setActiveLayer(int layer)
	{
		switch(layer)
		{
		case LAYER_INGAME:
			_inGameHUD.setVisibility(true);
			_inGameHUD.setActivity(true);
			
			_pauseMenu.setVisibility(false);
			_loseMenu.setVisibility(false);
			
			_tutorialHUD.setVisibility(false);
			
			_backgroundFull.gameObject.SetActiveRecursively(false);	
			
			AdsManager.hide();
			
			break;
		case LAYER_PAUSE:
			_inGameHUD.setVisibility(false);
			_inGameHUD.setActivity(false);
			
			_pauseMenu.setVisibility(true);
			_loseMenu.setVisibility(false);
			
			_tutorialHUD.setVisibility(false);
			
			_backgroundFull.gameObject.SetActiveRecursively(true);
			
			if(_tutorialViewed)
			{
				AdsManager.show();
			}
			else
			{
				AdsManager.hide();
			}
			
			
			break;
		case LAYER_LOSE:
			_inGameHUD.setVisibility(false);
			_inGameHUD.setActivity(false);
			
			_pauseMenu.setVisibility(false);
			_loseMenu.setVisibility(true);
			
			_tutorialHUD.setVisibility(false);
			
			_backgroundFull.gameObject.SetActiveRecursively(true);
			
			if(_tutorialViewed)
			{
				AdsManager.show();
			}
			else
			{
				AdsManager.hide();
			}
			
			break;
		case LAYER_TUTORIAL:
			_inGameHUD.setVisibility(true);
			// The tutorial keeps the HUD on screen behind the overlay but stops its buttons from
			// taking input.
			_inGameHUD.setActivity(false);
			
			_pauseMenu.setVisibility(false);
			_loseMenu.setVisibility(false);
			
			_tutorialHUD.setVisibility(true);
			
			_backgroundFull.gameObject.SetActiveRecursively(true);
			
			AdsManager.hide();
			
			break;
		default:
			break;
		}
	}
}
