/*
 * Declares a MonoBehaviour component that adds no members.
 */
using UnityEngine;

public class SleepTileManager : MonoBehaviour {
}
