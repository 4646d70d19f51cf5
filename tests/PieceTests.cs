/*
 * Tests single game pieces and helpers on the running game: most tests start the game with
 * Play.Start, add a piece over the menu, run frames through Host, then check what shows, which
 * release handlers fired, or the quads in the stage's render layer. The path-sprite tests read
 * geometry straight from Futile.stage.renderLayer.vertices through HasQuad, which matches each
 * quad as four vertices around the horizontal line at PathY. The math and time-string tests use no
 * stage at all. Each test builds its own pieces, but all of them share the game's static state, so
 * steps inside a test must run in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Pieces a caller uses, put on the stage over the main menu and touched through Host.</summary>
public class PieceTests
{
	/// <summary>
	/// Every path point lies on this one y, so each chalk quad is axis-aligned and HasQuad can
	/// match its corners at PathY plus or minus the half height.
	/// </summary>
	private const float PathY = 333.3f;

	/// <summary>
	/// Three disabled world buttons start at the same spot; setting ItemsSpace to 300 afterwards
	/// spreads them 300 apart, one per page, so page 1 of 3 is current at first.
	/// </summary>
	[Fact]
	public void ScrollHolderTurnsPagesByArrowsAndFlickWithItsDotsPassesATapToTheItemShownAndKeepsItemsOnTheirPages()
	{
		Play.Start();
		CScrollHolder holder = new CScrollHolder();
		int released = 0;
		for (int i = 1; i <= 3; i++)
		{
			// Disabled as the world cards are: the holder forwards taps to them.
			FButton item = new FButton("buttonWorld" + i + "_normal") { x = 400f, y = 240f, Enabled = false };
			// A fresh local on each pass, so each handler records its own page; capturing i would
			// record 4 for every button, the value i has after the loop.
			int page = i;
			item.SignalRelease += b => released = page;
			holder.AddItem(item);
		}
		// Set after the items are added: each moves to its own page.
		holder.ItemsSpace = 300f;
		Futile.stage.AddChild(holder);
		Host.Frames(2);
		Assert.Equal(1, Play.FullDot(3));
		// The third item starts two pages away, so it is not among the visible nodes yet.
		Assert.False(Play.Shows("buttonWorld3_normal"));

		// The next arrow moves one page and centres item 2 at x 400, checked to within 2 units.
		Play.Tap("buttonWorldSelectNext_normal");
		Assert.Equal(2, Play.FullDot(3));
		Assert.Equal(400.0, CentreX("buttonWorld2_normal"), 2.0);

		// A 60-unit drag to the left turns to the next page; the wait lets the slide end before
		// the dots and the centre are read.
		Host.Drag(new Vector2(500f, 420f), new Vector2(440f, 420f));
		Host.Wait(1.5f);
		Assert.Equal(3, Play.FullDot(3));
		Assert.Equal(400.0, CentreX("buttonWorld3_normal"), 2.0);
		Assert.True(Play.Shows("buttonWorldSelectNext_over"), "the right arrow is off on the last page");

		// The items are disabled, so item 3's handler firing on this tap shows the holder passed
		// the tap to the item on the current page.
		Host.Tap(400f, 260f);
		Assert.Equal(3, released);

		// Back on page 2, removing index 1 takes item 2 out; item 3 must then be centred at x 400
		// after one frame.
		Play.Tap("buttonWorldSelectPrevious_normal");
		holder.RemoveItem(1);
		Host.Frames(1);
		Assert.Equal(400.0, CentreX("buttonWorld3_normal"), 2.0);
	}

	/// <summary>
	/// Nine points from 100 to 180, a segment end at 300, then four points from 310 to 340;
	/// removing the last stroke must leave nine points ending at 180.
	/// </summary>
	[Fact]
	public void PathSprite3RemovesTheLastStrokeBackToTheEndOfTheOneBefore()
	{
		Play.Start();
		CPathSprite3 path = new CPathSprite3("Images/imgChalkLine");
		Futile.stage.AddChild(path);
		for (float x = 100f; x < 190f; x += 10f) path.AddPoint(new Vector2(x, PathY));
		path.AddSegmentEnd(new Vector2(300f, PathY));
		for (float x = 310f; x < 350f; x += 10f) path.AddPoint(new Vector2(x, PathY));

		path.RemovePointSegmentLast();
		Host.Frames(1);

		Assert.Equal(9, path.GetPointCount());
		Assert.Equal(new Vector2(180f, PathY), path.GetLastPoint());

		// A path that starts with a stroke end takes it back.
		path.RemoveAllPoints();
		// With only a segment end in the path, RemovePointLast must leave zero points.
		path.AddSegmentEnd(new Vector2(100f, PathY));
		path.RemovePointLast();
		Assert.Equal(0, path.GetPointCount());
	}

	[Fact]
	public void ComponentBarShowsItsPartsAndLetsATapThroughToAButtonBeneath()
	{
		Play.Start();
		int released = 0;
		FButton beneath = new FButton("imgClose") { x = 720f, y = 300f };
		beneath.SignalRelease += b => released++;
		Futile.stage.AddChild(beneath);
		Futile.stage.AddChild(new CComponentBar { x = 720f, y = 300f });
		Host.Frames(1);

		Assert.True(Play.Shows("imgCompBar") && Play.Shows("imgCompBarSelector") && Play.Shows("30"));
		Host.Tap(720f, 300f);
		Assert.Equal(1, released);
	}

	[Fact]
	public void TouchlessButtonDeclinesATapThatAPlainButtonBeneathTakes()
	{
		Play.Start();
		int plain = 0, touchless = 0;
		FButton beneath = new FButton("imgClose") { x = 720f, y = 300f };
		beneath.SignalRelease += b => plain++;
		CTouchlessButton above = new CTouchlessButton("imgClose", "imgClose", "ClickSound") { x = 720f, y = 300f };
		above.SignalRelease += b => touchless++;
		Futile.stage.AddChild(beneath);
		Futile.stage.AddChild(above);
		Host.Frames(1);

		Host.Tap(720f, 300f);
		Assert.Equal(0, touchless);
		Assert.Equal(1, plain);
	}

	/// <summary>
	/// Runs once per path type; dynamic binds the point calls at run time, so one body drives each
	/// type.
	/// </summary>
	[Theory]
	[InlineData(typeof(CPathSprite))]
	[InlineData(typeof(CPathSprite2))]
	[InlineData(typeof(CPathSprite3))]
	public void PathSpriteBuildsAQuadPerStepOfEachStrokeAndNoneAcrossASegmentEnd(Type type)
	{
		Play.Start();
		// A copy of the menu's vertices taken before the path exists, to check that adding the
		// path leaves them as they were.
		Vector3[] menu = (Vector3[])Futile.stage.renderLayer.vertices.Clone();
		FSprite path = (FSprite)Activator.CreateInstance(type, "Images/imgChalkLine");
		dynamic points = path;
		Futile.stage.AddChild(path);
		// First stroke 100, 110, 120 ending at 130; second stroke 200 ending at 210. Expected
		// quads: 100-110, 110-120, 120-130 and 200-210.
		for (float x = 100f; x < 130f; x += 10f) points.AddPoint(new Vector2(x, PathY));
		points.AddSegmentEnd(new Vector2(130f, PathY));
		points.AddPoint(new Vector2(200f, PathY));
		points.AddSegmentEnd(new Vector2(210f, PathY));
		Host.Frames(1);
		Assert.True(menu.SequenceEqual(Futile.stage.renderLayer.vertices.Take(menu.Length)), "the quads of the menu drawn before the path were cleared");
		// The second stroke is added while the first is already drawn.
		for (float x = 300f; x <= 320f; x += 10f) points.AddPoint(new Vector2(x, PathY));
		Host.Frames(1);

		// Steps of all three strokes: the first stroke's three, 200-210, and 310-320 from the
		// points added after the first frame.
		foreach (float x in new float[] { 100f, 110f, 120f, 200f, 310f }) Assert.True(HasQuad(x, x + 10f), "no quad from x " + x);
		Assert.True(HasQuad(300f, 310f), "the stroke after the segment end does not start at its first point");
		// Neither gap from a segment end to the next stroke's first point, 130 to 200 or 210 to
		// 300, may be bridged by a quad.
		Assert.False(HasQuad(130f, 200f) || HasQuad(210f, 300f), "a quad joins the strokes across a segment end");

		// A stroke end taken back at once leaves the line to go on from the point before it.
		points.AddSegmentEnd(new Vector2(330f, PathY));
		// The end at 330 is added and removed at once; adding 330 and 340 afterwards must still
		// yield a 330-340 quad.
		points.RemovePointLast();
		Host.Frames(1);
		points.AddPoint(new Vector2(330f, PathY));
		points.AddPoint(new Vector2(340f, PathY));
		Host.Frames(1);
		Assert.True(HasQuad(330f, 340f), "the line breaks where the stroke end was taken back");
	}

	/// <summary>
	/// Only the first two path types. Inserting 105 at index 1 splits 100-110 into 100-105 and
	/// 105-110, and the segment end, now at index 4, must still break 130 to 300.
	/// </summary>
	[Theory]
	[InlineData(typeof(CPathSprite))]
	[InlineData(typeof(CPathSprite2))]
	public void PathSpriteRebuildsTheStrokesAroundAPointInsertedBeforeAStrokeEnd(Type type)
	{
		Play.Start();
		FSprite path = (FSprite)Activator.CreateInstance(type, "Images/imgChalkLine");
		dynamic points = path;
		Futile.stage.AddChild(path);
		for (float x = 100f; x < 130f; x += 10f) points.AddPoint(new Vector2(x, PathY));
		points.AddSegmentEnd(new Vector2(130f, PathY));
		for (float x = 300f; x <= 320f; x += 10f) points.AddPoint(new Vector2(x, PathY));
		Host.Frames(1);

		points.AddPointAtIndex(new Vector2(105f, PathY), 1);
		Host.Frames(1);

		Assert.True(HasQuad(100f, 105f) && HasQuad(105f, 110f), "the quads around the inserted point are not rebuilt");
		Assert.True(HasQuad(120f, 130f) && !HasQuad(130f, 300f), "the stroke end did not move with its point");
	}

	[Fact]
	public void LinePointDistSqrIsTheSquaredDistanceOnEitherSide()
	{
		// The point (1, 2) lies 2 off the segment along the x axis, so the result is 4; the
		// mirrored point (1, -2) must give the same value.
		Assert.Equal(4.0, RMath.LinePointDistSqr(new Vector2(0f, 0f), new Vector2(4f, 0f), new Vector2(1f, 2f)), 3);
		Assert.Equal(4.0, RMath.LinePointDistSqr(new Vector2(0f, 0f), new Vector2(4f, 0f), new Vector2(1f, -2f)), 3);
	}

	/// <summary>
	/// A square listed clockwise, the same square counter-clockwise, and a concave five-vertex
	/// outline notched at (2, 1); n vertices need n - 2 triangles.
	/// </summary>
	[Theory]
	[InlineData(new float[] { 0, 0, 0, 4, 4, 4, 4, 0 })]
	[InlineData(new float[] { 0, 0, 4, 0, 4, 4, 0, 4 })]
	[InlineData(new float[] { 0, 0, 4, 0, 4, 4, 2, 1, 0, 4 })]
	public void TriangulatorCoversThePolygonWithClockwiseTriangles(float[] xy)
	{
		Vector2[] polygon = new Vector2[xy.Length / 2];
		for (int i = 0; i < polygon.Length; i++) polygon[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);

		int[] indices = new CMathTriangulator(polygon).Triangulate();

		Assert.Equal(3 * (polygon.Length - 2), indices.Length);
		float covered = 0f;
		for (int i = 0; i < indices.Length; i += 3)
		{
			float area = Area(polygon[indices[i]], polygon[indices[i + 1]], polygon[indices[i + 2]]);
			// Area is negative for clockwise order with y up, so every triangle must come out
			// negative whatever the input winding.
			Assert.True(area < 0f, "triangle " + i / 3 + " is not clockwise");
			// Subtracting the negative areas sums their sizes; the total must match the polygon's
			// absolute area, 16 for either square.
			covered -= area;
		}
		Assert.Equal(Math.Abs(Area(polygon)), covered, 3);
	}

	/// <summary>
	/// 3725.5 s is 1 h 2 min 5.5 s; 59.94 s has no hour part and shows 0 minutes and 59.9 s at one
	/// decimal.
	/// </summary>
	[Theory]
	[InlineData(3725.5f, "1h 2m 5.5s")]
	[InlineData(59.94f, "0m 59.9s")]
	public void TimeStringShowsHoursOnlyWhenThereIsOne(float seconds, string shown)
	{
		Assert.Equal(shown, seconds.FloatToTimeStr());
	}

	private static float CentreX(string name)
	{
		// Screen rectangle of the topmost visible node with that name, taken to its centre x.
		Rect rect = Host.ScreenRect(Play.Find(name));
		return rect.x + rect.width / 2f;
	}

	/// <summary>Whether the stage's render layer holds the chalk quad from x1 to x2 along the path line.</summary>
	private static bool HasQuad(float x1, float x2)
	{
		Vector3[] v = Futile.stage.renderLayer.vertices;
		// Corners are sought 7.5 above and below PathY, a quad 15 units tall.
		float half = 7.5f;
		// Vertices are read four at a time as x1 low, x1 high, x2 high, x2 low; i + 3 keeps the
		// last read in range.
		for (int i = 0; i + 3 < v.Length; i += 4)
		{
			if (Near(v[i], x1, PathY - half) && Near(v[i + 1], x1, PathY + half) && Near(v[i + 2], x2, PathY + half) && Near(v[i + 3], x2, PathY - half)) return true;
		}
		return false;
	}

	private static bool Near(Vector3 v, float x, float y)
	{
		// Tolerance 0.01 on x and y; z is not compared.
		return Math.Abs(v.x - x) < 0.01f && Math.Abs(v.y - y) < 0.01f;
	}

	private static float Area(params Vector2[] p)
	{
		float a = 0f;
		// Shoelace sum with j trailing i and wrapping from the last vertex; (0,0), (4,0), (0,4)
		// gives 16 / 2 = 8, positive for counter-clockwise order.
		for (int i = 0, j = p.Length - 1; i < p.Length; j = i++) a += p[j].x * p[i].y - p[i].x * p[j].y;
		return a / 2f;
	}
}
