using UnityEngine;

/// <summary>
/// Settings screen: sound on or off (the music follows at once) and quality 1 to 3, each a row
/// with its name on the left and a button showing its value on the right, and the back button to
/// the main menu. The settings are not saved.
/// </summary>
public class SettingsHUD: MonoBehaviour
{
	public MenuLogic _menuLogic;
	
	/// <summary>
	/// Indexed by ProgressManager._quality - 1.
	/// </summary>
	static string[] QUALITY_NAMES = new string[]{"LOW", "MID", "HIGH"};
	
	UITextInstance _settingsText;
	UITextInstance _soundText;
	UITextInstance _qualityText;
	UITextInstance _soundButtonText;
	UITextInstance _qualityButtonText;
	
	UIZoomButton _soundButton;
	UIZoomButton _qualityButton;
	UIZoomButton _backButton;
	
	float screen_size;
	
	public
	void init(ref UIText text, ref UIToolkit mainToolkit)
	{
		screen_size = _menuLogic.screen_size;
		
		_settingsText = text.addTextInstance ("SETTINGS", 0.0f, 0.0f);
		_settingsText.textScale = 1.0f * screen_size;
		_settingsText.alignMode = UITextAlignMode.Center;
		_settingsText.positionFromTop(0.125f);
		
		_soundText = text.addTextInstance ("SOUND", 0.0f, 0.0f);
		_soundText.textScale = 0.6f * screen_size;
		_soundText.positionFromTopLeft(0.28f, 0.1f);
		
		_soundButton = UIZoomButton.create (mainToolkit, "btn_clear.png", "btn_clear.png");
		_soundButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_soundButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_soundButton.positionFromTopRight(0.25f, 0.1f);
		_soundButton.onTouchUpInside += soundButtonClick;
		
		// Sits a little lower and further in than the button, so the value appears on top of it.
		_soundButtonText = text.addTextInstance ("ON", 0.0f, 0.0f);
		_soundButtonText.textScale = 0.8f * screen_size;
		_soundButtonText.positionFromTopRight(0.27f, 0.13f);
		
		_qualityText = text.addTextInstance ("QUALITY", 0.0f, 0.0f);
		_qualityText.textScale = 0.6f * screen_size;
		_qualityText.positionFromTopLeft(0.38f, 0.1f);
		
		_qualityButton = UIZoomButton.create (mainToolkit, "btn_clear.png", "btn_clear.png");
		_qualityButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_qualityButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_qualityButton.positionFromTopRight(0.35f, 0.1f);
		_qualityButton.onTouchUpInside += qualityButtonClick;
		
		_qualityButtonText = text.addTextInstance ("MID", 0.0f, 0.0f);
		_qualityButtonText.textScale = 0.8f * screen_size;
		_qualityButtonText.positionFromTopRight(0.37f, 0.13f);
		
		_backButton = UIZoomButton.create (mainToolkit, "btn_back.png", "btn_back.png");
		_backButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_backButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_backButton.positionFromBottom(0.05f);
		_backButton.onTouchUpInside += backButtonClick;
		
		updateState();
	}
	
	/// <summary>
	/// Writes the current sound and quality values on the two buttons.
	/// </summary>
	void updateState()
	{
		if(ProgressManager.soundEnabled)
			_soundButtonText.text = "ON";
		else
			_soundButtonText.text = "OFF";
		
		_qualityButtonText.text = QUALITY_NAMES[ProgressManager._quality - 1];
		
		// Set again because the width of the value changes and the text is placed from its right
		// edge.
		_soundButtonText.positionFromTopRight(0.27f, 0.13f);
		_qualityButtonText.positionFromTopRight(0.37f, 0.13f);
	}
	
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE START
	//////////////////////////////////////
	//////////////////////////////////////
	
	void soundButtonClick(UIButton sender)
	{
		ProgressManager.soundEnabled = !ProgressManager.soundEnabled;
		// play() mutes or unmutes the music to follow soundEnabled.
		AudioMusic.instance.play();
		updateState();
	}
	
	void qualityButtonClick(UIButton sender)
	{
		// Steps 1, 2, 3 and back to 1.
		if(ProgressManager._quality < 3)
			ProgressManager._quality++;
		else
			ProgressManager._quality = 1;
		MenuLogic.applyQuality();
		updateState();
	}
	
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
		_settingsText.hidden = !visible;
		_soundText.hidden = !visible;
		_qualityText.hidden = !visible;
		_soundButtonText.hidden = !visible;
		_qualityButtonText.hidden = !visible;
		
		_soundButton.hidden = !visible;
		_qualityButton.hidden = !visible;
		_backButton.hidden = !visible;
		
		if(visible)
		{
			updateState();
		}
	}
}
