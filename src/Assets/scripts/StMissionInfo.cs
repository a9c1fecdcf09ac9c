/*
 * Plain holder of an integer count and an integer hidden field.
 */
using UnityEngine;

public class StMissionInfo {
	public int count;
	public int hidden;
	
	 // 생성자.
	public StMissionInfo() {}
}
