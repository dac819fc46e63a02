/*
 * Base for a carousel shop item. It shows sprites[currentIndex] in an image that also acts as the
 * buy button, and steps through items by arrow calls or horizontal swipes. Changing item starts a
 * two-phase flip in Update: the image's y scale is squashed to zero over CHANGE_TIME and then
 * restored. The buy button stays disabled until the flip ends. Subclasses supply UpdateDisplay,
 * which is called on each change, and Buy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class ShopController : MonoBehaviour
{
    /// <summary>
    /// Seconds per phase, so a full flip lasts 0.35 s.
    /// </summary>
    private const float CHANGE_TIME = 0.175f;
    public List<Sprite> sprites;
    public List<int> prices;
    public Image image;
    public TextChangeAnimator price;
    public GameObject leftArrow;
    public GameObject rightArrow;

    protected int currentIndex;

    private State currentState;

    private Button buyButton;

    private float progress;

    private float maxYScale;

    private Vector3 scale;

    private Vector2 startPos;

    private Vector2 endPos;

    private float swipeLength = 20f;

    protected virtual void Start()
    {
        scale = image.gameObject.transform.localScale;
        maxYScale = scale.y;
        currentState = State.Idle;
        buyButton = image.gameObject.GetComponent<Button>();
    }

    public virtual void Init()
    {
        image.sprite = sprites[currentIndex];
    }

    private void Update()
    {
        if (currentState == State.Hide)
        {
            // Mathf.Lerp clamps progress above 1, so the last frame lands exactly on 0.
            progress += Time.deltaTime / CHANGE_TIME;
            scale.y = Mathf.Lerp(maxYScale, 0f, progress);
            image.gameObject.transform.localScale = scale;
            if (progress >= 1)
            {
                currentState = State.Show;
                progress = 0;
            }
        }
        else if (currentState == State.Show)
        {
            progress += Time.deltaTime / CHANGE_TIME;
            scale.y = Mathf.Lerp(0f, maxYScale, progress);
            image.gameObject.transform.localScale = scale;
            if (progress >= 1)
            {
                currentState = State.Idle;
                // The buy button is re-enabled only when the Show phase ends.
                buyButton.interactable = true;
                progress = 0;
            }
        }
    }

    public void Next()
    {
        ChangeIndex(currentIndex + 1);
    }

    public void Prev()
    {
        ChangeIndex(currentIndex - 1);
    }

    protected abstract void UpdateDisplay();

    public abstract void Buy();

    private void ChangeIndex(int index)
    {
        // Wraps around: with 3 items, Next from 2 gives 0 and Prev from 0 gives 2. One bound uses
        // prices and the other sprites, so the two lists should be the same length.
        if (index >= prices.Count)
        {
            index = 0;
        }
        else if (index < 0)
        {
            index = sprites.Count - 1;
        }

        currentIndex = index;
        currentState = State.Hide;
        buyButton.interactable = false;
        UpdateDisplay();
    }

    private void CheckArrows()
    {
        // The right arrow is hidden on the last sprite and the left arrow on the first.
        rightArrow.SetActive(currentIndex < sprites.Count - 1);
        leftArrow.SetActive(currentIndex != 0);
    }

    public void PointerExit(BaseEventData baseData)
    {
        PointerEventData eventData = baseData as PointerEventData;
        endPos = eventData.position;
        // A leftward drag of more than 20 px goes to Next and a rightward one to Prev. Anything
        // shorter counts as a tap and buys, but only when no flip is running.
        if (startPos.x - endPos.x > swipeLength)
        {
            Next();
        }
        else if (startPos.x - endPos.x < -swipeLength)
        {
            Prev();
        }
        else if (buyButton.interactable)
        {
            Buy();
        }

        // Clearing both positions keeps this gesture from affecting the next one.
        startPos = Vector2.zero;
        endPos = Vector2.zero;
    }

    public void PointerEnter(BaseEventData baseData)
    {
        PointerEventData eventData = baseData as PointerEventData;
        // Records where the gesture starts, for PointerExit to compare against.
        startPos = eventData.position;
    }

    private enum State
    {
        Idle,
        Hide,
        Show
    }
}
