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
		
		string src = "http://maps.example/map/" + _obj.ToString() + ".xml";
		WWW url = new WWW(src);
		
		yield return url;
		
		if(url.error == null) {
			loadGameDataManagerWithSrc(_obj.ToString(), url.text);
			NGUITools.Save(_obj.ToString(), url.bytes);
		}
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
