using UnityEngine;

/// <summary>
/// Help shown over the paused first round (gameplay layer 4); its button marks the help as seen
/// and lets the round go on.
/// </summary>
public class TutorialHUD : MonoBehaviour {

	public GameLogic _gameLogic;
	
	UITextInstance _titleText;
	UITextInstance _helpText;
	
	UIZoomButton _okButton;
	
	float screen_size;
	
	public void init(ref UIText text, ref UIToolkit mainToolkit)
	{
		screen_size = StoreManager.instance.screen_size;
		
		_titleText = text.addTextInstance("HOW TO PLAY",0,0);
		_titleText.textScale = 1f*screen_size;
		_titleText.alignMode = UITextAlignMode.Center;
		_titleText.positionFromTop(0.125f);
		
		_helpText = text.addTextInstance("TILT THE PHONE TO STEER\n\nHOLD THE ARROW FOR NITRO\n\nAVOID THE TRAFFIC\n\nCOLLECT COINS AND HEALTH",0,0);
		_helpText.textScale = 0.6f*screen_size;
		_helpText.alignMode = UITextAlignMode.Center;
		_helpText.positionFromTop(0.25f);
		
		_okButton = UIZoomButton.create(mainToolkit,"btn_next.png","btn_next.png",0,0);
		_okButton.initialScale = new Vector3(screen_size,screen_size,1);
		_okButton.scale = new Vector3(screen_size,screen_size,1);
		_okButton.positionFromCenter(0.2f,0f);
		_okButton.onTouchUpInside += okButtonClick;
	}
	
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE START
	//////////////////////////////////////
	//////////////////////////////////////
	
	void okButtonClick(UIButton sender)
	{
		ProgressManager._helpViewed = true;
		ProgressManager.save();
		// Unpausing selects the gameplay layer and the round goes on.
		_gameLogic.isPaused = false;
	}
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE END
	//////////////////////////////////////
	//////////////////////////////////////
	
	public void setVisibility(bool visible)
	{
		_titleText.hidden = !visible;
		_helpText.hidden = !visible;
		
		_okButton.hidden = !visible;
	}
}
