using UnityEngine;

/// <summary>
/// Walks to and fro over its row of boxes. A bunny coming down onto it kills it and bounces; any
/// other touch kills the bunny unless it is immortal.
/// </summary>
public class EaterHandler : MonoBehaviour
{
    /// <summary>
    /// Eaters killed this run.
    /// </summary>
    public static int eaters;

    private const float SPEED = 1f;

    private float left;
    private float right;
    private float direction = 1f;

    /// <summary>
    /// Call once the eater stands on the first box; it walks the width of that many boxes.
    /// </summary>
    public void CalculatePath(int boxes)
    {
        left = transform.localPosition.x;
        right = left + (boxes - 1) * BoxSpawner.BOX_SIZE;
    }

    private void Update()
    {
        Vector3 position = transform.localPosition;
        position.x = Mathf.Clamp(position.x + direction * SPEED * Time.deltaTime, left, right);
        if (position.x >= right || position.x <= left)
            direction = position.x >= right ? -1f : 1f;
        transform.localPosition = position;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
            return;
        BunnyController bunny = App.Instance.controller.bunny;
        if (bunny.CurrentState == BunnyController.State.Drop || bunny.CurrentState == BunnyController.State.JumpDown)
        {
            eaters++;
            Destroy(gameObject);
            bunny.EaterJump();
        }
        else if (!BonusModel.immortal)
        {
            bunny.PlayerDead();
        }
    }
}
