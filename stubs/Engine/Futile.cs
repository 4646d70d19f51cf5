// Replacement for the Futile 2D framework: only the members the game calls, written from its
// callers. Nodes, stage membership, transforms, atlas elements, labels measured with the font files,
// buttons and the single-touch manager work for real; the render layer is filled but nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class FutileException : Exception
{
	public FutileException(string message) : base(message) { }
}

public class FutileParams
{
	public Vector2 origin;
	public int targetFrameRate;
	public CameraClearFlags clearFlags;

	/// <summary>
	/// The four orientation flags are dropped in this stub, and the origin, frame rate and clear
	/// flags set on the object are never read. Futile's params keep the flags to decide which
	/// screen orientations the game may turn to.
	/// </summary>
	public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown)
	{
	}

	/// <summary>Only one resolution is used here: 1 unit is 1 screen pixel.</summary>
	public void AddResolutionLevel(float maxLength, float displayScale, float resourceScale, string resourceSuffix)
	{
	}
}

public class FScreen
{
	/// <summary>
	/// Sizes here are the raw pixel size of the Unity screen. Futile instead divides the pixel size
	/// by the display scale of the resolution level it picked.
	/// </summary>
	public float width { get { return Screen.width; } }
	public float height { get { return Screen.height; } }
	public float halfWidth { get { return Screen.width / 2f; } }
	public float halfHeight { get { return Screen.height / 2f; } }
}

public class Futile : MonoBehaviour
{
	public delegate void FutileUpdateDelegate();

	public static Futile instance;
	public static FStage stage;
	public static FScreen screen;
	public static FAtlasManager atlasManager;
	public static FTouchManager touchManager;

	public event FutileUpdateDelegate SignalUpdate;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The params are ignored in this stub: no camera is made and no frame rate is set. Futile's
	/// Init uses them for the camera, the target frame rate and the choice of resolution level.
	/// </summary>
	public void Init(FutileParams futileParams)
	{
		screen = new FScreen();
		atlasManager = new FAtlasManager();
		touchManager = new FTouchManager();
		stage = new FStage();
	}

	/// <summary>Touches first, then the update signal, then the stage is redrawn.</summary>
	private void Update()
	{
		if (stage == null) return;
		touchManager.Update();
		if (SignalUpdate != null) SignalUpdate();
		stage.Redraw(false, false);
	}
}

/// <summary>2D affine transform: x' = a*x + c*y + tx, y' = b*x + d*y + ty.</summary>
public class FMatrix
{
	public float a = 1f, b, c, d = 1f, tx, ty;

	public void SetScaleThenRotate(float x, float y, float scaleX, float scaleY, float rotationInRadians)
	{
		float sin = (float)Math.Sin(rotationInRadians);
		float cos = (float)Math.Cos(rotationInRadians);
		a = scaleX * cos;
		c = scaleY * -sin;
		b = scaleX * sin;
		d = scaleY * cos;
		tx = x;
		ty = y;
	}

	/// <summary>This becomes parent * local.</summary>
	public void ConcatAndCopyValues(FMatrix local, FMatrix parent)
	{
		float na = parent.a * local.a + parent.c * local.b;
		float nb = parent.b * local.a + parent.d * local.b;
		float nc = parent.a * local.c + parent.c * local.d;
		float nd = parent.b * local.c + parent.d * local.d;
		float ntx = parent.a * local.tx + parent.c * local.ty + parent.tx;
		float nty = parent.b * local.tx + parent.d * local.ty + parent.ty;
		a = na; b = nb; c = nc; d = nd; tx = ntx; ty = nty;
	}

	public void CopyValues(FMatrix other)
	{
		a = other.a; b = other.b; c = other.c; d = other.d; tx = other.tx; ty = other.ty;
	}

	public Vector2 Transform(Vector2 p)
	{
		return new Vector2(a * p.x + c * p.y + tx, b * p.x + d * p.y + ty);
	}

