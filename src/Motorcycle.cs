using UnityEngine;

/// <summary>
/// The player's bike. It stays at INITIAL_POSITION.z while the world scrolls toward it; each
/// customUpdate sets its speed from nitro and brake, steers it by tilt and settles the tilt that a
/// hit gives it.
/// </summary>
public class Motorcycle : MonoBehaviour
{
	public static int _type;
	
	public static Vector3 INITIAL_POSITION = new Vector3(0f, 0f, 0f);
	public const float INITIAL_HEALTH = 100f;
	public const float X_LIMIT = CustomTerrain.OFFROAD_BEGIN_X;
	
	// Per bike type, in the order 0 scooter, 1 Harley, 2 Honda, 3 Wood1, 4 moped.
	private static float[] MAX_SPEEDS = new float[]{1.2f, 1.35f, 1.5f, 1.6f, 1.7f};
	private static float[] NITRO_SPEEDS = new float[]{1.5f, 1.65f, 1.8f, 1.9f, 1.95f};
	private static float[] ACCELERATIONS = new float[]{0.014f, 0.016f, 0.018f, 0.02f, 0.022f};
	private static float[] MASSES = new float[]{250f, 380f, 320f, 340f, 360f};
	private static float[] HIT_RATIOS = new float[]{0.5f, 0.4f, 0.4f, 0.35f, 0.3f};
	private static float[] SCORE_MULTIPLIERS = new float[]{1f, 1.1f, 1.2f, 1.3f, 1.4f};
	private static float[] HEALTH_PACK_APPEAR_INTERVALS = new float[]{400f, 375f, 350f, 325f, 300f};
	
	// Speeds and rates are per frame at 30 fps, the unit of GameLogic's deltaTime.
	private const float BRAKE_MIN_SPEED = 0.5f;
	private const float BRAKE_DECELERATION = 0.04f;
	private const float DRAG = 0.01f;
	private const float CRASH_DECELERATION = 0.05f;
	private const float STEERING_SPEED = 0.4f;
	private const float LEAN_ANGLE = 30f;
	private const float LEAN_EASING = 0.2f;
	private const float TILT_RECOVERY = 0.1f;
	
	public GameObject _container;
	public Transform _gizmo;
	public GameObject _nitro;
	public ParticleSystem[] _particles;
	
	public AudioClip _au_hitSound;
	public AudioClip _au_coinSound;
	public AudioClip _au_healthSound;
	
	public float _mass;
	public float _hitRatio;
	public float _scoreMultiplier;
	public float _healthPackAppearInterval;
	
	public float _speed;
	public float _coveredDistance;
	
	public float _rotationY;
	public float _rotationZ;
	public bool _advancedHitPlay;
	
	public bool nitroEnabled;
	public bool brake;
	
	private float _maxSpeed;
	private float _nitroSpeed;
	private float _acceleration;
	private float _lean;
	private Vector3 _nitroOffset;
	
	private float _health;
	public float health
	{
		get
		{
			return _health;
		}
		set
		{
			_health = Mathf.Clamp(value, 0f, INITIAL_HEALTH);
		}
	}
	
	private bool _isDead;
	public bool isDead
	{
		get
		{
			return _isDead;
		}
	}
	
	public bool brakeEnabled
	{
		get
		{
			return !_isDead && _speed > BRAKE_MIN_SPEED;
		}
	}
	
	public void init()
	{
		_maxSpeed = MAX_SPEEDS[_type];
		_nitroSpeed = NITRO_SPEEDS[_type];
		_acceleration = ACCELERATIONS[_type];
		_mass = MASSES[_type];
		_hitRatio = HIT_RATIOS[_type];
		_scoreMultiplier = SCORE_MULTIPLIERS[_type];
		_healthPackAppearInterval = HEALTH_PACK_APPEAR_INTERVALS[_type];
		
		health = INITIAL_HEALTH;
		_container.transform.position = INITIAL_POSITION;
		
		// Nothing is parented, so the flame keeps its offset from the bike by hand.
		_nitroOffset = _nitro.transform.position - _container.transform.position;
		_nitro.SetActive(false);
	}
	
	public void customUpdate(float deltaTime)
	{
		// Once a hit has taken the last health, the bike is out of control and rolls to a stop.
		if(_advancedHitPlay)
		{
			_isDead = true;
			nitroEnabled = false;
			brake = false;
		}
		
		if(_isDead)
		{
			_speed = Mathf.MoveTowards(_speed, 0f, CRASH_DECELERATION * deltaTime);
		}
		else if(brake && _speed >= BRAKE_MIN_SPEED)
		{
			_speed = Mathf.MoveTowards(_speed, BRAKE_MIN_SPEED, BRAKE_DECELERATION * deltaTime);
		}
		else
		{
			float topSpeed = nitroEnabled ? _nitroSpeed : _maxSpeed;
			_speed = Mathf.MoveTowards(_speed, topSpeed, (_speed < topSpeed ? _acceleration : DRAG) * deltaTime);
		}
		_coveredDistance += _speed * deltaTime;
		
		float steering = _isDead ? 0f : Mathf.Clamp(Input.acceleration.x, -1f, 1f);
		float x = Mathf.Clamp(_container.transform.position.x + steering * STEERING_SPEED * deltaTime, -X_LIMIT, X_LIMIT);
		_container.transform.position = new Vector3(x, INITIAL_POSITION.y, INITIAL_POSITION.z);
		
		// The bike leans into the turn; the tilt from a hit eases back toward upright.
		_lean += (-steering * LEAN_ANGLE - _lean) * LEAN_EASING * deltaTime;
		_rotationY -= _rotationY * TILT_RECOVERY * deltaTime;
		_rotationZ -= _rotationZ * TILT_RECOVERY * deltaTime;
		_container.transform.rotation = Quaternion.Euler(0f, _rotationY, _lean + _rotationZ);
		
		_nitro.transform.position = _container.transform.position + _nitroOffset;
		_nitro.SetActive(nitroEnabled && !brake && !_isDead);
	}
	
	public void pauseParticles()
	{
		foreach(ParticleSystem particles in _particles)
		{
			particles.Pause();
		}
	}
	
	public void resumeParticles()
	{
		foreach(ParticleSystem particles in _particles)
		{
			particles.Play();
		}
	}
}
