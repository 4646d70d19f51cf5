using UnityEngine;

/// <summary>
/// One portal of a level: Active marks the portal the line last came through, Effect the portals to
/// go on from; each shows on its own sprite.
/// </summary>
public class CPortal : FContainer
{
	private readonly FSprite _spriteStart;
	private readonly FSprite _spriteFull;

	public CPortal(float x, float y, string portalElement, string startElement, string fullElement)
	{
		this.x = x;
		this.y = y;

		AddChild(new FSprite(portalElement));

		_spriteFull = new FSprite(fullElement);
		_spriteFull.isVisible = false;
		AddChild(_spriteFull);

		_spriteStart = new FSprite(startElement);
		_spriteStart.isVisible = false;
		AddChild(_spriteStart);
	}

	public bool Active
	{
		get { return _spriteStart.isVisible; }
		set { _spriteStart.isVisible = value; }
	}

	public bool Effect
	{
		get { return _spriteFull.isVisible; }
		set { _spriteFull.isVisible = value; }
	}

	/// <summary>
	/// True when the point lies on the portal's sprite.
	/// </summary>
	public bool Hit(Vector2 point)
	{
		FSprite sprite = (FSprite)GetChildAt(0);
		return RMath.IsInBox(new Vector2(x + sprite.localRect.xMin, y + sprite.localRect.yMin), new Vector2(x + sprite.localRect.xMax, y + sprite.localRect.yMax), point);
	}
}
