// Stand-in for the UIToolkit sprite-UI library, written from the game's calls. Art is a blank placeholder:
// every image is 64 x 64 px times its scale, a text 16 x 24 px times textScale per character and line.
// Positions are pixels, x to the right of the left edge and y up from the top edge (on screen y runs from
// 0 down to -height); `position` is an object's top-left corner (its centre with gameObjectOriginInCenter),
// relative to parentUIObject's position where one is set.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public enum UIxAnchor { Left, Center }
public enum UIyAnchor { Top, Center }
public enum UITextAlignMode { Left, Center }

public class UIAnchorInfo
{
	public UIxAnchor OriginUIxAnchor;
	public UIyAnchor OriginUIyAnchor;
	public UIxAnchor ParentUIxAnchor;
	public UIyAnchor ParentUIyAnchor;
	public UIxAnchor UIxAnchor;
	public UIyAnchor UIyAnchor;
}

public static class UIRelative
{
	public static float xPercentFrom(UIxAnchor anchor, float width, float percent)
	{
		return (anchor == UIxAnchor.Center ? 0.5f * width : 0f) + percent * width;
	}

	public static float yPercentFrom(UIyAnchor anchor, float height, float percent)
	{
		return (anchor == UIyAnchor.Center ? -0.5f * height : 0f) + percent * height;
	}
}

public static class Easing
{
	public static class Linear
	{
		public static float easeInOut(float t) { return t; }
	}

	public static class Sinusoidal
	{
		public static float easeInOut(float t) { return 0.5f - 0.5f * (float)Math.Cos(Math.PI * t); }
	}

	public static class Quartic
	{
		public static float easeInOut(float t)
		{
			return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (1f - t) * (1f - t) * (1f - t) * (1f - t);
		}
	}
}

// The manager on the object named "UI": sizes the screen for the percents, hands presses to buttons and
// steps the animations. Every toolkit's objects are kept here in creation order.
public class UI : MonoBehaviour
{
	static readonly List<UIObject> _objects = new List<UIObject>();
	static UI _instance;
	static float _width, _height;
	static UIButton _pressed;

	internal static float width { get { return _width > 0 ? _width : Screen.width; } }
	internal static float height { get { return _height > 0 ? _height : Screen.height; } }

	internal static void register(UIObject o, UIToolkit toolkit)
	{
		o.toolkit = toolkit;
		_objects.Add(o);
	}

	void Awake()
	{
		_instance = this;
		_width = _height = 0;
		_pressed = null;
	}

	public void Init(int width, int height)
	{
		_width = width;
		_height = height;
	}

	void Update()
	{
		if(_instance == null)
		{
			_instance = this;
		}
		if(_instance != this)
		{
			return;
		}
		prune();
		Vector3 mouse = Input.mousePosition;
		float x = mouse.x, y = Screen.height - mouse.y;
		if(Input.GetMouseButtonDown(0))
		{
			_pressed = null;
			for(int i = _objects.Count - 1; i >= 0; i--)
			{
				UIButton button = _objects[i] as UIButton;
				if(button != null && button.touchable && button.contains(x, y))
				{
					_pressed = button;
					button.touchDown();
					break;
				}
			}
		}
		if(Input.GetMouseButtonUp(0) && _pressed != null)
		{
			UIButton button = _pressed;
			_pressed = null;
			if(button.toolkit != null)
			{
				button.touchUp(button.touchable && button.contains(x, y));
			}
		}
		foreach(UIObject o in _objects.ToArray())
		{
			o.step(Time.deltaTime);
		}
	}

	static void prune()
	{
		_objects.RemoveAll(o => o.toolkit == null);
	}

	// One line per visible thing, in creation order, with its rect in pixels from the screen's top-left.
	public static List<string> show()
	{
		prune();
		List<string> lines = new List<string>();
		foreach(UIObject o in _objects)
		{
			string label = o.visible ? o.label : null;
			if(label == null)
			{
				continue;
			}
			float left, top;
			o.screenTopLeft(out left, out top);
			string line = label + " " + round(left) + "," + round(top) + " " + round(o.width) + "x" + round(o.height);
			string alpha = o.color.a.ToString("0.00", CultureInfo.InvariantCulture);
			lines.Add(alpha == "1.00" ? line : line + " alpha " + alpha);
		}
		return lines;
	}

	static int round(float v)
	{
		return (int)Math.Round(v, MidpointRounding.AwayFromZero);
	}
}

public class UIToolkit : MonoBehaviour
{
	public UISprite addSprite(string image, float x = 0, float y = 0)
	{
		return new UISprite(this, image, x, y);
	}

