/*
 * Tweens a top board with GoKit: slides move the holder node's y, fades move a container's alpha,
 * and each calls the optional callback once its tween completes.
 */
using System;

public class CTopBoardPageInfoEffects : CPageInfoEffects {

    public void SlideIn(CPageInfoHolder holder, System.Action func) {
    // Slides in to y = screen height + 2 over 0.6 s; the false argument makes the target absolute
    // rather than an offset.
    Go.to(holder.GetHolder(), 0.6f,
      new TweenConfig()
        .setDelay(0.0f)
        .floatProp("y", Futile.screen.height+2, false)
        .setEaseType(EaseType.CubicOut)
          .onComplete(delegate(AbstractTween c) {
        if (func != null) func();
    } ));
  }

    public void SlideOut(CPageInfoHolder holder, System.Action func) {
    // Slides out to screen height plus board height, twice as fast; e.g. a 768 high screen and a
    // 300 high board give y = 1068.
    Go.to(holder.GetHolder(), 0.3f,
      new TweenConfig()
        .setDelay(0.0f)
        .floatProp("y", (Futile.screen.height+holder.Height())*1.0f, false)
        .setEaseType(EaseType.CubicOut)
          .onComplete(delegate(AbstractTween c) {
        if (func != null) func();
    }));
  }

    public void FadeIn(FContainer holder, System.Action func) {
    Go.to(holder, 0.6f, new TweenConfig()
      .setDelay(0.0f).setEaseType(EaseType.Linear)
      .floatProp("alpha", 1f, false)
      .onComplete(delegate(AbstractTween c) {
      if (func != null) func();
    }));
  }

    public void FadeOut(FContainer holder, System.Action func) {
      Go.to(holder, 0.6f, new TweenConfig()
      .setDelay(0.0f).floatProp("alpha", 0f, false).setEaseType(EaseType.Linear)
      .onComplete(delegate(AbstractTween c) {
        if (func != null) func();
      })
    );
  }
}
