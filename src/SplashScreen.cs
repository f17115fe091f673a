using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Core;

public class SplashScreen : MonoBehaviour
{
	public MenuLogic menuLogic;
	public AudioMusic audioMusic;
	public GameObject SplshPre;
	
	void Start ()
	{
	}
	
	public void fade()
	{
		// Both tweens share the 2.3 s delay and 0.5 s length so the two renderers darken together;
		// only the second one finishes the splash.
		HOTween.To(SplshPre.renderer.material, 0.5f, new TweenParms().Prop("color", new PlugColor(new Color(0,0,0,1))).Delay(2.3f));
		HOTween.To(this.renderer.material, 0.5f, new TweenParms().Prop("color", new PlugColor(new Color(0,0,0,1))).Delay(2.3f).OnComplete(splashComplete));
	}
	
	private void splashComplete()
	{
		if (SplshPre)
		{
			SplshPre.SetActiveRecursively(false);
		}
		
		// Deactivating this object recursively also stops any further updates on it.
		this.gameObject.SetActiveRecursively(false);
		
		menuLogic.isMainMenu = true;
		
		menuLogic._menuUI.setActiveLayer(MenuUI.LAYER_MAIN_MENU);
		audioMusic.play();
		
		AdsManager.instance.requestAd();

		Social.localUser.Authenticate((bool success) => {
			// The callback may arrive after the player has left the main menu, so the buttons are
			// shown only if sign-in succeeded and the main menu is still active.
			if (success && MenuUI._activeLayer == MenuUI.LAYER_MAIN_MENU)
			{
				menuLogic._menuUI._mainMenuHUD.showGKButtons();
			}
		});
	}

}
