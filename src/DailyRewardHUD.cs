using UnityEngine;

/// <summary>
/// Daily reward screen: one line per reward day with the day reached marked, and the button on to
/// the environment picker. The day lines are made by fillRewardsLayout, so they do not exist
/// until the first reward of the session.
/// </summary>
public class DailyRewardHUD: MonoBehaviour
{
	public MenuLogic _menuLogic;
	
	UITextInstance _dailyRewardText;
	UITextInstance[] _rewardTexts;
	
	UIZoomButton _nextButton;
	
	bool _visible = false;
	
	float screen_size;
	
	public
	void init(ref UIText text, ref UIToolkit mainToolkit)
	{
		screen_size = _menuLogic.screen_size;
		
		_dailyRewardText = text.addTextInstance ("DAILY REWARD", 0.0f, 0.0f);
		_dailyRewardText.textScale = 1.0f * screen_size;
		_dailyRewardText.alignMode = UITextAlignMode.Center;
		_dailyRewardText.positionFromTop(0.125f);
		
		_nextButton = UIZoomButton.create (mainToolkit, "btn_next.png", "btn_next.png");
		_nextButton.initialScale = new Vector3(screen_size, screen_size, 1.0f);
		_nextButton.scale = new Vector3(screen_size, screen_size, 1.0f);
		_nextButton.positionFromBottomRight(0.01f, 0.01f);
		_nextButton.onTouchUpInside += nextButtonClick;
	}
	
	/// <summary>
	/// Makes the day lines on the first call and rewrites them on every call, marking the day
	/// ProgressManager._rewardCounter has reached.
	/// </summary>
	public
	void fillRewardsLayout(ref UIText text, ref UIToolkit mainToolkit)
	{
		if(_rewardTexts == null)
		{
			_rewardTexts = new UITextInstance[ProgressManager._dailyRewards.Length];
			for(int i = 0; i < _rewardTexts.Length; i++)
			{
				_rewardTexts[i] = text.addTextInstance ("DAY " + (i + 1), 0.0f, 0.0f);
				_rewardTexts[i].textScale = 0.6f * screen_size;
				_rewardTexts[i].positionFromTopLeft(0.25f + 0.06f * i, 0.25f);
			}
		}
		
		for(int i = 0; i < _rewardTexts.Length; i++)
		{
			if(i == ProgressManager._rewardCounter)
				_rewardTexts[i].text = "DAY " + (i + 1) + ": " + ProgressManager._dailyRewards[i] + " - TODAY";
			else
				_rewardTexts[i].text = "DAY " + (i + 1) + ": " + ProgressManager._dailyRewards[i];
			_rewardTexts[i].hidden = !_visible;
		}
	}
	
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE START
	//////////////////////////////////////
	//////////////////////////////////////
	
	void nextButtonClick(UIButton sender)
	{
		_menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_ENVIRONMENT_SELECT);
	}
	
	//////////////////////////////////////
	//////////////////////////////////////
	/// BUTTON RESPONSE END
	//////////////////////////////////////
	//////////////////////////////////////
	
	public
	void setVisibility(bool visible)
	{
		_visible = visible;
		
		_dailyRewardText.hidden = !visible;
		_nextButton.hidden = !visible;
		
		if(_rewardTexts != null)
		{
			foreach(UITextInstance tf in _rewardTexts)
				tf.hidden = !visible;
		}
	}
}
