/*
 * A bar in a level is a container whose sprite spans From to To. Depending on its type it also
 * holds a marker sprite or a double-line holder. Press and Release drag one end of the bar, or the
 * whole bar, on a grid. Pass is fed stroke segments and moves the status between None, First, OK,
 * Error and Locked, which can also release a key's lock partner and advance a twin bar. Redraw
 * turns status changes into colours and image swaps, and LoadBar and SaveBar convert a bar to and
 * from a comma-separated line.
 */
using System;
using System.Globalization;
using UnityEngine;

public class CBar : FContainer
{
	private enum BarFocusTypes
	{
		None, start, end, center
	}

	public enum BarStatusTypes
	{
		None, OK, First, Error, Locked
	}

	public enum BarTypes
	{
		Normal, OneDir, DobbelInvDir, Key, Lock
	}

	private readonly float
		_barWidth = 10f;

	private Vector2
		_barFrom,
		_barTo;

	/// <summary>
	/// These are the ends of the bar rectangle's two long sides, edge 1 and edge 2. UpdateLineInfo
	/// rebuilds them whenever From or To changes, and Pass tests each segment against both.
	/// </summary>
	private Vector2
		_barFromWidth1,
		_barToWidth1,
		_barFromWidth2,
		_barToWidth2;

	private BarFocusTypes _barFocus;
	private BarTypes _barType;
	private int _barPair;
	private BarStatusTypes
		_barStatus,
		_barStatusOld;

	/// <summary>
	/// These record whether the last accepted segment crossed edge 1 or edge 2. Pass marks an Error
	/// when a segment leaves the bar through an edge that the previous one crossed.
	/// </summary>
	private bool
		_barEdgePassed1, _barEdgePassed2;

	private FSprite
		_barSprite,
		_auxSprite;

	private CBarDbl _auxHolderBarDbl;

	/// <summary>
	/// Press snaps positions to multiples of these steps by truncating. For example, x 23.7 with
	/// GridX 5 gives (int)4.74 * 5 = 20, and negative values truncate toward zero.
	/// </summary>
	public static float
		GridX = 5.0f,
		GridY = 5.0f;

	private FAtlasElement
		_barAtlasElemLocked,
		_barAtlasElemUnlocked;

	/// <summary>
	/// For a Key bar, this is the bar whose Locked status Pass resets to None when the key is
	/// entered.
	/// </summary>
	private CBar _barPartner;

	/// <summary>
	/// Pass advances this bar when a segment enters this bar and leaves it OK or First. How it
	/// advances depends on the twin's own type.
	/// </summary>
	public CBar TwinPartner;
	public bool TwinEnabled;

	// Level
	public CLevel Level;

