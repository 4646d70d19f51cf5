/*
 * Builds the trophy page on a tappable board: a tap on the holder slides the board out, then
 * clears the drawn content and raises "end". Content goes into a private container inside the
 * holder's node, so clearing it leaves the board in place.
 */
using UnityEngine;

public class CTrophyPageInfoImpl : CTrophyPageInfo {
    private readonly FContainer _holder;
    private readonly int shadowOffset = 1;
    
    public CTrophyPageInfoImpl(CPageInfoHolder pageInfoHolder, CPageInfoEffects pageInfoEffects)
        : base(pageInfoHolder, pageInfoEffects) {

        // Subscribes before anything is drawn; the finalizer removes the same handler.
        _pageInfoHolder.SetEventHandler(this.OnHolderEvent);
        _holder = new FContainer();
        _pageInfoHolder.GetHolder().AddChild(_holder);
    }

    ~CTrophyPageInfoImpl() {
        _pageInfoHolder.RemoveEventHandler(this.OnHolderEvent);
    }

    private void OnHolderEvent(CPageInfoHolder sender, object[] eventArgs) {
      SlideOut(delegate() {
        // Cleared only in the slide-out callback, so the content stays visible while the board
        // moves away.
        _holder.RemoveAllChildren();
        OnEvent(this, new object[] { "end" });
      });
    }

    /// <summary>
    /// Appends without clearing, so call once per shown trophy; the next tap clears it.
    /// </summary>
    public override void SetTrophyPageInfo(string spriteName, Color color, string title, string text) {
        FLabel trophy = new FLabel("DKCrayonCrumble", title);
        trophy.y = -50 - shadowOffset;
        trophy.x = 0 + shadowOffset;
        trophy.color = Color.grey;
        _holder.AddChild(trophy);

        trophy = new FLabel("DKCrayonCrumble", title);
        trophy.y = -50;
        trophy.color = Color.black;
        _holder.AddChild(trophy);

        FSprite trophyBackground = new FSprite("imgTrophyBackground");
        trophyBackground.y = -175;
        trophyBackground.scale = 0.9f;
        _holder.AddChild(trophyBackground);

        FSprite trophySprite = new FSprite(spriteName);
        trophySprite.y = -175;
        trophySprite.scale = 0.9f;
        _holder.AddChild(trophySprite);

        FSprite trophyJump = new FSprite("imgArrowUp");
        trophyJump.x = 208;
        trophyJump.y = -340;
        _holder.AddChild(trophyJump);

        FLabel trophyText = new FLabel("DKCrayonCrumble", text);
        trophyText.y = -320;
        trophyText.color = color;
        _holder.AddChild(trophyText);
    }
}
