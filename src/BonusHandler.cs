using UnityEngine;

/// <summary>
/// A power-up pick-up. Only one is placed at a time: it stays only while
/// BonusController.shouldSpawnBonus, which it then clears.
/// </summary>
public class BonusHandler : MonoBehaviour
{
    private void Start()
    {
        if (!BonusController.shouldSpawnBonus)
            Destroy(gameObject);
        else
            BonusController.shouldSpawnBonus = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            App.Instance.controller.bonus.HandleEffect();
            Destroy(gameObject);
        }
    }
}
