/*
 * Places and scrolls a roadside palm that acts as a CollidingObject with a fixed mass of 1250 and
 * zero speed. Setting lane puts _container at a random x beyond X_OFFSET on the chosen side, with
 * a wider spread when CustomEnvironment._type is ENVIRONMENT_B. customUpdate moves the palm
 * backward along _gizmo's z axis each frame by the motorcycle speed.
 */
using UnityEngine;

public class Palm : MonoBehaviour, CollidingObject
{
	public const int LEFT_LANE = 1;
	public const int RIGHT_LANE = 3;
	
	public const float	CREATION_CHANCE = 0.8f;
	
	public const float	APPEAR_INTERVAL = 5.5f;
	
	public const float	CREATION_DISTANCE = 60f;
	public const float	DESTROYING_DISTANCE = 5;
	
	public const float X_OFFSET = 8.5f;
	public const float RANDOM_X_OFFSET_MULTIPLIER = 5f;
	
	public Collider[]	_colliders;
	public GameObject	_container;
	public Transform	_gizmo;
	private int			_lane;
	
	void Start ()
	{
		
	}
	
	public int lane
	{
		get {return _lane;}
		set{
			_lane = value;
			
			// Random.value is drawn again on every set. In ENVIRONMENT_B the x magnitude falls
			// between 8.5 and 16, and otherwise between 8.5 and 13.5. Lanes other than 1 and 3
			// keep the current x.
			switch(CustomEnvironment._type)
			{
				
			case CustomEnvironment.ENVIRONMENT_B:
				if (_lane == LEFT_LANE)
				{
					_container.transform.position = new Vector3(-X_OFFSET - Random.value * RANDOM_X_OFFSET_MULTIPLIER * (1.5f), _container.transform.position.y, _container.transform.position.z);
				}else if (_lane == RIGHT_LANE)
				{
					_container.transform.position = new Vector3(X_OFFSET + Random.value * RANDOM_X_OFFSET_MULTIPLIER * (1.5f), _container.transform.position.y, _container.transform.position.z);
				}
				break;
			default:
				if (_lane == LEFT_LANE)
				{
					_container.transform.position = new Vector3(-X_OFFSET - Random.value * RANDOM_X_OFFSET_MULTIPLIER, _container.transform.position.y, _container.transform.position.z);
				}else if (_lane == RIGHT_LANE)
				{
					_container.transform.position = new Vector3(X_OFFSET + Random.value * RANDOM_X_OFFSET_MULTIPLIER, _container.transform.position.y, _container.transform.position.z);
				}
				break;
			}
		}
	}
	
	public void	customUpdate(float deltaTime, float motorcycleSpeed)
	{
		// For example, speed 30 and deltaTime 0.02 move the palm 0.6 units toward -z along the
		// gizmo's axis.
		_container.transform.Translate(0, 0, -motorcycleSpeed * deltaTime , _gizmo);
	}
	
	// COLLIDING OBJECT IMPLEMENTATION
	public float	speed {get{return 0;}}
	public float	mass {get{return 1250;}}
	public GameObject	container {get{return _container;}}
	public Collider[]	colliders {get{return _colliders;}}
}
