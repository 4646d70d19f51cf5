/*
 * Trophy page base: SetSlide is sealed as a no-op and subclasses draw the trophy through
 * SetTrophyPageInfo.
 */
using UnityEngine;

public abstract class CTrophyPageInfo : CPageInfo {
    public CTrophyPageInfo(CPageInfoHolder pageInfoHolder, CPageInfoEffects pageInfoEffects)
        : base(pageInfoHolder, pageInfoEffects) {
    }

    public sealed override void SetSlide(params object[][] a) {
    }

    public abstract void SetTrophyPageInfo(string spriteName, Color color, string title, string text);
}