	/// <summary>False when the transform is flat (a scale of zero), so no point maps back.</summary>
	public bool InverseTransform(Vector2 p, out Vector2 local)
	{
		float det = a * d - b * c;
		local = Vector2.zero;
		if (det == 0f) return false;
		float x = p.x - tx, y = p.y - ty;
		local = new Vector2((d * x - c * y) / det, (-b * x + a * y) / det);
		return true;
	}

	public void ApplyVector3FromLocalVector2(ref Vector3 outVector, Vector2 localVector, float z)
	{
		outVector.x = a * localVector.x + c * localVector.y + tx;
		outVector.y = b * localVector.x + d * localVector.y + ty;
		outVector.z = z;
	}
}

public class FNode
{
	protected float _x, _y, _scaleX = 1f, _scaleY = 1f, _rotation, _alpha = 1f;
	protected bool _isVisible = true;
	protected bool _isOnStage;
	protected FStage _stage;
	protected internal FContainer _container;
	protected FMatrix _matrix = new FMatrix();
	protected FMatrix _concatenatedMatrix = new FMatrix();
	protected float _concatenatedAlpha = 1f;
	protected bool _isAlphaDirty = true;
	internal int _depth;

	public object data;

	public float x { get { return _x; } set { _x = value; } }
	public float y { get { return _y; } set { _y = value; } }
	public float scaleX { get { return _scaleX; } set { _scaleX = value; } }
	public float scaleY { get { return _scaleY; } set { _scaleY = value; } }
	public float rotation { get { return _rotation; } set { _rotation = value; } }
	public bool isVisible { get { return _isVisible; } set { _isVisible = value; } }
	public FContainer container { get { return _container; } }

	/// <summary>Reads as scaleX; sets both.</summary>
	public float scale
	{
		get { return _scaleX; }
		set { _scaleX = value; _scaleY = value; }
	}

	public float alpha
	{
		get { return _alpha; }
		set
		{
			float clamped = Math.Max(0f, Math.Min(1f, value));
			if (_alpha != clamped) { _alpha = clamped; _isAlphaDirty = true; }
		}
	}

	/// <summary>The node's transform to the screen, worked out from its ancestry now.</summary>
	public FMatrix screenConcatenatedMatrix
	{
		get
		{
			// Futile's rotation is clockwise in degrees.
			_matrix.SetScaleThenRotate(_x, _y, _scaleX, _scaleY, _rotation * -(float)Math.PI / 180f);
			FMatrix result = new FMatrix();
			if (_container != null) result.ConcatAndCopyValues(_matrix, _container.screenConcatenatedMatrix);
			else result.CopyValues(_matrix);
			return result;
		}
	}

	public bool IsAncestryVisible()
	{
		for (FNode node = this; node != null; node = node._container)
		{
			if (!node._isVisible) return false;
		}
		return true;
	}

	public Vector2 ScreenToLocal(Vector2 screenVector)
	{
		Vector2 local;
		screenConcatenatedMatrix.InverseTransform(screenVector, out local);
		return local;
	}

	public Vector2 LocalToScreen(Vector2 localVector)
	{
		return screenConcatenatedMatrix.Transform(localVector);
	}

	public void RemoveFromContainer()
	{
		if (_container != null) _container.RemoveChild(this);
	}

	public void MoveToTop()
	{
		if (_container != null) _container.AddChild(this);
	}

	internal void HandleAddedToContainer(FContainer container)
	{
		if (_container != container)
		{
			if (_container != null) _container.RemoveChild(this);
			_container = container;
		}
	}

	internal void HandleRemovedFromContainer()
	{
		_container = null;
	}

	public virtual void HandleAddedToStage()
	{
		_isOnStage = true;
		_stage = _container != null ? _container._stage : _stage;
		_isAlphaDirty = true;
	}

	public virtual void HandleRemovedFromStage()
	{
		_isOnStage = false;
	}

