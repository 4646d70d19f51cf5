/// <summary>
/// Same pairing as the button variant, but the top-board holder is built without a click sound.
/// </summary>
public class CTopBoardSpritePageInfoHolderEffects : CPageInfoHolderEffects {
    public CPageInfoHolder CreatePageInfoHolder() {
        return new CTopBoardPageInfoHolder(false);
    }

    public CPageInfoEffects CreatePageInfoEffects() {
        return new CTopBoardPageInfoEffects();
    }
}
