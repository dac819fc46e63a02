/*
 * Drives the bunny from touch swipes. AddObservers subscribes to the shared touch controller's
 * begin, swipe-update and end events, and RemoveObservers unsubscribes the same three handlers.
 * Touch records the starting y. SwipeUpdate slides or drops on a drag one way, and TouchEnd jumps
 * on a drag the other way or otherwise ends a slide.
 */
using UnityEngine;

public class SwipeControl : IPlayerControl {
    private BunnyController bunny;
    private float touchPos;

    private readonly float SLIDE_TRESHOLD = 50f;

    public SwipeControl (BunnyController bunny) {
        this.bunny = bunny;
    }

    public void AddObservers () {
        App.Instance.controller.touch.OnTouchBegin += Touch;
        App.Instance.controller.touch.OnSwipeUpdate += SwipeUpdate;
        App.Instance.controller.touch.OnTouchEnd += TouchEnd;
    }
    public void RemoveObservers () {
        App.Instance.controller.touch.OnTouchBegin -= Touch;
        App.Instance.controller.touch.OnSwipeUpdate -= SwipeUpdate;
        App.Instance.controller.touch.OnTouchEnd -= TouchEnd;
    }
    private void Touch (Vector2 pos) {
        touchPos = pos.y;
    }
    private void SwipeUpdate (Vector2 pos) {
        // Example: a touch that starts at y 300 and is now at 240 gives 300 - 240 = 60 > 50, so
        // this branch fires; a drift of 30 does not.
        if (touchPos - pos.y > SLIDE_TRESHOLD) {
            if (bunny.CurrentState == BunnyController.State.Run) {
                bunny.SlideDown();
            } else if (bunny.BunnyJumping()) {
                bunny.Drop();
            }
        }
    }
    private void TouchEnd (Vector2 pos) {
        // Example: ending at y 360 after starting at 300 gives -60 < -50, a jump. An end within 50
        // either way falls to the else branch and lifts a held slide.
        if (touchPos - pos.y < -SLIDE_TRESHOLD) {
            if (bunny.CurrentState == BunnyController.State.Run || bunny.CurrentState == BunnyController.State.SlideDown || bunny.CurrentState == BunnyController.State.SlideUp) {
                bunny.Jump();
            } else if (bunny.BunnyJumping()) {
                bunny.DoubleJump();
            }
        } else if (bunny.CurrentState == BunnyController.State.SlideDown) {
            bunny.SlideUp();
        }
    }
}