	/// <summary>Works out the concatenated transform and alpha for this frame.</summary>
	public virtual void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		_matrix.SetScaleThenRotate(_x, _y, _scaleX, _scaleY, _rotation * -(float)Math.PI / 180f);
		if (_container != null)
		{
			_concatenatedMatrix.ConcatAndCopyValues(_matrix, _container._concatenatedMatrix);
			_concatenatedAlpha = _container._concatenatedAlpha * _alpha;
		}
		else
		{
			_concatenatedMatrix.CopyValues(_matrix);
			_concatenatedAlpha = _alpha;
		}
		if (shouldUpdateDepth) _depth = _stage.nextDepth++;
	}

	/// <summary>Alpha of this node times its ancestors'.</summary>
	public float concatenatedAlpha
	{
		get { return _container != null ? _container.concatenatedAlpha * _alpha : _alpha; }
	}
}

public class FContainer : FNode
{
	protected List<FNode> _childNodes = new List<FNode>();

	public void AddChild(FNode node)
	{
		int index = _childNodes.IndexOf(node);
		if (index >= 0)
		{
			// Already a child: it only moves to the top.
			_childNodes.RemoveAt(index);
			_childNodes.Add(node);
			if (_isOnStage) _stage.HandleFacetsChanged();
			return;
		}
		node.HandleAddedToContainer(this);
		_childNodes.Add(node);
		if (_isOnStage)
		{
			node.HandleAddedToStage();
			_stage.HandleFacetsChanged();
		}
	}

	public void RemoveChild(FNode node)
	{
		if (!_childNodes.Contains(node)) return;
		if (_isOnStage) node.HandleRemovedFromStage();
		_childNodes.Remove(node);
		node.HandleRemovedFromContainer();
		if (_isOnStage) _stage.HandleFacetsChanged();
	}

	public void RemoveAllChildren()
	{
		foreach (FNode node in _childNodes.ToArray()) RemoveChild(node);
	}

	public int GetChildCount() { return _childNodes.Count; }

	public FNode GetChildAt(int index) { return _childNodes[index]; }

	public override void HandleAddedToStage()
	{
		if (_isOnStage) return;
		base.HandleAddedToStage();
		foreach (FNode node in _childNodes.ToArray()) node.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		if (!_isOnStage) return;
		base.HandleRemovedFromStage();
		foreach (FNode node in _childNodes.ToArray()) node.HandleRemovedFromStage();
	}

	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		base.Redraw(shouldForceDirty, shouldUpdateDepth);
		foreach (FNode node in _childNodes.ToArray())
		{
			if (node._container == this) node.Redraw(shouldForceDirty, shouldUpdateDepth);
		}
	}
}

public enum FFacetType { Quad }

/// <summary>The vertex arrays that sprites fill; nothing draws them.</summary>
public class FRenderLayer
{
	public Vector3[] vertices = new Vector3[0];
	public Vector2[] uvs = new Vector2[0];
	public Color[] colors = new Color[0];
	public int vertsChangedCount;

	public void EnsureQuads(int quads)
	{
		if (vertices.Length >= quads * 4) return;
		Array.Resize(ref vertices, quads * 4);
		Array.Resize(ref uvs, quads * 4);
		Array.Resize(ref colors, quads * 4);
	}

	public void HandleVertsChange() { vertsChangedCount++; }
}

public class FStage : FContainer
{
	public readonly FRenderLayer renderLayer = new FRenderLayer();
	internal int nextDepth;
	internal int nextFacet;
	private bool _facetsChanged;

	public FStage()
	{
		_stage = this;
		_isOnStage = true;
	}

	public void HandleFacetsChanged() { _facetsChanged = true; }

	/// <summary>Depths follow draw order; facets are handed out again when the tree changed.</summary>
	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		bool facets = _facetsChanged;
		_facetsChanged = false;
		nextDepth = 0;
		nextFacet = 0;
		base.Redraw(facets, true);
	}

	/// <summary>Depths for touch order, without a redraw.</summary>
	internal void UpdateDepths()
	{
		nextDepth = 0;
		Number(this);
	}

	private void Number(FNode node)
	{
		node._depth = nextDepth++;
		FContainer container = node as FContainer;
		if (container == null) return;
		for (int i = 0; i < container.GetChildCount(); i++) Number(container.GetChildAt(i));
	}
}