	/// <summary>
	/// Builds the sprites for the bar type, then places the container at barFrom and rotates it
	/// toward barTo. Children therefore lie along local x, from 0 to the bar length.
	/// </summary>
	public CBar(
		Vector2 barFrom,
		Vector2 barTo,
		float barWidth = 10.0f,
		BarTypes barType = BarTypes.Normal,
		bool twinEnabled = false)
	{
		this._barFrom = barFrom;
		this._barTo = barTo;
		this._barWidth = barWidth;
		this._barType = barType;

		this.TwinPartner = null;
		this.TwinEnabled = twinEnabled;

		this._barSprite = new FSprite("imgBarNormal200");
		this.AddChild(this._barSprite);

		if (this._barType == BarTypes.DobbelInvDir)
		{
			this._auxHolderBarDbl = new CBarDbl();
			this.AddChild(this._auxHolderBarDbl);
		}

		if (barType == BarTypes.OneDir)
		{
			this._auxSprite = new FSprite("imgBarArrow");
			this.AddChild(this._auxSprite);
		}

		if (barType == BarTypes.Key)
		{
			this._auxSprite = new FSprite("imgWhiteKey");
			this._auxSprite.rotation = RMath.Vector2AngleDeg(barFrom, barTo) + 45;

			// The key sprite normally sits at the bar angle plus 45 degrees. For bars whose y
			// falls as x rises, it is turned by 135 degrees instead and mirrored vertically.
			if (barFrom.x != barTo.x)
			{
				if ((barFrom.x < barTo.x && barFrom.y > barTo.y) || (barTo.x < barFrom.x && barTo.y > barFrom.y))
				{
					this._auxSprite.rotation = RMath.Vector2AngleDeg(barFrom, barTo) + 135;
					this._auxSprite.scaleY = -1.0f;
				}
			}

			this.AddChild(this._auxSprite);
		}

		if (barType == BarTypes.Lock)
		{
			this._barAtlasElemLocked = Futile.atlasManager.GetElementWithName("imgWhiteLock");
			this._barAtlasElemUnlocked = Futile.atlasManager.GetElementWithName("imgWhiteLockOpen");

			this._auxSprite = new FSprite(this._barAtlasElemLocked);
			this._auxSprite.rotation = RMath.Vector2AngleDeg(barFrom, barTo);
			this.AddChild(this._auxSprite);

			this._barStatus = BarStatusTypes.Locked;
		}

		if (twinEnabled)
		{
			this._auxSprite = new FSprite("imgTwinlines");
			this._auxSprite.scale = 0.8f;
			this.AddChild(this._auxSprite);
		}

		this.x = barFrom.x;
		this.y = barFrom.y;
		// The sprite is the bar length plus one width, and its anchor sits half a width from its
		// left end, so it overhangs each endpoint by half a width. For example, From (0,0), To
		// (100,0) and width 10 give a sprite 110 wide with anchorX 5/110.
		this._barSprite.width = (barTo - barFrom).magnitude + this._barWidth;
		this._barSprite.height = barWidth;
		this.rotation = -RMath.Vector2AngleDeg(barFrom, barTo);

		this._barSprite.anchorX = (this._barWidth * 0.5f) / this._barSprite.width;
		this._barSprite.anchorY = 0.5f;

		if (this._auxSprite != null)
		{
			this._auxSprite.anchorX = 0.5f;
			this._auxSprite.anchorY = 0.4f;
			// (sprite width - width) / 2 is half the From-To distance, so the marker sits at the
			// bar's midpoint.
			this._auxSprite.x = (this._barSprite.width - barWidth) * 0.5f;

			if ((this._barType == BarTypes.Lock) || (this._barType == BarTypes.Key))
			{
				this._auxSprite.color = Color.yellow;
			}
		}

		if (this._auxHolderBarDbl != null)
		{
			this._auxHolderBarDbl.x = (this._barSprite.width - barWidth) * 0.5f;
		}

		UpdateLineInfo();
	}

	#region Properties

	public Vector2 From
	{
		get { return this._barFrom; }

		// Unlike To, changing From also moves the container, because its origin sits at From.
		// Setting the same value does nothing.
		set
		{
			if (this._barFrom != value)
			{
				this._barFrom = value;
				this._barSprite.width = (this._barTo - this._barFrom).magnitude + this._barWidth;
				this.rotation = -RMath.Vector2AngleDeg(this._barFrom, this._barTo);
				this.x = From.x;
				this.y = From.y;

				this._barSprite.anchorX = (this._barWidth * 0.5f) / this._barSprite.width;

				if (this._auxSprite != null)
				{
					this._auxSprite.x = (this._barSprite.width - this._barWidth) * 0.5f;
				}

				UpdateLineInfo();
			}
		}
	}

	public Vector2 To
	{
		get { return this._barTo; }

		set
		{
			if (this._barTo != value)
			{
				this._barTo = value;
				this._barSprite.width = (this._barTo - this._barFrom).magnitude + this._barWidth;
				this.rotation = -RMath.Vector2AngleDeg(this._barFrom, this._barTo);

				this._barSprite.anchorX = (this._barWidth * 0.5f) / this._barSprite.width;

				if (this._auxSprite != null)
				{
					this._auxSprite.x = (this._barSprite.width - this._barWidth) * 0.5f;
				}

				UpdateLineInfo();
			}
		}
	}

