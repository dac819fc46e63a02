using UnityEngine;

/// <summary>
/// Root of an obstacle pattern; it scrolls left with the world.
/// </summary>
public class PatternHandler : MonoBehaviour
{
    /// <summary>
    /// Size of the pattern in world units; x is its width.
    /// </summary>
    public Vector2 gridWorldSize;

    private void Update()
    {
        transform.Translate(ObstaclesModel.BASIC_SPEED * Time.deltaTime);
    }
}
