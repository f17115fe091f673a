/*
 * Builds the shop screen and keeps it in step with stored progress. init creates a title, a coin
 * counter, four purchase rows (frame, description, buy button, price label) and a back button, and
 * it must run before updateState or setVisibility because it creates the lists those methods
 * index. Buy buttons hand each purchase to StoreManager. setVisibility shows or hides the whole
 * screen and, when showing it, refreshes prices and the coin balance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopHUD : MonoBehaviour {

	public MenuLogic _menuLogic;
	
	/// <summary>
	/// These three lists run in parallel by row index 0 to 3, where row 0 is ad removal and rows 1
	/// to 3 are coin packs.
	/// </summary>
	List<UITextInstance> _descriptions;
	List<UIZoomButton> _buyButtons;
	List<UITextInstance> _buttonsText;
	
	UIZoomButton _backButton;
	UIZoomButton _restorePurchasesButton;
	UITextInstance _shopText;
	UITextInstance _coinsText;
	
	Vector3 _coinsTextPos;
	
	private float screen_size;

	
	public void init(ref UIText text, ref UIToolkit mainToolkit){
        screen_size = _menuLogic.screen_size;
		
		_shopText = text.addTextInstance("SHOP",0,0);
		_shopText.textScale = 1f * screen_size;
		_shopText.alignMode = UITextAlignMode.Center;
		_shopText.positionFromTop(0.125f);
		
		_coinsText = text.addTextInstance("COINS:",0,0);
		_coinsText.textScale = 0.75f * screen_size;
		_coinsText.positionFromBottom(0.17f);
		_coinsTextPos = _coinsText.position;

        _descriptions = new List<UITextInstance>();
		_buyButtons = new List<UIZoomButton>();					
		_buttonsText = new List<UITextInstance>();
		
		// Rows are spaced 0.1 of the screen apart starting at 0.25 from the top, so row 2 sits at
		// 0.45.
		for(int i=0;i<4;i++){
			UISprite frame = new UISprite();
			mainToolkit.addSprite(frame);
			frame.setSize(200f,65f);
			frame.positionFromTopLeft(0.25f+0.1f*i,0.05f);
			
			UITextInstance description = null;
			UIZoomButton btn = UIZoomButton.create(mainToolkit,"btn_clear.png","btn_clear.png",0,0);

			btn.initialScale = new Vector3(screen_size, screen_size, 1f);	
			btn.scale = new Vector3(screen_size, screen_size, 1f);
						
			// If ads were already removed, the ad-removal button starts disabled and half
			// transparent.
			if(i==0 && ProgressManager._adsRemoved){
				btn.disabled = true;
				btn.alphaTo(0.5f,0.5f,Easing.Linear.easeInOut);
			}			

			btn.positionFromTopRight(0.25f+0.1f*i,0.05f);

			switch(i){
				case 0:
					description =	text.addTextInstance("REMOVE ADS",0,0);
					btn.onTouchUpInside += buyLicense;
					break;
				case 1:
					description =	text.addTextInstance("500 COINS",0,0);
					btn.onTouchUpInside += buy500Coins;
					break;
				case 2:
					description =	text.addTextInstance("1500 COINS",0,0);
					btn.onTouchUpInside += buy1500Coins;
					break;	
				case 3:
					description =	text.addTextInstance("4500 COINS",0,0);
					btn.onTouchUpInside += buy4500Coins;
					break;
			}

			_buyButtons.Add(btn);		
			
			description.textScale = 0.6f * screen_size;
			
			// Parenting to the frame makes positionFromLeft(0) place the description against the
			// frame rather than the screen edge.
			description.parentUIObject = frame;
			description.positionFromLeft(0);
			
			_descriptions.Add(description);
			
			// Index i of _inappCost is the price for row i, and the label sits just below and
			// inside the buy button's top-right position.
			UITextInstance buttonText =	text.addTextInstance(ProgressManager._inappCost[i],0,0);
			buttonText.textScale = screen_size * 0.8f;
			buttonText.positionFromTopRight(0.261f+0.1f*i,0.08f);
			
			_buttonsText.Add(buttonText);	
		}

		
		_backButton = UIZoomButton.create(mainToolkit,"btn_back.png","btn_back.png",0,0);
		_backButton.initialScale = new Vector3(screen_size, screen_size, 1f);
		_backButton.scale = new Vector3(screen_size, screen_size, 1f);
		
		_backButton.positionFromBottom(0.05f);
		_backButton.onTouchUpInside += backButtonClick;
		
		// Fills in the prices and coin count straight after the widgets are created.
		updateState();
	}

 
	
	private void Handle_restorePurchasesButtononTouchUpInside (UIButton obj)
	{
		StoreManager.instance.restorePurchases();
	}
	
	/// <summary>
	/// Rewrites all four price labels and the coin count, and greys out row 0 including its price
	/// label once ads are removed.
	/// </summary>
	public void updateState(){
		
		for(int i=0;i<4;i++){
			_buttonsText[i].text = ProgressManager._inappCost[i];
		}
		if(ProgressManager._adsRemoved){
			_buyButtons[0].disabled = true;
			_buyButtons[0].alphaTo(0.5f,0.5f,Easing.Linear.easeInOut);
			_buttonsText[0].alphaTo(0.5f,0.5f,Easing.Linear.easeInOut);
		}
		
		_coinsText.text = "COINS: "+ProgressManager._coins;
	}

	void buyLicense(UIButton sender){
		StoreManager.instance.buyNoAds();
	}
	
	
	void buy500Coins(UIButton sender){
		StoreManager.instance.buy500Coins();
	}
	
	
	void buy1500Coins(UIButton sender){
		StoreManager.instance.buy1500Coins();
	}
	
	void buy4500Coins(UIButton sender){
		StoreManager.instance.buy4500Coins();
	}

	void backButtonClick(UIButton sender){
		// Returns to whichever menu layer was shown before the shop.
		_menuLogic._menuUI.setActiveLayer(MenuUI._previousLayer);
	}

	public void setVisibility(bool visible){
		
		_shopText.hidden = !visible;
		
		_backButton.hidden = !visible;
		
		_coinsText.hidden = !visible;
		
		foreach(UIButton btn in _buyButtons){
			btn.hidden = !visible;		
		}
		
		foreach(UITextInstance tf in _descriptions){
			tf.hidden = !visible;		
		}

		foreach(UITextInstance tf in _buttonsText){
			tf.hidden = !visible;		
		}

		// Only showing the shop triggers the connection check and the refresh, so hiding it costs
		// nothing.
		if(visible){
			StoreManager.instance.checkInternetConnection();
			updateState();
		}
	}

    void OnApplicationPause(bool pauseStatus)
    {
        // On resume while the shop is active, puts the coin label back at the same offset that init
        // uses.
        if(MenuUI._activeLayer==MenuUI.LAYER_SHOP && !pauseStatus){
            _coinsText.positionFromBottom(0.17f);
        }
    }

}
