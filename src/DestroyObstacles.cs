using UnityEngine;

/// <summary>
/// On the camera: its trigger far left destroys each pattern that reaches it.
/// </summary>
public class DestroyObstacles : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        PatternHandler pattern = other.GetComponentInParent<PatternHandler>();
        if (pattern != null)
            Destroy(pattern.gameObject);
    }
}
