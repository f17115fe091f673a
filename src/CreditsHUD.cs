/*
 * Builds the credits screen's title, centred text block and back button once in init, all scaled
 * by the menu's screen_size. After that the screen keeps no state: setVisibility only hides or
 * shows the three elements together. The back button asks MenuUI to switch to the main-menu layer.
 */
using UnityEngine;

/// <summary>
/// Credits screen: a few lines about the game and the back button to the main menu.
/// </summary>
public class CreditsHUD: MonoBehaviour
{
	public MenuLogic _menuLogic;
	
	UITextInstance _creditsTitleText;
	UITextInstance _creditsText;
	
	UIZoomButton _backButton;
	
	float screen_size;
	
	public
	void init(ref UIText text, ref UIToolkit mainToolkit)
	{
		// _menuLogic has to be assigned before init runs, since every scale below comes from its
		// screen_size.
		screen_size = _menuLogic.screen_size;
		
		_creditsTitleText = text.addTextInstance ("CREDITS", 0.0f, 0.0f);
		_creditsTitleText.textScale = 1.0f * screen_size;
		_creditsTitleText.alignMode = UITextAlignMode.Center;
		_creditsTitleText.positionFromTop(0.125f);
		
		// Each \n starts a new centred line, and an empty pair of them leaves a blank line between
		// the groups.
		_creditsText = text.addTextInstance ("A MOTORCYCLE\nTRAFFIC RACING GAME\n\nGAME DESIGN AND CODE\nTHE GAME TEAM\n\nGRAPHICS\nTHE ART TEAM\n\nMUSIC AND SOUND\nTHE AUDIO TEAM\n\nTHANK YOU FOR PLAYING!", 0.0f, 0.0f);
		_creditsText.textScale = 0.6f * screen_size;
		_creditsText.alignMode = UITextAlignMode.Center;
		_creditsText.positionFromTop(0.25f);
		
		_backButton = UIZoomButton.create (mainToolkit, "btn_back.png", "btn_back.png");
		_backButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_backButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_backButton.positionFromBottom(0.05f);
		_backButton.onTouchUpInside += backButtonClick;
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
		// Hiding leaves the texts and the button in place, so showing the screen again needs no
		// new init.
		_creditsTitleText.hidden = !visible;
		_creditsText.hidden = !visible;
		
		_backButton.hidden = !visible;
	}
}
