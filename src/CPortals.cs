using UnityEngine;

/// <summary>
/// The portals of a level, each a child CPortal made with the same portal, start-mark and
/// full-portal images.
/// </summary>
public class CPortals : FContainer
{
	private readonly string _portalElement;
	private readonly string _startElement;
	private readonly string _fullElement;

	public CPortals(string portalElement, string startElement, string fullElement)
	{
		_portalElement = portalElement;
		_startElement = startElement;
		_fullElement = fullElement;
	}

	public void AddPortal(float x, float y)
	{
		AddChild(new CPortal(x, y, _portalElement, _startElement, _fullElement));
	}

	/// <summary>
	/// Sets the portals of a newly loaded level to their start: none active, none shown to go on
	/// from.
	/// </summary>
	public void UpdatePortals(CLevel level)
	{
		for (int i = 0; i < GetChildCount(); i++)
		{
			CPortal portal = (CPortal)GetChildAt(i);
			portal.Active = false;
			portal.Effect = false;
		}
	}

	/// <summary>
	/// Adds every portal to the container, in order, on top of what it holds.
	/// </summary>
	public void AddPortalsToContainer(FContainer container)
	{
		for (int i = GetChildCount(); i > 0; i--)
		{
			container.AddChild(GetChildAt(0));
		}
	}

	/// <summary>
	/// The portal whose sprite holds the point, or null.
	/// </summary>
	public CPortal HitPortals(Vector2 point)
	{
		for (int i = 0; i < GetChildCount(); i++)
		{
			CPortal portal = (CPortal)GetChildAt(i);
			if (portal.Hit(point))
			{
				return portal;
			}
		}
		return null;
	}

	public void SetPortalsActive(bool active)
	{
		for (int i = 0; i < GetChildCount(); i++)
		{
			((CPortal)GetChildAt(i)).Active = active;
		}
	}

	/// <summary>
	/// True when any portal is active.
	/// </summary>
	public bool GetPortalsActive()
	{
		for (int i = 0; i < GetChildCount(); i++)
		{
			if (((CPortal)GetChildAt(i)).Active)
			{
				return true;
			}
		}
		return false;
	}
}
