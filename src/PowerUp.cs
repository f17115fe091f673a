using UnityEngine;

// Colliding object with behaviour for power up.
public class PowerUp : MonoBehaviour, CollidingObject
{
	private const float ROTATION_STEP = 2f;
	
	public const float	COIN_ARRAY_CREATION_CHANCE = 0.5f;
	public const float 	COIN_ARRAY_APPEAR_INTERVAL = 20f;
	public const float	COIN_APPEAR_INTERVAL = 2f;
	public const float	COIN_CREATION_DISTANCE = 55f;
	public const float	COIN_DESTROYING_DISTANCE = 5f;
	public const int	COIN_MAX_IN_A_ROW = 5;
	public const int	COIN_POINTS = 10;
	
	public const float	HEALTH_PACK_CREATION_CHANCE = 0.25f;
	public const float	HEALTH_PACK_CREATION_DISTANCE = 55f;
	public const float	HEALTH_PACK_DESTROYING_DISTANCE = 5f;
	public const float	HEALTH_PACK_POINTS = 20f;

	// Child of container. 
	// Power up mesh and collider is a child of this container so it can switch position(left/right).
	public Transform		_gizmo;
	
	public GameObject		_container;
	public MeshFilter		_powerUpBody;
	private Mesh			_powerUpMesh;
	public Collider[]		_colliders;
	
	public bool 			_isCoin;
	public bool 			_isHealthPack;
	
	private int				_lane;
	
	private Color			_alphaColor;
	
	private Color[]			_verticesColors;

	// Specify position over the x axis.
  	public int lane
	{
		get {return _lane;}
		set{
			_lane = value;
			
			// Change power up postion based on the lane variable value.
			_container.transform.position = new Vector3(CustomTerrain.getXPositionByLane(value),_container.transform.position.y, _container.transform.position.z);
		}
	}
	
	void Start ()
	{
		// Assign default fully opaque alpha color.
		_alphaColor = new Color(0.5f, 0.5f, 0.5f, 1);
	}

	// Called before collection occur to start hide power up.
	public void startHidingWithAlpha()
	{
		// Fades 0.3 alpha per second, so a fully opaque item vanishes in about 3.3 s; the last
		// step may push alpha slightly below 0.
		if (_alphaColor.a > 0)
		{
			_alphaColor.a -= 0.3f * GameLogic._deltaTime;
		}
	}

	// Called before collection occur to stop hiding power up.
	public void startShowingWithAlpha()
	{
		// Mirrors the fade above and can overshoot slightly past 1.
		if (_alphaColor.a < 1)
		{
			_alphaColor.a += 0.3f * GameLogic._deltaTime;
		}
	}

	// Makes the power up fully opaque.
	public void showWithAlpha()
	{
		_alphaColor.a = 1;
	}
	
	// Called every frame to reposition power up achording to motorcycle speed.
	public void customUpdate(float motorcycleSpeed)
	{
		// Rotate power up.
		// Adjust rotation because of different device performance.
		if(_isCoin)
		{
			// Coins spin twice as fast as health packs.
			_container.transform.Rotate(0, ROTATION_STEP * 2 * GameLogic._deltaTime, 0);
		}else if (_isHealthPack)
		{
			_container.transform.Rotate(0, ROTATION_STEP * GameLogic._deltaTime, 0);
		}
		
		// Assign new alpha color value.
		_powerUpBody.renderer.material.color = _alphaColor;

		// Ajust power up position.
		_container.transform.Translate(0, 0, -motorcycleSpeed * GameLogic._deltaTime , _gizmo);
	}
	
	// COLLIDING OBJECT IMPLEMENTATION

	public float		speed {get{return 0;}}
	/// <summary>
	/// Zero mass is reported so the pickup does not act as a heavy body in collisions.
	/// </summary>
	public float		mass {get{return 0f;}}
	public GameObject	container {get{return _container;}}
	public Collider[]	colliders {get{return _colliders;}}
}
