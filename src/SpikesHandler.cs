/*
 * Kills the bunny when the player enters this trigger, unless BonusModel.immortal is set.
 */
using UnityEngine;

public class SpikesHandler : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !BonusModel.immortal)
            App.Instance.controller.bunny.PlayerDead();
    }
}