public class FAtlasElement
{
	public string name;
	public Rect sourceRect;
	public Vector2 sourceSize;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class FFont
{
	public readonly string name;
	public readonly FAtlasElement element;
	public float lineHeight;
	private readonly Dictionary<char, float> _advances = new Dictionary<char, float>();

	/// <summary>Reads the line height and each character's advance from a BMFont text file.</summary>
	public FFont(string name, FAtlasElement element, string config)
	{
		this.name = name;
		this.element = element;
		foreach (string line in config.Split('\n'))
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach (string part in line.Trim().Split(' '))
			{
				int eq = part.IndexOf('=');
				if (eq > 0) values[part.Substring(0, eq)] = part.Substring(eq + 1);
			}
			if (line.StartsWith("common ")) lineHeight = float.Parse(values["lineHeight"], CultureInfo.InvariantCulture);
			// Only the line height and each character's advance are kept. Kerning lines and glyph
			// offsets are ignored here, while Futile's font reads them to place each letter.
			if (line.StartsWith("char ")) _advances[(char)int.Parse(values["id"])] = float.Parse(values["xadvance"], CultureInfo.InvariantCulture);
		}
	}

	public float Advance(char c)
	{
		float advance;
		return _advances.TryGetValue(c, out advance) ? advance : 0f;
	}
}

public class FAtlasManager
{
	private readonly Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();
	private readonly Dictionary<string, FFont> _fonts = new Dictionary<string, FFont>();

	/// <summary>The atlas data lists one element a line: name, width, height.</summary>
	public void LoadAtlas(string atlasPath)
	{
		// This stub reads only names and sizes and loads no texture, so every element keeps the
		// full 0 to 1 UV rect. Futile instead reads the packer's JSON data and the matching
		// texture.
		TextAsset text = (TextAsset)Resources.Load(atlasPath, typeof(TextAsset));
		if (text == null) throw new FutileException("Couldn't find the atlas data at " + atlasPath);
		foreach (string line in text.text.Split('\n'))
		{
			string[] parts = line.Trim().Split(' ');
			if (parts.Length == 3)
			{
				AddElement(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
			}
		}
	}

	/// <summary>A single image becomes an element named by its path.</summary>
	public void LoadImage(string imagePath)
	{
		Texture2D texture = (Texture2D)Resources.Load(imagePath, typeof(Texture2D));
		if (texture == null) throw new FutileException("Couldn't find the image at " + imagePath);
		AddElement(imagePath, texture.width, texture.height);
	}

	public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY)
	{
		TextAsset config = (TextAsset)Resources.Load(configPath, typeof(TextAsset));
		if (config == null) throw new FutileException("Couldn't find the font config at " + configPath);
		// offsetX and offsetY are dropped in this stub. Futile's font shifts every glyph by these
		// offsets.
		_fonts[name] = new FFont(name, GetElementWithName(elementName), config.text);
	}

	public FAtlasElement GetElementWithName(string elementName)
	{
		FAtlasElement element;
		if (_elements.TryGetValue(elementName, out element)) return element;
		throw new FutileException("Couldn't find element named '" + elementName + "'");
	}

	public FFont GetFontWithName(string fontName)
	{
		FFont font;
		if (_fonts.TryGetValue(fontName, out font)) return font;
		throw new FutileException("Couldn't find font named '" + fontName + "'");
	}

	private void AddElement(string name, float width, float height)
	{
		FAtlasElement element = new FAtlasElement();
		element.name = name;
		element.sourceSize = new Vector2(width, height);
		element.sourceRect = new Rect(0f, 0f, width, height);
		_elements[name] = element;
	}
}

