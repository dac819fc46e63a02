/*
 * Forwards each frame's touches to three optional callbacks, chosen by phase: began, moved or
 * ended. Nothing is sent while the pause HUD is active, and stationary or canceled touches are
 * ignored. Each touch is reported separately, so a multi-touch frame can call one callback several
 * times.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
    public System.Action<Vector2> OnTouchBegin;

    public System.Action<Vector2> OnSwipeUpdate;

    public System.Action<Vector2> OnTouchEnd;

    // Update is called once per frame
    void Update()
    {
        if (App.Instance.view.ui.pause.pauseHud.activeSelf)
        {
            return;
        }


        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                if (OnTouchBegin != null)
                {
                    OnTouchBegin(touch.position);
                }
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                if (OnSwipeUpdate != null)
                {
                    OnSwipeUpdate(touch.position);
                }
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                if (OnTouchEnd != null)
                {
                    OnTouchEnd(touch.position);
                }
            }
        }
    }
}