	public float Width
	{
		get { return this._barWidth; }
	}

	#endregion

	public Vector2 Center()
	{
		return this._barFrom + ((this._barTo - this._barFrom) * 0.5f);
	}

	/// <summary>
	/// Pushes both ends out along the bar by half a width, then half a width to each side. For
	/// example, From (0,0), To (100,0) and width 10 give edge 1 (-5,5)-(105,5) and edge 2
	/// (-5,-5)-(105,-5).
	/// </summary>
	private void UpdateLineInfo()
	{
		Vector2 offset = (this._barTo - this._barFrom).normalized * this._barWidth * 0.5f;
		Vector2 normalVector = new Vector2(-offset.y, offset.x);

		//----
		Vector2 barFromEx = new Vector2(this._barFrom.x - offset.x, this._barFrom.y - offset.y);
		Vector2 barToEx = new Vector2(this._barTo.x + offset.x, this._barTo.y + offset.y);

		//----
		this._barFromWidth1 = new Vector2(barFromEx.x + normalVector.x, barFromEx.y + normalVector.y);
		this._barToWidth1 = new Vector2(barToEx.x + normalVector.x, barToEx.y + normalVector.y);
		this._barFromWidth2 = new Vector2(barFromEx.x - normalVector.x, barFromEx.y - normalVector.y);
		this._barToWidth2 = new Vector2(barToEx.x - normalVector.x, barToEx.y - normalVector.y);
	}