public class FSprite : FNode
{
	protected FAtlasElement _element;
	protected float _anchorX = 0.5f, _anchorY = 0.5f;
	protected Color _color = Color.white;
	protected Color _alphaColor = Color.white;
	protected Rect _textureRect;
	protected Rect _localRect;
	protected Vector2[] _localVertices = new Vector2[4];
	protected bool _areLocalVerticesDirty;
	protected bool _isMeshDirty;
	protected FFacetType _facetType;
	protected int _numberOfFacetsNeeded = 1;
	protected int _firstFacetIndex = -1;
	protected FRenderLayer _renderLayer;

	protected FSprite()
	{
	}

	public FSprite(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName))
	{
	}

	public FSprite(FAtlasElement element)
	{
		Init(FFacetType.Quad, element, 1);
	}

	protected void Init(FFacetType facetType, FAtlasElement element, int numberOfFacetsNeeded)
	{
		_facetType = facetType;
		_element = element;
		_numberOfFacetsNeeded = numberOfFacetsNeeded;
		HandleElementChanged();
	}

	public FAtlasElement element
	{
		get { return _element; }
		set
		{
			if (_element != value)
			{
				_element = value;
				HandleElementChanged();
			}
		}
	}

	public virtual void HandleElementChanged()
	{
		_areLocalVerticesDirty = true;
		UpdateLocalVertices();
	}

	/// <summary>The quad around the anchor, in local units.</summary>
	public virtual void UpdateLocalVertices()
	{
		_areLocalVerticesDirty = false;
		_textureRect.width = _element.sourceSize.x;
		_textureRect.height = _element.sourceSize.y;
		_textureRect.x = -_anchorX * _textureRect.width;
		_textureRect.y = -_anchorY * _textureRect.height;
		_localRect = _textureRect;
		_localVertices[0].Set(_textureRect.xMin, _textureRect.yMax);
		_localVertices[1].Set(_textureRect.xMax, _textureRect.yMax);
		_localVertices[2].Set(_textureRect.xMax, _textureRect.yMin);
		_localVertices[3].Set(_textureRect.xMin, _textureRect.yMin);
		_isMeshDirty = true;
	}

	public virtual void PopulateRenderLayer()
	{
		if (_isOnStage && _firstFacetIndex != -1)
		{
			_isMeshDirty = false;
			int at = _firstFacetIndex * 4;
			for (int i = 0; i < 4; i++)
			{
				// Only positions and colours go into the layer. Futile's sprite also writes the
				// element's UV corners for each vertex, which this stub leaves untouched.
				_concatenatedMatrix.ApplyVector3FromLocalVector2(ref _renderLayer.vertices[at + i], _localVertices[i], 0f);
				_renderLayer.colors[at + i] = _alphaColor;
			}
			_renderLayer.HandleVertsChange();
		}
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();
		_renderLayer = _stage.renderLayer;
		_stage.HandleFacetsChanged();
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();
		_firstFacetIndex = -1;
	}

	/// <summary>Hands out facets when asked, refreshes vertices and fills the render layer.</summary>
	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		base.Redraw(shouldForceDirty, shouldUpdateDepth);
		if (shouldForceDirty)
		{
			_firstFacetIndex = _stage.nextFacet;
			_stage.nextFacet += _numberOfFacetsNeeded;
			_renderLayer.EnsureQuads(_stage.nextFacet);
			_isMeshDirty = true;
		}
		if (_isAlphaDirty || shouldForceDirty)
		{
			_isAlphaDirty = false;
			_alphaColor = new Color(_color.r, _color.g, _color.b, _color.a * _concatenatedAlpha);
			_isMeshDirty = true;
		}
		if (_areLocalVerticesDirty) UpdateLocalVertices();
		if (_isMeshDirty) PopulateRenderLayer();
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; _isAlphaDirty = true; }
	}

	public float anchorX
	{
		get { return _anchorX; }
		set { if (_anchorX != value) { _anchorX = value; UpdateLocalVertices(); } }
	}

	public float anchorY
	{
		get { return _anchorY; }
		set { if (_anchorY != value) { _anchorY = value; UpdateLocalVertices(); } }
	}

	public Rect textureRect { get { return _textureRect; } }
	public Rect localRect { get { return _localRect; } }

	public float width
	{
		get { return _scaleX * _textureRect.width; }
		set { _scaleX = value / _textureRect.width; }
	}

	public float height
	{
		get { return _scaleY * _textureRect.height; }
		set { _scaleY = value / _textureRect.height; }
	}
}

