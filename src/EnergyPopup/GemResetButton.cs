/*
 * A click on this object resets the user's money through the user data manager.
 */
using UnityEngine;

public class GemResetButton : MonoBehaviour {



	void OnClick(){

		UserDataManager.Instance.resetMoney();


	}


}
