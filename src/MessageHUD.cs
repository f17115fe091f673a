using UnityEngine;

/// <summary>
/// Not-enough-coins message opened by the pickers when a purchase is refused, with a way to the
/// shop and one back to the screen that opened it.
/// </summary>
public class MessageHUD: MonoBehaviour
{
	public MenuLogic _menuLogic;
	
	UITextInstance _messageText;
	
	UIZoomButton _shopButton;
	UIZoomButton _backButton;
	
	float screen_size;
	
	public
	void init(ref UIText text, ref UIToolkit mainToolkit)
	{
		screen_size = _menuLogic.screen_size;
		
		_messageText = text.addTextInstance ("NOT ENOUGH COINS!\nGET MORE IN THE SHOP", 0.0f, 0.0f);
		_messageText.textScale = 0.7f * screen_size;
		_messageText.alignMode = UITextAlignMode.Center;
		_messageText.positionFromTop(0.3f);
		
		_shopButton = UIZoomButton.create (mainToolkit, "btn_shop.png", "btn_shop.png");
		_shopButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_shopButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_shopButton.positionFromCenter(0.1f, 0.0f);
		_shopButton.onTouchUpInside += shopButtonClick;
		
		_backButton = UIZoomButton.create (mainToolkit, "btn_back.png", "btn_back.png");
		_backButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_backButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_backButton.positionFromBottomLeft(0.01f, 0.01f);
		_backButton.onTouchUpInside += backButtonClick;
	}
	
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE START
	//////////////////////////////////////
	//////////////////////////////////////
	
	void shopButtonClick(UIButton sender)
	{
		_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_SHOP);
	}
	
	void backButtonClick(UIButton sender)
	{
		// The message is never stored as the previous layer, so this is the picker that opened it.
		_menuLogic._menuUI.setActiveLayer(MenuUI._previousLayer);
	}
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE END
	//////////////////////////////////////
	//////////////////////////////////////
	
	public
	void setVisibility(bool visible)
	{
		_messageText.hidden = !visible;
		
		_shopButton.hidden = !visible;
		_backButton.hidden = !visible;
	}
}
