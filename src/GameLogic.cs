/*
 * Runs one round of an endless lane-based riding game as a Unity component. Start picks the
 * terrain, lights and reflection texture for the current environment and fills fixed-size pools of
 * enemies, roadside objects, trees, coins and health packs, all created inactive. Each Update
 * turns frame time into 30 fps units in the static _deltaTime, adds score and distance, raises
 * difficulty, eases the camera, advances the motorcycle and terrain, then spawns, moves and
 * retires pooled objects by distance covered. Each pool works as a ring: its front element is the
 * next one reused and is moved to the back. The isPaused and lose setters switch UI layers, sound,
 * saving and end-of-round reporting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameLogic : MonoBehaviour
{
    /// <summary>
    /// Converts the motorcycle's covered distance to miles: 800 distance units make one mile (800 *
    /// 0.00125 = 1).
    /// </summary>
    public const float DISTANCE_MILE_MULTIPLIER = 0.00125f;
    /// <summary>
    /// Per-frame movement is written for this rate: _deltaTime is 1 at 30 fps and 0.5 at 60 fps.
    /// </summary>
    public const float TARGET_FRAMERATE = 30f;
    public const float SCALE_MULTIPLIER = 0.01f;

    /// <summary>
    /// Static, so the motorcycle, terrain and pooled objects share this frame's scale factor;
    /// Update sets it first, before anything reads it that frame.
    /// </summary>
    public static float _deltaTime;

    public GameplayUI _gameplayUI;				
    public Motorcycle _motorcycle;			
    public CustomTerrain _customTerrain;				
	
	public Light _sunLight;
	public Color[] _sunlightColors;
	
	public GameObject _terrainLensDirt;
	
	private int _difficultyLevel;
	/// <summary>
	/// Each table has 20 entries, one per difficulty checkpoint in
	/// _changeDifficultyDistanceCheckpoints. An entry is the distance that must pass before the
	/// next enemy spawn attempt, so smaller values give denser traffic as difficulty rises.
	/// </summary>
	private float[] _gameLogicVarsForScooter = new float[]{30f, 30f, 30f, 25f, 25f, 25f, 20f, 20f, 20f, 15f, 15f, 15f, 10, 10, 10, 10, 10, 10, 10, 10};
	private float[] _gameLogicVarsForHarley = new float[]{40f, 40f, 40f, 35f, 35f, 35f, 30f, 30f, 30f, 25f, 25f, 25f, 20, 20, 20, 15, 15, 15, 10, 10};
	private float[] _gameLogicVarsForHonda = new float[]{45f, 45f, 45f, 40f, 40f, 40f, 35f, 35f, 35f, 30f, 30f, 30f, 25, 25, 25, 20, 20, 20, 15, 15};
	private float[] _gameLogicVarsForMoped = new float[]{30f, 30f, 30f, 25f, 25f, 25f, 20f, 20f, 20f, 15f, 15f, 15f, 10, 10, 10, 10, 10, 10, 10, 10};
	private float[] _gameLogicVarsForWood1 = new float[]{30f, 30f, 30f, 25f, 25f, 25f, 20f, 20f, 20f, 15f, 15f, 15f, 10, 10, 10, 10, 10, 10, 10, 10};
	private float[] _gameLogicVarsForWood2 = new float[]{30f, 30f, 30f, 25f, 25f, 25f, 20f, 20f, 20f, 15f, 15f, 15f, 10, 10, 10, 10, 10, 10, 10, 10};
	private float[] _gameLogicVarsForQuadro = new float[]{30f, 30f, 30f, 25f, 25f, 25f, 20f, 20f, 20f, 15f, 15f, 15f, 10, 10, 10, 10, 10, 10, 10, 10};
	private float[] _gameLogicVarsForSnow1 = new float[]{30f, 30f, 30f, 25f, 25f, 25f, 20f, 20f, 20f, 15f, 15f, 15f, 10, 10, 10, 10, 10, 10, 10, 10};
	private float[] _gameLogicVarsForSnow2 = new float[]{30f, 30f, 30f, 25f, 25f, 25f, 20f, 20f, 20f, 15f, 15f, 15f, 10, 10, 10, 10, 10, 10, 10, 10};
	
	
	
	/// <summary>
	/// Row chosen by Motorcycle._type, column by _difficultyLevel; Start fills rows 0 to 4, so a
	/// type outside that range has no row.
	/// </summary>
	private float[][] _gameLogicVars;
    
    private const int ENEMIES_POOL_LENGTH = 15;      
    
    private const int OEO_POOL_LENGTH = 11; 
    
    private const int COINS_POOL_LENGTH = 20; 
    
    private const int PALMS_POOL_LENGTH = 16; 
    
    private const int HEALTH_PACKS_POOL_LENGTH = 3; 
    
    /// <summary>
    /// Ring of 15 cars made in Start; the front element is the next spawn candidate.
    /// </summary>
    private List<Enemy> _enemiesPool;    

    private float _lastEnemyMotorcycleDistance;
    private int _lastEnemyLane;
    public Enemy _enemy1Prefab;        
    public Enemy _enemy2Prefab;              
    public Enemy _enemy3Prefab;        
    public Enemy _enemy4Prefab;       
    public Enemy _enemyCopPrefab;
	
    [NonSerialized] public int _coinsCollected;                               
    [NonSerialized] public float _score;
    [NonSerialized] public float _milesDriven;          
    [NonSerialized] public bool _hitTheCop;
    /// <summary>
    /// Set from covered distance minus _lastHitMile, then converted, so _lastHitMile must hold a
    /// covered-distance value, not miles.
    /// </summary>
    [NonSerialized] public float _milesWithoutHit;                          
    [NonSerialized] public float _lastHitMile;

    /// <summary>
    /// Static, so these flags keep their values across the scene reload done after a loss; this
    /// class only declares them.
    /// </summary>
    public static bool _iOS;
    public static bool _startSetupDone;
    public static bool _checkedForDailyRewardThisSession;
    public static bool _internetEnabled;

    private float _lastPalmMotorcycleDistance;
    private int _lastPalmLane;
    
    private List<OtherEnvironmentObject> _otherEnvironmentObjectsPool;          
    public OtherEnvironmentObject _bridgePrefab;          
    public OtherEnvironmentObject _house1Prefab;        
    public OtherEnvironmentObject _house2Prefab;            
    public OtherEnvironmentObject _house3Prefab;
    public OtherEnvironmentObject _brokenCarPrefab;
    public OtherEnvironmentObject _pitPrefab;
    
    private int _oeoIndex;
    private bool _createCurrentOEO;
    
    private float _lastOEOBridgeMotorcycleDistance;
    private float _lastOEOHouseMotorcycleDistance;
    private float _lastOEOPitMotorcycleDistance;
    private float _lastOEOBrokenCarMotorcycleDistance;
    
	
    /// <summary>
    /// Kept across frames so that updateOtherEnvironmentObjects can switch it off if it overlaps
    /// another active object on a later frame.
    /// </summary>
    private OtherEnvironmentObject _lastSpawnedOEO;
    
    private List<Palm> _palmsPool;              
    public Palm _palm1Prefab;           
    public Palm _palm2Prefab;
    public Palm _cactus1Prefab;           
    public Palm _cactus2Prefab;           
    public Palm _cactus3Prefab;  
    public Palm _cactus4Prefab;
    public Palm _elka1Prefab;           
    public Palm _elka2Prefab;           
    public Palm _elka3Prefab;  
    public Palm _elka4Prefab;

    private List<PowerUp> _coinsPool;    
    public PowerUp _coinPrefab;         
    private float _lastCoinMotorcycleDistance;          
    private float _lastCoinArrayMotorcycleDistance;     
    private int _lastCoinLane;
    /// <summary>
    /// 0 while no coin row is in progress; counts the coins placed in the current row, up to
    /// PowerUp.COIN_MAX_IN_A_ROW.
    /// </summary>
    private int _creatingCoinCounter;        

    private List<PowerUp> _healthPacksPool;    
    public PowerUp _healthPackPrefab;        
    private float _lastHealthPackMotorcycleDistance;
    
    /// <summary>
    /// Kept across frames; updateEnemies switches it off whenever it overlaps another active enemy.
    /// </summary>
    private Enemy _lastSpawnedEnemy;
    
    private Vector3 _cameraPosition;
    private Vector3 _cameraRotation;
    private Vector3 _cameraNewPosition;
    private Vector3 _cameraNewRotation;
    
    private bool slowDevice = true;
    
    private bool _isPaused;
    /// <summary>
    /// Setting this drives UI, particles and sound; Update also reads it to skip the game step
    /// while paused.
    /// </summary>
    public bool isPaused
    {
        get
        {
            return _isPaused;
        }
        set
        {
            _isPaused = value;
            
            if(_isPaused)
            {
                _gameplayUI.setActiveLayer(GameplayUI.LAYER_PAUSE);
                _motorcycle.pauseParticles();
                
                // Sound is muted only once help has been viewed, so the first tutorial pause keeps
                // music playing.
                if(ProgressManager._helpViewed)
                {
                    AudioMusic.instance.audio.mute = true;
                    audio.mute = true;
                    _motorcycle.audio.mute = true;
                }
            }
            else
            {
                _gameplayUI.setActiveLayer(GameplayUI.LAYER_INGAME);
                _motorcycle.resumeParticles();
                
                // Unmuting depends on the sound setting, so a player who turned sound off stays
                // muted after resuming.
                if(ProgressManager.soundEnabled)
                {
                    AudioMusic.instance.audio.mute = false;
                    audio.mute = false;
                    _motorcycle.audio.mute = false;
                }
            }
        }
    }   
    private bool _lose;
    public bool lose
    {
        get
        {
            return _lose;
        }
        // Update sets this to true once per round (guarded by !lose); the true branch saves
        // progress and shows the end screen, so setting it again would repeat both.
        set
        {
            _lose = value;
            
            // Progress is updated and saved before the lose menu reads
            // ProgressManager.newBikeAvailable, so that check sees this round's results.
            if(_lose)
            {
                ProgressManager.endOfRoundUpdate((int)_score, _coinsCollected, _milesDriven);
                ProgressManager.save();

                StoreManager.instance.flurryLogEventWithParams(StoreManager.F_EVENT_GAME_FINISHED,
                    "moto_" + Motorcycle._type, 
                    "score_" + (int)_score,
                    "coins_" + _coinsCollected);
                
                StoreManager.instance.unlockScreen();
                
                _gameplayUI._loseMenu.setParameters((int)_score, _coinsCollected, ProgressManager.newBikeAvailable());
                _gameplayUI.setActiveLayer(GameplayUI.LAYER_LOSE);
                
                if(!ProgressManager._adsRemoved)
                {
                    StoreManager.instance.showFullscreenAd();
                }
            }
            else
            {
                _gameplayUI.setActiveLayer(GameplayUI.LAYER_INGAME);
            }
        }
    }   
    
    /// <summary>
    /// Camera x is kept within plus or minus this value; the MIN and INIT vectors are the camera
    /// pose at rest and at full speed.
    /// </summary>
    private const float CAMERA_X_LIMIT = 3f;
    private static Vector3 CAMERA_INIT_POSITION = new Vector3(0f, 15f, -6f);
    private static Vector3 CAMERA_MIN_POSITION = new Vector3(0f, 7.1f, -5.2f);
    private static Vector3 CAMERA_INIT_ANGLE = new Vector3(45f, 0f, 0f);
    private static Vector3 CAMERA_MIN_ANGLE = new Vector3(40f, 0f, 0f);    	
	
	/// <summary>
	/// Covered-distance thresholds for difficulty levels 0 to 19; Update moves _difficultyLevel to
	/// the highest one reached.
	/// </summary>
	private float[] _changeDifficultyDistanceCheckpoints = new float[] {0, 50, 150, 300, 500, 750, 1000, 1300, 1800, 2400, 3000, 3700, 4500, 5400, 6400, 7500, 8700, 10000, 11500, 14000};
	
	
    /// <summary>
    /// Builds the round: UI and motorcycle first, then environment-specific terrain and lights,
    /// then all pools, then the camera start pose and mute state.
    /// </summary>
    private void Start()
    {
        UI ui = GameObject.Find("UI").GetComponent<UI>();
        ui.Init(StoreManager.instance.screenW, StoreManager.instance.screenH);
		ProgressManager.save();

        StoreManager.instance.flurryLogEvent(StoreManager.F_EVENT_GAME_STARTED);
        StoreManager.instance.lockScreen();

        AudioMusic.instance.play();
		
        _motorcycle.init();
        _gameplayUI.init();
        
        lose = false;
        isPaused = false;

        _gameplayUI.setActiveLayer(GameplayUI.LAYER_INGAME);	
		
        // Only five bike types have a difficulty table row; the row index must match
        // Motorcycle._type.
        _gameLogicVars = new float[5][];
        _gameLogicVars[0] = _gameLogicVarsForScooter;
        _gameLogicVars[1] = _gameLogicVarsForHarley;
        _gameLogicVars[2] = _gameLogicVarsForHonda;
		_gameLogicVars[3] = _gameLogicVarsForWood1;
        _gameLogicVars[4] = _gameLogicVarsForMoped;
		
		// _sunlightColors must hold an entry for every environment index, since it is indexed by
		// CustomEnvironment._type directly.
		_sunLight.color = _sunlightColors[CustomEnvironment._type];
		
		// Exactly one of the five terrain objects is kept, and _customTerrain points at it; the
		// others are switched off. light_1 and light_2 are on only in environment A.
		if(CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_A)
		{
			_customTerrain = GameObject.Find("CustomTerrain1").GetComponent<CustomTerrain>();
			
			GameObject.Find("CustomTerrain2").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain3").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain4").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain5").SetActiveRecursively(false);		
			
            light_1.SetActiveRecursively(true);
            light_2.SetActiveRecursively(true);
		}
		
		if(CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_B)
		{
			GameObject.Find("CustomTerrain1").SetActiveRecursively(false);
			_customTerrain = GameObject.Find("CustomTerrain2").GetComponent<CustomTerrain>();
			
			GameObject.Find("CustomTerrain3").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain4").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain5").SetActiveRecursively(false);
			
            light_1.SetActiveRecursively(false);
            light_2.SetActiveRecursively(false);

		}
		
		if(CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_C)
		{
			GameObject.Find("CustomTerrain1").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain2").SetActiveRecursively(false);			
			_customTerrain = GameObject.Find("CustomTerrain3").GetComponent<CustomTerrain>();

			GameObject.Find("CustomTerrain4").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain5").SetActiveRecursively(false);
			
            light_1.SetActiveRecursively(false);
            light_2.SetActiveRecursively(false);
		}
		
		
		if(CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_D)
		{
			GameObject.Find("CustomTerrain1").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain2").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain3").SetActiveRecursively(false);			
			_customTerrain = GameObject.Find("CustomTerrain4").GetComponent<CustomTerrain>();

			GameObject.Find("CustomTerrain5").SetActiveRecursively(false);
			
            light_1.SetActiveRecursively(false);
            light_2.SetActiveRecursively(false);		
		}
		
		
		if(CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_E)
		{
			GameObject.Find("CustomTerrain1").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain2").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain3").SetActiveRecursively(false);
			GameObject.Find("CustomTerrain4").SetActiveRecursively(false);			
			_customTerrain = GameObject.Find("CustomTerrain5").GetComponent<CustomTerrain>();

			
            light_1.SetActiveRecursively(false);
            light_2.SetActiveRecursively(false);		
		}
        // Environment A uses nightTex and every other environment dayTex; the same texture is
        // applied to the scene cars here and to every pooled enemy below.
        Texture curTex;
        if (CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_A)
        {
            curTex = nightTex;
        }
        else
        {
            curTex = dayTex;
        }
        car1.renderer.material.SetTexture("_Cube", curTex);
        car2.renderer.material.SetTexture("_Cube", curTex);
        car3.renderer.material.SetTexture("_Cube", curTex);
        car4.renderer.material.SetTexture("_Cube", curTex);
        car5.renderer.material.SetTexture("_Cube", curTex);

        _customTerrain.setEnvironment();
		
        // Lower settings switch effects off after the environment has set them, so these choices
        // take precedence over the environment branches above.
        if (ProgressManager._slowDevice)
        {
            _terrainLensDirt.SetActive(false);
            light_1.SetActive(false);
            light_2.SetActive(false);
        }
        if (ProgressManager._quality == 2)
        {
            _terrainLensDirt.SetActive(false);
        }
        if (!ProgressManager._shadowEnabled)
        {
            _sunLight.shadows = LightShadows.None;
        }
		
		
		
		
        // i % 5 cycles through five prefabs, giving three of each across 15 slots; enemy 4 has a
        // second body mesh that also needs the texture.
        _enemiesPool = new List<Enemy>();
        for(int i = 0; i < ENEMIES_POOL_LENGTH; i++)
        {
            Enemy enemy = null;
            
            if(i % 5 == 0)
            {
                enemy = Instantiate(_enemy1Prefab) as Enemy;
                enemy.bodyMesh.renderer.material.SetTexture("_Cube", curTex);
            }
            else if(i % 5 == 1)
            {
                enemy = Instantiate(_enemy2Prefab) as Enemy;
                enemy.bodyMesh.renderer.material.SetTexture("_Cube", curTex);
            }
            else if(i % 5 == 2)
            {
                enemy = Instantiate(_enemy3Prefab) as Enemy;
                enemy.bodyMesh.renderer.material.SetTexture("_Cube", curTex);
            }
            else if(i % 5 == 3)
            {
                enemy = Instantiate(_enemy4Prefab) as Enemy;
                enemy.bodyMesh.renderer.material.SetTexture("_Cube", curTex);
                enemy.bodyMesh2.renderer.material.SetTexture("_Cube", curTex);
            }
            else if(i % 5 == 4)
            {
                enemy = Instantiate(_enemyCopPrefab) as Enemy;
                enemy.bodyMesh.renderer.material.SetTexture("_Cube", curTex);
            }
            
            enemy.gameObject.SetActiveRecursively(false);
            _enemiesPool.Add(enemy);
        }       
        // randomSort returns -1, 0 or 1 at random, so Sort leaves the pool in an arbitrary order
        // and spawns do not follow the creation cycle.
        _enemiesPool.Sort(randomSort);
        
        _otherEnvironmentObjectsPool = new List<OtherEnvironmentObject>();
        // Slot layout: 0 bridge, 1-2 house1, 3-4 house2, 5-6 house3, 7-8 pit, 9-10 broken car.
        // The *_INDEXES constants address these slots directly. This pool is never
        // reordered, so the creation order here must stay in step with those constants.
        for(int i = 0; i < OEO_POOL_LENGTH; i++)
        {
            OtherEnvironmentObject oeo = null;
            
            if(i == 0)
            {
                oeo = Instantiate(_bridgePrefab) as OtherEnvironmentObject;
            }
            else if(i >= 1 && i <= 2)
            {
                oeo = Instantiate(_house1Prefab) as OtherEnvironmentObject;
            }
            else if(i >= 3 && i <= 4)
            {
                oeo = Instantiate(_house2Prefab) as OtherEnvironmentObject;
            }
            else if(i >= 5 && i <= 6)
            {
                oeo = Instantiate(_house3Prefab) as OtherEnvironmentObject;
            }
            else if(i >= 7 && i <= 8)
            {
                oeo = Instantiate(_pitPrefab) as OtherEnvironmentObject;
            }
            else
            {
                oeo = Instantiate(_brokenCarPrefab) as OtherEnvironmentObject;
            }
            
            oeo.gameObject.SetActiveRecursively(false);
            _otherEnvironmentObjectsPool.Add(oeo);
        }
        
        // 16 trees: environments A, D and E make 8 of one palm then 8 of the other, B cycles four
        // cacti, and C puts elka4 in slot 0 and cycles elka1, elka2 and elka3 over the rest (5 of
        // each).
        _palmsPool = new List<Palm>();
        for(int i = 0; i < PALMS_POOL_LENGTH; i++)
        {
            Palm palm = null ;

            if (CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_A)
            {
                if (i < 8)
                {
                    palm = Instantiate(_palm1Prefab) as Palm;
                }
                else
                {
                    palm = Instantiate(_palm2Prefab) as Palm;
                }
            }
            
            if (CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_B)
            {
                if (i%4 == 0)
                {
                    palm = Instantiate(_cactus1Prefab) as Palm;
                }
                else if (i%4 == 1)
                {
                    palm = Instantiate(_cactus2Prefab) as Palm;
                }
                else if (i%4 == 2)
                {
                    palm = Instantiate(_cactus3Prefab) as Palm;
                }
                else if (i%4 == 3)
                {
                    palm = Instantiate(_cactus4Prefab) as Palm;
                }
            }
            
            if (CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_C)
            {
                if(i==0)
                {
                    palm = Instantiate(_elka4Prefab) as Palm;
                }
                else if (i%3 == 0)
                {
                    palm = Instantiate(_elka1Prefab) as Palm;
                }
                else if (i%3 == 1)
                {
                    palm = Instantiate(_elka2Prefab) as Palm;
                }
                else if (i%3 == 2)
                {
                    palm = Instantiate(_elka3Prefab) as Palm;
                }
            }
            
            if (CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_D)
            {
                if (i < 8)
                {
                    palm = Instantiate(_palm1Prefab) as Palm;
                }
                else
                {
                    palm = Instantiate(_palm2Prefab) as Palm;
                }
            }
            
            if(CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_E)
            {
                if (i < 8)
                {
                    palm = Instantiate(_palm1Prefab) as Palm;
                }
                else
                {
                    palm = Instantiate(_palm2Prefab) as Palm;
                }
            }
            
            palm.gameObject.SetActiveRecursively(false);
            _palmsPool.Add(palm);
        }
        // Shuffled like the enemy pool so the A, D and E halves do not spawn in blocks.
        _palmsPool.Sort(randomSort);
        
        _coinsPool = new List<PowerUp>();
        for(int i = 0; i < COINS_POOL_LENGTH; i++)
        {
            PowerUp coin = Instantiate(_coinPrefab) as PowerUp;
            coin.gameObject.SetActiveRecursively(false);
            _coinsPool.Add(coin);
        }
        
        _healthPacksPool = new List<PowerUp>();
        for(int i = 0; i < HEALTH_PACKS_POOL_LENGTH; i++)
        {
            PowerUp healthPack = Instantiate(_healthPackPrefab) as PowerUp;
            healthPack.gameObject.SetActiveRecursively(false);
            _healthPacksPool.Add(healthPack);
        }
		
		
        // The camera starts at its resting pose, so cameraUpdate eases upward from there as speed
        // builds.
        _cameraPosition = CAMERA_MIN_POSITION;
        _cameraNewPosition = CAMERA_MIN_POSITION;
        
        _cameraRotation = CAMERA_MIN_ANGLE;
        _cameraNewRotation = CAMERA_MIN_ANGLE;
        // Applies the sound setting at start, since the isPaused setter above only unmutes when
        // sound is enabled.
        if(!ProgressManager.soundEnabled)
        {
            AudioMusic.instance.audio.mute = true;
            audio.mute = true;
            _motorcycle.audio.mute = true;
        }
		
		
	}
   
    
    /// <summary>
    /// One game step per frame. The loss check comes first, the game step runs only while playing,
    /// and Escape is handled in every state.
    /// </summary>
    private void Update()
    {
        // Example: at 60 fps Time.deltaTime is about 0.0167, giving 0.5.
        _deltaTime = Time.deltaTime * TARGET_FRAMERATE;
        // A loss needs zero health, the dead flag and a stopped bike, so the round ends only after
        // the crash has run out of speed.
        if(!lose && _motorcycle.health <= 0.001f && _motorcycle.isDead && _motorcycle._speed <= 0.001f)
        {
            lose = true;
        }
        
        if(!lose && !isPaused)
        {
            // Score grows with speed, the bike's multiplier and the fourth power of the bike's
            // environment coefficient. Example: speed 1, multiplier 1, _deltaTime 1 and
            // coefficient 1 add 100 per frame with nitro on and no brake, and 20 otherwise.
            if (_motorcycle.nitroEnabled && !_motorcycle.brake)
            {
                _score += _motorcycle._speed * _motorcycle._scoreMultiplier * _deltaTime * 100f * Mathf.Pow(CustomEnvironment.getMotoCoefficient(Motorcycle._type),4);

            }
            
            else
            {
                _score += (_motorcycle._speed * _motorcycle._scoreMultiplier) * 0.2f * _deltaTime * 100f * Mathf.Pow(CustomEnvironment.getMotoCoefficient(Motorcycle._type),4);
            }
			
			
			
            // Example: covered distance 2000 gives 2.5 miles.
            _milesDriven = _motorcycle._coveredDistance * DISTANCE_MILE_MULTIPLIER;
            _milesWithoutHit = (_motorcycle._coveredDistance - _lastHitMile) * DISTANCE_MILE_MULTIPLIER;
            
            ProgressManager.updateAchievements(_hitTheCop, _coinsCollected, _motorcycle.isDead, _milesDriven, _milesWithoutHit, this);
			
			
			// Scans from the highest checkpoint down and stops at the first one reached, so one
			// frame can jump several levels. Example: at 320 covered distance step 3 (300) is
			// taken. The _difficultyLevel < step test means the level never falls.
			for(int step=_changeDifficultyDistanceCheckpoints.Length - 1; step>=0; step--)
			{
				if(_difficultyLevel < step && _motorcycle._coveredDistance >= _changeDifficultyDistanceCheckpoints[step])
				{
					_difficultyLevel = step;					
					break;
				}
			}
						
			// The camera runs before the motorcycle update, so it follows the bike's position from
			// the previous frame.
			cameraUpdate();
			
            // Motorcycle and terrain move before the spawn and retire passes, so those see this
            // frame's covered distance and speed.
            _motorcycle.customUpdate(_deltaTime);

            _customTerrain.customUpdate(_deltaTime, _motorcycle._speed);

            updateEnemies();                       
            updateOtherEnvironmentObjects();            
            updatePalms();
		  
            updateCoins();
            updateHealthPacks();
            updateObjectsAlpha();

            _gameplayUI.ingameCustomUpdate(Mathf.CeilToInt(_motorcycle.health), _coinsCollected, Mathf.FloorToInt(_score), _motorcycle._speed,
                _motorcycle.brakeEnabled);

            // On the first round, before help has been seen, the game pauses and shows the help
            // layer instead of the pause layer.
            if(!isPaused && !lose && !ProgressManager._helpViewed)
            {
                isPaused = true;
                _gameplayUI.setActiveLayer(GameplayUI.LAYER_TUTORIAL);
            }
        }
        
		// While playing, Escape toggles pause; after a loss it reloads the current scene to start
		// a new round.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(!lose && !isPaused)
			{
				isPaused = true;
			}
			else if(!lose && isPaused)
			{
				isPaused = false;
			}
			
			// Checked separately from the pause toggle, so one Escape press after a loss only
			// reloads.
			if(lose)
			{
                StoreManager.instance.muteSound(false);
				Application.LoadLevel(Application.loadedLevel);
			}
		}		
	}
	
	
	/// <summary>
	/// Derives target position and pitch from bike x and speed with ease, then moves y, z and pitch
	/// 10% of the way to the target each call; x follows its target with no smoothing. The step is
	/// per call and not scaled by _deltaTime.
	/// </summary>
	private void cameraUpdate()
	{		
		const float EASING = 0.1f;
		const float INV_EASING = 1f - EASING;
		
		// x: bike x in [-X_LIMIT, X_LIMIT] is shifted to [0, 2 * X_LIMIT] and mapped to [-3, 3]. y
		// and z: speed 0 gives the MIN values and speed 2 the INIT values; at speed 1, y is 7.1 +
		// 7.9 * 0.5 = 11.05.
		_cameraNewPosition = new Vector3(	ease(_motorcycle._container.transform.position.x + Motorcycle.X_LIMIT, -CAMERA_X_LIMIT, CAMERA_X_LIMIT * 2f, Motorcycle.X_LIMIT * 2f),
											ease(_motorcycle._speed, CAMERA_MIN_POSITION.y, CAMERA_INIT_POSITION.y - CAMERA_MIN_POSITION.y, 2f),
											ease(_motorcycle._speed, CAMERA_MIN_POSITION.z, CAMERA_INIT_POSITION.z - CAMERA_MIN_POSITION.z, 2f));		
		
		// Example: with target y 15 and current y 7.1, the new y is 15 * 0.1 + 7.1 * 0.9 = 7.89.
		transform.position = new Vector3(	_cameraNewPosition.x, 
											_cameraNewPosition.y * EASING + _cameraPosition.y * INV_EASING, 
											_cameraNewPosition.z * EASING + _cameraPosition.z * INV_EASING);		
		_cameraPosition = transform.position;
		
		// Pitch goes from 40 degrees at speed 0 to 45 degrees at speed 2, smoothed the same way as
		// position.
		_cameraNewRotation.x = ease(_motorcycle._speed, CAMERA_MIN_ANGLE.x,  CAMERA_INIT_ANGLE.x - CAMERA_MIN_ANGLE.x, 2f); 
		transform.eulerAngles = new Vector3(	_cameraNewRotation.x * EASING + _cameraRotation.x * INV_EASING, 
												0f, 
												0f);
		_cameraRotation = transform.eulerAngles;
	}   
	
	
    /// <summary>
    /// A health pack is tried at most once per _healthPackAppearInterval of distance. It spawns
    /// only when the bike has lost health and the front pack is free; the interval timer restarts
    /// either way.
    /// </summary>
    private void updateHealthPacks()
    {
        if (_lastHealthPackMotorcycleDistance + _motorcycle._healthPackAppearInterval < _motorcycle._coveredDistance)
        {
            _lastHealthPackMotorcycleDistance = _motorcycle._coveredDistance;            

            // Only the front slot is tested; if it is still on the road, no pack spawns until the
            // next interval.
            if(_motorcycle.health < Motorcycle.INITIAL_HEALTH && !_healthPacksPool[0].gameObject.active)
            {
                PowerUp puTemp = _healthPacksPool[0];
                _healthPacksPool.RemoveAt(0);
                _healthPacksPool.Add(puTemp);   
                
                puTemp.gameObject.SetActiveRecursively(true);
                puTemp.showWithAlpha();
                
                puTemp.lane = CustomTerrain.getRandomLane();
                puTemp._container.transform.position = new Vector3(puTemp._container.transform.position.x, puTemp._container.transform.position.y, PowerUp.HEALTH_PACK_CREATION_DISTANCE);

                // Moves the pack to the other lane when any active coin is in its lane, so the two
                // do not share a lane.
                for(int i = 0; i < _coinsPool.Count; i++)
                {
                    if(_coinsPool[i].gameObject.active && _coinsPool[i].lane == puTemp.lane)
                    {
                        puTemp.lane = CustomTerrain.getOtherLane(_coinsPool[i].lane);

                        break;
                    }
                }                
            }
        }
        
        // Retires packs that have passed behind the bike by more than the destroy distance and
        // moves the rest at the bike's speed.
        for(int i = 0; i < _healthPacksPool.Count; i++)
        {
            if(_healthPacksPool[i].gameObject.active)
            {
                if(_healthPacksPool[i]._container.transform.position.z < -PowerUp.HEALTH_PACK_DESTROYING_DISTANCE)
                {
                    _healthPacksPool[i].gameObject.SetActiveRecursively(false);            
                }
                else
                {
                    _healthPacksPool[i].customUpdate(_motorcycle._speed);
                }
            }
        }
    }
    
    /// <summary>
    /// Starts a fade-out on each active coin and health pack that overlaps an active enemy or
    /// roadside object. The breaks stop each inner search at the first overlap, so the fade starts
    /// at most once per pool checked.
    /// </summary>
    private void updateObjectsAlpha()
    {
        for(int i = 0; i < _coinsPool.Count; i++)
        {
            if(_coinsPool[i].gameObject.active)
            {
                for(int j = 0; j < _enemiesPool.Count; j++)
                {
                    if(_enemiesPool[j].gameObject.active && IntersectionTest.testTwoObjects(_coinsPool[i]._colliders, _enemiesPool[j]._colliders))
                    {
                        _coinsPool[i].startHidingWithAlpha();
                        
                        break;
                    }
                }
                for(int j = 0; j < _otherEnvironmentObjectsPool.Count; j++)
                {
                    if(_otherEnvironmentObjectsPool[j].gameObject.active && IntersectionTest.testTwoObjects(_coinsPool[i]._colliders, _otherEnvironmentObjectsPool[j]._colliders))
                    {
                        _coinsPool[i].startHidingWithAlpha();
                        
                        break;
                    }
                }
                
                _coinsPool[i].startShowingWithAlpha();
            }
        }     
        
        for(int i = 0; i < _healthPacksPool.Count; i ++)
        {
            if(_healthPacksPool[i].gameObject.active)
            {
                for(int j = 0; j < _enemiesPool.Count; j++)
                {
                    if(_enemiesPool[j].gameObject.active && IntersectionTest.testTwoObjects(_healthPacksPool[i]._colliders, _enemiesPool[j]._colliders))
                    {
                        _healthPacksPool[i].startHidingWithAlpha();
                        
                        break;
                    }
                }
                for(int j = 0; j < _otherEnvironmentObjectsPool.Count; j++)
                {
                    if(_otherEnvironmentObjectsPool[j].gameObject.active && IntersectionTest.testTwoObjects(_healthPacksPool[i]._colliders, _otherEnvironmentObjectsPool[j]._colliders))
                    {
                        _healthPacksPool[i].startHidingWithAlpha();
                        
                        break;
                    }
                }
                
                _healthPacksPool[i].startShowingWithAlpha();
            }
        }
    }
    
    /// <summary>
    /// A tree spawn is attempted only when the front tree is free and Palm.APPEAR_INTERVAL of
    /// distance has passed; the timer restarts even when enablePalm's chance check fails.
    /// </summary>
    private void updatePalms()
    {
        if(!_palmsPool[0].gameObject.active && _lastPalmMotorcycleDistance + Palm.APPEAR_INTERVAL < _motorcycle._coveredDistance)
        {
            _lastPalmMotorcycleDistance = _motorcycle._coveredDistance;
			
            enablePalm(-1f);
        }
        
        for(int i = 0; i < _palmsPool.Count; i++)
        {
            if(_palmsPool[i].gameObject.active)
            {
                if(_palmsPool[i]._container.transform.position.z < -Palm.DESTROYING_DISTANCE)
                {
                    _palmsPool[i].gameObject.SetActiveRecursively(false);            
                }
                else
                {
                    _palmsPool[i].customUpdate(_deltaTime, _motorcycle._speed);
                }
            }
        }
    }
    
    /// <summary>
    /// Rolls Palm.CREATION_CHANCE, then reuses the front tree with a random yaw, places it ahead
    /// and puts it in the lane opposite the last tree. Passing -1 (the default and the only value
    /// used here) places it at Palm.CREATION_DISTANCE.
    /// </summary>
    private void enablePalm(float certainZ = -1f)
    {
        if(Random.value < Palm.CREATION_CHANCE)
        {
            Palm palm = _palmsPool[0];
            _palmsPool.RemoveAt(0);
            _palmsPool.Add(palm);
               
            palm.gameObject.SetActiveRecursively(true);
            palm._container.transform.rotation = Quaternion.Euler(0f, UnityEngine.Random.value * 360f, 0f);
            
            // -1 is the marker for no fixed z, so a tree cannot be placed at exactly z = -1
            // through this parameter.
            if(certainZ == -1f)
            {
                palm._container.transform.position = new Vector3(palm._container.transform.position.x, palm._container.transform.position.y, Palm.CREATION_DISTANCE);
            }
            else
            {
                palm._container.transform.position = new Vector3(palm._container.transform.position.x, palm._container.transform.position.y, certainZ);
            }
            
            if(_lastPalmLane == Palm.LEFT_LANE)
            {
                palm.lane = Palm.RIGHT_LANE;
            }
            else
            {
                palm.lane = Palm.LEFT_LANE;
            }
            
            // A tree overlapping any active roadside object is switched off right away, so trees
            // never stand inside bridges, houses or pits.
            foreach(OtherEnvironmentObject temp in _otherEnvironmentObjectsPool)
            {
                if(temp.gameObject.active && IntersectionTest.testTwoObjects(palm.colliders, temp.colliders))
                {
                    palm.gameObject.SetActiveRecursively(false);
                    
                    break;
                }
            }
            
            // Recorded even when the overlap check switched the tree off, so the next tree still
            // takes the other side.
            _lastPalmLane = palm.lane;
        }
    }

    /// <summary>
    /// Coins come in rows. After COIN_ARRAY_APPEAR_INTERVAL a row starts with chance
    /// COIN_ARRAY_CREATION_CHANCE in a random lane, further coins follow in that lane every
    /// COIN_APPEAR_INTERVAL, and the row ends at COIN_MAX_IN_A_ROW coins, which restarts the row
    /// interval.
    /// </summary>
    private void updateCoins()
    {
        // The interval timer restarts whether or not the chance roll succeeds, so a failed roll
        // waits a full interval before the next try.
        if(_lastCoinArrayMotorcycleDistance + PowerUp.COIN_ARRAY_APPEAR_INTERVAL < _motorcycle._coveredDistance && _creatingCoinCounter <= 0)
        {
            _lastCoinArrayMotorcycleDistance = _motorcycle._coveredDistance;
            
            if(Random.value < PowerUp.COIN_ARRAY_CREATION_CHANCE)
            {
                int laneIndex = CustomTerrain.getRandomLane();
                
                PowerUp puTemp = _coinsPool[0];
                _coinsPool.RemoveAt(0);
                _coinsPool.Add(puTemp);   
                
                puTemp.gameObject.SetActiveRecursively(true);
                puTemp.showWithAlpha();
                
                // Placed one frame's travel beyond the creation distance, so after this frame's
                // movement it sits close to the creation distance.
                puTemp._container.transform.position = new Vector3(0f, 0f, PowerUp.COIN_CREATION_DISTANCE + _motorcycle._speed * _deltaTime);
                puTemp.lane = laneIndex;
                
                _lastCoinMotorcycleDistance = _motorcycle._coveredDistance;
                _lastCoinLane = laneIndex;
                _creatingCoinCounter = 1;
            }
        }
        else if(_creatingCoinCounter > 0 && _creatingCoinCounter < PowerUp.COIN_MAX_IN_A_ROW)
        {
            // The first coin set the counter to 1 and each coin here adds 1, so a row holds
            // COIN_MAX_IN_A_ROW coins in all.
            if(_lastCoinMotorcycleDistance + PowerUp.COIN_APPEAR_INTERVAL < _motorcycle._coveredDistance)
            {
                PowerUp puTemp = _coinsPool[0];
                _coinsPool.RemoveAt(0);
                _coinsPool.Add(puTemp);   
                
                puTemp.gameObject.SetActiveRecursively(true);
                puTemp.showWithAlpha();
                
                puTemp._container.transform.position = new Vector3(0f, 0f, PowerUp.COIN_CREATION_DISTANCE + _motorcycle._speed * _deltaTime);
                puTemp.lane = _lastCoinLane;
                _lastCoinMotorcycleDistance = _motorcycle._coveredDistance;
                
                _creatingCoinCounter++;
            }
        }
        else if(_creatingCoinCounter >= PowerUp.COIN_MAX_IN_A_ROW)
        {
            // Runs on the frame after the last coin; restarting the row timer here keeps the next
            // row at least one interval behind this one.
            _creatingCoinCounter = 0;
            _lastCoinArrayMotorcycleDistance = _motorcycle._coveredDistance;
        }        

        // Retires coins that are more than COIN_DESTROYING_DISTANCE behind the bike and moves the
        // rest.
        for(int i = 0; i < _coinsPool.Count; i++)
        {
            if(_coinsPool[i].gameObject.active)
            {
                if(_coinsPool[i]._container.transform.position.z < -PowerUp.COIN_DESTROYING_DISTANCE)
                {
                    _coinsPool[i].gameObject.SetActiveRecursively(false);            
                }
                else
                {
                    _coinsPool[i].customUpdate(_motorcycle._speed);
                }
            }
        }
    }
    
    /// <summary>
    /// At most one roadside category is due per frame, checked in the order bridge, house, pit,
    /// broken car; a due category restarts its own timer even if nothing spawns. Then it moves or
    /// retires active objects and drops the newest if it overlaps another.
    /// </summary>
    private void updateOtherEnvironmentObjects()
    {
        _createCurrentOEO = false;
        
        if(_lastOEOBridgeMotorcycleDistance + OtherEnvironmentObject.BRIDGE_APPEAR_INTERVAL < _motorcycle._coveredDistance)
        {
            _createCurrentOEO = true;
            // Random.Range with ints excludes its upper bound, so the +1 makes the slot range
            // inclusive; for houses that is any of slots 1 to 6.
            _oeoIndex = Random.Range((int)OtherEnvironmentObject.BRIDGE_INDEXES.x, (int)OtherEnvironmentObject.BRIDGE_INDEXES.y + 1);
            
            _lastOEOBridgeMotorcycleDistance = _motorcycle._coveredDistance;
        }
        else if(_lastOEOHouseMotorcycleDistance + OtherEnvironmentObject.HOUSE_APPEAR_INTERVAL < _motorcycle._coveredDistance)
        {
            _createCurrentOEO = true;
            _oeoIndex = Random.Range((int)OtherEnvironmentObject.HOUSE_INDEXES.x, (int)OtherEnvironmentObject.HOUSE_INDEXES.y + 1);
            
            _lastOEOHouseMotorcycleDistance = _motorcycle._coveredDistance;
        }        
        else if(_lastOEOPitMotorcycleDistance + OtherEnvironmentObject.PIT_APPEAR_INTERVAL < _motorcycle._coveredDistance)
        {
            _createCurrentOEO = true;
            _oeoIndex = Random.Range((int)OtherEnvironmentObject.PIT_INDEXES.x, (int)OtherEnvironmentObject.PIT_INDEXES.y + 1);
            
            _lastOEOPitMotorcycleDistance = _motorcycle._coveredDistance;
        }
        else if(_lastOEOBrokenCarMotorcycleDistance + OtherEnvironmentObject.BROKEN_CAR_APPEAR_INTERVAL < _motorcycle._coveredDistance)
        {
            _createCurrentOEO = true;
            _oeoIndex = Random.Range((int)OtherEnvironmentObject.BROKEN_CAR_INDEXES.x, (int)OtherEnvironmentObject.BROKEN_CAR_INDEXES.y + 1);
            
            _lastOEOBrokenCarMotorcycleDistance = _motorcycle._coveredDistance;
        }
        
        // A spawn needs the chosen slot to be free and the roll to pass the chance for that
        // object's kind. House chance depends on environment: constants for A and B, 0.6 for C, D
        // and E.
        if(_createCurrentOEO)
        {
            float random = Random.value;
            if(!_otherEnvironmentObjectsPool[_oeoIndex].gameObject.active)
            {
                if((_otherEnvironmentObjectsPool[_oeoIndex]._isBridge && random < OtherEnvironmentObject.BRIDGE_CREATION_CHANCE) ||
                    (CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_A && _otherEnvironmentObjectsPool[_oeoIndex]._isHouse && random < OtherEnvironmentObject.HOUSE_CREATION_CHANCE_ENV_1) ||
                    (CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_B && _otherEnvironmentObjectsPool[_oeoIndex]._isHouse && random < OtherEnvironmentObject.HOUSE_CREATION_CHANCE_ENV_2) ||
                    (CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_C && _otherEnvironmentObjectsPool[_oeoIndex]._isHouse && random < 0.6f) ||
                    (CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_D && _otherEnvironmentObjectsPool[_oeoIndex]._isHouse && random < 0.6f) ||
                    (CustomEnvironment._type == CustomEnvironment.ENVIRONMENT_E && _otherEnvironmentObjectsPool[_oeoIndex]._isHouse && random < 0.6f) ||
                    (_otherEnvironmentObjectsPool[_oeoIndex]._isPit && random < OtherEnvironmentObject.PIT_CREATION_CHANCE) ||
                    (_otherEnvironmentObjectsPool[_oeoIndex]._isBrokenCar && random < OtherEnvironmentObject.BROKEN_CAR_CREATION_CHANCE))
                {
                    _lastSpawnedOEO = _otherEnvironmentObjectsPool[_oeoIndex];
                    if(Random.value < 0.5)
                    {
                        _lastSpawnedOEO.lane = OtherEnvironmentObject.LEFT_LANE;
                    }
                    else
                    {
                        _lastSpawnedOEO.lane = OtherEnvironmentObject.RIGHT_LANE;
                    }
                    
                    // Pits use their own creation distance; the other kinds share
                    // CREATION_DISTANCE.
                    if(_lastSpawnedOEO._isPit)
                    {
                        _lastSpawnedOEO._container.transform.position = new Vector3(_lastSpawnedOEO._container.transform.position.x, _lastSpawnedOEO._container.transform.position.y, OtherEnvironmentObject.PIT_CREATION_DISTANCE);
                    }
                    else
                    {
                        _lastSpawnedOEO._container.transform.position = new Vector3(_lastSpawnedOEO._container.transform.position.x, _lastSpawnedOEO._container.transform.position.y, OtherEnvironmentObject.CREATION_DISTANCE);
                    }
                    
                    if(_lastSpawnedOEO._isBrokenCar)
                    {
                        _lastSpawnedOEO._container.transform.rotation = Quaternion.Euler(0f, Random.Range(0f, 359f), 0f);
                    }
                    
                    _lastSpawnedOEO.gameObject.SetActiveRecursively(true);
                }
            }
        }

        for(int i = 0; i < _otherEnvironmentObjectsPool.Count; i++)
        {
            if(_otherEnvironmentObjectsPool[i].gameObject.active)
            {
                // The comparison uses DESTROYING_DISTANCE as it stands, not negated as the other
                // pools do.
                if(_otherEnvironmentObjectsPool[i]._container.transform.position.z < OtherEnvironmentObject.DESTROYING_DISTANCE)
                {
                    _otherEnvironmentObjectsPool[i].gameObject.SetActiveRecursively(false);            
                }
                else
                {
                    _otherEnvironmentObjectsPool[i].customUpdate(_deltaTime, _motorcycle._speed);
                }
                
                // Checked every frame against every active object, so a new object that lands on
                // an existing one is removed, even a frame after spawning.
                if(_lastSpawnedOEO != null && _otherEnvironmentObjectsPool[i] != _lastSpawnedOEO && IntersectionTest.testTwoObjects(_lastSpawnedOEO.colliders, _otherEnvironmentObjectsPool[i].colliders))
                {
                    _lastSpawnedOEO.gameObject.SetActiveRecursively(false);
                }
            }
        }        
    }
    
    /// <summary>
    /// Counts successful spawn attempts; after 15 the enemy pool is shuffled again.
    /// </summary>
    private int _enemySortCounter;
    
    private void updateEnemies()
    {
        // The spawn gap comes from the bike's table row at the current difficulty. Example: type 1
        // at level 4 needs 35 units of distance after the last attempt.
        if(_lastEnemyMotorcycleDistance + _gameLogicVars[Motorcycle._type][_difficultyLevel] < _motorcycle._coveredDistance)
        {
            _lastEnemyMotorcycleDistance = _motorcycle._coveredDistance;
            
            // 80% chance per attempt, and only when the front car is free; a busy front car is
            // rotated to the back instead.
            if(!_enemiesPool[0].gameObject.active && Random.value < 0.8f)
            {
                _lastSpawnedEnemy = _enemiesPool[0];
                _enemiesPool.RemoveAt(0);
                _enemiesPool.Add(_lastSpawnedEnemy);             
                
                _lastSpawnedEnemy.gameObject.SetActiveRecursively(true);
                _lastSpawnedEnemy._container.transform.rotation = Quaternion.Euler(_lastSpawnedEnemy._container.transform.rotation.eulerAngles.x, 0f, _lastSpawnedEnemy._container.transform.rotation.eulerAngles.z);
                // Cars spawn at z 65 with their yaw reset to 0, keeping their pitch and roll.
                _lastSpawnedEnemy._container.transform.position = new Vector3(_lastSpawnedEnemy._container.transform.position.x, _lastSpawnedEnemy._container.transform.position.y, 65f);
                
                // Always the lane other than the previous car's, so two cars in a row never share
                // a lane.
                _lastSpawnedEnemy.lane = CustomTerrain.getOtherLane(_lastEnemyLane);
                
                if(_lastSpawnedEnemy._isCop)
                {
                    _lastSpawnedEnemy.resetCopValues();
                }
                
                // Pit slots are read at PIT_INDEXES.x and .y, which must match the pit slots
                // created in Start. A car whose lane holds an active pit is switched off straight
                // away.
                if(_otherEnvironmentObjectsPool[(int)OtherEnvironmentObject.PIT_INDEXES.x].gameObject.active && _otherEnvironmentObjectsPool[(int)OtherEnvironmentObject.PIT_INDEXES.x].lane == _lastSpawnedEnemy.lane ||
                    _otherEnvironmentObjectsPool[(int)OtherEnvironmentObject.PIT_INDEXES.y].gameObject.active && _otherEnvironmentObjectsPool[(int)OtherEnvironmentObject.PIT_INDEXES.y].lane == _lastSpawnedEnemy.lane)
                {
                    _lastSpawnedEnemy.gameObject.SetActiveRecursively(false);
				}
				else
				{
					_lastSpawnedEnemy.gameObject.SetActiveRecursively(true);
                }
                
                _lastEnemyLane = _lastSpawnedEnemy.lane;                
                _enemySortCounter++;
                // Re-shuffles after every 15 spawns so the prefab order keeps varying.
                if(_enemySortCounter >= ENEMIES_POOL_LENGTH)
                {
                    _enemySortCounter = 0;
                    _enemiesPool.Sort(randomSort);
                }
            }
            else if(_enemiesPool[0].gameObject.active)
            {
                // Rotating a busy front car lets the next attempt test a different car.
                Enemy temp = _enemiesPool[0];
                _enemiesPool.RemoveAt(0);
                _enemiesPool.Add(temp);
            }
        }

        for(int i = 0; i < _enemiesPool.Count; i++)
        {
            if(_enemiesPool[i].gameObject.active)
            {
                // Cars are retired 10 units behind the bike; cop cars are also retired once more
                // than 65 ahead of the bike.
                if(_enemiesPool[i]._container.transform.position.z < -10f || (_enemiesPool[i]._isCop && _enemiesPool[i]._container.transform.position.z > _motorcycle._container.transform.position.z + 65))
                {
                    _enemiesPool[i].gameObject.SetActiveRecursively(false);            
                }
                else
                {
                    _enemiesPool[i].customUpdate(_deltaTime, _motorcycle._speed, _enemiesPool, _otherEnvironmentObjectsPool);
                }
                
                // _lastSpawnedEnemy is kept across frames. Any overlap with another active enemy
                // switches it off.
                if(_lastSpawnedEnemy != null && _enemiesPool[i] != _lastSpawnedEnemy && IntersectionTest.testTwoObjects(_lastSpawnedEnemy.colliders, _enemiesPool[i].colliders))
                {
                    _lastSpawnedEnemy.gameObject.SetActiveRecursively(false);
                }
            }
        }        
    }
    
    /// <summary>
    /// Shows the unlocked achievement in the HUD and plays its sound; the id is passed through
    /// unchanged.
    /// </summary>
    public void activateAchievement(int achievement)
    {
        Debug.Log("ACHIEVEMENT UNLOCKED: " + achievement);
        _gameplayUI._inGameHUD.activateAchievement(achievement);
        audio.PlayOneShot(_au_achievement);
    }
    
    /// <summary>
    /// Ease in-out curve: speed is divided by half of maxMotorcycleSpeed, giving t. Below t = 1 the
    /// result rises as c/2 * t^2 + b; from t = 1 it continues on the mirrored curve and reaches b +
    /// c at t = 2, that is at maxMotorcycleSpeed.
    /// </summary>
    private float ease(float currentMotorcycleSpeed, float initialCameraCoordinatePosition, float cameraCoordinateToMaxDifference, float maxMotorcycleSpeed)
    {
        // Ease InOut
        if((currentMotorcycleSpeed /= maxMotorcycleSpeed * 0.5f) < 1)
        {
            return cameraCoordinateToMaxDifference * 0.5f * currentMotorcycleSpeed * currentMotorcycleSpeed + initialCameraCoordinatePosition;
        }
        else
        {
            // Example with c = 7.9, b = 7.1 and t = 1.5: t becomes 0.5, 0.5 * (-1.5) - 1 = -1.75,
            // so the result is 7.9 * 0.5 * 1.75 + 7.1 = 14.01.
            return -cameraCoordinateToMaxDifference * 0.5f * ((--currentMotorcycleSpeed) * (currentMotorcycleSpeed - 2) - 1) + initialCameraCoordinatePosition;
        }
    }
    
    /// <summary>
    /// Comparison for List.Sort that returns -1, 0 or 1 at random, ignoring both arguments, so the
    /// sorted order is arbitrary.
    /// </summary>
    private int randomSort(System.Object a, System.Object b)
    {
        return Random.Range(0, 3) - 1;
    }
	
	/// <summary>
	/// dayTex and nightTex are the reflection textures chosen in Start; light_1 and light_2 are
	/// switched by environment and device settings; car1 to car5 receive the chosen texture.
	/// </summary>
	public Texture dayTex;
    public Texture nightTex;
    public GameObject light_1;
    public GameObject light_2;
    public GameObject car1;
    public GameObject car2;
    public GameObject car3;
    public GameObject car4;
    public GameObject car5;
    public AudioClip _au_achievement;		
}
