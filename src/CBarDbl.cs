/*
 * Two line sprites, 20 either side of the holder's origin, show a DobbelInvDir bar's progress.
 * SetStatus picks the empty or full image and the colour of each sprite.
 */
using UnityEngine;

public class CBarDbl : FContainer
{
	private FAtlasElement _barDblAtlasElemEmpty;
	private FAtlasElement _barDblAtlasElemFull;

	private FSprite _spriteDbl1;
	private FSprite _spriteDbl2;

	public CBarDbl()
	{
		this._barDblAtlasElemEmpty = Futile.atlasManager.GetElementWithName("imgDoubleLineEmpty");
		this._barDblAtlasElemFull = Futile.atlasManager.GetElementWithName("imgDoubleLineFull");

		this._spriteDbl1 = new FSprite(this._barDblAtlasElemEmpty) { x = 20.0f };
		this.AddChild(this._spriteDbl1);

		this._spriteDbl2 = new FSprite(this._barDblAtlasElemEmpty) { x = -20.0f };
		this.AddChild(this._spriteDbl2);
	}

	/// <summary>
	/// Error only recolours both sprites red and keeps whichever images were showing. Locked leaves
	/// both sprites unchanged.
	/// </summary>
	public void SetStatus(CBar.BarStatusTypes status)
	{
		switch (status)
		{
		case CBar.BarStatusTypes.None:
			this._spriteDbl1.color = Color.white;
			this._spriteDbl2.color = Color.white;

			this._spriteDbl1.element = this._barDblAtlasElemEmpty;
			this._spriteDbl2.element = this._barDblAtlasElemEmpty;

			break;
		case CBar.BarStatusTypes.OK:
			this._spriteDbl1.color = Color.green;
			this._spriteDbl2.color = Color.green;

			this._spriteDbl1.element = this._barDblAtlasElemFull;
			this._spriteDbl2.element = this._barDblAtlasElemFull;

			break;
		// The sprite at x -20 fills first, so a bar entered once shows one full line and one empty
		// line.
		case CBar.BarStatusTypes.First:
			this._spriteDbl1.color = Color.yellow;
			this._spriteDbl2.color = Color.yellow;

			this._spriteDbl1.element = this._barDblAtlasElemEmpty;
			this._spriteDbl2.element = this._barDblAtlasElemFull;

			break;
		case CBar.BarStatusTypes.Error:
			this._spriteDbl1.color = Color.red;
			this._spriteDbl2.color = Color.red;

			break;
		case CBar.BarStatusTypes.Locked:
			Debug.Log("error locked!");

			break;
		}
	}
}
