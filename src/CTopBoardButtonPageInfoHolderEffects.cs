/// <summary>
/// Pairs a top-board holder that plays a click sound when tapped with top-board slide and fade
/// effects.
/// </summary>
public class CTopBoardButtonPageInfoHolderEffects : CPageInfoHolderEffects {
    public CPageInfoHolder CreatePageInfoHolder() {
        return new CTopBoardPageInfoHolder(true);
    }

    public CPageInfoEffects CreatePageInfoEffects() {
        return new CTopBoardPageInfoEffects();
    }
}
