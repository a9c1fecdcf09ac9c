/*
 * Holds a destination tile type, a grid row and column, and an opener status as public data.
 */
using UnityEngine;

public class TileTreasureOpener : MonoBehaviour {

	public ETileType destType;
	public int row;
	public int col;
	public ETreasureOpenerStatus status;
}
