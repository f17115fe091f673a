using UnityEngine;

/// <summary>
/// End of a round (gameplay layer 3): score, coins collected and the new-bike hint, the video-ad
/// button while a video is available, restart, and back to the menu's environment picker.
/// </summary>
public class LoseHUD : MonoBehaviour {

	public GameLogic _gameLogic;
	
	UITextInstance _gameOverText;
	UITextInstance _scoreText;
	UITextInstance _coinsText;
	UITextInstance _newBikeText;
	
	UIZoomButton _tvButton;
	UIZoomButton _restartButton;
	UIZoomButton _menuButton;
	
	int _coins = 0;
	bool _newBike = false;
	bool _tvAvailable = false;
	bool _visible = false;
	
	float screen_size;
	
	public void init(ref UIText text, ref UIToolkit mainToolkit)
	{
		screen_size = StoreManager.instance.screen_size;
		
		_gameOverText = text.addTextInstance("GAME OVER",0,0);
		_gameOverText.textScale = 1f*screen_size;
		_gameOverText.alignMode = UITextAlignMode.Center;
		_gameOverText.positionFromTop(0.125f);
		
		_scoreText = text.addTextInstance("SCORE: 0",0,0);
		_scoreText.textScale = 0.75f*screen_size;
		_scoreText.alignMode = UITextAlignMode.Center;
		_scoreText.positionFromTop(0.25f);
		
		_coinsText = text.addTextInstance("COINS: 0",0,0);
		_coinsText.textScale = 0.75f*screen_size;
		_coinsText.alignMode = UITextAlignMode.Center;
		_coinsText.positionFromTop(0.32f);
		
		_newBikeText = text.addTextInstance("NEW BIKE AVAILABLE!",0,0);
		_newBikeText.textScale = 0.6f*screen_size;
		_newBikeText.alignMode = UITextAlignMode.Center;
		_newBikeText.positionFromTop(0.4f);
		
		_restartButton = UIZoomButton.create(mainToolkit,"btn_restart.png","btn_restart.png",0,0);
		_restartButton.initialScale = new Vector3(screen_size,screen_size,1);
		_restartButton.scale = new Vector3(screen_size,screen_size,1);
		_restartButton.positionFromCenter(0.05f,0f);
		_restartButton.onTouchUpInside += restartButtonClick;
		
		_tvButton = UIZoomButton.create(mainToolkit,"btn_tv.png","btn_tv.png",0,0);
		_tvButton.initialScale = new Vector3(screen_size,screen_size,1);
		_tvButton.scale = new Vector3(screen_size,screen_size,1);
		_tvButton.positionFromCenter(0.2f,0f);
		_tvButton.onTouchUpInside += tvButtonClick;
		
		_menuButton = UIZoomButton.create(mainToolkit,"btn_back.png","btn_back.png",0,0);
		_menuButton.initialScale = new Vector3(screen_size,screen_size,1);
		_menuButton.scale = new Vector3(screen_size,screen_size,1);
		_menuButton.positionFromBottom(0.05f);
		_menuButton.onTouchUpInside += menuButtonClick;
	}
	
	public void setParameters(int score, int coins, bool newBikeAvailable)
	{
		_coins = coins;
		_newBike = newBikeAvailable;
		_tvAvailable = false;
		
		_scoreText.text = "SCORE: "+score;
		_coinsText.text = "COINS: "+coins;
		
		_newBikeText.hidden = !(_visible && _newBike);
		_tvButton.hidden = true;
		
		// The answer comes back through setTv.
		StoreManager.instance.checkVideoAd(this);
	}
	
	public void setTv(bool available)
	{
		_tvAvailable = available;
		_tvButton.hidden = !(_visible && _tvAvailable);
	}
	
	/// <summary>
	/// Called by StoreManager after the video was watched; the 50 coins are already added and saved.
	/// </summary>
	public void rewardPlayer()
	{
		_coinsText.text = "COINS: "+_coins+" + 50";
		setTv(false);
	}
	
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE START
	//////////////////////////////////////
	//////////////////////////////////////
	
	void tvButtonClick(UIButton sender)
	{
		// StoreManager.rewardVideoAd turns the sound back on.
		StoreManager.instance.muteSound(true);
		StoreManager.instance.showVideAd(this);
	}
	
	void restartButtonClick(UIButton sender)
	{
		StoreManager.instance.muteSound(false);
		Application.LoadLevel(Application.loadedLevel);
	}
	
	void menuButtonClick(UIButton sender)
	{
		StoreManager.instance.muteSound(false);
		// The menu opens on the environment picker, with the bikes lined up at the chosen one.
		MenuLogic.isMainMenuSync = false;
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
		_visible = visible;
		
		_gameOverText.hidden = !visible;
		_scoreText.hidden = !visible;
		_coinsText.hidden = !visible;
		_newBikeText.hidden = !(visible && _newBike);
		
		_tvButton.hidden = !(visible && _tvAvailable);
		_restartButton.hidden = !visible;
		_menuButton.hidden = !visible;
	}
}
