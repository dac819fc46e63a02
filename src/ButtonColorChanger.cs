/*
 * Fades a UI Image's color back and forth between two colors, one step per frame, and reverses
 * direction each time the image reaches either color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonColorChanger : MonoBehaviour {
    private enum ChangeState {
        firstColor, secondColor
    }
    public Color firstColor;
    public Color secondColor;
    public float speed;

    private Image image;
    /// <summary>
    /// Starts at its default value, firstColor, so the first fade heads toward secondColor.
    /// </summary>
    private ChangeState changeState;

	private void Start () {
	    image = GetComponent<Image>();
	}
	
	private void Update () {
        // Direction changes only when the image reaches an endpoint; between the two colors the
        // previous state is kept.
        if (image.color == firstColor) 
            changeState = ChangeState.firstColor;
        else if (image.color == secondColor) 
            changeState = ChangeState.secondColor;

        if (changeState == ChangeState.firstColor) {
            // Each channel moves by at most deltaTime times speed and never overshoots the target;
            // for example, speed 2 at 0.02 seconds per frame gives 0.04.
            image.color = new Color(Mathf.MoveTowards(image.color.r, secondColor.r, Time.deltaTime*speed),
                Mathf.MoveTowards(image.color.g, secondColor.g, Time.deltaTime*speed),
                Mathf.MoveTowards(image.color.b, secondColor.b, Time.deltaTime*speed),
                Mathf.MoveTowards(image.color.a, secondColor.a, Time.deltaTime*speed));
        }
        else {
            image.color = new Color(Mathf.MoveTowards(image.color.r, firstColor.r, Time.deltaTime*speed),
                Mathf.MoveTowards(image.color.g, firstColor.g, Time.deltaTime*speed),
                Mathf.MoveTowards(image.color.b, firstColor.b, Time.deltaTime*speed),
                Mathf.MoveTowards(image.color.a, firstColor.a, Time.deltaTime*speed));
        }
	}
}