	/// <summary>
	/// Only Lock and Key bars recolour their marker. Pairs 1 to 3 get the CConsts colours, 4 to 6
	/// get black and any other value gets yellow, so a key and its lock can share a colour.
	/// </summary>
	public int Pair
	{
		get { return this._barPair; }

		set
		{
			if (this._barPair != value)
			{
				this._barPair = value;

				if ((this._barType == BarTypes.Lock) || (this._barType == BarTypes.Key))
				{
					switch (this._barPair)
					{
					case 1:
						this._auxSprite.color = CConsts.Tyrkies;
						break;
					case 2:
						this._auxSprite.color = CConsts.Purple;
						break;
					case 3:
						this._auxSprite.color = CConsts.Blue;
						break;
					case 4:
						this._auxSprite.color = new Color(0.0f, 0.0f, 0.0f);
						break;
					case 5:
						this._auxSprite.color = new Color(0.0f, 0.0f, 0.0f);
						break;
					case 6:
						this._auxSprite.color = new Color(0.0f, 0.0f, 0.0f);
						break;
					default:
						Debug.Log("Default");
						this._auxSprite.color = new Color(1.0f, 1.0f, 0.0f);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Visuals change only when the status differs from the one seen on the previous Redraw, after
	/// which the new status is recorded. Setting BarStatus alone shows nothing until the next
	/// redraw.
	/// </summary>
	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		//----
		if (this._barType == BarTypes.DobbelInvDir)
		{
			if (this._barStatusOld != this._barStatus)
			{
				if (this._barStatus == BarStatusTypes.First)
				{
					this._auxHolderBarDbl.SetStatus(this._barStatus);
				}
				else if (this._barStatus == BarStatusTypes.None)
				{
					this._auxHolderBarDbl.SetStatus(this._barStatus);
				}
				else if (this._barStatus == BarStatusTypes.Error)
				{
					this._auxHolderBarDbl.SetStatus(this._barStatus);
				}
				else
				{
					this._auxHolderBarDbl.SetStatus(this._barStatus);
				}
			}
		}

		//----
		if (this._barType == BarTypes.Lock)
		{
			if (this._barStatusOld != this._barStatus)
			{
				if (this._barStatus == BarStatusTypes.Locked)
				{
					this._auxSprite.element = this._barAtlasElemLocked;
				}
				else if (this._barStatus == BarStatusTypes.None)
				{
					this._auxSprite.element = this._barAtlasElemUnlocked;
				}
			}
		}

		//----
		if (this._barStatus != this._barStatusOld)
		{
			// The bar is white by default, yellow for First, green for OK and red for Error. A
			// twin bar tints its twin marker too, and a OneDir arrow then copies the bar colour.
			this._barSprite.color = Color.white;

			if (this._barStatus == BarStatusTypes.First)
			{
				this._barSprite.color = Color.yellow;
			}

			//----
			if (this.TwinEnabled)
			{

				if (this._barStatus != BarStatusTypes.Error)
				{
					this._barSprite.color = Color.white;
					this._auxSprite.color = Color.white;
				}

				if (this._barStatus == BarStatusTypes.OK)
				{
					this._barSprite.color = Color.green;
					this._auxSprite.color = Color.green;
				}

				if (this._barStatus == BarStatusTypes.Error)
				{
					this._barSprite.color = Color.red;
					this._auxSprite.color = Color.red;
				}
			}

			//----
			if (this._barStatus == BarStatusTypes.OK)
			{
				this._barSprite.color = Color.green;
			}

			if (this._barStatus == BarStatusTypes.Error)
			{
				this._barSprite.color = Color.red;
			}
		}

		//----
		if (this._barStatus != this._barStatusOld)
		{
			if (this._auxSprite != null && this._barType == BarTypes.OneDir)
			{
				this._auxSprite.color = this._barSprite.color;
			}
		}

		//----
		this._barStatusOld = this._barStatus;
		base.Redraw(shouldForceDirty, shouldUpdateDepth);
	}

	/// <summary>
	/// Called with the touch position while the touch is held. The first call picks a focus: the
	/// whole bar, then the start zone, then the end zone, with later matches winning. Each call
	/// moves the focused part, snapped to the grid, and the method returns whether anything has
	/// focus until Release.
	/// </summary>
	public bool Press(float x, float y)
	{
		if (this._barFocus == BarFocusTypes.None)
		{
			if (RMath.PointInBox(this._barFrom, this._barTo, this._barWidth, new Vector2(x, y)))
			{
				this._barFocus = BarFocusTypes.center;
			}

			// Start
			Vector2 offsetEndZone = (this._barTo - this._barFrom).normalized * 20;
			Vector2 offsetHalfWidth = (this._barTo - this._barFrom).normalized * this._barWidth * 0.5f;

			if (RMath.PointInBox(this._barFrom - offsetHalfWidth, this._barFrom + offsetEndZone, this._barWidth, new Vector2(x, y)))
			{
				this._barFocus = BarFocusTypes.start;
			}

			// End
			if (RMath.PointInBox(this._barTo + offsetHalfWidth, this._barTo - offsetEndZone, this._barWidth, new Vector2(x, y)))
			{
				this._barFocus = BarFocusTypes.end;
			}
		}

		//----
		if (this._barFocus == BarFocusTypes.start)
		{
			x = (int)(x / GridX) * GridX;
			y = (int)(y / GridY) * GridY;

			this.From = new Vector2(x, y);
		}

		//----
		if (this._barFocus == BarFocusTypes.end)
		{
			x = (int)(x / GridX) * GridX;
			y = (int)(y / GridY) * GridY;

			this.To = new Vector2(x, y);
		}

		//----
		if (this._barFocus == BarFocusTypes.center)
		{
			x = (int)(x / GridX) * GridX;
			y = (int)(y / GridY) * GridY;

			// The bar moves in whole grid steps from its current centre, so both ends shift alike
			// and its length is kept. For example, centre x 50 and a snapped touch at x 65 give dx
			// 15.
			Vector2 currentPos = this._barFrom + ((this._barTo - this._barFrom) * 0.5f);

			float
				dx = ((int)((x - currentPos.x) / GridX)) * GridX,
				dy = ((int)((y - currentPos.y) / GridY)) * GridY;

			this.From = this._barFrom + new Vector2(dx, dy);
			this.To = this._barTo + new Vector2(dx, dy);
		}

		return this._barFocus != BarFocusTypes.None;
	}

	/// <summary>
	/// Judges one stroke segment against the bar and updates its status. The returned value is
	/// false on every path, so callers read the outcome through BarStatus, StatusOk or StatusError.
	/// </summary>
	public bool Pass(Vector2 from, Vector2 to)
	{
		bool result = false;

		//----
		if (this._barStatus == BarStatusTypes.Error)
		{
			return result;
		}

		//----
		byte boxResult = RMath.PointInBox2(this._barFrom, this._barTo, this._barWidth, from, to);
		bool
			boxFrom = false,
			boxTo = false;

		// Bits 0x01 and 0x02 of the box test become boxFrom and boxTo. Only segments with exactly
		// one of these set go on, so a segment wholly inside or wholly outside changes nothing.
		if ((boxResult & 0x01) == 0x01)
		{
			boxFrom = true;
		}

		if ((boxResult & 0x02) == 0x02)
		{
			boxTo = true;
		}

		if ((!boxFrom && !boxTo) || (boxFrom && boxTo))
		{
			return result;
		}

		//----
		bool
			crossed1 = RMath.RayToLineSegmentIntersection(from.x, from.y, to.x, to.y, this._barFromWidth1.x, this._barFromWidth1.y, this._barToWidth1.x, this._barToWidth1.y),
			crossed2 = RMath.RayToLineSegmentIntersection(from.x, from.y, to.x, to.y, this._barFromWidth2.x, this._barFromWidth2.y, this._barToWidth2.x, this._barToWidth2.y);

		//----
		if (crossed1 || crossed2)
		{
			// The segment crossed edge 1 or edge 2. If the bar is in any status other than None or
			// First, entering again or leaving through an edge the previous segment crossed is an
			// Error.
			if ((this._barStatus != BarStatusTypes.None) && (this._barStatus != BarStatusTypes.First))
			{
				if (boxTo || (boxFrom && ((crossed1 && this._barEdgePassed1) || (crossed2 && this._barEdgePassed2))))
				{
					this._barStatus = BarStatusTypes.Error;
					return result;
				}
			}
		}

		// Entering or leaving the box through neither long edge is an Error.
		if (!crossed1 && !crossed2)
		{
			if (boxFrom || boxTo)
			{
				this._barStatus = BarStatusTypes.Error;
				return result;
			}
		}

		//----
		if (this._barType == BarTypes.Normal)
		{
			// A Normal bar turns OK on any segment that gets this far, whether it is entering or
			// leaving.
			this._barStatus = BarStatusTypes.OK;
		}
		else if (this._barType == BarTypes.OneDir)
		{
			// A OneDir bar counts only entering segments. Crossing edge 2 makes it OK and crossing
			// edge 1 makes it an Error, with edge 1 winning if both are crossed.
			if (boxTo)
			{
				if (crossed1)
				{
					this._barStatus = BarStatusTypes.Error;
				}
				else if (crossed2)
				{
					this._barStatus = BarStatusTypes.OK;
				}
			}
		}
		else if (this._barType == BarTypes.DobbelInvDir)
		{
			if (boxTo)
			{
				// Two separate entries are needed, going None to First to OK. An entry while the
				// bar is already OK was caught as an Error above.
				if (this._barStatus == BarStatusTypes.None)
				{
					this._barStatus = BarStatusTypes.First;
				}
				else if (this._barStatus == BarStatusTypes.First)
				{
					this._barStatus = BarStatusTypes.OK;
				}
			}
		}
		else if (this._barType == BarTypes.Key)
		{
			if ((boxTo) && (this._barStatus == BarStatusTypes.None))
			{
				this._barStatus = BarStatusTypes.OK;

				// Entering a Key also sets a Locked partner to None, so the lock can then be
				// passed like a fresh bar.
				if (this._barPartner != null && this._barPartner.BarStatus == BarStatusTypes.Locked)
				{
					this._barPartner.BarStatus = BarStatusTypes.None;
				}
			}
		}
		else if (this._barType == BarTypes.Lock)
		{
			if (boxTo && this._barStatus == BarStatusTypes.None)
			{
				this._barStatus = BarStatusTypes.OK;
			}
		}

		//----
		if (this.TwinPartner != null)
		{
			// A Normal, OneDir or Lock twin goes from None or Locked to OK. A DobbelInvDir twin
			// advances one step. A Key twin turns OK and unlocks its own partner.
			if ((this._barStatus == BarStatusTypes.OK) || (this._barStatus == BarStatusTypes.First))
			{
				if (boxTo)
				{
					if ((TwinPartner.GetBarType() != BarTypes.Key) && (this.TwinPartner.GetBarType() != BarTypes.DobbelInvDir))
					{
						if ((this.TwinPartner.BarStatus == BarStatusTypes.None) || (this.TwinPartner.BarStatus == BarStatusTypes.Locked))
						{
							this.TwinPartner.BarStatus = BarStatusTypes.OK;
						}
					}

					if (this.TwinPartner.GetBarType() == BarTypes.DobbelInvDir)
					{
						if (this.TwinPartner.BarStatus == BarStatusTypes.First)
						{
							this.TwinPartner.BarStatus = BarStatusTypes.OK;
						}
						else if (this.TwinPartner.BarStatus == BarStatusTypes.None)
						{
							this.TwinPartner.BarStatus = BarStatusTypes.First;
						}
					}
					else if (this.TwinPartner.GetBarType() == BarTypes.Key)
					{
						if ((this.TwinPartner.Partner != null) && (this.TwinPartner.Partner.BarStatus == BarStatusTypes.Locked))
						{
							this.TwinPartner.Partner.BarStatus = BarStatusTypes.None;
						}

						this.TwinPartner.BarStatus = BarStatusTypes.OK;
					}
				}
			}
		}

		this._barEdgePassed1 = crossed1;
		this._barEdgePassed2 = crossed2;

		//----
		return result;
	}

	public void ClearStatus()
	{
		this._barEdgePassed1 = false;
		this._barEdgePassed2 = false;

		this._barStatus = BarStatusTypes.None;

		if (this._barType == BarTypes.Lock)
		{
			this._barStatus = BarStatusTypes.Locked;
		}
	}

	public void Release()
	{
		this._barFocus = BarFocusTypes.None;
	}

	public bool StatusOk()
	{
		return this._barStatus == BarStatusTypes.OK;
	}

	public bool StatusError()
	{
		return this._barStatus == BarStatusTypes.Error;
	}

	public BarStatusTypes BarStatus
	{
		get { return this._barStatus; }
		set { this._barStatus = value; }
	}

	public BarTypes GetBarType()
	{
		return this._barType;
	}

	/// <summary>
	/// Goes through both setters so the sprites and edge corners follow. From is set first, so the
	/// To setter already sees the new From.
	/// </summary>
	public void Move(Vector2 offset)
	{
		this.From += offset;
		this.To += offset;
	}

	public CBar Partner
	{
		get { return this._barPartner; }

		set
		{
			if (value != this._barPartner)
			{
				this._barPartner = value;
			}
		}
	}

	/// <summary>
	/// Parses "type, x1, y1, x2, y2, width[, twin]" and adds offsetY to both y values. Type numbers
	/// 2 to 5 give OneDir, DobbelInvDir, Key and Lock, and any other number gives Normal. For
	/// example, "2, 100.0, 50.0, 200.0, 50.0, 10, 1" with offsetY 20 gives a twin OneDir bar from
	/// (100,70) to (200,70). A missing field or any parse exception, including a null line, returns
	/// null.
	/// </summary>
	public static CBar LoadBar(string line, float offsetY)
	{
		int i;

		// Default values
		Vector2
			pos1 = new Vector2(200, 200),
			pos2 = new Vector2(300, 200);

		int
			barWidth = 10;

		BarTypes
			barType = BarTypes.Normal;

		bool
			twinEnabled = false;

		// Process info
		try
		{
			i = line.IndexOf(",", 0);
			if (i == -1)
			{
				return null;
			}

			// BarType
			int barTypeNumber = Convert.ToInt32(line.Substring(0, i));
			if (barTypeNumber == 2)
			{
				barType = BarTypes.OneDir;
			}
			if (barTypeNumber == 3)
			{
				barType = BarTypes.DobbelInvDir;
			}
			if (barTypeNumber == 4)
			{
				barType = BarTypes.Key;
			}
			if (barTypeNumber == 5)
			{
				barType = BarTypes.Lock;
			}

			// Pos 1, x
			int from = i;
			i = line.IndexOf(",", i + 1);

			if (i == -1)
			{
				return null;
			}
			pos1.x = Convert.ToSingle(line.Substring(from + 1, i - (from + 1)), CultureInfo.InvariantCulture);

			// Pos 1, y
			from = i;
			i = line.IndexOf(",", i + 1);
			if (i == -1)
			{
				return null;
			}
			pos1.y = Convert.ToSingle(line.Substring(from + 1, i - (from + 1)), CultureInfo.InvariantCulture) + offsetY;

			// Pos 2, x
			from = i;
			i = line.IndexOf(",", i + 1);
			if (i == -1)
			{
				return null;
			}
			pos2.x = Convert.ToSingle(line.Substring(from + 1, i - (from + 1)), CultureInfo.InvariantCulture);

			// Pos 2, y
			from = i;
			i = line.IndexOf(",", i + 1);
			if (i == -1)
			{
				return null;
			}
			pos2.y = Convert.ToSingle(line.Substring(from + 1, i - (from + 1)), CultureInfo.InvariantCulture) + offsetY;

			// Bar Width
			from = i;
			i = line.IndexOf(",", i + 1);
			// Without a further comma, the rest of the line is the width. Otherwise the text after
			// that comma is the twin flag, which is on only when it equals 1.
			if (i == -1)
			{
				barWidth = Convert.ToInt32(line.Substring(from + 1, line.Length - from - 1));
			}
			else
			{
				barWidth = Convert.ToInt32(line.Substring(from + 1, i - (from + 1)));
			}

			// Twin
			if (i != -1)
			{
				twinEnabled = Convert.ToInt32(line.Substring(i + 1, line.Length - i - 1)) == 1 ? true : false;
			}
		}
		catch (Exception)
		{
			return null;
		}

		return new CBar(pos1, pos2, 11.0f, barType, twinEnabled);
	}

	public override string ToString()
	{
		return "[" + this._barFrom.ToString() + "] [" + this._barTo.ToString() + "] W: " + this._barWidth.ToString("0.0");
	}

	/// <summary>
	/// Writes the format LoadBar reads. Type numbers run 1 to 5, the width field is always 10, and
	/// each coordinate is shifted by half the difference between the screen size and 800×480. For
	/// example, on a screen 1000 wide xscr is 100, so x 350 is saved as 250.0.
	/// </summary>
	public string SaveBar()
	{
		int barType = 1;

		if (this._barType == BarTypes.OneDir)
		{
			barType = 2;
		}
		if (this._barType == BarTypes.DobbelInvDir)
		{
			barType = 3;
		}
		if (this._barType == BarTypes.Key)
		{
			barType = 4;
		}
		if (this._barType == BarTypes.Lock)
		{
			barType = 5;
		}

		float xscr = (Screen.width - 800) * 0.5f;
		float yscr = (Screen.height - 480) * 0.5f;

		return barType.ToString() + ", "
			+ (this._barFrom.x - xscr).ToString("0.0", CultureInfo.InvariantCulture) + ", " + (this._barFrom.y - yscr).ToString("0.0", CultureInfo.InvariantCulture) + ", "
			+ (this._barTo.x - xscr).ToString("0.0", CultureInfo.InvariantCulture) + ", " + (this._barTo.y - yscr).ToString("0.0", CultureInfo.InvariantCulture) + ", "
			+ 10 + ", "
			+ (this.TwinEnabled ? "1" : "0");
	}
}
