/*
 * On Start, passes the current obstacle box color to the BoxSpawner on each direct child
 * transform.
 */
using UnityEngine;

public class SpawnersControl : MonoBehaviour {

    private void Start () {
        Color boxColor = ObstacleController.CurrentBoxColor;

        foreach (Transform spawner in transform) {
            spawner.GetComponent<BoxSpawner>().Init(boxColor);
        }
    }
}
