/// <summary>
/// Builds the three page kinds, each from a fresh holder-and-effects pair: trophy pages use the
/// holder with click sound, tutorial and in-game pages the silent one. Every call returns a new
/// page with its own holder.
/// </summary>
public static class CPageInfoFactories {
  public static CTrophyPageInfo CreateTrophyPageInfo() {
    CTopBoardButtonPageInfoHolderEffects pif = new CTopBoardButtonPageInfoHolderEffects();
    return new CTrophyPageInfoImpl(pif.CreatePageInfoHolder(), pif.CreatePageInfoEffects());
  }

  public static CTutorialPageInfo CreateTutorialPageInfo() {
    CTopBoardSpritePageInfoHolderEffects pif = new CTopBoardSpritePageInfoHolderEffects();
    return new CTutorialPageInfoImpl(pif.CreatePageInfoHolder(), pif.CreatePageInfoEffects());
  }

  public static CInGamePageInfo CreateIngamePageInfo() {
    CTopBoardSpritePageInfoHolderEffects pif = new CTopBoardSpritePageInfoHolderEffects();
    return new CInGamePageInfoImpl(pif.CreatePageInfoHolder(), pif.CreatePageInfoEffects());
  }
}
