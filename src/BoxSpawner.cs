/*
 * Builds an obstacle of boxes under this spawner when Init is called. It lays nrOfBoxes box
 * prefabs in a row or a column starting at the spawner's position, adds optional spikes on the
 * first boxes and an eater on the first box of a multi-box row. It then adds one collider covering
 * the whole run and tints every sprite except the eater's. Top positions use the top box prefab
 * and bottom positions the bottom one. The static depth counter is shared by all spawners, so
 * every box placed in the scene gets its own z.
 */
using System;
using UnityEngine;

public class BoxSpawner : MonoBehaviour 
{
    [HideInInspector]
    public static float BOX_SIZE = 1.55f;

    /// <summary>
    /// Lowered by 0.001 for each box placed, across all spawners, so the first box gets 99.999, the
    /// next 99.998 and so on.
    /// </summary>
    private static float order = 100f;

    public enum Position {HorizontalBottom, HorizontalTop, VerticalTop, VerticalBottom}
    public Position position;
    public int nrOfBoxes;
    public bool spawnEater;
    public float startingZ;
    public GameObject eater;
    public GameObject boxPrefabBottom;
    public GameObject boxPrefabTop;
    public GameObject spikesPrefab;
    public bool spikesVertical;
    public int nrOfSpikes;
    public bool spikesHorizontal;
    private Vector3 eaterSpawnPosition;
    private Vector2 spikesPosition = new Vector2(0.2f, 2f);
    private readonly Vector2 BOX_HORIZONTAL_OFFSET = new Vector2(0.22f, 0.4f);
    private readonly Vector2 BOX_VERTICAL_OFFSET = new Vector2(0.2f, 0.4f);
    private readonly Vector2 BOX_COLLIDER_SIZE = new Vector2(1.6f, 1.95f);
    private readonly Vector2 BOX_COLLIDER_OFFSET = new Vector2(-0.015f, -0.22f);
    private readonly float Z_SORT_DIFF = -0.001f;
    private readonly string EATER_NAME = "Eater";

	private bool Horizontal => position == Position.HorizontalTop || position == Position.HorizontalBottom;
    private bool Top => position == Position.HorizontalTop || position == Position.VerticalTop;

	/// <summary>
	/// Draws the area the boxes will fill in the editor. With 3 horizontal boxes the cube is 4.65
	/// wide and its centre sits 1.55 to the right of the spawner.
	/// </summary>
	private void OnDrawGizmos()
	{
        Vector3 center = new Vector3();
        Vector3 size = new Vector3();
        switch (position) {
            case Position.HorizontalBottom:
            case Position.HorizontalTop:
                size = new Vector3(BOX_SIZE * nrOfBoxes, BOX_SIZE, 0);
                center = transform.position;
                center.x += ((nrOfBoxes - 1) * BOX_SIZE / 2);
                break;
            case Position.VerticalTop:
            case Position.VerticalBottom:
                size = new Vector3(BOX_SIZE, BOX_SIZE * nrOfBoxes, 0);
                center = transform.position;
                center.y += ((nrOfBoxes - 1) * BOX_SIZE / 2);
                break;
            default: break;
        }
        Gizmos.DrawWireCube(center, size);
	}

    public void Init(Color color) {
        for (int i = 0; i < nrOfBoxes; i++) {
            order += Z_SORT_DIFF;
            GameObject boxInstance;
            if (Top) {
                boxInstance = Instantiate(boxPrefabTop);
            } else {
                boxInstance = Instantiate(boxPrefabBottom);
            }
            boxInstance.transform.SetParent(transform);

            Vector3 position;
            if (Horizontal) {
                position = new Vector3(gameObject.transform.position.x + BOX_SIZE * i + BOX_HORIZONTAL_OFFSET.x, transform.position.y + BOX_HORIZONTAL_OFFSET.y, order);
            } else {
                position = new Vector3(transform.position.x + BOX_VERTICAL_OFFSET.x, transform.position.y + BOX_SIZE * i + BOX_VERTICAL_OFFSET.y, order);
            }
            boxInstance.transform.position = position;

            if (spikesHorizontal) {
                // Spikes go on the first nrOfSpikes boxes, and box 0 always gets them: with
                // nrOfSpikes 2 that is boxes 0 and 1, and with 0 it is box 0 alone.
                if (nrOfSpikes > i || i == 0) {
                    SpawnSpikesHorizontal(boxInstance);
                }
            }
            if (spikesVertical) {
                if (nrOfSpikes > i || i == 0) {
                    SpawnSpikesVertical(boxInstance);
                }
            }
            // Only horizontal runs of two or more boxes get an eater, placed on the first box.
            if (Horizontal && spawnEater && i == 0 && nrOfBoxes > 1) {
                SpawnEater(boxInstance);
            }
        }
        AddColider();
        ChangeColors(color);
    }

