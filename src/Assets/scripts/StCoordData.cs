/*
 * Plain holder of an id with a row and column coordinate.
 */
using UnityEngine;

public class StCoordData {
	public int id;
	public int row; // 좌표
	public int col;
	
	 // 생성자.
	public StCoordData() {}
}
