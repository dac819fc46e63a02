using UnityEngine;

public class DustController : MonoBehaviour
{
    /// <summary>
    /// Prefab with an Animator whose clip is the puff.
    /// </summary>
    public GameObject dust;

    /// <summary>
    /// Puts a puff at position; it goes when its clip has played.
    /// </summary>
    public void Add(Vector3 position)
    {
        GameObject puff = Instantiate(dust);
        puff.transform.position = position;
        Destroy(puff, puff.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
    }
}
