/*
 * A sprite subclass with an empty constructor and no behaviour of its own.
 */
using UnityEngine;

public class CDottedLine : FSprite
{
	public CDottedLine()
	{

	}
}
