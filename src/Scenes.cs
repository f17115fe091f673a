/*
 * Each builder makes a whole level from code in one pass, after register hands both to
 * Engine.addLevel by name. Both builders start with the store, music and UI manager objects, then
 * put the logic component and its HUDs on the camera and set the cross-references by hand.
 * buildMenu adds the splash, bikes, passing cars and environment setups; buildRound adds the
 * motorcycle, terrains, lights and inactive prefabs for enemies, roadside objects and pickups.
 * Every mesh comes from createMesh and every prefab from createPrefab, each with its own new
 * Material.
 */
using UnityEngine;

/// <summary>
/// Builds the game's two levels the way the engine's scene files would: level 0 is the menu, level
/// 1 the round. Art is a blank placeholder.
/// </summary>
public class Scenes
{
	/// <summary>
	/// Levels are loaded by these names, as PauseHUD does with LEVEL_MENU, so each name is spelled
	/// only here.
	/// </summary>
	public const string LEVEL_MENU = "MainMenu";
	public const string LEVEL_GAME = "Game";
	
	/// <summary>
	/// Static and assigned by reference to both MenuLogic and GameLogic, so the two levels share
	/// one array and a write to an element through either shows in the other.
	/// </summary>
	private static Color[] SUNLIGHT_COLORS = {new Color(0.4f,0.45f,0.7f,1f), new Color(1f,0.9f,0.7f,1f), new Color(0.9f,0.95f,1f,1f), new Color(1f,0.85f,0.75f,1f), new Color(1f,1f,0.9f,1f)};
	
	public static void register()
	{
		Engine.addLevel(LEVEL_MENU, buildMenu);
		Engine.addLevel(LEVEL_GAME, buildRound);
	}
	
