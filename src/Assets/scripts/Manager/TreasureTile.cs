/*
 * A MonoBehaviour with two private integer fields and empty Start and Update methods.
 */
using UnityEngine;

public class TreasureTile : MonoBehaviour {
    
    int removeCount;

    int treasureID;

    void Start () {
    
    }

    void Update () {
        
    }
}
