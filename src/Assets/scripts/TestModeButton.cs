/*
 * Each click flips the test flag, shows TEST ON ! or TEST OFF. in the label, stores the flag in
 * user data, and tells any data loader in the scene that loading ended.
 */
using UnityEngine;

public class TestModeButton : MonoBehaviour {
	
	public bool testMode;
	public UILabel label;
	
	void OnClick( ) {
		testMode = !testMode;
		string testStr = "TEST " ;
		if( testMode ) {
			testStr += "ON !" ;
		}
		else {
			testStr += "OFF." ;
		}
		label.text = testStr ;
		
		UserDataManager.Instance.isTestVersion = testMode ;
		
		DataLoaderComponent dataLoader = FindObjectOfType(typeof(DataLoaderComponent)) as DataLoaderComponent;
		if( dataLoader != null ) {
			dataLoader.sendMessageLoadEnded( );
		}
	}
}
