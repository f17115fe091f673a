/*
 * Builds the main menu's logo and buttons and sends each tap to a MenuUI layer, to Unity's Social
 * API or to StoreManager. Play checks for a daily reward only on its first tap of a session,
 * tracked by a static flag on GameLogic, and later taps go straight to environment select. The two
 * social buttons are kept out of setVisibility's showing path and return only through
 * showGKButtons.
 */
using UnityEngine;

public class MainMenuHUD: MonoBehaviour 
{
	public MenuLogic _menuLogic;
	
	/// <summary>
	/// Played on this GameObject's AudioSource when a daily reward is granted.
	/// </summary>
	public AudioClip _au_dailyRewardSound;
	
	UISprite _gameLogo;
	
	UIZoomButton _playButton;
	UIZoomButton _shopButton;
	UIZoomButton _creditsButton;
	UIZoomButton _moreButton;
	
	UIZoomButton _achievementsButton;
	UIZoomButton _highScoreButton;

	UIZoomButton _settingsButton;
	UIZoomButton _achievementsListButton;

	float noShopButtonOffset;
	float screen_size;
	
	public
	void init(ref UIText text, ref UIToolkit mainToolkit, ref UIToolkit additionalEnvironmentToolkit)
	{
		screen_size = _menuLogic.screen_size;
		
		// With this offset, play sits at -0.006, shop at 0.1, more at 0.206 and credits at 0.306;
		// play moves left and more and credits move right by the same amount.
		noShopButtonOffset = -0.006f;

		_gameLogo = additionalEnvironmentToolkit.addSprite("game_name.png");
		_gameLogo.scale = new Vector3(screen_size * 0.65f, screen_size * 0.65f, 1.0f);
		_gameLogo.positionFromTop(0.15f, 0.0f);
		
		_playButton = UIZoomButton.create (mainToolkit, "btn_play.png", "btn_play.png");
		_playButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_playButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_playButton.positionFromCenter(0.0f + noShopButtonOffset, 0.0f);
		_playButton.onTouchUpInside += playButtonClick;
		
		_shopButton = UIZoomButton.create (mainToolkit, "btn_shop.png", "btn_shop.png");
		_shopButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_shopButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_shopButton.positionFromCenter(0.1f, 0.0f);
		_shopButton.onTouchUpInside += shopButtonClick;

		_creditsButton = UIZoomButton.create (mainToolkit, "btn_credits.png", "btn_credits.png");
		_creditsButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_creditsButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_creditsButton.positionFromCenter(0.3f - noShopButtonOffset, 0.0f);
		_creditsButton.onTouchUpInside += creditsButtonClick;
		
		_moreButton = UIZoomButton.create (mainToolkit, "btn_more.png", "btn_more.png");
		_moreButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_moreButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_moreButton.positionFromCenter(0.2f - noShopButtonOffset, 0.0f);
		_moreButton.onTouchUpInside += moreButtonClick;
		
		_achievementsButton = UIZoomButton.create (mainToolkit, "btn_gk_ach.png", "btn_gk_ach.png");
		_achievementsButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_achievementsButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_achievementsButton.positionFromBottomRight(0.025f, 0.025f);
		_achievementsButton.onTouchUpInside += achievementsButtonClick;
		// The achievement and leaderboard buttons are built hidden; only showGKButtons shows them,
		// once sign-in succeeds.
		_achievementsButton.hidden = true;
		
		_highScoreButton = UIZoomButton.create (mainToolkit, "btn_gk_score.png", "btn_gk_score.png");
		_highScoreButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_highScoreButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_highScoreButton.positionFromBottomRight(0.025f, 0.18f);
		_highScoreButton.onTouchUpInside += highScoreButtonClick;
		_highScoreButton.hidden = true;

		_settingsButton = UIZoomButton.create (mainToolkit, "btn_gear.png", "btn_gear.png");
		_settingsButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_settingsButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_settingsButton.positionFromBottomLeft(0.02f, 0.02f);
		// Tweens the settings button to alpha 0.8 over 0.5 seconds, so it rests slightly faded.
		_settingsButton.alphaTo(0.5f, 0.8f, Easing.Linear.easeInOut);
		_settingsButton.onTouchUpInside += settingsButtonClick;
		
		_achievementsListButton = UIZoomButton.create (mainToolkit, "btn_achievements.png", "btn_achievements.png");
		_achievementsListButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_achievementsListButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_achievementsListButton.positionFromBottomLeft(0.02f, 0.18f);
		_achievementsListButton.onTouchUpInside += achievementsListButtonClick;
	}
	
	public
	void showGKButtons()
	{
		// Unhides both buttons whatever layer is active.
		_achievementsButton.hidden = false;
		_highScoreButton.hidden = false;
	}
	
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE START
	//////////////////////////////////////
	//////////////////////////////////////
	
	void achievementsButtonClick(UIButton sender)
	{
		// Opens the platform achievements screen through Unity's Social API.
		Social.ShowAchievementsUI();
	}
	
	void highScoreButtonClick(UIButton sender)
	{
		Social.ShowLeaderboardUI();
	}
	
	void playButtonClick(UIButton sender)
	{
		if(GameLogic._checkedForDailyRewardThisSession == false)
		{
			// A result of -1 means no reward today, and play continues to environment select; any
			// other value opens the reward screen instead.
			int result = ProgressManager.checkDailyReward(_menuLogic);
			if(result != -1)
			{
				// The reward layout is filled before the layer is shown, and the reward is applied
				// and saved in this same tap, before the player leaves that screen.
				_menuLogic._menuUI._dailyRewardHUD.fillRewardsLayout(ref _menuLogic._menuUI._text, ref _menuLogic._menuUI._mainToolkit);
				_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_DAILY_REWARD);
				audio.PlayOneShot(_au_dailyRewardSound);
				ProgressManager.applyDailyReward();
				ProgressManager.save();
			}
			else
				_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_ENVIRONMENT_SELECT);
			
			// Set in both branches, so the check runs at most once per session whatever its
			// result.
			GameLogic._checkedForDailyRewardThisSession = true;
		}
		else
		{
			// Only later taps reset _helpViewed; the first tap of a session leaves it unchanged.
			ProgressManager._helpViewed = false;
			_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_ENVIRONMENT_SELECT);
		}
	}
	
	void shopButtonClick(UIButton sender)
	{
		_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_SHOP);
	}
	
	void creditsButtonClick(UIButton sender)
	{
		_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_CREDITS);
	}
	
	void moreButtonClick(UIButton sender)
	{
		StoreManager.instance.showMoreGames();
	}

	void settingsButtonClick(UIButton sender)
	{
		_menuLogic._menuUI.setActiveLayer (MenuUI.LAYER_SETTINGS);
	}
	
	void achievementsListButtonClick(UIButton sender)
	{
		_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_ACHIEVEMENTS);
	}
	
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE END
	//////////////////////////////////////
	//////////////////////////////////////
	
	public
	void setVisibility(bool visible)
	{
		_playButton.hidden = !visible;
		_shopButton.hidden = !visible;
		_creditsButton.hidden = !visible;
		_moreButton.hidden = !visible;
		
		_gameLogo.hidden = !visible;

		_settingsButton.hidden = !visible;
		_achievementsListButton.hidden = !visible;
		
		// Hiding forces both social buttons off, but showing leaves them as they are, so after a
		// return to the main menu they stay hidden until showGKButtons runs again.
		if(!visible)
		{
			_achievementsButton.hidden = true;
			_highScoreButton.hidden = true;
		}
	}
}
