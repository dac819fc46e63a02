/*
 * Drives the bunny from two on-screen HUD buttons. AddObservers shows the jump and slide buttons
 * and wires their pointer and click events to handlers, each of which calls a BunnyController
 * action chosen by the bunny's current state. RemoveObservers unhooks those handlers and hides
 * both buttons. A held flag is set on pointer down and cleared on pointer up; it lets the
 * per-frame selected-update handler start a new slide once the bunny is back in Run while the
 * button is still pressed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ClickControl : IPlayerControl {
    private BunnyController bunny;
    private float touchPos;
    /// <summary>
    /// True between pointer down and pointer up on the slide button; SwipeUpdate reads it each time
    /// UpdateSelected fires.
    /// </summary>
    private bool slideButtonHeld;

    public ClickControl (BunnyController bunny) {
        this.bunny = bunny;
    }

    public void AddObservers () {
        App.Instance.view.ui.gamePlayHud.jumpButton.gameObject.SetActive(true);
        App.Instance.view.ui.gamePlayHud.slideButton.gameObject.SetActive(true);

        EventTrigger slideButton = App.Instance.view.ui.gamePlayHud.slideButton.GetComponent<EventTrigger>();

        EventTrigger.Entry touchEnd = new EventTrigger.Entry {
            eventID = EventTriggerType.PointerUp
        };
        touchEnd.callback.AddListener((data) => { OnSlideButtonReleased((PointerEventData) data); } );
        slideButton.triggers.Add(touchEnd);

        EventTrigger.Entry touchBegin = new EventTrigger.Entry {
            eventID = EventTriggerType.PointerDown
        };
        touchBegin.callback.AddListener((data) => { SlideButtonPressed((PointerEventData)data); });
        slideButton.triggers.Add(touchBegin);

        // The EventSystem sends UpdateSelected to the slide button repeatedly while it is the
        // selected object, so the slide check keeps running across frames.
        EventTrigger.Entry swipeUpdate = new EventTrigger.Entry {
            eventID = EventTriggerType.UpdateSelected
        };
        swipeUpdate.callback.AddListener((data) => { SwipeUpdate(data); });
        slideButton.triggers.Add(swipeUpdate);

        App.Instance.view.ui.gamePlayHud.jumpButton.onClick.AddListener(new UnityAction(JumpButtonPressed));
    }

    private void SwipeUpdate(BaseEventData data) {
        if (bunny.CurrentState == BunnyController.State.Run && slideButtonHeld) {
            bunny.SlideDown();
        }
    }

    public void RemoveObservers () {
        App.Instance.view.ui.gamePlayHud.jumpButton.onClick.RemoveAllListeners();
        App.Instance.view.ui.gamePlayHud.slideButton.onClick.RemoveAllListeners();
        // Clears the slide button's entire trigger list, not only the three entries AddObservers
        // added, so a later AddObservers starts from an empty list.
        App.Instance.view.ui.gamePlayHud.slideButton.GetComponent<EventTrigger>().triggers.Clear();

        App.Instance.view.ui.gamePlayHud.jumpButton.gameObject.SetActive(false);
        App.Instance.view.ui.gamePlayHud.slideButton.gameObject.SetActive(false);
    }

    private void JumpButtonPressed() {
        // Run and both slide states count as grounded and start a normal jump; any other state
        // reaches DoubleJump only when BunnyJumping returns true.
        if (bunny.CurrentState == BunnyController.State.Run || bunny.CurrentState == BunnyController.State.SlideDown || bunny.CurrentState == BunnyController.State.SlideUp) {
            bunny.Jump();
        } else if (bunny.BunnyJumping()) {
            bunny.DoubleJump();
        }
    }
    public void OnSlideButtonReleased(PointerEventData data) {
        slideButtonHeld = false;
        if (bunny.CurrentState == BunnyController.State.SlideDown) {
            bunny.SlideUp();
        }
    }
    private void SlideButtonPressed(PointerEventData data) {
        slideButtonHeld = true;
        if (bunny.CurrentState == BunnyController.State.Run) {
            bunny.SlideDown();
        } else if (bunny.BunnyJumping()) {
            bunny.Drop();
        }
    }
}