	public void addSprite(UISprite sprite)
	{
		UI.register(sprite, this);
	}
}

public abstract class UIObject
{
	class Animation
	{
		public float seconds, t;
		public Func<float, float> ease;
		public Action<float> apply;
	}

	internal UIToolkit toolkit;
	Vector3 _position;
	// The point of its own rect (0 left/top .. 1 right/bottom) that the last positionFrom... placed; it
	// stays put when the object changes size.
	float _pivotX, _pivotY;
	Animation _alphaAnimation, _positionAnimation;

	public UIObject parentUIObject;
	public bool hidden;
	public bool gameObjectOriginInCenter;
	public Color color = Color.white;

	internal abstract float width { get; }
	internal abstract float height { get; }
	// "text \"WORDS\"", "button IMAGE", "sprite IMAGE", or null for what is not drawn.
	internal abstract string label { get; }

	public Vector3 position
	{
		get { return _position; }
		set { _position = value; }
	}

	internal bool visible
	{
		get { return !hidden && toolkit != null && toolkit.gameObject.active; }
	}

	float originX { get { return gameObjectOriginInCenter ? width / 2 : 0f; } }
	float originY { get { return gameObjectOriginInCenter ? -height / 2 : 0f; } }

	Vector3 worldPosition
	{
		get
		{
			if(parentUIObject == null)
			{
				return _position;
			}
			Vector3 p = parentUIObject.worldPosition;
			return new Vector3(p.x + _position.x, p.y + _position.y, p.z + _position.z);
		}
	}

	internal void screenTopLeft(out float left, out float top)
	{
		Vector3 p = worldPosition;
		left = p.x - originX;
		top = -(p.y - originY);
	}

	internal bool contains(float x, float y)
	{
		float left, top;
		screenTopLeft(out left, out top);
		return x >= left && x <= left + width && y >= top && y <= top + height;
	}

	// The rect the percents refer to, in the coordinates of this object's position.
	void frame(out float left, out float top, out float w, out float h)
	{
		if(parentUIObject == null)
		{
			left = 0f;
			top = 0f;
			w = UI.width;
			h = UI.height;
			return;
		}
		left = -parentUIObject.originX;
		top = -parentUIObject.originY;
		w = parentUIObject.width;
		h = parentUIObject.height;
	}

	// Puts the point (fx, fy) of its own rect on the same point of the frame, moved right and down by
	// fractions of the frame.
	void place(float fx, float fy, float right, float down)
	{
		float left, top, w, h;
		frame(out left, out top, out w, out h);
		_pivotX = fx;
		_pivotY = fy;
		setPivot(left + fx * w + right * w, top - fy * h - down * h);
	}

	void setPivot(float x, float y)
	{
		float left = x - _pivotX * width, top = y + _pivotY * height;
		_position = new Vector3(left + originX, top + originY, _position.z);
	}

	protected void resize(Action change)
	{
		float left = _position.x - originX, top = _position.y - originY;
		float x = left + _pivotX * width, y = top - _pivotY * height;
		change();
		setPivot(x, y);
	}

	public void positionFromTopLeft(float topPercent, float leftPercent) { place(0f, 0f, leftPercent, topPercent); }
	public void positionFromTopRight(float topPercent, float rightPercent) { place(1f, 0f, -rightPercent, topPercent); }
	public void positionFromBottomLeft(float bottomPercent, float leftPercent) { place(0f, 1f, leftPercent, -bottomPercent); }
	public void positionFromBottomRight(float bottomPercent, float rightPercent) { place(1f, 1f, -rightPercent, -bottomPercent); }
	public void positionFromTop(float topPercent, float leftPercent = 0f) { place(0.5f, 0f, leftPercent, topPercent); }
	public void positionFromBottom(float bottomPercent, float leftPercent = 0f) { place(0.5f, 1f, leftPercent, -bottomPercent); }
	// Vertically centred (moved down by topPercent) at the left edge.
	public void positionFromLeft(float topPercent) { place(0f, 0.5f, 0f, topPercent); }
	public void positionFromCenter(float topPercent, float leftPercent) { place(0.5f, 0.5f, leftPercent, topPercent); }
	public void positionCenter() { place(0.5f, 0.5f, 0f, 0f); }

	public void alphaTo(float seconds, float alpha, Func<float, float> ease)
	{
		float from = color.a;
		_alphaAnimation = new Animation { seconds = seconds, ease = ease, apply = e =>
		{
			Color c = color;
			c.a = from + (alpha - from) * e;
			color = c;
		} };
	}

