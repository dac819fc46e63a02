using System;
using UnityEngine;

/// <summary>
/// On the bunny's body: passes its trigger messages on to whoever listens.
/// </summary>
public class BunnyCollisionHandler : MonoBehaviour
{
    public Action<Collider2D> OnTriggerEnter;
    public Action<Collider2D> OnTriggerExit;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (OnTriggerEnter != null)
            OnTriggerEnter(other);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (OnTriggerExit != null)
            OnTriggerExit(other);
    }
}
