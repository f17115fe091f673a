using UnityEngine;

/// <summary>
/// Achievements screen: one line per achievement, in the words the round's HUD shows when it is
/// won, each marked unlocked or locked, and the back button to the main menu.
/// </summary>
public class AchievementsHUD: MonoBehaviour
{
	public MenuLogic _menuLogic;
	
	/// <summary>
	/// Indexed by the Achievement constants, so line i belongs to achievement type i.
	/// </summary>
	static string[] ACHIEVEMENT_NAMES = new string[]{"HIT THE COP", "COLLECT 500 COINS", "COLLECT 1000 COINS", "COLLECT 2000 COINS", "FIRST BLOOD", "DRIVE 100 MILES", "DRIVE 300 MILES", "TWO MILES WITHOUT HIT"};
	
	UITextInstance _achievementsTitleText;
	UITextInstance[] _achievementTexts;
	
	UIZoomButton _backButton;
	
	float screen_size;
	
	public
	void init(ref UIText text, ref UIToolkit mainToolkit)
	{
		screen_size = _menuLogic.screen_size;
		
		_achievementsTitleText = text.addTextInstance ("ACHIEVEMENTS", 0.0f, 0.0f);
		_achievementsTitleText.textScale = 1.0f * screen_size;
		_achievementsTitleText.alignMode = UITextAlignMode.Center;
		_achievementsTitleText.positionFromTop(0.125f);
		
		_achievementTexts = new UITextInstance[Achievement.TOTAL_ACHIEVEMENTS];
		for(int i = 0; i < _achievementTexts.Length; i++)
		{
			_achievementTexts[i] = text.addTextInstance (achievementLine(i), 0.0f, 0.0f);
			_achievementTexts[i].textScale = 0.5f * screen_size;
			_achievementTexts[i].positionFromTopLeft(0.25f + 0.07f * i, 0.05f);
		}
		
		_backButton = UIZoomButton.create (mainToolkit, "btn_back.png", "btn_back.png");
		_backButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_backButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_backButton.positionFromBottom(0.05f);
		_backButton.onTouchUpInside += backButtonClick;
	}
	
	string achievementLine(int type)
	{
		if(ProgressManager.getAchievementStatus(type))
			return ACHIEVEMENT_NAMES[type] + ": UNLOCKED";
		return ACHIEVEMENT_NAMES[type] + ": LOCKED";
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
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE END
	//////////////////////////////////////
	//////////////////////////////////////
	
	public
	void setVisibility(bool visible)
	{
		_achievementsTitleText.hidden = !visible;
		
		for(int i = 0; i < _achievementTexts.Length; i++)
		{
			// Achievements are won in rounds, so the lines are read again each time the screen
			// opens.
			if(visible)
				_achievementTexts[i].text = achievementLine(i);
			_achievementTexts[i].hidden = !visible;
		}
		
		_backButton.hidden = !visible;
	}
}