	public void positionTo(float seconds, Vector3 target, Func<float, float> ease)
	{
		Vector3 from = _position;
		_positionAnimation = new Animation { seconds = seconds, ease = ease, apply = e =>
			_position = new Vector3(from.x + (target.x - from.x) * e, from.y + (target.y - from.y) * e, from.z + (target.z - from.z) * e) };
	}

	internal void step(float dt)
	{
		_alphaAnimation = step(_alphaAnimation, dt);
		_positionAnimation = step(_positionAnimation, dt);
	}

	static Animation step(Animation a, float dt)
	{
		if(a == null)
		{
			return null;
		}
		a.t = a.seconds > 0f ? Math.Min(1f, a.t + dt / a.seconds) : 1f;
		a.apply(a.ease(a.t));
		return a.t < 1f ? a : null;
	}
}

public class UISprite : UIObject
{
	internal readonly string image;
	float _width, _height;
	Vector3 _scale = new Vector3(1f, 1f, 1f);

	public Vector3 eulerAngles;
	public UIAnchorInfo anchorInfo;

	// An empty container; addSprite adds it to a toolkit and setSize gives it a size.
	public UISprite()
	{
	}

	internal UISprite(UIToolkit toolkit, string image, float x, float y)
	{
		this.image = image;
		_width = _height = 64f;
		position = new Vector3(x, y, 0f);
		UI.register(this, toolkit);
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { resize(() => _scale = value); }
	}

	public void setSize(float width, float height)
	{
		resize(() =>
		{
			_width = width;
			_height = height;
		});
	}

	public void beginUpdates() { }
	public void endUpdates() { }
	public void updateTransform() { }

	internal override float width { get { return _width * Math.Abs(_scale.x); } }
	internal override float height { get { return _height * Math.Abs(_scale.y); } }
	internal override string label { get { return image == null ? null : "sprite " + image; } }
}

public class UIProgressBar : UISprite
{
}

public class UIButton : UISprite
{
	public bool disabled;
	public event Action<UIButton> onTouchDown;
	public event Action<UIButton> onTouchUp;
	public event Action<UIButton> onTouchUpInside;

	internal UIButton(UIToolkit toolkit, string image, float x, float y) : base(toolkit, image, x, y)
	{
	}

	internal bool touchable { get { return visible && !disabled; } }
	internal override string label { get { return "button " + image; } }

	internal void touchDown()
	{
		if(onTouchDown != null)
		{
			onTouchDown(this);
		}
	}

	internal void touchUp(bool inside)
	{
		if(onTouchUp != null)
		{
			onTouchUp(this);
		}
		if(inside && onTouchUpInside != null)
		{
			onTouchUpInside(this);
		}
	}
}

public class UIZoomButton : UIButton
{
	public Vector3 initialScale;

	UIZoomButton(UIToolkit toolkit, string image, float x, float y) : base(toolkit, image, x, y)
	{
	}

	public static UIZoomButton create(UIToolkit toolkit, string image, string highlightedImage, float x = 0, float y = 0)
	{
		return new UIZoomButton(toolkit, image, x, y);
	}
}

// A font on a toolkit; its text instances belong to that toolkit.
public class UIText
{
	internal readonly UIToolkit toolkit;

	public UIText(UIToolkit toolkit, string fontName, string fontImage)
	{
		this.toolkit = toolkit;
	}

	public UITextInstance addTextInstance(string text, float x, float y)
	{
		return new UITextInstance(this, text, x, y, 1f);
	}
}

public class UITextInstance : UIObject
{
	string _text;
	float _textScale;

	public UITextAlignMode alignMode;

	public UITextInstance(UIText parentText, string text, float x, float y, float scale)
		: this(parentText, text, x, y, scale, 0, Color.white)
	{
	}

	public UITextInstance(UIText parentText, string text, float x, float y, float scale, int depth, Color color)
	{
		_text = text ?? "";
		_textScale = scale;
		this.color = color;
		position = new Vector3(x, y, 0f);
		UI.register(this, parentText.toolkit);
	}

	public string text
	{
		get { return _text; }
		set { resize(() => _text = value ?? ""); }
	}

	public float textScale
	{
		get { return _textScale; }
		set { resize(() => _textScale = value); }
	}

	internal override float width
	{
		get
		{
			int longest = 0;
			foreach(string line in _text.Split('\n'))
			{
				longest = Math.Max(longest, line.Length);
			}
			return 16f * _textScale * longest;
		}
	}

	internal override float height { get { return 24f * _textScale * _text.Split('\n').Length; } }
	internal override string label { get { return "text \"" + _text.Replace("\n", "\\n") + "\""; } }
}
