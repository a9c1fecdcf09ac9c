/*
 * Builds the stage goal text from the current map: an enemy count, else a score target, else the
 * boss goal, followed by a time limit or a move limit.
 */
using UnityEngine;

public class ItemSceneManager : MonoBehaviour 
{
	
	public UILabel label;
	
	// Use this for initialization
	void Start () 
	{
		string labelString = string.Empty;
		
		int moveCount = GameManager.mapData.getMoveCountLimit();
		float timeLimit = GameManager.mapData.getTimeLimit();
		int alienCount = GameManager.Instance.getAlienCount();
		int scoreLimit = GameManager.mapData.getScoreLimit();
		
		labelString = "BEAT THE BOSS";
		
		// Enemies take priority over score. For example, 0 aliens, score 5000, time 0 and 20 moves
		// give "Over 5000 scores\nwith 20 move counts".
		if (alienCount > 0) {
			labelString = "Remove " + alienCount.ToString() + " enemy";
		}
		else if (scoreLimit > 0) {
			labelString = "Over " + scoreLimit.ToString() + " scores";
		}
		
		labelString += "\nwith ";
		
		if (timeLimit > 0) {
			labelString = labelString + timeLimit.ToString() + " seconds";
		}
		else if (moveCount > 0) {
			labelString = labelString + moveCount.ToString() + " move counts";
		}
		
		
		label.text = labelString;
	}
	
	
	public void cannotEnter()
	{
		// Removing the prefix first keeps repeated calls from stacking it.
		string buttonString = label.text.Replace("NOT ENOUGH HEART!\n", string.Empty);
		label.text = "NOT ENOUGH HEART!\n" + buttonString;
	}
	
}
