/*
 * Holds the page currently on the stage and replaces it in two steps. EndCurrentPage records the
 * outgoing and requested page types and takes the old page off the stage. StartNextPage then
 * builds the requested page, adds it and calls its Start. Either step can cover the change with
 * one full-screen black sprite whose alpha Go tweens: from 0 up to 1 before removal, and from 1
 * down to 0 after adding. The finish callbacks are where a caller can run the next step; with a
 * fade, the removal and the callback happen only when the tween completes.
 */
using System;
using UnityEngine;

/// <summary>
/// A master class for managing all the pages in the application.
/// </summary>
public class CPageManager
{
    public CPageManager(FContainer stage)
    {
        _currentPage = null;
        CurrentPageType = CPageType.None;
        NextPageType = CPageType.None;
        PageChanging = false;
        _stage = stage;
        // Created once and reused for every transition; it is on the stage only during a fade.
        _fadeBackground = new FSprite("Images/imgBackgroundBlack");
        _fadeBackground.scaleX = Futile.screen.halfWidth;
        _fadeBackground.scaleY = Futile.screen.halfHeight;
        _fadeBackground.anchorX = 0;
        _fadeBackground.anchorY = 0;
        _fadeBackground.alpha = 0;
    }

    public CPageType CurrentPageType
    {
        get;
        protected set;
    }

    public CPageType NextPageType
    {
        get;
        set;
    }

    public CPageType LastPageType
    {
        get;
        set;
    }

    public bool PageChanging
    {
        get;
        protected set;
    }

    // Create a new CPage object based on some ID
    public CPage CreatePage(CPageType pageType)
    {
        // Any page type without a branch here, such as None, yields null, and both transition
        // methods treat null as no page.
        CPage newPage = null;
        if (pageType == CPageType.MainMenuPage)
        {
            newPage = new CMainMenuPage();
        }
        else if (pageType == CPageType.WorldSelectPage)
        {
            newPage = new CWorldSelectPage();
        }
        else if (pageType == CPageType.LevelSelectPage)
        {
            newPage = new CLevelSelectPage();
        }
        else if (pageType == CPageType.InGamePage)
        {
            newPage = new CInGamePage();
        }
        else if (pageType == CPageType.ScreenShotPage)
        {
            newPage = new CScreenShotPage();
        }
        else if (pageType == CPageType.TutorialPage)
        {
            newPage = new CTutorialPage();
        }
        else if (pageType == CPageType.PrizesPage)
        {
            newPage = new CPrizesPage();
        }
        else if (pageType == CPageType.SettingsPage)
        {
            newPage = new CSettingsPage();
        }
        else if (pageType == CPageType.LineTestPage)
        {
            newPage = new CLineTestPage();
        }
        else if (pageType == CPageType.TimeTrialPage)
        {
            newPage = new CTimeTrialPage();
        }

        return newPage;
    }

    // End the current page, fading it out
    // Perform action: 'finish' after the fade completes
    public void EndCurrentPage(CPageType pageType, bool fade, Action finish)
    {
        // The type being left is recorded first, even when no page is shown.
        LastPageType = CurrentPageType;
        NextPageType = pageType;
        if (_currentPage == null)
        {
            if (finish != null)
            {
                finish();
            }
            return;
        }

        // Stop receiving touch events on current menu
        for (int i = 0; i < _currentPage.GetChildCount(); i++)
        {
            // Only direct children are checked, so buttons nested inside sub-containers stay
            // enabled during the fade.
            if (_currentPage.GetChildAt(i) is FButton)
            {
                ((FButton) _currentPage.GetChildAt(i)).Enabled = false;
            }
        }

        if (fade)
        {
            _fadeBackground.alpha = 0;
            // Added after the page so it draws on top, darkening the screen from alpha 0 to 1 over
            // 0.3 seconds before the page is removed.
            _stage.AddChild(_fadeBackground);

            Go.to(_fadeBackground, 0.3f, new TweenConfig()
                .setDelay(0)
                .floatProp("alpha", 1f, false)
                .onComplete(delegate
                {
                    // _currentPage keeps referring to the removed page until StartNextPage
                    // replaces it.
                    _stage.RemoveChild(_currentPage);
                    _stage.RemoveChild(_fadeBackground);
                    if (finish != null)
                    {
                        finish();
                    }
                })
                );
        }

        if (!fade)
        {
            _stage.RemoveChild(_currentPage);
            if (finish != null)
            {
                finish();
            }
        }
    }

    // Start the next page preset, optionally fading it in
    // perform an action: 'finish' after the fade completes
    public void StartNextPage(bool fade, Action finish)
    {
        // Uses the NextPageType set by EndCurrentPage or by the public setter, and resets it to
        // None once consumed.
        _currentPage = CreatePage(NextPageType);
        CurrentPageType = NextPageType;
        NextPageType = CPageType.None;

        if (_currentPage == null)
        {
            if (finish != null)
            {
                finish();
            }
            return;
        }

        _stage.AddChild(_currentPage);

        if (fade)
        {
            _fadeBackground.alpha = 1;
            // Added after the new page, so the page starts fully covered and shows through as
            // alpha falls to 0 over 0.4 seconds.
            _stage.AddChild(_fadeBackground);

            Go.to(_fadeBackground, 0.4f, new TweenConfig()
                .setDelay(0)
                .floatProp("alpha", 0f, false)
                .onComplete(delegate
                {
                    _fadeBackground.RemoveFromContainer();
                    if (finish != null)
                    {
                        finish();
                    }
                }
                )
                );
        }
        if (!fade)
        {
            if (finish != null)
            {
                finish();
            }
        }

        // Start runs right away in both cases. Without a fade, finish has already run before
        // Start; with a fade, finish runs later, when the tween completes.
        _currentPage.Start();
    }

    // PRIVATE
    private CPage _currentPage;
    private FContainer _stage;
    // Used for fading pages in and out
    private FSprite _fadeBackground;
}
