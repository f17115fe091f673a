// Stand-in for the HOTween tween library, written from the game's calls: HOTween.To moves a target's
// named Color property (or field) to a PlugColor's colour over the given seconds after the delay, then
// calls the OnComplete method. Tweens are stepped each frame by a component on a kept "HOTween" object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		class Tween
		{
			public object target;
			public float duration, delay, elapsed;
			public List<KeyValuePair<string, ABSTweenPlugin>> props;
			public object[] from;
			public Action onComplete;
		}

		static readonly List<Tween> _tweens = new List<Tween>();
		static HOTweenComponent _runner;

		public static void To(object target, float duration, TweenParms parms)
		{
			if(_runner == null)
			{
				_tweens.Clear();
				GameObject go = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_runner = go.AddComponent<HOTweenComponent>();
			}
			_tweens.Add(new Tween
			{
				target = target,
				duration = duration,
				delay = parms.delay,
				props = new List<KeyValuePair<string, ABSTweenPlugin>>(parms.props),
				onComplete = parms.onComplete
			});
		}

		internal static void update(float dt)
		{
			foreach(Tween tween in _tweens.ToArray())
			{
				if(step(tween, dt))
				{
					_tweens.Remove(tween);
				}
			}
		}

		// True once the tween is over.
		static bool step(Tween tween, float dt)
		{
			UnityEngine.Object unityTarget = tween.target as UnityEngine.Object;
			if(tween.target == null || (!ReferenceEquals(unityTarget, null) && unityTarget == null))
			{
				return true;
			}
			tween.elapsed += dt;
			if(tween.elapsed < tween.delay)
			{
				return false;
			}
			if(tween.from == null)
			{
				tween.from = new object[tween.props.Count];
				for(int i = 0; i < tween.props.Count; i++)
				{
					tween.from[i] = access(tween.target, tween.props[i].Key, null);
				}
			}
			float t = tween.duration > 0f ? Math.Min(1f, (tween.elapsed - tween.delay) / tween.duration) : 1f;
			for(int i = 0; i < tween.props.Count; i++)
			{
				if(tween.from[i] != null)
				{
					access(tween.target, tween.props[i].Key, tween.props[i].Value.value(tween.from[i], t));
				}
			}
			if(t < 1f)
			{
				return false;
			}
			if(tween.onComplete != null)
			{
				tween.onComplete();
			}
			return true;
		}

		// Reads the named property or field (value null), or writes it; null when there is none.
		static object access(object target, string name, object value)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo property = target.GetType().GetProperty(name, flags);
			if(property != null)
			{
				if(value == null)
				{
					return property.GetValue(target);
				}
				property.SetValue(target, value);
				return value;
			}
			FieldInfo field = target.GetType().GetField(name, flags);
			if(field != null)
			{
				if(value == null)
				{
					return field.GetValue(target);
				}
				field.SetValue(target, value);
				return value;
			}
			Debug.Log("HOTween: " + target.GetType().Name + " has no property \"" + name + "\"");
			return null;
		}
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, ABSTweenPlugin>> props = new List<KeyValuePair<string, ABSTweenPlugin>>();
		internal float delay;
		internal Action onComplete;

		public TweenParms Prop(string propName, ABSTweenPlugin plugin)
		{
			props.Add(new KeyValuePair<string, ABSTweenPlugin>(propName, plugin));
			return this;
		}

		public TweenParms Delay(float delay)
		{
			this.delay = delay;
			return this;
		}

		public TweenParms OnComplete(Action function)
		{
			onComplete = function;
			return this;
		}
	}
}

namespace Holoville.HOTween.Core
{
	// Steps the tweens every frame; lives on the object HOTween makes on first use.
	public class HOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			HOTween.update(Time.deltaTime);
		}
	}
}

namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
		// The value at fraction t of the way from start to this plugin's end value.
		internal abstract object value(object start, float t);
	}
}

namespace Holoville.HOTween.Plugins
{
	public class PlugColor : ABSTweenPlugin
	{
		readonly Color _end;

		public PlugColor(Color endValue)
		{
			_end = endValue;
		}

		internal override object value(object start, float t)
		{
			Color s = (Color)start;
			return new Color(s.r + (_end.r - s.r) * t, s.g + (_end.g - s.g) * t, s.b + (_end.b - s.b) * t, s.a + (_end.a - s.a) * t);
		}
	}
}
