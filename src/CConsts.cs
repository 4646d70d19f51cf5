/*
 * Shared colours and a back-button position. CBar uses Tyrkies, Purple and Blue to mark lock and
 * key pairs 1 to 3.
 */
using UnityEngine;

public class CConsts
{
	public static Color
		Yellow = new Color(1.0f, 1.0f, 45f / 255f),
		Green = new Color(80f / 255f, 210f / 255f, 0f),
		Blue = new Color(0.21568628f, 0.21568628f, 1f),
		Purple = new Color(0.84313726f, 0.19607843f, 0.98039216f),
		Red = new Color(0.98039216f, 0.19607843f, 0.19607843f),
		Tyrkies = new Color(0.2f, 0.8235294f, 0.98039216f);

	public static Vector2 posButtonBack = new Vector2(19f, 20f);
}