	static GameObject create(string name, float x, float y, float z)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.position = new Vector3(x, y, z);
		return gameObject;
	}
	
	/// <summary>
	/// A fresh Material per object means tinting one, as SplashPre is tinted white below, leaves
	/// every other mesh unchanged.
	/// </summary>
	static GameObject createMesh(string name, float x, float y, float z)
	{
		GameObject gameObject = create(name, x, y, z);
		gameObject.AddComponent<Renderer>().material = new Material();
		return gameObject;
	}
	
	static GUITexture createBackground(string name, Color color)
	{
		GUITexture background = new GameObject(name).AddComponent<GUITexture>();
		background.color = color;
		return background;
	}
	
	static GameObject[] createCars()
	{
		GameObject[] cars = new GameObject[5];
		for(int i = 0; i < cars.Length; i++)
		{
			// Lanes cycle 1, 2, 3, 1, 2 by i % 3 + 1 while depth grows 12 per car: car4 (i = 3) is
			// back in lane 1 at z = 56, car5 in lane 2 at z = 68.
			cars[i] = createMesh("car" + (i + 1), CustomTerrain.getXPositionByLane(i % 3 + 1) * 4f, 0f, 20f + 12f * i);
		}
		return cars;
	}
	
	// Shared state that lives across levels: the store and the music.
	static void createPersistent(out AudioMusic audioMusic)
	{
		// PauseHUD and TutorialHUD read StoreManager.instance in init, so this object is made
		// first in both builders.
		new GameObject("StoreManager").AddComponent<StoreManager>();
		GameObject music = new GameObject("AudioMusic");
		music.AddComponent<AudioSource>().clip = new AudioClip();
		// Returned through out so buildMenu can hand the same AudioMusic to the splash screen and
		// to MenuLogic.
		audioMusic = music.AddComponent<AudioMusic>();
	}
	
	public static void buildMenu()
	{
		AudioMusic audioMusic;
		createPersistent(out audioMusic);
		// UI's Awake zeroes its static screen size and pressed button, so each new level starts
		// without a touch carried over from the last.
		new GameObject("UI").AddComponent<UI>();
		
		GameObject camera = create("Main Camera", 0f, 5f, -10f);
		camera.AddComponent<AudioSource>();
		MenuLogic menuLogic = camera.AddComponent<MenuLogic>();
		MenuUI menuUI = camera.AddComponent<MenuUI>();
		// MenuLogic and MenuUI point at each other; each HUD below gets the same MenuLogic through
		// _menuLogic.
		menuLogic._menuUI = menuUI;
		menuUI._menuLogic = menuLogic;
		menuUI._mainToolkit = new GameObject("MainToolkit").AddComponent<UIToolkit>();
		menuUI._additionalEnvironmentToolkit = new GameObject("EnvironmentToolkit").AddComponent<UIToolkit>();
		menuUI._additionalEnvironmentToolkit2 = new GameObject("EnvironmentToolkit2").AddComponent<UIToolkit>();
		
		menuUI._mainMenuHUD = camera.AddComponent<MainMenuHUD>();
		menuUI._mainMenuHUD._menuLogic = menuLogic;
		menuUI._mainMenuHUD._au_dailyRewardSound = new AudioClip();
		menuUI._motorcycleSelectHUD = camera.AddComponent<MotorcycleSelectHUD>();
		menuUI._motorcycleSelectHUD._menuLogic = menuLogic;
		menuUI._creditsHUD = camera.AddComponent<CreditsHUD>();
		menuUI._creditsHUD._menuLogic = menuLogic;
		menuUI._achievementsHUD = camera.AddComponent<AchievementsHUD>();
		menuUI._achievementsHUD._menuLogic = menuLogic;
		menuUI._environmentSelectHUD = camera.AddComponent<EnvironmentSelectHUD>();
		menuUI._environmentSelectHUD._menuLogic = menuLogic;
		menuUI._dailyRewardHUD = camera.AddComponent<DailyRewardHUD>();
		menuUI._dailyRewardHUD._menuLogic = menuLogic;
		menuUI._shopHUD = camera.AddComponent<ShopHUD>();
		menuUI._shopHUD._menuLogic = menuLogic;
		menuUI._messageHUD = camera.AddComponent<MessageHUD>();
		menuUI._messageHUD._menuLogic = menuLogic;
		menuUI._settingsHUD = camera.AddComponent<SettingsHUD>();
		menuUI._settingsHUD._menuLogic = menuLogic;
		
		menuUI._fullBackground = createBackground("FullBackground", Color.white);
		menuUI._topBackground = createBackground("TopBackground", Color.white);
		menuUI._bottomBackground = createBackground("BottomBackground", Color.white);
		// Black with alpha 0, so it starts invisible and covers nothing until its alpha is raised.
		menuUI._fullFadeBackground = createBackground("FullFadeBackground", new Color(0f,0f,0f,0f));
		
		// Both splash objects sit at the same point, z = -9, one unit in front of the camera at z
		// = -10.
		GameObject splashPre = createMesh("SplashPre", 0f, 5f, -9f);
		splashPre.renderer.material.color = Color.white;
		GameObject splash = createMesh("SplashScreen", 0f, 5f, -9f);
		SplashScreen splashScreen = splash.AddComponent<SplashScreen>();
		splashScreen.menuLogic = menuLogic;
		splashScreen.audioMusic = audioMusic;
		splashScreen.SplshPre = splashPre;
		menuUI._splashScreen = splash;
		menuLogic.SplshPre = splashPre;
		menuLogic.audioMusic = audioMusic;
		
		menuLogic._motorcycles = new GameObject[5];
		for(int i = 0; i < menuLogic._motorcycles.Length; i++)
		{
			// Bikes are lined up at x = -4.72, five units apart: z = 5, 0, -5, -10, -15.
			menuLogic._motorcycles[i] = createMesh("Bike" + (i + 1), -4.72f, 0f, 5f - 5f * i);
		}
		menuLogic._bypassCars = new GameObject[3];
		for(int i = 0; i < menuLogic._bypassCars.Length; i++)
		{
			// Passing cars take lanes 1 to 3 in order, 20 units apart from z = -30, and each Enemy
			// uses the car as both body and container.
			GameObject car = createMesh("BypassCar" + (i + 1), CustomTerrain.getXPositionByLane(i + 1), 0f, -30f + 20f * i);
			Enemy enemy = car.AddComponent<Enemy>();
			enemy.bodyMesh = car;
			enemy._container = car;
			menuLogic._bypassCars[i] = car;
		}
		menuLogic._envSetups = new GameObject[CustomEnvironment.TOTAL_TYPES];
		for(int i = 0; i < menuLogic._envSetups.Length; i++)
		{
			menuLogic._envSetups[i] = createMesh("EnvironmentSetup" + (i + 1), 0f, 0f, 0f);
		}
		menuLogic._sunLight = new GameObject("SunLight").AddComponent<Light>();
		menuLogic._sunlightColors = SUNLIGHT_COLORS;
		menuLogic.dayTex = new Texture();
		menuLogic.nightTex = new Texture();
		// createCars builds a new set of five on each call, so the menu and the round each own
		// their cars.
		GameObject[] cars = createCars();
		menuLogic.car1 = cars[0];
		menuLogic.car2 = cars[1];
		menuLogic.car3 = cars[2];
		menuLogic.car4 = cars[3];
		menuLogic.car5 = cars[4];
	}
	
	// A prefab: one inactive object that the pools copy, with its box collider.
	static GameObject createPrefab(string name, float width, float height, float length)
	{
		GameObject prefab = createMesh(name, 0f, 0f, 0f);
		prefab.AddComponent<BoxCollider>().size = new Vector3(width, height, length);
		// Deactivated after the collider is added, so the prefab's own renderer and collider take
		// no part in the scene.
		prefab.SetActive(false);
		return prefab;
	}
	
	static Enemy createEnemy(string name, float mass, bool isCop, bool twoBodies)
	{
		// Every enemy kind shares one 2 x 1.5 x 4.5 box; only mass, the cop flag and the second
		// body differ.
		GameObject prefab = createPrefab(name, 2f, 1.5f, 4.5f);
		Enemy enemy = prefab.AddComponent<Enemy>();
		enemy.bodyMesh = prefab;
		if(twoBodies)
		{
			// The second body is the same object as the first; only Enemy4 is built with
			// twoBodies.
			enemy.bodyMesh2 = prefab;
		}
		enemy._container = prefab;
		enemy._colliders = new Collider[]{prefab.GetComponent<BoxCollider>()};
		enemy._mass = mass;
		enemy._isCop = isCop;
		// EnemyCollider sits on the prefab with a back-reference, so copies carry it along with
		// the Enemy.
		prefab.AddComponent<EnemyCollider>()._enemy = enemy;
		return enemy;
	}
	
	static OtherEnvironmentObject createOtherEnvironmentObject(string name, Transform gizmo, float width, float length, float mass)
	{
		GameObject prefab = createPrefab(name, width, 3f, length);
		OtherEnvironmentObject oeo = prefab.AddComponent<OtherEnvironmentObject>();
		oeo._container = prefab;
		oeo._gizmo = gizmo;
		oeo._colliders = new Collider[]{prefab.GetComponent<BoxCollider>()};
		oeo._mass = mass;
		prefab.AddComponent<OtherEnvironmentObjectCollider>()._otherEnvironmentObject = oeo;
		return oeo;
	}
	
	static OtherEnvironmentObject createHouse(string name, Transform gizmo, int houseType)
	{
		// Houses share a 6 x 8 box and mass 10000; houseType 1 to 3 is all that tells them apart.
		OtherEnvironmentObject house = createOtherEnvironmentObject(name, gizmo, 6f, 8f, 10000f);
		house._isHouse = true;
		house._internalHouseType = houseType;
		return house;
	}
	
	static Palm createPalm(string name, Transform gizmo)
	{
		// Palms, cacti and the Elka prefabs all come through here, so they share one 1 x 4 x 1
		// box.
		GameObject prefab = createPrefab(name, 1f, 4f, 1f);
		Palm palm = prefab.AddComponent<Palm>();
		palm._container = prefab;
		palm._gizmo = gizmo;
		palm._colliders = new Collider[]{prefab.GetComponent<BoxCollider>()};
		prefab.AddComponent<PalmCollider>()._palm = palm;
		return palm;
	}
	
	static PowerUp createPowerUp(string name, Transform gizmo)
	{
		GameObject prefab = createPrefab(name, 1f, 1f, 1f);
		PowerUp powerUp = prefab.AddComponent<PowerUp>();
		powerUp._container = prefab;
		powerUp._gizmo = gizmo;
		powerUp._powerUpBody = prefab.AddComponent<MeshFilter>();
		powerUp._colliders = new Collider[]{prefab.GetComponent<BoxCollider>()};
		prefab.AddComponent<PowerUpCollider>()._powerUp = powerUp;
		return powerUp;
	}
	
	public static void buildRound()
	{
		AudioMusic audioMusic;
		createPersistent(out audioMusic);
		new GameObject("UI").AddComponent<UI>();
		// One gizmo transform is given to the motorcycle and to every roadside and pickup prefab.
		Transform gizmo = new GameObject("Gizmo").transform;
		
		GameObject camera = create("Main Camera", 0f, 7.1f, -5.2f);
		camera.AddComponent<AudioSource>();
		GameLogic gameLogic = camera.AddComponent<GameLogic>();
		gameLogic._au_achievement = new AudioClip();
		
		GameObject hud = new GameObject("GameplayUI");
		GameplayUI gameplayUI = hud.AddComponent<GameplayUI>();
		gameplayUI._mainToolkit = new GameObject("MainToolkit").AddComponent<UIToolkit>();
		gameplayUI._backgroundFull = createBackground("BackgroundFull", new Color(0f,0f,0f,0.5f));
		// All four HUDs live on the GameplayUI object and each is given the same GameLogic;
		// PauseHUD's _gameLogic is set here.
		gameplayUI._inGameHUD = hud.AddComponent<InGameHUD>();
		gameplayUI._inGameHUD._gameLogic = gameLogic;
		gameplayUI._pauseMenu = hud.AddComponent<PauseHUD>();
		gameplayUI._pauseMenu._gameLogic = gameLogic;
		gameplayUI._loseMenu = hud.AddComponent<LoseHUD>();
		gameplayUI._loseMenu._gameLogic = gameLogic;
		gameplayUI._tutorialHUD = hud.AddComponent<TutorialHUD>();
		gameplayUI._tutorialHUD._gameLogic = gameLogic;
		gameLogic._gameplayUI = gameplayUI;
		
		GameObject bike = createMesh("Motorcycle", 0f, 0f, 0f);
		bike.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1.5f, 2f);
		bike.AddComponent<AudioSource>();
		Motorcycle motorcycle = bike.AddComponent<Motorcycle>();
		motorcycle._container = bike;
		motorcycle._gizmo = gizmo;
		motorcycle._au_hitSound = new AudioClip();
		motorcycle._au_coinSound = new AudioClip();
		motorcycle._au_healthSound = new AudioClip();
		motorcycle._nitro = createMesh("Nitro", 0f, 0.5f, -1.2f);
		motorcycle._nitro.AddComponent<Nitro>();
		// The particle system is on the Nitro mesh object, not the bike, and it is the only entry
		// in _particles.
		motorcycle._particles = new ParticleSystem[]{motorcycle._nitro.AddComponent<ParticleSystem>()};
		bike.AddComponent<MotorcycleCollider>()._motorcycle = motorcycle;
		gameLogic._motorcycle = motorcycle;
		
		for(int i = 0; i < CustomEnvironment.TOTAL_TYPES; i++)
		{
			CustomTerrain terrain = new GameObject("CustomTerrain" + (i + 1)).AddComponent<CustomTerrain>();
			terrain._topPlanes = new GameObject[4];
			terrain._bottomPlanes = new GameObject[4];
			for(int p = 0; p < terrain._topPlanes.Length; p++)
			{
				// Planes repeat every 30 units along z (0, 30, 60, 90), the bottom row 0.1 below
				// the top.
				terrain._topPlanes[p] = createMesh("TopPlane" + (i + 1) + "_" + p, 0f, 0f, 30f * p);
				terrain._bottomPlanes[p] = createMesh("BottomPlane" + (i + 1) + "_" + p, 0f, -0.1f, 30f * p);
			}
			terrain._terrainTextures = new Texture[]{new Texture()};
			terrain._simpleRoadMaterial = new Material();
			gameLogic._customTerrain = terrain;
		}
		
		gameLogic._sunLight = new GameObject("SunLight").AddComponent<Light>();
		gameLogic._sunLight.shadows = LightShadows.Soft;
		gameLogic._sunlightColors = SUNLIGHT_COLORS;
		gameLogic._terrainLensDirt = createMesh("TerrainLensDirt", 0f, 7f, -4f);
		gameLogic.light_1 = new GameObject("Light1");
		gameLogic.light_1.AddComponent<Light>();
		gameLogic.light_2 = new GameObject("Light2");
		gameLogic.light_2.AddComponent<Light>();
		gameLogic.dayTex = new Texture();
		gameLogic.nightTex = new Texture();
		GameObject[] cars = createCars();
		gameLogic.car1 = cars[0];
		gameLogic.car2 = cars[1];
		gameLogic.car3 = cars[2];
		gameLogic.car4 = cars[3];
		gameLogic.car5 = cars[4];
		
		// Masses run from 1200 (Enemy2) to 2500 (Enemy3); the cop is a separate prefab with _isCop
		// set.
		gameLogic._enemy1Prefab = createEnemy("Enemy1", 1500f, false, false);
		gameLogic._enemy2Prefab = createEnemy("Enemy2", 1200f, false, false);
		gameLogic._enemy3Prefab = createEnemy("Enemy3", 2500f, false, false);
		gameLogic._enemy4Prefab = createEnemy("Enemy4", 1800f, false, true);
		gameLogic._enemyCopPrefab = createEnemy("EnemyCop", 1600f, true, false);
		
		gameLogic._bridgePrefab = createOtherEnvironmentObject("Bridge", gizmo, 24f, 4f, 10000f);
		gameLogic._bridgePrefab._isBridge = true;
		// The bridge stands on two pillars beside the road.
		BoxCollider pillar = gameLogic._bridgePrefab.GetComponent<BoxCollider>();
		// The 24-wide box from createOtherEnvironmentObject shrinks to a 2-wide pillar centred at
		// x = -7, and a copy goes to x = +7, so the pillars span -8..-6 and 6..8 and leave 12
		// units open between them.
		pillar.size = new Vector3(2f, 3f, 4f);
		pillar.center = new Vector3(-7f, 0f, 0f);
		BoxCollider otherPillar = gameLogic._bridgePrefab.gameObject.AddComponent<BoxCollider>();
		otherPillar.size = pillar.size;
		otherPillar.center = new Vector3(7f, 0f, 0f);
		// Replaces the one-box list createOtherEnvironmentObject made, so both pillars count.
		gameLogic._bridgePrefab._colliders = new Collider[]{pillar, otherPillar};
		gameLogic._house1Prefab = createHouse("House1", gizmo, 1);
		gameLogic._house2Prefab = createHouse("House2", gizmo, 2);
		gameLogic._house3Prefab = createHouse("House3", gizmo, 3);
		// Pit and broken car reuse the roadside builder with their own size and mass, then set
		// their kind flag.
		gameLogic._pitPrefab = createOtherEnvironmentObject("Pit", gizmo, 3f, 6f, 5000f);
		gameLogic._pitPrefab._isPit = true;
		gameLogic._brokenCarPrefab = createOtherEnvironmentObject("BrokenCar", gizmo, 2f, 4.5f, 2000f);
		gameLogic._brokenCarPrefab._isBrokenCar = true;
		
		gameLogic._palm1Prefab = createPalm("Palm1", gizmo);
		gameLogic._palm2Prefab = createPalm("Palm2", gizmo);
		gameLogic._cactus1Prefab = createPalm("Cactus1", gizmo);
		gameLogic._cactus2Prefab = createPalm("Cactus2", gizmo);
		gameLogic._cactus3Prefab = createPalm("Cactus3", gizmo);
		gameLogic._cactus4Prefab = createPalm("Cactus4", gizmo);
		gameLogic._elka1Prefab = createPalm("Elka1", gizmo);
		gameLogic._elka2Prefab = createPalm("Elka2", gizmo);
		gameLogic._elka3Prefab = createPalm("Elka3", gizmo);
		gameLogic._elka4Prefab = createPalm("Elka4", gizmo);
		
		// Coin and health pack share one builder; the flag set after it is what tells the two
		// apart.
		gameLogic._coinPrefab = createPowerUp("Coin", gizmo);
		gameLogic._coinPrefab._isCoin = true;
		gameLogic._healthPackPrefab = createPowerUp("HealthPack", gizmo);
		gameLogic._healthPackPrefab._isHealthPack = true;
	}
}
