/*
 * A container stacking a bar image, a selector image and a label raised by 20. While on stage it
 * registers for single touches and per-frame updates.
 */
using UnityEngine;

public class CComponentBar : FContainer, FSingleTouchableInterface
{
	private const string
		ImgBar = "imgCompBar",
		ImgBarSelector = "imgCompBarSelector";

	private readonly FSprite spriteBar;
	private readonly FSprite spriteBarSelector;
	private readonly FLabel labelBar;

	public CComponentBar()
	{
		this.spriteBar = new FSprite(ImgBar);
		this.spriteBarSelector = new FSprite(ImgBarSelector);
		this.labelBar = new FLabel("DKCrayonCrumble", "30") { y = 20 };

		this.AddChild(this.spriteBar);
		this.AddChild(this.spriteBarSelector);
		this.AddChild(this.labelBar);
	}

	/// <summary>
	/// HandleRemovedFromStage undoes both registrations, so a removed bar keeps no touch target or
	/// update handler.
	/// </summary>
	public override void HandleAddedToStage()
	{
		Futile.touchManager.AddSingleTouchTarget(this);
		Futile.instance.SignalUpdate += this.HandleUpdate;

		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		Futile.touchManager.RemoveSingleTouchTarget(this);
		Futile.instance.SignalUpdate -= this.HandleUpdate;

		base.HandleRemovedFromStage();
	}

	public void HandleUpdate()
	{

	}

	#region ITouchable impl.

	/// <summary>
	/// Returning false means this bar claims no touch.
	/// </summary>
	public bool HandleSingleTouchBegan(FTouch touch)
	{
		return false;
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
	}

	#endregion
}
