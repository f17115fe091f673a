// Part of the stand-in for the Unity engine: transform, colliders, rendering, light, sound and particle components, and the assets they use.
using System.Collections.Generic;

namespace UnityEngine
{
	// Every game object has one; there is no parent, so local and world are the same.
	public class Transform : Component
	{
		internal Transform()
		{
		}

		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// Degrees, each from 0 to 360.
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }

		// Along the world axes.
		public void Translate(float x, float y, float z)
		{
			position += new Vector3(x, y, z);
		}

		public void Translate(Vector3 translation)
		{
			position += translation;
		}

		// Along relativeTo's axes (the world's when it is null).
		public void Translate(float x, float y, float z, Transform relativeTo)
		{
			Vector3 translation = new Vector3(x, y, z);
			position += relativeTo ? relativeTo.rotation * translation : translation;
		}

		// Degrees about the object's own axes.
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}
	}

	public abstract class Collider : Component
	{
		// The axis-aligned box around the collider in the world.
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 scale = t.localScale;
				Vector3 middle = t.position + t.rotation * new Vector3(center.x * scale.x, center.y * scale.y, center.z * scale.z);
				Vector3 a = t.rotation * new Vector3(size.x * scale.x, 0f, 0f);
				Vector3 b = t.rotation * new Vector3(0f, size.y * scale.y, 0f);
				Vector3 c = t.rotation * new Vector3(0f, 0f, size.z * scale.z);
				return new Bounds(middle, new Vector3(
					Mathf.Abs(a.x) + Mathf.Abs(b.x) + Mathf.Abs(c.x),
					Mathf.Abs(a.y) + Mathf.Abs(b.y) + Mathf.Abs(c.y),
					Mathf.Abs(a.z) + Mathf.Abs(b.z) + Mathf.Abs(c.z)));
			}
		}
	}

	public class Renderer : Component
	{
		Material _material;

		// A renderer without one gets a new material when asked.
		public Material material
		{
			get
			{
				if(ReferenceEquals(_material, null))
				{
					_material = new Material();
				}
				return _material;
			}
			set { _material = value; }
		}

		// A copied renderer draws with a copy of the material.
		internal void ownMaterial()
		{
			if(!ReferenceEquals(_material, null))
			{
				Material copy = (Material)_material.copy();
				copy.textures = new Dictionary<string, Texture>(_material.textures);
				_material = copy;
			}
		}
	}

	public class Material : Object
	{
		internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Color color { get; set; } = Color.white;

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}
	}

	public class Texture : Object
	{
	}

	public class Mesh : Object
	{
	}

	public class MeshFilter : Component
	{
	}

	public enum LightShadows
	{
		None,
		Hard,
		Soft
	}

	public class Light : Component
	{
		public Color color { get; set; } = Color.white;
		public LightShadows shadows { get; set; }
	}

	public class GUITexture : Component
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }
	}

	public class AudioClip : Object
	{
	}

	// There is no sound here: playing only sets the flag.
	public class AudioSource : Component
	{
		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	// Nothing is drawn: playing and pausing only set the flags.
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }

		public void Play()
		{
			isPlaying = true;
			isPaused = false;
		}

		public void Pause()
		{
			isPlaying = false;
			isPaused = true;
		}
	}
}
