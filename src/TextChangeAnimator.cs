using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On a label: a new text comes in by squashing the label flat, swapping the text and growing it
/// back over a few frames.
/// </summary>
public class TextChangeAnimator : MonoBehaviour
{
    private const float STEP = 0.2f;

    private float fullY = 1f;

    private void Awake()
    {
        fullY = transform.localScale.y;
    }

    private void OnDisable()
    {
        // A change cut short by hiding the label leaves it at full height.
        SetScaleY(fullY);
    }

    public void ChangeText(string text)
    {
        if (!gameObject.activeInHierarchy)
        {
            GetComponent<Text>().text = text;
            return;
        }
        StopAllCoroutines();
        StartCoroutine(Change(text));
    }

    private IEnumerator Change(string text)
    {
        while (transform.localScale.y > 0f)
        {
            SetScaleY(Mathf.Max(0f, transform.localScale.y - fullY * STEP));
            yield return null;
        }
        GetComponent<Text>().text = text;
        while (transform.localScale.y < fullY)
        {
            SetScaleY(Mathf.Min(fullY, transform.localScale.y + fullY * STEP));
            yield return null;
        }
    }

    private void SetScaleY(float y)
    {
        Vector3 scale = transform.localScale;
        scale.y = y;
        transform.localScale = scale;
    }
}
