// Part of the stand-in for the Unity engine: objects, game objects, behaviours, messages, coroutines and the frame loop.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's objects, game objects, components, messages, coroutines and frame loop with
	/// a static Engine that the host steps one frame at a time. Destroying an object sends no
	/// OnDestroy message, though Unity sends one.
	/// </summary>
	public class Object
	{
		static long _nextId;
		internal long id = ++_nextId;
		internal bool destroyed;
		// Destroy was called; the object goes at the end of the frame and gets no more messages.
		internal bool doomed;
		string _name;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		internal bool alive { get { return !destroyed; } }

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null), bNull = ReferenceEquals(b, null);
			if(aNull && bNull)
			{
				return true;
			}
			if(aNull)
			{
				return b.destroyed;
			}
			if(bNull)
			{
				return a.destroyed;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal Object copy()
		{
			Object clone = (Object)MemberwiseClone();
			clone.id = ++_nextId;
			clone.destroyed = false;
			clone.doomed = false;
			return clone;
		}

		public static Object Instantiate(Object original)
		{
			return Engine.instantiate(original);
		}

		public static void Destroy(Object obj)
		{
			Engine.destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.destroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
			if(!ReferenceEquals(gameObject, null))
			{
				gameObject.kept = true;
			}
		}

		// The first active one, in the order the objects were made.
		public static Object FindObjectOfType(System.Type type)
		{
			foreach(GameObject gameObject in Engine.scene)
			{
				if(gameObject.live)
				{
					Component found = gameObject.GetComponent(type);
					if(found)
					{
						return found;
					}
				}
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		internal bool kept;
		bool _active = true;
		Transform _transform;

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			_transform = new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			if(inScene)
			{
				Engine.scene.Add(this);
			}
		}

		public Transform transform { get { return _transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// Active, in the scene and not on its way out: such an object gets messages.
		internal bool live { get { return _active && inScene && !destroyed && !doomed; } }

		public bool active
		{
			get { return _active; }
			set { SetActive(value); }
		}

		/// <summary>
		/// Unlike Unity, activating sends only Awake, and only to behaviours that have not had it,
		/// with no OnEnable. Deactivating stops the object's routines but sends no OnDisable.
		/// </summary>
		public void SetActive(bool value)
		{
			if(value == _active)
			{
				return;
			}
			_active = value;
			if(value)
			{
				awake();
			}
			else
			{
				Engine.routines.RemoveAll(r => ReferenceEquals(r.owner.gameObject, this));
			}
		}

		// There is no hierarchy: each object stands alone.
		public void SetActiveRecursively(bool state)
		{
			SetActive(state);
		}

		// Awake for every behaviour that has not had it, once the object is active in the scene.
		internal void awake()
		{
			if(!live)
			{
				return;
			}
			foreach(Component component in components.ToArray())
			{
				if(component is MonoBehaviour behaviour && !behaviour.awoken && component.alive && live)
				{
					behaviour.awoken = true;
					behaviour.send("Awake");
				}
			}
		}

		public static GameObject Find(string name)
		{
			foreach(GameObject gameObject in Engine.scene)
			{
				if(gameObject.live && gameObject.name == name)
				{
					return gameObject;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)add(new T());
		}

		internal Component add(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			awake();
			return component;
		}

		public T GetComponent<T>()
		{
			foreach(Component component in components)
			{
				if(component is T found && component.alive)
				{
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(System.Type type)
		{
			foreach(Component component in components)
			{
				if(type.IsInstanceOfType(component) && component.alive)
				{
					return component;
				}
			}
			return null;
		}

		// By the name of the component's class.
		public Component GetComponent(string type)
		{
			foreach(Component component in components)
			{
				if(component.GetType().Name == type && component.alive)
				{
					return component;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(System.Type type)
		{
			return gameObject.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return gameObject.GetComponent(type);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken;
		internal bool started;

		static readonly Dictionary<(System.Type, string), MethodInfo> _methods = new Dictionary<(System.Type, string), MethodInfo>();

		internal bool live { get { return !destroyed && !doomed && gameObject.live; } }

		// Runs the routine up to its first yield now; the frame loop goes on with it.
		public void StartCoroutine(IEnumerator routine)
		{
			Routine running = new Routine { owner = this, routine = routine };
			if(running.advance())
			{
				Engine.routines.Add(running);
			}
		}

		// Calls the message method of that name, private ones too, if the class has one.
		internal void send(string message, Collider other = null)
		{
			System.Type type = GetType();
			if(!_methods.TryGetValue((type, message), out MethodInfo method))
			{
				System.Type[] parameters = message.StartsWith("OnTrigger") ? new[] { typeof(Collider) } : System.Type.EmptyTypes;
				for(System.Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
				}
				_methods[(type, message)] = method;
			}
			if(method == null)
			{
				return;
			}
			object result = method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new object[] { other }, null);
			if(result is IEnumerator routine)
			{
				StartCoroutine(routine);
			}
		}

		internal void start()
		{
			if(!started)
			{
				started = true;
				send("Start");
			}
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	class Routine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal long frame;
		internal float resumeAt;

		// Runs to the next yield; false once the routine has ended.
		internal bool advance()
		{
			if(!routine.MoveNext())
			{
				return false;
			}
			frame = Engine.frames;
			resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
			return true;
		}
	}

	// The frame loop and the scene; the host drives it.
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static long frames;
		static readonly List<(string name, System.Action build)> _levels = new List<(string, System.Action)>();
		static readonly List<Object> _doomed = new List<Object>();
		static readonly List<(Object target, float at)> _timed = new List<(Object, float)>();
		static HashSet<(long, long)> _overlaps = new HashSet<(long, long)>();
		static int _pendingLevel = -1;
		static bool _busy;

		public static bool quit { get; internal set; }

		// The level's index is the order in which it was added.
		public static void addLevel(string name, System.Action build)
		{
			_levels.Add((name, build));
		}

		internal static int levelIndex(string name)
		{
			int index = _levels.FindIndex(level => level.name == name);
			if(index < 0)
			{
				throw new System.ArgumentException("no level named " + name);
			}
			return index;
		}

		// Inside a frame the load waits for the frame's end; outside one it happens at once.
		internal static void loadLevel(int index)
		{
			if(index < 0 || index >= _levels.Count)
			{
				throw new System.ArgumentException("no level " + index);
			}
			_pendingLevel = index;
			if(!_busy)
			{
				_busy = true;
				try
				{
					finish();
				}
				finally
				{
					_busy = false;
				}
			}
		}

		/// <summary>
		/// Each frame runs Start, triggers, Update, routines, timed destroys and then the
		/// end-of-frame work, in that order. There is no FixedUpdate or LateUpdate, which Unity
		/// also sends. Behaviours have no enabled flag, so every live behaviour gets Start and
		/// Update.
		/// </summary>
		public static void frame()
		{
			_busy = true;
			try
			{
				List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
				foreach(GameObject gameObject in scene.ToArray())
				{
					foreach(Component component in gameObject.components.ToArray())
					{
						if(component is MonoBehaviour behaviour)
						{
							behaviours.Add(behaviour);
						}
					}
				}
				foreach(MonoBehaviour behaviour in behaviours)
				{
					if(behaviour.live)
					{
						behaviour.start();
					}
				}
				triggers();
				foreach(MonoBehaviour behaviour in behaviours)
				{
					if(behaviour.live && behaviour.started)
					{
						behaviour.send("Update");
					}
				}
				foreach(Routine routine in routines.ToArray())
				{
					if(!routine.owner.live)
					{
						routines.Remove(routine);
					}
					else if(frames > routine.frame && Time.time + 0.0001f >= routine.resumeAt && routines.Contains(routine) && !routine.advance())
					{
						routines.Remove(routine);
					}
				}
				foreach((Object target, float at) timed in _timed.ToArray())
				{
					if(Time.time + 0.0001f >= timed.at)
					{
						_timed.Remove(timed);
						doom(timed.target);
					}
				}
				finish();
				frames++;
				Input.endFrame();
			}
			finally
			{
				_busy = false;
			}
		}

		// Every pair of active colliders on two objects whose world bounds overlap: enter on the
		// first frame of the overlap, stay on every frame of it; each object's behaviours get it.
		static void triggers()
		{
			List<Collider> colliders = new List<Collider>();
			foreach(GameObject gameObject in scene.ToArray())
			{
				if(gameObject.live)
				{
					foreach(Component component in gameObject.components)
					{
						if(component is Collider collider && component.alive && !component.doomed)
						{
							colliders.Add(collider);
						}
					}
				}
			}
			Bounds[] bounds = new Bounds[colliders.Count];
			for(int i = 0; i < bounds.Length; i++)
			{
				bounds[i] = colliders[i].bounds;
			}
			HashSet<(long, long)> overlaps = new HashSet<(long, long)>();
			List<(Collider, Collider, bool)> hits = new List<(Collider, Collider, bool)>();
			for(int i = 0; i < colliders.Count; i++)
			{
				for(int j = i + 1; j < colliders.Count; j++)
				{
					if(!ReferenceEquals(colliders[i].gameObject, colliders[j].gameObject) && bounds[i].Intersects(bounds[j]))
					{
						(long, long) key = colliders[i].id < colliders[j].id ? (colliders[i].id, colliders[j].id) : (colliders[j].id, colliders[i].id);
						overlaps.Add(key);
						hits.Add((colliders[i], colliders[j], !_overlaps.Contains(key)));
					}
				}
			}
			_overlaps = overlaps;
			foreach((Collider a, Collider b, bool entered) in hits)
			{
				if(entered)
				{
					trigger("OnTriggerEnter", a, b);
					trigger("OnTriggerEnter", b, a);
				}
				trigger("OnTriggerStay", a, b);
				trigger("OnTriggerStay", b, a);
			}
		}

		static void trigger(string message, Collider to, Collider other)
		{
			foreach(Component component in to.gameObject.components.ToArray())
			{
				if(component is MonoBehaviour behaviour && behaviour.live && !to.doomed && !to.destroyed && !other.doomed && !other.destroyed && other.gameObject.live)
				{
					behaviour.start();
					if(behaviour.live)
					{
						behaviour.send(message, other);
					}
				}
			}
		}

		// End of the frame: pending destroys, then a pending level load.
		static void finish()
		{
			flush();
			if(_pendingLevel >= 0)
			{
				int index = _pendingLevel;
				_pendingLevel = -1;
				foreach(GameObject gameObject in scene.ToArray())
				{
					if(!gameObject.kept)
					{
						remove(gameObject);
					}
				}
				Application.loadedLevel = index;
				_levels[index].build();
				flush();
			}
		}

		static void flush()
		{
			while(_doomed.Count > 0)
			{
				Object target = _doomed[0];
				_doomed.RemoveAt(0);
				remove(target);
			}
		}

		internal static void destroy(Object target, float delay)
		{
			if(ReferenceEquals(target, null) || target.destroyed)
			{
				return;
			}
			if(delay > 0f)
			{
				_timed.Add((target, Time.time + delay));
			}
			else
			{
				doom(target);
				if(!_busy)
				{
					flush();
				}
			}
		}

		static void doom(Object target)
		{
			if(!target.destroyed && !target.doomed)
			{
				target.doomed = true;
				_doomed.Add(target);
			}
		}

		static void remove(Object target)
		{
			if(target.destroyed)
			{
				return;
			}
			target.destroyed = true;
			if(target is GameObject gameObject)
			{
				scene.Remove(gameObject);
				foreach(Component component in gameObject.components)
				{
					component.destroyed = true;
				}
				routines.RemoveAll(r => ReferenceEquals(r.owner.gameObject, gameObject));
			}
			else if(target is Component component)
			{
				component.gameObject.components.Remove(component);
				routines.RemoveAll(r => ReferenceEquals(r.owner, component));
			}
		}

		// Copies the original's whole object with its components; every reference the copies hold
		// to the original object or its components (in arrays and lists too) points at the copy's own.
		internal static Object instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = new GameObject(source.name + "(Clone)", true);
			clone.active = false;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			map[source] = clone;
			clone.transform.position = source.transform.position;
			clone.transform.rotation = source.transform.rotation;
			clone.transform.localScale = source.transform.localScale;
			map[source.transform] = clone.transform;
			List<Component> copies = new List<Component>();
			foreach(Component component in source.components)
			{
				if(component is Transform || !component.alive)
				{
					continue;
				}
				Component copy = (Component)component.copy();
				copy.gameObject = clone;
				if(copy is MonoBehaviour behaviour)
				{
					behaviour.awoken = false;
					behaviour.started = false;
				}
				map[component] = copy;
				copies.Add(copy);
			}
			foreach(Component copy in copies)
			{
				for(System.Type type = copy.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
				{
					foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = field.GetValue(copy);
						object mapped = remap(value, map);
						if(!ReferenceEquals(value, mapped))
						{
							field.SetValue(copy, mapped);
						}
					}
				}
				if(copy is Renderer renderer)
				{
					renderer.ownMaterial();
				}
				clone.components.Add(copy);
			}
			clone.active = source.active;
			return (Object)map[original];
		}

		static object remap(object value, Dictionary<object, object> map)
		{
			if(value == null)
			{
				return null;
			}
			if(map.TryGetValue(value, out object mapped))
			{
				return mapped;
			}
			if(value is System.Array array)
			{
				System.Array copy = (System.Array)array.Clone();
				if(array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
				{
					for(int i = 0; i < copy.Length; i++)
					{
						copy.SetValue(remap(copy.GetValue(i), map), i);
					}
				}
				return copy;
			}
			System.Type type = value.GetType();
			if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)System.Activator.CreateInstance(type);
				foreach(object item in (IList)value)
				{
					copy.Add(remap(item, map));
				}
				return copy;
			}
			return value;
		}

		// For tests: every object goes (kept ones too), and the levels, loads, routines, time and
		// input start over.
		public static void reset()
		{
			foreach(GameObject gameObject in scene.ToArray())
			{
				remove(gameObject);
			}
			scene.Clear();
			routines.Clear();
			_levels.Clear();
			_doomed.Clear();
			_timed.Clear();
			_overlaps.Clear();
			_pendingLevel = -1;
			_busy = false;
			frames = 0;
			quit = false;
			Application.loadedLevel = 0;
			Input.reset();
			Social.localUser.authenticated = false;
		}
	}
}
