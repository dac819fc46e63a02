using UnityEngine;

/// <summary>
/// A power-up pick-up. Only one is placed at a time: it stays only while
/// BonusController.shouldSpawnBonus, which it then clears; a missed one sets it again once it has
/// passed the bunny.
/// </summary>
public class BonusHandler : MonoBehaviour
{
    private bool placed;

    private void Start()
    {
        if (!BonusController.shouldSpawnBonus)
            Destroy(gameObject);
        else
        {
            BonusController.shouldSpawnBonus = false;
            placed = true;
        }
    }

    private void Update()
    {
        if (placed && transform.position.x < App.Instance.view.bunny.transform.position.x - 1f)
        {
            placed = false;
            BonusController.shouldSpawnBonus = true;
        }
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
