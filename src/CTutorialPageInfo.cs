/// <summary>
/// Abstract tutorial page: SetSlide is sealed as a no-op, and subclasses supply the layout through
/// SetTutorialPageInfo, whose offsets default to zero and showPortal to false.
/// </summary>
public abstract class CTutorialPageInfo : CPageInfo {
    public CTutorialPageInfo(CPageInfoHolder pageInfoHolder, CPageInfoEffects pageInfoEffects)
        : base(pageInfoHolder, pageInfoEffects) {
    }

    ~CTutorialPageInfo() {
    }

    public sealed override void SetSlide(params object[][] a) {
    }

    public abstract void SetTutorialPageInfo(string spriteName, string text, bool prev, bool next, bool play,
        int xOffset=0, int yOffset=0, bool showPortal=false);
}
