/*
 * Drives a roadside object of one of four kinds, chosen by the _isBridge, _isHouse, _isBrokenCar
 * and _isPit flags, and exposes it through the CollidingObject members. Setting lane moves
 * _container to a fixed x for its kind and side while keeping its y and z. The flags are read only
 * when lane is set, so they must be in place first. Each frame customUpdate slides the container
 * backward along _gizmo's z axis by the motorcycle's speed, so the object drifts past the rider.
 */
using UnityEngine;

public class OtherEnvironmentObject : MonoBehaviour, CollidingObject
{
	public const int LEFT_LANE = 1;
	public const int RIGHT_LANE = 3;
	
	public const float	 BRIDGE_CREATION_CHANCE = 0.1f;
	
	public const float	 HOUSE_CREATION_CHANCE_ENV_1 = 0.6f;
	public const float	 HOUSE_CREATION_CHANCE_ENV_2 = 0.2f;
	
	public const float	 BROKEN_CAR_CREATION_CHANCE = 0.5f;
	
	public const float	PIT_CREATION_CHANCE = 0.4f;
	
	/// <summary>
	/// Each kind owns its own index span, from 0 up to 10, with no overlap between kinds.
	/// </summary>
	public static Vector2 BRIDGE_INDEXES		= new Vector2(0,0);
	public static Vector2 HOUSE_INDEXES 		= new Vector2(1,6);
	public static Vector2 PIT_INDEXES 			= new Vector2(7,8);
	public static Vector2 BROKEN_CAR_INDEXES 	= new Vector2(9,10);
	
	
	public const float	BRIDGE_APPEAR_INTERVAL = 100;
	public const float	HOUSE_APPEAR_INTERVAL = 50;
	public const float	BROKEN_CAR_APPEAR_INTERVAL = 75;
	public const float PIT_APPEAR_INTERVAL = 200;
	
	/// <summary>
	/// Left offsets are negated and right offsets are used as they are. For example, a type 2 house
	/// sits at x = -11 on the left and x = 14 on the right.
	/// </summary>
	private const float HOUSE_01_X_OFFSET_L = 10f;
	private const float HOUSE_02_X_OFFSET_L = 11f;
	private const float HOUSE_03_X_OFFSET_L = 10f;
	
	private const float HOUSE_01_X_OFFSET_R = 13f;
	private const float HOUSE_02_X_OFFSET_R = 14f;
	private const float HOUSE_03_X_OFFSET_R = 13f;
	
	private const float PIT_OFFSET = 4.4f;
	private const float BROKEN_CAR_OFFSET = 6;
	
	public const float PIT_CREATION_DISTANCE = 200;
	
	public const float CREATION_DISTANCE = 70f;
	public const float DESTROYING_DISTANCE = -10f;
	
	public Collider[]	_colliders;
	public GameObject	_container;
	public Transform	_gizmo;
	
	/// <summary>
	/// Picks the house offset for values 1 to 3. Any other value leaves the container's x
	/// unchanged.
	/// </summary>
	public int _internalHouseType;
	
	public float	_mass;
	
	private int	_lane;
	
	public bool _isBridge;
	public bool _isHouse;
	public bool _isBrokenCar;
	public bool _isPit;
	
	void Start ()
	{
	}
	
	public int lane
	{
		get {return _lane;}
		// Only one kind is applied, tested in the order house, broken car, pit. A bridge, or an
		// object with no flag set, only stores the lane.
		set{
			
			_lane = value;
			
			if (_isHouse)
			{
				// For houses, lanes other than 1 and 3 leave the position unchanged.
				if (_lane == LEFT_LANE)
				{
					switch(_internalHouseType)
					{
						case 1:
							_container.transform.position = new Vector3(-HOUSE_01_X_OFFSET_L, _container.transform.position.y, _container.transform.position.z);
						break;
					case 2:
						_container.transform.position = new Vector3(-HOUSE_02_X_OFFSET_L, _container.transform.position.y, _container.transform.position.z);
						break;
					case 3:
						_container.transform.position = new Vector3(-HOUSE_03_X_OFFSET_L, _container.transform.position.y, _container.transform.position.z);
						break;
					}
					
					
				}else if (_lane == RIGHT_LANE)
				{
					switch(_internalHouseType)
					{
						case 1:
							_container.transform.position = new Vector3(HOUSE_01_X_OFFSET_R, _container.transform.position.y, _container.transform.position.z);
						break;
					case 2:
						_container.transform.position = new Vector3(HOUSE_02_X_OFFSET_R, _container.transform.position.y, _container.transform.position.z);
						break;
					case 3:
						_container.transform.position = new Vector3(HOUSE_03_X_OFFSET_R, _container.transform.position.y, _container.transform.position.z);
						break;
					}
				}
				
				
			}
			else if (_isBrokenCar)
			{
				// Unlike houses, any lane other than LEFT_LANE puts the broken car on the right
				// side at +6.
				if (lane == LEFT_LANE)
				{
					_container.transform.position = new Vector3(-BROKEN_CAR_OFFSET, _container.transform.position.y, _container.transform.position.z);
				}
				else
				{
					_container.transform.position = new Vector3(BROKEN_CAR_OFFSET, _container.transform.position.y, _container.transform.position.z);
				}
			}
			else if (_isPit)
			{
				if (lane == LEFT_LANE)
				{
					_container.transform.position = new Vector3(-PIT_OFFSET, _container.transform.position.y, _container.transform.position.z);
					_container.transform.rotation = Quaternion.Euler(0, 0, 0);
				}else
				{
					// The right-side pit is also turned 180 degrees about y, while the left one
					// keeps the identity rotation.
					_container.transform.position = new Vector3(PIT_OFFSET, _container.transform.position.y, _container.transform.position.z);
					_container.transform.rotation = Quaternion.Euler(0, 180, 0);
				}
			}
		}
	}
	
	public void	customUpdate(float deltaTime, float motorcycleSpeed)
	{
		// Moving relative to _gizmo uses the gizmo's z axis. For example, speed 20 and deltaTime
		// 0.05 move the container 1 unit toward its -z.
		_container.transform.Translate(0, 0, -motorcycleSpeed * deltaTime , _gizmo);
	}
	
	// COLLIDING OBJECT IMPLEMENTATION
	public float	speed {get{return 0;}}
	public float	mass {get{return _mass;}}
	public GameObject	container {get{return _container;}}
	public Collider[]	colliders {get{return _colliders;}}
}
