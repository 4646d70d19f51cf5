/*
 * Plays world 6's portal levels with drawn lines and checks each portal's Active and Effect flags,
 * the point count of the level's CPointPath, and whether "Well Done" shows. Portals are taken in
 * draw order from the visible nodes, so which index is which portal differs between the two
 * levels.
 */
using System.Linq;
using Xunit;

/// <summary>World 6: lines through portals, drawn with touches on levels 6-1 and 6-2.</summary>
public class PortalTests
{
	[Fact]
	public void ALineEndsInAPortalsRoomAndANewOneFromTheOtherPortalFinishesTheLevel()
	{
		Play.Start();
		Play.State.SetLevelMark(6, 1, MarkType.None);
		Play.OpenLevel(6, 1);
		// On level 6-1 the right portal comes first in draw order.
		CPortal right = Portals()[0], left = Portals()[1];

		Play.Draw(420, 310, 70, 310);
		Assert.True(left.Active && !left.Effect, Host.Screen());
		Assert.True(right.Effect && !right.Active);
		Assert.False(Play.Shows("Well Done"));

		Play.Draw(730, 170, 380, 170);
		Assert.True(Play.Shows("Well Done"), Host.Screen());
	}

	[Fact]
	public void LinesStartOutsidePortalRoomsAndBarsGoOnFromTheOtherPortalAndTrimBackToIt()
	{
		Play.Start();
		Play.State.SetLevelMark(6, 2, MarkType.None);
		Play.OpenLevel(6, 2);
		CPortal left = Portals()[0], right = Portals()[1];
		CPointPath path = Play.Nodes().OfType<CPointPath>().First();

		Play.Draw(705, 200, 380, 200);
		Play.Draw(292, 200, 150, 200);
		// Neither of these lines is kept: the path still has zero points.
		Assert.Equal(0, path.GetPointCount());

		Play.Draw(380, 170, 70, 170);
		int firstLine = path.GetPointCount();
		Assert.True(left.Active);
		Play.Draw(70, 200, 380, 200);
		// The count is unchanged, so this line added no points of its own.
		Assert.Equal(firstLine, path.GetPointCount());

		// A loop in the right portal's room that closes on its own first point trims the new line away.
		Play.Draw(720, 200, 720, 160, 680, 160, 680, 230, 720, 230, 720, 199);
		Assert.Equal(firstLine, path.GetPointCount());
		Assert.True(left.Active && !right.Active, Host.Screen());

		Play.Draw(705, 285, 380, 285);
		Assert.True(Play.Shows("Well Done"), Host.Screen());
	}

	private static CPortal[] Portals()
	{
		return Play.Nodes().OfType<CPortal>().ToArray();
	}
}