	// at the moment spawns only 1 eater per row
    private void SpawnEater(GameObject boxInstance) {
        GameObject eaterInstance = Instantiate(eater);
        eaterInstance.transform.SetParent(transform);
        // Placed three quarters of a box (about 1.16) above the first box, at z 0.
        eaterInstance.transform.position = new Vector3(boxInstance.transform.position.x, boxInstance.transform.position.y + BOX_SIZE*(3f/4f), 0);
        // SpawnEater is only reached for horizontal runs, so the path length passed is always the
        // box count.
        eaterInstance.GetComponent<EaterHandler>().CalculatePath(Horizontal ? nrOfBoxes : 1);
    }

    private void AddColider() {
        // GetComponentInChildren also checks this object itself.
        BoxColliderHandler collider = GetComponentInChildren<BoxColliderHandler>();
        if (collider == null) {
            Debug.LogFormat("BoxSpawner: BoxColliderHandler not found ({0})", this.name);
            return;
        }

        BoxCollider2D boxCollider = collider.gameObject.AddComponent<BoxCollider2D>();
        Vector2 size, offset;
        if (Horizontal) {
            // A horizontal collider is one box width per box by the fixed height, shifted right by
            // half the run so it starts at the first box. For a vertical run of 3 boxes, the
            // height is 4.65 + 0.4 = 5.05 and the y offset is -0.22 + 1.55 = 1.33.
            size = new Vector2(nrOfBoxes * BOX_SIZE, BOX_COLLIDER_SIZE.y);
            offset = new Vector2(BOX_COLLIDER_OFFSET.x + ((nrOfBoxes - 1) * BOX_SIZE / 2), BOX_COLLIDER_OFFSET.y);
        } else {
            size = new Vector2(BOX_COLLIDER_SIZE.x, nrOfBoxes * BOX_SIZE + (BOX_COLLIDER_SIZE.y - BOX_SIZE));
            offset = new Vector2(BOX_COLLIDER_OFFSET.x, BOX_COLLIDER_OFFSET.y + ((nrOfBoxes - 1) * BOX_SIZE / 2));
        }
        boxCollider.size = size;
        boxCollider.offset = offset;
    }

    private void ChangeColors(Color color) {
        foreach (SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>()) {
            // Matching is by each renderer's own object name, so a renderer keeps its color only
            // if its name contains "Eater".
            if (!renderer.name.Contains(EATER_NAME))
                renderer.color = color;
        }
    }

    private void SpawnSpikesHorizontal(GameObject box) {
        GameObject spikesInstance = Instantiate(spikesPrefab);
        spikesInstance.transform.SetParent(box.transform);
        // RotateAround also moves the object, but its local position is overwritten below, so only
        // the 90 degree turn about z remains.
        spikesInstance.transform.RotateAround(Vector3.zero, Vector3.forward, 90);
        spikesInstance.AddComponent<SpikesHandler>();
        Vector3 spikesPosition = new Vector3(-this.spikesPosition.x, -this.spikesPosition.y, box.transform.localPosition.z);
        spikesInstance.transform.localPosition = spikesPosition;
        spikesInstance.transform.localScale = new Vector3(1, 0.9f, 1);
    }

    private void SpawnSpikesVertical(GameObject box) {
        GameObject spikesInstance = Instantiate(spikesPrefab);
        spikesInstance.transform.SetParent(box.transform);
        spikesInstance.AddComponent<SpikesHandler>();
        Vector3 spikesPosition = new Vector3(-1.8f, -0.4f, box.transform.localPosition.z);
        spikesInstance.transform.localPosition = spikesPosition;
        spikesInstance.transform.localScale = new Vector3(1, 0.9f, 1);
    }
}
