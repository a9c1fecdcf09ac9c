using UnityEngine;

public class BossTurnObject : MonoBehaviour {
	
	public EBossMapStatus	player;
	
	// Use this for initialization
	void Start () {
	
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
}
