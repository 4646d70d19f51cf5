/// <summary>
/// Uses one FButton as the page node: it is anchored at its top, centred horizontally and starts at
/// screen height plus its own height, above the screen. Releasing it raises "pageInfoEvent" to
/// every handler added by SetEventHandler, which accumulates handlers rather than replacing them;
/// buttonSound picks the click sound or none.
/// </summary>
public class CTopBoardPageInfoHolder : CPageInfoHolder {
    private readonly FButton _buttonPageInfo;

    public CTopBoardPageInfoHolder(bool buttonSound) {
        _buttonPageInfo = new FButton("imgPrizeScreen2", "imgPrizeScreen2", buttonSound?"ClickSound":null);
        _buttonPageInfo.anchorY = 1f;
        _buttonPageInfo.x = Futile.screen.halfWidth;
        _buttonPageInfo.y = Futile.screen.height + _buttonPageInfo.sprite.height;
        _buttonPageInfo.SignalRelease += delegate(FButton b) {
            if (_eventHandler != null) _eventHandler(this, new object[] { "pageInfoEvent" });
        };
    }

    private event PageInfoHolderEventHandler _eventHandler;

    #region CPageInfoHolder Members

    public FContainer GetHolder() {
        return _buttonPageInfo;
    }

    public void SetEventHandler(PageInfoHolderEventHandler eventHandler) {
        _eventHandler += eventHandler;
    }

    public void RemoveEventHandler(PageInfoHolderEventHandler eventHandler) {
        _eventHandler -= eventHandler;
    }

    public float Height() {
        return _buttonPageInfo.sprite.height;
    }

    #endregion
}