/// <summary>
/// A label here only measures its text and adds nothing to the render layer. Futile's label builds
/// one quad per letter and redraws them when the text, anchor or colour changes.
/// </summary>
public class FLabel : FNode
{
	private readonly FFont _font;
	private string _text;
	private float _anchorX = 0.5f, _anchorY = 0.5f;
	private float _lineHeightDelta;
	private Color _color = Color.white;

	public FLabel(string fontName, string text)
	{
		_font = Futile.atlasManager.GetFontWithName(fontName);
		_text = text;
	}

	public string text { get { return _text; } set { _text = value; } }
	public float anchorX { get { return _anchorX; } set { _anchorX = value; } }
	public float anchorY { get { return _anchorY; } set { _anchorY = value; } }
	public float lineHeightDelta { get { return _lineHeightDelta; } set { _lineHeightDelta = value; } }
	public Color color { get { return _color; } set { _color = value; } }

	/// <summary>The widest line's advances by the lines' height, around the anchor.</summary>
	public Rect textRect
	{
		get
		{
			string[] lines = _text.Split('\n');
			float width = 0f;
			foreach (string line in lines)
			{
				float lineWidth = 0f;
				foreach (char c in line) lineWidth += _font.Advance(c);
				width = Math.Max(width, lineWidth);
			}
			float height = lines.Length * _font.lineHeight + (lines.Length - 1) * _lineHeightDelta;
			return new Rect(-_anchorX * width, -_anchorY * height, width, height);
		}
	}
}

public interface FSingleTouchableInterface
{
	bool HandleSingleTouchBegan(FTouch touch);
	void HandleSingleTouchMoved(FTouch touch);
	void HandleSingleTouchEnded(FTouch touch);
	void HandleSingleTouchCanceled(FTouch touch);
}

public class FTouch
{
	public Vector2 position;
}

/// <summary>
/// A new touch is offered to the targets from the topmost down; the first to take it gets the
/// moves and the end.
/// </summary>
public class FTouchManager
{
	private readonly List<FSingleTouchableInterface> _targets = new List<FSingleTouchableInterface>();
	private FSingleTouchableInterface _owner;
	private bool _wasDown;
	private Vector2 _lastPosition;

	public void AddSingleTouchTarget(FSingleTouchableInterface touchable)
	{
		if (!_targets.Contains(touchable)) _targets.Add(touchable);
	}

	public void RemoveSingleTouchTarget(FSingleTouchableInterface touchable)
	{
		_targets.Remove(touchable);
		if (_owner == touchable) _owner = null;
	}

	/// <summary>
	/// Only the press, moves and release are passed on. HandleSingleTouchCanceled is never called
	/// by this manager, while Futile's manager calls it when the platform cancels a touch.
	/// </summary>
	public void Update()
	{
		bool down = Input.touchDown;
		FTouch touch = new FTouch();
		touch.position = Input.touchPosition;

		if (down && !_wasDown)
		{
			_owner = null;
			Futile.stage.UpdateDepths();
			List<FSingleTouchableInterface> ordered = new List<FSingleTouchableInterface>(_targets);
			ordered.Sort((p, q) => Depth(q).CompareTo(Depth(p)));
			foreach (FSingleTouchableInterface target in ordered)
			{
				if (_targets.Contains(target) && target.HandleSingleTouchBegan(touch))
				{
					_owner = target;
					break;
				}
			}
		}
		else if (down && _owner != null && touch.position != _lastPosition)
		{
			_owner.HandleSingleTouchMoved(touch);
		}
		else if (!down && _wasDown && _owner != null)
		{
			FSingleTouchableInterface owner = _owner;
			_owner = null;
			owner.HandleSingleTouchEnded(touch);
		}

		_wasDown = down;
		_lastPosition = touch.position;
	}

