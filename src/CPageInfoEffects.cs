/*
 * Slide or fade animations for info panels, each of which takes an Action callback.
 */
using System;

public interface CPageInfoEffects {
	void SlideIn(CPageInfoHolder holder, Action func);
	void SlideOut(CPageInfoHolder holder, Action func);
	void FadeIn(FContainer holder, Action func);
	void FadeOut(FContainer holder, Action func);
}
