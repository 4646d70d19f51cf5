using UnityEngine;

/// <summary>
/// Where a path point lies: in a bar, or in the room of a portal.
/// </summary>
public static class CPointPathHelper
{
	/// <summary>
	/// The bar whose box holds the point, or null.
	/// </summary>
	public static CBar InBar(Vector2 pos, CLevel level)
	{
		for (int i = 0; i < level.GetChildCount(); i++)
		{
			CBar bar = (CBar)level.GetChildAt(i);
			if (RMath.PointInBox(bar.From, bar.To, bar.Width, pos))
			{
				return bar;
			}
		}
		return null;
	}

	/// <summary>
	/// The portal in the same room as the point, or null. As for the honours star, the point is in
	/// the room when the line from it to the portal crosses no bar.
	/// </summary>
	public static CPortal InRoomPortal(Vector2 pos, CPortals portals, CLevel level)
	{
		for (int p = 0; p < portals.GetChildCount(); p++)
		{
			CPortal portal = (CPortal)portals.GetChildAt(p);
			bool crossed = false;
			for (int i = 0; i < level.GetChildCount() && !crossed; i++)
			{
				CBar bar = (CBar)level.GetChildAt(i);
				crossed = RMath.RayToLineSegmentIntersection(pos.x, pos.y, portal.x, portal.y, bar.From.x, bar.From.y, bar.To.x, bar.To.y);
			}
			if (!crossed)
			{
				return portal;
			}
		}
		return null;
	}
}
