/*
 * Loads the start scene's data files from local storage. If any file is missing, it downloads
 * every file instead and keeps the start button disabled until all downloads finish, then starts
 * the BGM. Downloaded files are saved locally so later launches can skip the network.
 */
using UnityEngine;
using System.Collections;

public class StartSceneDataLoader : MonoBehaviour {

	public UIButton startButton;
	
	public string[] dataFileNameList;
	private int loadCount;
	
	public AudioClip bgm;
	// Use this for initialization
	private void playBGM() {
		AudioSource audio = gameObject.AddComponent<AudioSource>();
		
		audio.clip =bgm;
		audio.Play();
	}
	
	void Start () {
		if(!loadSavedXMLData()) {
			CGLog.Normal("Load Data First");
			dataLoadBegan();
		}
		else {
			playBGM();
		}
	}
	
	bool loadSavedXMLData() {
		foreach(string dataName in dataFileNameList) {
			byte[] bytes = NGUITools.Load(dataName);
			// Stops at the first missing file; files before it have already been passed to
			// loadGameDataManagerWithSrc.
			if(bytes == null) {
				return false;
			}
			string text = System.Text.Encoding.Default.GetString(bytes);
			loadGameDataManagerWithSrc(dataName, text);
		}
		return true;
	}
	
	public void dataLoadBegan() {
		startButton.isEnabled = false;
		loadCount = dataFileNameList.Length;
		foreach(string dataName in dataFileNameList) {
			StartCoroutine("dataLoad", dataName);
		}
	}
	
	void dataLoadEnded() {
		startButton.isEnabled = true;
		playBGM();
	}
	
	IEnumerator dataLoad(object _obj) {
		
		string url = "http://maps.example/map/" + _obj.ToString() + ".xml";
		WWW www = new WWW(url);
		
		yield return www;
		
		if(www.error == null) {
			loadGameDataManagerWithSrc(_obj.ToString(), www.text);
			NGUITools.Save(_obj.ToString(), www.bytes);
		}
		// Failed downloads also decrement the count, so with three files the button is re-enabled
		// once the third request finishes, whatever its result.
		loadCount--;
		CGLog.Normal(loadCount + " / " + _obj);
		
		if(loadCount == 0) {
			dataLoadEnded();
		}
	}
	
	void loadGameDataManagerWithSrc(string _src, string _data) {
		
		int i=0;
		foreach(string key in dataFileNameList) {
			if(key.Equals(_src)) {
				break;
			}	
			i++;
		}
	}
	
}
