using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A car of the traffic, driving the bike's way slower than the bike. It slows behind a car or pit
/// ahead in its lane, or moves to the nearest lane when that one is free. The cop starts slow and
/// speeds up until it pulls away.
/// </summary>
public class Enemy : MonoBehaviour, CollidingObject
{
	// Speeds and rates are per frame at 30 fps, the unit of GameLogic's deltaTime.
	private const float MIN_SPEED = 0.5f;
	private const float MAX_SPEED = 0.9f;
	private const float ACCELERATION = 0.02f;
	private const float BRAKING = 0.1f;
	private const float COP_START_SPEED = 0.5f;
	private const float COP_MAX_SPEED = 2.2f;
	private const float COP_ACCELERATION = 0.011f;
	private const float LANE_CHANGE_SPEED = 0.15f;
	private const float LANE_CHANGE_YAW = 5f;
	
	// Distances between centres along z. Closer than KEEP_DISTANCE a car drops back a little.
	private const float LOOK_AHEAD_DISTANCE = 18f;
	private const float KEEP_DISTANCE = 8f;
	private const float FREE_LANE_BEHIND_DISTANCE = 8f;
	// A car within this x of a lane's centre is in that lane, so one changing lanes is in both.
	private const float LANE_HALF_WIDTH = 2.5f;
	
	public GameObject bodyMesh;
	public GameObject bodyMesh2;
	public GameObject _container;
	public Collider[] _colliders;
	public bool _isCop;
	public float _mass;
	
	private float _speed;
	private float _cruiseSpeed;
	private int _lane;
	
	/// <summary>
	/// Setting the lane places a newly spawned car on it and draws its cruising speed. The car's own
	/// lane changes steer it over gradually instead.
	/// </summary>
	public int lane
	{
		get {return _lane;}
		set
		{
			_lane = value;
			_container.transform.position = new Vector3(CustomTerrain.getXPositionByLane(value), _container.transform.position.y, _container.transform.position.z);
			_cruiseSpeed = Random.Range(MIN_SPEED, MAX_SPEED);
			_speed = _cruiseSpeed;
		}
	}
	
	public void resetCopValues()
	{
		_cruiseSpeed = COP_START_SPEED;
		_speed = COP_START_SPEED;
	}
	
	public void customUpdate(float deltaTime, float motorcycleSpeed, List<Enemy> enemies, List<OtherEnvironmentObject> otherEnvironmentObjects)
	{
		if(_isCop)
		{
			_cruiseSpeed = Mathf.MoveTowards(_cruiseSpeed, COP_MAX_SPEED, COP_ACCELERATION * deltaTime);
		}
		
		Vector3 position = _container.transform.position;
		float targetSpeed = _cruiseSpeed;
		bool blocked = false;
		
		foreach(Enemy enemy in enemies)
		{
			float distance = enemy._container.transform.position.z - position.z;
			if(enemy != this && enemy.gameObject.active && distance > 0f && distance < LOOK_AHEAD_DISTANCE &&
				(enemy._lane == _lane || Mathf.Abs(enemy._container.transform.position.x - position.x) < LANE_HALF_WIDTH))
			{
				blocked = true;
				targetSpeed = Mathf.Min(targetSpeed, distance < KEEP_DISTANCE ? enemy._speed - 0.1f : enemy._speed);
			}
		}
		foreach(OtherEnvironmentObject oeo in otherEnvironmentObjects)
		{
			float distance = oeo._container.transform.position.z - position.z;
			if(oeo._isPit && oeo.gameObject.active && oeo.lane == _lane && distance > 0f && distance < LOOK_AHEAD_DISTANCE)
			{
				blocked = true;
				targetSpeed = 0f;
			}
		}
		
		float laneX = CustomTerrain.getXPositionByLane(_lane);
		// A car already changing lanes keeps to it and only slows.
		if(blocked && Mathf.Abs(position.x - laneX) < 0.01f)
		{
			int otherLane = CustomTerrain.getOtherNearestLane(_lane);
			if(isLaneFree(otherLane, position.z, enemies, otherEnvironmentObjects))
			{
				_lane = otherLane;
				laneX = CustomTerrain.getXPositionByLane(_lane);
				targetSpeed = _cruiseSpeed;
			}
		}
		
		_speed = Mathf.MoveTowards(_speed, Mathf.Max(targetSpeed, 0f), (_speed > targetSpeed ? BRAKING : ACCELERATION) * deltaTime);
		
		float x = Mathf.MoveTowards(position.x, laneX, LANE_CHANGE_SPEED * deltaTime);
		_container.transform.position = new Vector3(x, position.y, position.z + (_speed - motorcycleSpeed) * deltaTime);
		_container.transform.rotation = Quaternion.Euler(0f, (laneX - x) * LANE_CHANGE_YAW, 0f);
	}
	
	private bool isLaneFree(int lane, float z, List<Enemy> enemies, List<OtherEnvironmentObject> otherEnvironmentObjects)
	{
		foreach(Enemy enemy in enemies)
		{
			float distance = enemy._container.transform.position.z - z;
			if(enemy != this && enemy.gameObject.active && distance > -FREE_LANE_BEHIND_DISTANCE && distance < LOOK_AHEAD_DISTANCE &&
				(enemy._lane == lane || Mathf.Abs(enemy._container.transform.position.x - CustomTerrain.getXPositionByLane(lane)) < LANE_HALF_WIDTH))
			{
				return false;
			}
		}
		foreach(OtherEnvironmentObject oeo in otherEnvironmentObjects)
		{
			float distance = oeo._container.transform.position.z - z;
			if(oeo._isPit && oeo.gameObject.active && oeo.lane == lane && distance > -FREE_LANE_BEHIND_DISTANCE && distance < LOOK_AHEAD_DISTANCE)
			{
				return false;
			}
		}
		return true;
	}
	
	// COLLIDING OBJECT IMPLEMENTATION
	public float	speed {get{return _speed;}}
	public float	mass {get{return _mass;}}
	public GameObject	container {get{return _container;}}
	public Collider[]	colliders {get{return _colliders;}}
}
