using System.Collections.Generic;

/// <summary>
/// A trophy sprite that is kept above the other nodes of its container.
/// </summary>
public class CPrizeSprite : FSprite
{
	public static void MoveAllToTop(FContainer container)
	{
		List<FNode> children = new List<FNode>();
		for (int i = 0; i < container.GetChildCount(); i++)
		{
			children.Add(container.GetChildAt(i));
		}
		foreach (FNode child in children)
		{
			if (child is CPrizeSprite)
			{
				child.MoveToTop();
			}
		}
	}
}
