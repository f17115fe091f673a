/*
 * Handles the bike's trigger contacts with traffic, palms and other roadside objects while the
 * game is not paused. Entering plays a hit sound and a spark burst; each OnTriggerStay call
 * recomputes an impulse from speed, mass and heading differences, kicks yaw and roll, shoves the
 * bike sideways and drains health, flagging the crash once health reaches zero.
 */
using UnityEngine;
using Holoville.HOTween;

public class MotorcycleCollider : MonoBehaviour {
	public const float COLLISION_STRENGTH_MULTIPLIER = 0.00005f;
	public const float AFTER_COLLISION_MULTIPLIER = 75f;
	private ParticleSystem _sparksPrefab;
	private ParticleSystem _sparks;
	private GameLogic _gameLogic;
	public Motorcycle _motorcycle;
	private void Start()
	{
		_gameLogic = FindObjectOfType(typeof(GameLogic)) as GameLogic;
		_sparksPrefab = Resources.Load("SparksBurst",typeof(ParticleSystem)) as ParticleSystem;
		Debug.Log("SP: "+_sparksPrefab);
	}
	private void OnTriggerEnter(Collider other) 
	{
		if(!_gameLogic.isPaused)
		{
			bool hitFlag = false;
			if(other.GetComponent("EnemyCollider") 
			|| other.GetComponent("PalmCollider")
			|| other.GetComponent("OtherEnvironmentObjectCollider"))
			{
				hitFlag = true;
			}
			if(hitFlag)
			{
				_motorcycle.audio.PlayOneShot(_motorcycle._au_hitSound, 0.5f);
				// Each burst is a fresh instance removed after half a second.
				_sparks = (ParticleSystem)Instantiate(_sparksPrefab);
				_sparks.transform.position = _motorcycle._container.transform.position;
				Destroy(_sparks.gameObject,0.5f);
			}
		}
	}
	private void OnTriggerStay(Collider other) 
	{
		if(!_gameLogic.isPaused)
		{
			CollidingObject hitObject = null;
			bool hitFlag = false;
			// Lookup order is enemy, roadside object, palm; the match supplies speed, mass and
			// container.
			if(other.GetComponent("EnemyCollider"))
			{
				EnemyCollider enemyCollider = (other.GetComponent("EnemyCollider") as EnemyCollider);
				hitObject = enemyCollider._enemy;
				hitFlag = true;
			}
			else
			{
				if(other.GetComponent("OtherEnvironmentObjectCollider"))
				{
					OtherEnvironmentObjectCollider otherEnvironmentObjectCollider = (other.GetComponent("OtherEnvironmentObjectCollider") as OtherEnvironmentObjectCollider);
					hitObject = otherEnvironmentObjectCollider._otherEnvironmentObject;
					hitFlag = true;
				}
				else
				{
					if(other.GetComponent("PalmCollider"))
					{
						PalmCollider palmCollider = (other.GetComponent("PalmCollider") as PalmCollider);
						hitObject = palmCollider._palm;
						hitFlag = true;
					}
				}
			}
			if(hitFlag)
			{
				_gameLogic._milesWithoutHit = 0;
				_gameLogic._lastHitMile = _motorcycle._coveredDistance;
				if(hitObject is Enemy && (hitObject as Enemy)._isCop)
				{
					_gameLogic._hitTheCop = true;
				}
				float verticalDiff = _motorcycle._speed-hitObject.speed;
				float horizontalDiff = _motorcycle._mass-hitObject.mass;
				// Each |forward.z| lies in 0 to 1, so this lies between 0.25 and 1: parallel
				// headings give 1, perpendicular ones 0.25, which quadruples the squared impulse.
				float frontBackCoef = Mathf.Pow(1f/(Mathf.Abs(Mathf.Abs(_motorcycle._container.transform.forward.z)-Mathf.Abs(hitObject.container.transform.forward.z))+1f),2);
				float angleBetween = Mathf.Atan2(other.transform.position.z-_motorcycle._container.transform.position.z, other.transform.position.x-_motorcycle._container.transform.position.x)/Mathf.PI*180;
				// Speed difference 20, mass difference 100 and coefficient 1 give sqrt(0.1) ≈
				// 0.316, costing about 15.8 health times _hitRatio per call; equal masses or
				// speeds give none.
				float impulse = Mathf.Sqrt(Mathf.Abs(verticalDiff)*Mathf.Abs(horizontalDiff)/frontBackCoef*COLLISION_STRENGTH_MULTIPLIER);
				// An extra square root damps the speed term: the same example gives about 0.126, a
				// rotation kick of about 9.4.
				float yImpulse = Mathf.Sqrt(Mathf.Sqrt(Mathf.Abs(verticalDiff)*0.5f)*Mathf.Abs(horizontalDiff)/frontBackCoef*COLLISION_STRENGTH_MULTIPLIER);
				_motorcycle._rotationY = 0;
				_motorcycle._rotationZ = 0;
				// Within ±90 degrees the other object sits at equal or greater x: the bike gets
				// negative yaw and a -yImpulse shove on the gizmo's x axis, otherwise mirrored;
				// types 5, 7 and 8 take half roll.
				if(Mathf.Abs(angleBetween)<=90 && Mathf.Abs(angleBetween)>=-90)
				{
					_motorcycle._rotationY = -yImpulse*AFTER_COLLISION_MULTIPLIER;
					if(Motorcycle._type!=5 &&Motorcycle._type!=7 && Motorcycle._type!=8)
					{
						_motorcycle._rotationZ = yImpulse*AFTER_COLLISION_MULTIPLIER;
					}
					else
					{
						_motorcycle._rotationZ = yImpulse*AFTER_COLLISION_MULTIPLIER*0.5f;
					}
					_motorcycle._container.transform.Translate(-yImpulse,0f,0f,_motorcycle._gizmo);
				}
				else
				{
					_motorcycle._rotationY = yImpulse*AFTER_COLLISION_MULTIPLIER;
					if(Motorcycle._type!=5 &&Motorcycle._type!=7 && Motorcycle._type!=8)
					{
						_motorcycle._rotationZ = -yImpulse*AFTER_COLLISION_MULTIPLIER;
					}
					else
					{
						_motorcycle._rotationZ = -yImpulse*AFTER_COLLISION_MULTIPLIER*0.5f;
					}
					_motorcycle._container.transform.Translate(yImpulse,0f,0f,_motorcycle._gizmo);
				}
				_motorcycle.health-=impulse*50*_motorcycle._hitRatio;
				if(_motorcycle.health<=0)
				{
					_motorcycle._advancedHitPlay = true;
				}
			}
		}
	}
}
