/*
 * Builds the pause overlay once in init, which lays out a centred title and three zoom buttons
 * sized by StoreManager's screen_size and hooks each button's touch-up-inside to a handler.
 * setVisibility then shows or hides all four together, so init has to run first. Resume only
 * clears GameLogic.isPaused, while restart and menu unmute the music and load a level.
 */
using UnityEngine;

/// <summary>
/// Pause screen of a round (gameplay layer 2): resume, restart the round, or leave for the main
/// menu.
/// </summary>
public class PauseHUD : MonoBehaviour {

	public GameLogic _gameLogic;
	
	UITextInstance _pausedText;
	
	UIZoomButton _resumeButton;
	UIZoomButton _restartButton;
	UIZoomButton _menuButton;
	
	float screen_size;
	
	public void init(ref UIText text, ref UIToolkit mainToolkit)
	{
		// Read once here; a later change to screen_size does not rescale what is already built.
		screen_size = StoreManager.instance.screen_size;
		
		_pausedText = text.addTextInstance("PAUSED",0,0);
		_pausedText.textScale = 1f*screen_size;
		_pausedText.alignMode = UITextAlignMode.Center;
		_pausedText.positionFromTop(0.125f);
		
		_resumeButton = UIZoomButton.create(mainToolkit,"btn_play.png","btn_play.png",0,0);
		_resumeButton.initialScale = new Vector3(screen_size,screen_size,1);
		_resumeButton.scale = new Vector3(screen_size,screen_size,1);
		_resumeButton.positionFromCenter(0f,0f);
		_resumeButton.onTouchUpInside += resumeButtonClick;
		
		_restartButton = UIZoomButton.create(mainToolkit,"btn_restart.png","btn_restart.png",0,0);
		_restartButton.initialScale = new Vector3(screen_size,screen_size,1);
		_restartButton.scale = new Vector3(screen_size,screen_size,1);
		// Moves the centre down by 15% of the screen height: on an 800 px tall screen, 120 px
		// below the resume button.
		_restartButton.positionFromCenter(0.15f,0f);
		_restartButton.onTouchUpInside += restartButtonClick;
		
		_menuButton = UIZoomButton.create(mainToolkit,"btn_back.png","btn_back.png",0,0);
		_menuButton.initialScale = new Vector3(screen_size,screen_size,1);
		_menuButton.scale = new Vector3(screen_size,screen_size,1);
		_menuButton.positionFromBottom(0.05f);
		_menuButton.onTouchUpInside += menuButtonClick;
	}
	
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE START
	//////////////////////////////////////
	//////////////////////////////////////
	
	void resumeButtonClick(UIButton sender)
	{
		// Only the flag changes here; this class does not hide its own screen.
		_gameLogic.isPaused = false;
	}
	
	void restartButtonClick(UIButton sender)
	{
		// The pause muted the music, and the music object outlives the level.
		StoreManager.instance.muteSound(false);
		Application.LoadLevel(Application.loadedLevel);
	}
	
	void menuButtonClick(UIButton sender)
	{
		StoreManager.instance.muteSound(false);
		// Static fields outlive the LoadLevel that destroys this object, so both flags are set
		// before the load.
		MenuLogic.isMainMenuSync = true;
		MenuLogic.immediateMotoSet = true;
		Application.LoadLevel(Scenes.LEVEL_MENU);
	}
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE END
	//////////////////////////////////////
	//////////////////////////////////////
	
	public void setVisibility(bool visible)
	{
		_pausedText.hidden = !visible;
		
		_resumeButton.hidden = !visible;
		_restartButton.hidden = !visible;
		_menuButton.hidden = !visible;
	}
}
