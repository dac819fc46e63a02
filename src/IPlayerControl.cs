/*
 * Declares the contract each bunny control scheme follows: hook up and tear down its input.
 */
using UnityEngine;

public interface IPlayerControl {
    void AddObservers ();
    void RemoveObservers ();
}
