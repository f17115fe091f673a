/*
 * Runs the menu scene: one-time screen and quality setup, the splash-to-menu transition, a
 * carousel of five bikes slid along z, environment switching with matching cube maps and sun
 * colour, passing background cars and a tilt-driven camera sway. The selection setters only record
 * a direction or scroll flag; Update then moves the bikes a step per frame until alignMotos snaps
 * them. Choices are written to the static Motorcycle._type and CustomEnvironment._type.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

public class MenuLogic : MonoBehaviour {
	private const string DIRECTION_RIGHT = "right";
	private const string DIRECTION_LEFT = "left";
	private const string DIRECTION_IDLE = "idle";
	public MenuUI _menuUI;
	public GameObject[] _motorcycles;
	public GameObject[] _bypassCars;
	public GameObject[] _envSetups;
	public Light _sunLight;
	public Color[] _sunlightColors;
	/// <summary>
	/// Display spot of the selected bike; its z of 5 is also the spacing between bikes in
	/// alignMotos.
	/// </summary>
	private static Vector3 MOTORCYCLE_POSITION = new Vector3(-4.72f,0f,5f);
	/// <summary>
	/// Per-frame slide step scaled by _deltaTime, and the tolerance within which a sliding bike is
	/// snapped.
	/// </summary>
	private static float SWITCH_MOTORCYCLE_SPEED = 0.6f;
	private static float RANDOM_Z_BASE_BYPASS_CAR = 30f;
	private static Vector3 CAMERA_DEFAULT_ROTATION = new Vector3(27f,130.3f,0f);
	private static Color TRANSPARENT_COLOR = new Color(0.1f,0.1f,0.1f,0.4f);
	private static Color NORMAL_COLOR = new Color(0.1f,0.1f,0.1f,1f);
	private int _currentSelectedMotorcycleIndex;
	private int _currentSelectedEnvironmentIndex;
	private string _movingDirection;
	private bool _scrollAway;
	private bool _scrollIn;
	private bool _isMainMenu = true;
	private float _deltaTime;
	public int currentSelectedMotorcycleIndex
	{
		get
		{
			return _currentSelectedMotorcycleIndex;
		}
		set
		{
			// Accepts only 0 to 4. A target bike at z 0 gives RIGHT (bikes move toward +z), one at
			// z 10 gives LEFT. Clearing both scroll flags lets a new choice override any scroll in
			// progress.
			if(value>=0 && value<5) 
			{
				if(MOTORCYCLE_POSITION.z>_motorcycles[value].transform.position.z)
				{
					_movingDirection = DIRECTION_RIGHT;
				}
				else
				{
					if(MOTORCYCLE_POSITION.z<_motorcycles[value].transform.position.z)
					{
						_movingDirection = DIRECTION_LEFT;
					}
					else
					{
						_movingDirection = DIRECTION_IDLE;
					}
				}
				_scrollAway = false;
				_scrollIn = false;
				_currentSelectedMotorcycleIndex = value;
				Motorcycle._type = _currentSelectedMotorcycleIndex;
				_menuUI._motorcycleSelectHUD.setNewIndex(_currentSelectedMotorcycleIndex);
			}
		}
	}
	public int currentSelectedEnvironmentIndex
	{
		get
		{
			return _currentSelectedEnvironmentIndex;
		}
		set
		{
			// Same-value assignments are ignored, so Start's assignment does nothing when
			// CustomEnvironment._type is 0, the field's initial value.
			if(value>=0 && value<CustomEnvironment.TOTAL_TYPES && value!=_currentSelectedEnvironmentIndex) 
			{
				_currentSelectedEnvironmentIndex = value;
				CustomEnvironment._type = _currentSelectedEnvironmentIndex;
				_menuUI._environmentSelectHUD.setNewIndex(_currentSelectedEnvironmentIndex);
				_menuUI.startFadingBlack();
				//change moto if not available
				if(!CustomEnvironment.getMotoAvailableInEnvironment(Motorcycle._type))
				{
					// Every branch picks bike 0, whose coefficient is 1 in every row. Only
					// Motorcycle._type changes; the carousel index follows when isMainMenu is next
					// set to false.
					switch(_currentSelectedEnvironmentIndex)
					{
					case CustomEnvironment.ENVIRONMENT_A:
						Motorcycle._type = 0;
						break;
					case CustomEnvironment.ENVIRONMENT_B:
						Motorcycle._type = 0;
						break;
					case CustomEnvironment.ENVIRONMENT_C:
						Motorcycle._type = 0;
						break;
					case CustomEnvironment.ENVIRONMENT_D:
						Motorcycle._type = 0;
						break;
					case CustomEnvironment.ENVIRONMENT_E:
						Motorcycle._type = 0;
						break;
					}
				}
				updateEnvMaps();
			}
		}
	}
	public bool isMainMenu
	{

		get
		{
			return _isMainMenu;
		}
		set
		{
			// false reselects Motorcycle._type first; that setter clears _scrollIn, so _scrollIn
			// is set after it.
			if(value == true)
			{
				_scrollAway = true;
				_scrollIn = false;
			}
			else
			{
				currentSelectedMotorcycleIndex = Motorcycle._type;
				_scrollAway = false;
				_scrollIn = true;
			}
			_isMainMenu = value;
		}
	}
	public int ScreenW, ScreenH;
	public float screen_size;
	public static bool isMainMenuSync = true;
	public static bool immediateMotoSet=false;
	public GameObject SplshPre;
	public AudioMusic audioMusic;
	private static bool _splashScreenShown = false;
	private static bool _chartBoostShown = false;
	private int backTimer;
	 float padding=-80;
	void Start () {
		// A width below 1 means no earlier load cached the sizes. Width takes the shorter side and
		// height the longer for portrait; screen_size is height/800 less 10%, so a 1600-pixel
		// height gives 1.8.
		if(StoreManager.instance.screenW<1)
		{
			Debug.Log("Init Screen");
			ScreenW = Screen.width > Screen.height ? Screen.height : Screen.width;
			ScreenH = Screen.width > Screen.height ? Screen.width : Screen.height;
			Debug.Log("Original Screen H: "+ScreenH);
			Debug.Log("ScreenH: "+ScreenH);
			screen_size=(float)(ScreenH)/800;
			screen_size*=0.9f;
			Debug.Log("screen_size: "+screen_size);
			StoreManager.instance.screenW = ScreenW;
			StoreManager.instance.screenH = ScreenH;
			StoreManager.instance.screen_size = screen_size;
			StoreManager.instance.padding = padding;
			Screen.SetResolution(ScreenW, ScreenH, true);
			GameObject.Find("UI").GetComponent<UI>().Init(ScreenW,ScreenH);
		}
		else
		{
			Debug.Log("Load Screen");
			ScreenW = StoreManager.instance.screenW;
			ScreenH = StoreManager.instance.screenH;
			screen_size = StoreManager.instance.screen_size;
			GameObject.Find("UI").GetComponent<UI>().Init(ScreenW,ScreenH);
		}
		
		// Static flag, so platform detection, the 30 fps cap, progress loading and quality flags
		// run only on the first menu load of the process.
		if(!GameLogic._startSetupDone)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
			{
				GameLogic._iOS = true;
				GameLogic._startSetupDone = true;
			}
			else
			{
				GameLogic._iOS = false;
				GameLogic._startSetupDone = true;
			}
			Application.targetFrameRate = 30;
			ProgressManager.initialize();
			applyQuality();
		}
		Screen.orientation = ScreenOrientation.Portrait;
		currentSelectedEnvironmentIndex = CustomEnvironment._type;
		changeEnvironment ();
		isMainMenu = true;
		// Returning from another scene skips the splash and hides its plane at once;
		// isMainMenuSync picks the main menu or the environment picker.
		if(_splashScreenShown)
		{
			_menuUI.init();
			if(isMainMenuSync)
			{
				_menuUI.setActiveLayer(MenuUI.LAYER_MAIN_MENU);
				Debug.Log("MenuLogic:Start show LAYER_MAIN_MENU");
				SplshPre.renderer.material.color = new Color(1f,1f,1f,0f);
			}
			else
			{
				_menuUI.setActiveLayer(MenuUI.LAYER_ENVIRONMENT_SELECT);
				Debug.Log("MenuLogic:Start show LAYER_ENVIRONMENT_SELECT");
				SplshPre.renderer.material.color = new Color(1f,1f,1f,0f);
			}
		}
		else
		{
			StartCoroutine(showMainMenuAfterSplash());
		}
		updateBikesVisibility();
		updateEnvMaps();
		// Places bikes directly at z = -7 + 5*(type + index), so type 1 puts bike 0 at -2 and bike
		// 1 at 3; the flag clears itself and applies to one load.
		if(immediateMotoSet)
		{
			immediateMotoSet=false;
			for(int a=0;a<_motorcycles.Length;a++)
			{
				_motorcycles[a].transform.position = new Vector3(_motorcycles[a].transform.position.x, _motorcycles[a].transform.position.y, -7-5*(-Motorcycle._type-a));
			}
		}
		ProgressManager.save();
	}
	
	/// <summary>
	/// Sets the slow-device and shadow flags from ProgressManager._quality (1 to 3); the settings
	/// screen calls it again when the quality changes.
	/// </summary>
	public static void applyQuality () {
		if(ProgressManager._quality == 1)
		{
			ProgressManager._slowDevice = true;
			ProgressManager._shadowEnabled = false;
		}
		if(ProgressManager._quality == 2)
		{
			ProgressManager._slowDevice = false;
			ProgressManager._shadowEnabled = false;
		}
		if(ProgressManager._quality == 3)
		{
			ProgressManager._slowDevice = false;
			ProgressManager._shadowEnabled = true;
		}
	}
	
	/// <summary>
	/// After 1.1 s shows the main menu, starts music and fades the splash material to transparent
	/// black over 0.5 s after a 0.3 s delay. _splashScreenShown sends later Start calls down the
	/// direct path; the ChartBoost call happens once per process.
	/// </summary>
	IEnumerator showMainMenuAfterSplash() {
		yield return new WaitForSeconds(1.1f);
		_menuUI.init();
		_menuUI.setActiveLayer(MenuUI.LAYER_MAIN_MENU);
		isMainMenu = true;
		audioMusic.play();
		Holoville.HOTween.HOTween.To(SplshPre.renderer.material, 0.5f, new TweenParms().Prop("color", new PlugColor(new Color(0f,0f,0f,0f))).Delay(0.3f));
		_splashScreenShown = true;
		if(!ProgressManager._adsRemoved)
		{
			AdsManager.instance.requestAd();
			if(!_chartBoostShown)
			{
				StoreManager.instance.showChartBoostAnyway();
				_chartBoostShown = true;
			}
		}
        
        // Game service buttons appear only if sign-in succeeded and the main menu is still the
        // active layer when authentication returns.
        Social.localUser.Authenticate((bool success)=>{
            if(success && MenuUI._activeLayer==MenuUI.LAYER_MAIN_MENU)
            {
                _menuUI._mainMenuHUD.showGKButtons();
            }
        });
	}
	/// <summary>
	/// Environment A gets the night cube map, all others the day one, set as _Cube on every bypass
	/// car body (second mesh only if present) and the five showcase cars.
	/// </summary>
	private void updateEnvMaps () {
		Texture currEnvTex;
		if(CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_A)
		{
			currEnvTex = nightTex;
		}
		else
		{
			currEnvTex = dayTex;
		}
		foreach(GameObject enemy in _bypassCars)
		{
			enemy.GetComponent<Enemy>().bodyMesh.renderer.material.SetTexture("_Cube",currEnvTex);
			if(enemy.GetComponent<Enemy>().bodyMesh2)
			{
				enemy.GetComponent<Enemy>().bodyMesh2.renderer.material.SetTexture("_Cube",currEnvTex);
			}	
		}	
		car1.renderer.material.SetTexture("_Cube",currEnvTex);
		car2.renderer.material.SetTexture("_Cube",currEnvTex);
		car3.renderer.material.SetTexture("_Cube",currEnvTex);
		car4.renderer.material.SetTexture("_Cube",currEnvTex);
		car5.renderer.material.SetTexture("_Cube",currEnvTex);
	}
	public Texture dayTex;
	public Texture nightTex;
	public GameObject car1;
	public GameObject car2;
	public GameObject car3;
	public GameObject car4;
	public GameObject car5;
	
	
	void Update () {
		//frame rate normalization
		_deltaTime = Time.deltaTime*GameLogic.TARGET_FRAMERATE;
		updateMotorcycleScroll ();
		bypassCarsUpdate();
		inputAndCameraUpdate();
		
		// backTimer counts frames; an Android Escape press in the main menu counts only after 20
		// frames and resets it to -50, so the next needs 70 more.
		backTimer++;
        if(Application.platform==RuntimePlatform.Android)
        {
		if (Input.GetKey(KeyCode.Escape) && backTimer >= 20 && MenuUI._activeLayer==MenuUI.LAYER_MAIN_MENU) 
		{
						backTimer = -50;
		}
		}
	}
	/// <summary>
	/// Tilt x clamped to ±0.4 and scaled by 15 gives up to ±6 degrees of yaw, inverted upside down
	/// and zero in other orientations. Each frame keeps 80% of the current yaw and adds 20% of the
	/// target, so a steady full tilt eases toward 136.3.
	/// </summary>
	private void inputAndCameraUpdate()
	{
		Vector3 motionPerSecond = new Vector3(0f,0f,0f);
		if(Screen.orientation == ScreenOrientation.Portrait)
		{
			motionPerSecond.y = Mathf.Clamp(Input.acceleration.x,-0.4f,0.4f)*15;
		}
		else
		{
			if(Screen.orientation == ScreenOrientation.PortraitUpsideDown)
			{
				motionPerSecond.y = -Mathf.Clamp(Input.acceleration.x,-0.4f,0.4f)*15;
			}
		}
		Vector3 newRotation = new Vector3(CAMERA_DEFAULT_ROTATION.x, transform.eulerAngles.y*0.8f+(CAMERA_DEFAULT_ROTATION.y+motionPerSecond.y)*0.2f, 0f);
		transform.eulerAngles = newRotation;
	}
	/// <summary>
	/// Priority is scroll-away, then scroll-in, then a left/right slide. Scroll-away moves all
	/// bikes toward -z until bike 0 reaches -4.4 (5 - 10 + 0.6); the others stop once the selected
	/// bike is within 0.6 of z 5 and then snap. The loops expect at least five bikes.
	/// </summary>
	private void updateMotorcycleScroll()
	{
		if(_scrollAway)
		{
			if(_motorcycles[0].transform.position.z>(MOTORCYCLE_POSITION.z-MOTORCYCLE_POSITION.z*2+SWITCH_MOTORCYCLE_SPEED))
			{
				for(int a=0;a<5;a++)
				{
					_motorcycles[a].transform.Translate(0f,0f,-SWITCH_MOTORCYCLE_SPEED*_deltaTime);
				}
			}
			else
			{
				_scrollAway=false;
			}
		}
		else
		{
			if(_scrollIn)
			{
				if(_motorcycles[currentSelectedMotorcycleIndex].transform.position.z<(MOTORCYCLE_POSITION.z-SWITCH_MOTORCYCLE_SPEED))
				{
					for(int a=0;a<5;a++)
					{
						_motorcycles[a].transform.Translate(0f,0f,SWITCH_MOTORCYCLE_SPEED*_deltaTime);
					}
				}
				else
				{
					alignMotos();
					_scrollIn=false;
				}
			}
			else
			{
				if(_movingDirection == DIRECTION_LEFT && _motorcycles[_currentSelectedMotorcycleIndex].transform.position.z > MOTORCYCLE_POSITION.z+SWITCH_MOTORCYCLE_SPEED)
				{
					foreach(GameObject moto in _motorcycles)
					{
						moto.transform.Translate(0f,0f,-SWITCH_MOTORCYCLE_SPEED*_deltaTime);
					}
				}
				else
				{
					if(_movingDirection == DIRECTION_LEFT && _motorcycles[_currentSelectedMotorcycleIndex].transform.position.z <= MOTORCYCLE_POSITION.z+SWITCH_MOTORCYCLE_SPEED)
					{
						_movingDirection = DIRECTION_IDLE;
						alignMotos();
					}
				}
				if(_movingDirection == DIRECTION_RIGHT && _motorcycles[_currentSelectedMotorcycleIndex].transform.position.z < MOTORCYCLE_POSITION.z-SWITCH_MOTORCYCLE_SPEED)
				{
					foreach(GameObject moto in _motorcycles)
					{
						moto.transform.Translate(0f,0f,SWITCH_MOTORCYCLE_SPEED*_deltaTime);
					}
				}
				else
				{
					if(_movingDirection == DIRECTION_RIGHT && _motorcycles[_currentSelectedMotorcycleIndex].transform.position.z >= MOTORCYCLE_POSITION.z-SWITCH_MOTORCYCLE_SPEED)
					{
						_movingDirection = DIRECTION_IDLE;
						alignMotos();
					}
				}
			}
		}
	}
	/// <summary>
	/// Bike a goes to z = 5 + (selected - a)*5; with bike 2 selected, bike 0 sits at 15, bike 2 at
	/// 5 and bike 4 at -5.
	/// </summary>
	private void alignMotos()
	{
		for(int a=0;a<_motorcycles.Length;a++)
		{
			_motorcycles[a].transform.position = new Vector3(MOTORCYCLE_POSITION.x, MOTORCYCLE_POSITION.y, MOTORCYCLE_POSITION.z+(_currentSelectedMotorcycleIndex-a)*MOTORCYCLE_POSITION.z);
		}
	
	}
	/// <summary>
	/// Cars move +z by 0.8 per normalised frame. Past z 30 a car respawns at z -60 to -30 in lane 2
	/// or 3, since the ceiling of a value in [0,2) is 1 or 2 except at exactly 0.
	/// </summary>
	private void bypassCarsUpdate()
	{
		foreach(GameObject enemy in _bypassCars)
		{
			if(enemy.transform.position.z>RANDOM_Z_BASE_BYPASS_CAR)
			{
				enemy.SetActiveRecursively(true);
				enemy.transform.position = new Vector3(CustomTerrain.getXPositionByLane(CustomTerrain.getRandomLaneInMenu()),0f,-RANDOM_Z_BASE_BYPASS_CAR-Random.value*RANDOM_Z_BASE_BYPASS_CAR);
				//check for collisions
				for(int a=0;a<_bypassCars.Length;a++)
				{
					if(_bypassCars[a]!=enemy)
					{
						// Exact x equality works because lane positions are the whole numbers -3,
						// 0 and 3. A car within 12 on z of another in its lane is hidden but keeps
						// moving, so it is retried after passing z 30 again.
						if(enemy.transform.position.x == _bypassCars[a].transform.position.x)
						{
							if(Mathf.Abs(enemy.transform.position.z-_bypassCars[a].transform.position.z)<12f)
							{
								enemy.SetActiveRecursively(false);
								break;
							}
						}
					}
				}
			}
			else
			{
				enemy.transform.Translate(0f,0f,0.8f*_deltaTime);
			}
		}
	}
	public void updateBikesVisibility()
	{
	}
	/// <summary>
	/// Activates only the setup at _currentSelectedEnvironmentIndex and tints the sun from
	/// CustomEnvironment._type; the environment setter keeps both equal.
	/// </summary>
	public void changeEnvironment () {
		foreach(GameObject env in _envSetups)
		{
			env.SetActiveRecursively(false);
		}
		_envSetups[_currentSelectedEnvironmentIndex].SetActiveRecursively(true);
		_sunLight.color = _sunlightColors[CustomEnvironment._type];
	}
}
