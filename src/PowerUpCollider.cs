/*
 * Applies a pickup when the motorcycle's collider enters it: coins add score, count and a sound,
 * while health packs add health only when health is at least 0.0010001 yet vanish either way. Any
 * lasting overlap starts the pickup's alpha fade.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class PowerUpCollider : MonoBehaviour {
	public PowerUp _powerUp;
	private Motorcycle _motorcycle;
	private GameLogic _gameLogic;
	private void Start()
	{
		_gameLogic = FindObjectOfType(typeof(GameLogic)) as GameLogic;
	}
	private void OnTriggerEnter(Collider other) 
	{
		if(other.GetComponent("MotorcycleCollider")) 
		{			
			MotorcycleCollider motorcycleCollider = (other.GetComponent("MotorcycleCollider") as MotorcycleCollider);
			_motorcycle = motorcycleCollider._motorcycle;
			if(_powerUp._isCoin)
			{
				_powerUp.gameObject.SetActiveRecursively(false);
				_gameLogic._score+=PowerUp.COIN_POINTS;
				_gameLogic._coinsCollected++;
				_motorcycle.audio.PlayOneShot(_motorcycle._au_coinSound,0.3f);
			}
			else
			{
				if(_powerUp._isHealthPack)
				{
					_powerUp.gameObject.SetActiveRecursively(false);
					if(_motorcycle.health>=0.0010001f)
					{
						_motorcycle.health +=PowerUp.HEALTH_PACK_POINTS;
						_motorcycle.audio.PlayOneShot(_motorcycle._au_healthSound,1.5f);
					}
				}
			}
		}
	}
	private void OnTriggerStay(Collider other) 
	{
		// Runs for any overlapping collider, not only the bike.
		_powerUp.startHidingWithAlpha();
	}
}
