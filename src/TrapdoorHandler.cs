using UnityEngine;

/// <summary>
/// On the floor: its strips kill the bunny that falls into them or is pushed off the left edge.
/// </summary>
public class TrapdoorHandler : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
            App.Instance.controller.bunny.PlayerDead();
    }
}