	private static int Depth(FSingleTouchableInterface target)
	{
		FNode node = target as FNode;
		return node != null ? node._depth : -1;
	}
}

public static class FSoundManager
{
	public static bool isMuted;

	/// <summary>No sound is played: the sound is logged unless muted.</summary>
	public static void PlaySound(string soundName)
	{
		if (!isMuted) Console.Error.WriteLine("Sound: " + soundName);
	}
}

/// <summary>
/// A sprite with an optional label. Enabled makes it take touches itself; TouchBegan, TouchEnded
/// and TouchCanceled let a page forward a touch to it.
/// </summary>
public class FButton : FContainer, FSingleTouchableInterface
{
	public delegate void ButtonSignalDelegate(FButton button);

	public event ButtonSignalDelegate SignalRelease;

	public FAtlasElement upElement;
	public FAtlasElement downElement;
	public bool NotEnableShowDownElement = true;

	protected FSprite _sprite;
	protected FLabel _label;
	protected string _soundName;
	protected bool _isEnabled = true;
	protected bool _isTouchDown;
	protected Rect? _hitRect;

	public FButton(string upElementName) : this(upElementName, upElementName, null)
	{
	}

	public FButton(string upElementName, string downElementName, string soundName)
	{
		upElement = Futile.atlasManager.GetElementWithName(upElementName);
		downElement = Futile.atlasManager.GetElementWithName(downElementName);
		_soundName = soundName;
		_sprite = new FSprite(upElement);
		AddChild(_sprite);
	}

	public FSprite sprite { get { return _sprite; } }

	public float anchorX { get { return _sprite.anchorX; } set { _sprite.anchorX = value; } }
	public float anchorY { get { return _sprite.anchorY; } set { _sprite.anchorY = value; } }

	/// <summary>The sprite's rect unless one was set.</summary>
	public Rect hitRect
	{
		get { return _hitRect ?? _sprite.localRect; }
		set { _hitRect = value; }
	}

	/// <summary>A disabled button shows its down element while NotEnableShowDownElement is set.</summary>
	public bool Enabled
	{
		get { return _isEnabled; }
		set
		{
			_isEnabled = value;
			_sprite.element = !value && NotEnableShowDownElement ? downElement : upElement;
		}
	}

	public FLabel AddLabel(string fontName, string text, Color color)
	{
		_label = new FLabel(fontName, text);
		_label.color = color;
		AddChild(_label);
		return _label;
	}

	public override void HandleAddedToStage()
	{
		Futile.touchManager.AddSingleTouchTarget(this);
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		Futile.touchManager.RemoveSingleTouchTarget(this);
		base.HandleRemovedFromStage();
	}

	public bool TouchBegan(FTouch touch)
	{
		if (!IsAncestryVisible() || !Hit(touch)) return false;
		_isTouchDown = true;
		_sprite.element = downElement;
		return true;
	}

	public void TouchEnded(FTouch touch)
	{
		if (!_isTouchDown) return;
		_isTouchDown = false;
		_sprite.element = upElement;
		if (Hit(touch))
		{
			if (_soundName != null) FSoundManager.PlaySound(_soundName);
			if (SignalRelease != null) SignalRelease(this);
		}
	}

	public void TouchCanceled(FTouch touch)
	{
		_isTouchDown = false;
		_sprite.element = upElement;
	}

	public bool HandleSingleTouchBegan(FTouch touch)
	{
		return _isEnabled && TouchBegan(touch);
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
		_sprite.element = Hit(touch) ? downElement : upElement;
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		TouchEnded(touch);
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		TouchCanceled(touch);
	}

	private bool Hit(FTouch touch)
	{
		Vector2 local;
		return screenConcatenatedMatrix.InverseTransform(touch.position, out local) && hitRect.Contains(local);
	}
}
