/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class shdow : MonoBehaviour {
    

    void Start () {
        
    }

    void Update () {
        
    }
}
