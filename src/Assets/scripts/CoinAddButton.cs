/*
 * Each click adds 1000 money through UserDataManager's shared instance.
 */
using UnityEngine;

public class CoinAddButton : MonoBehaviour {
	
	void OnClick () 
	{
		UserDataManager.Instance.addMoney(1000);
	}
}
