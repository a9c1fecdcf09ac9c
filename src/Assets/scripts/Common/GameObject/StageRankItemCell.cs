/*
 * Fills one ranking row with rank, name and score, and sets a photo from a given texture or
 * fetches it by URL through the web texture cache.
 */
using UnityEngine;

public class StageRankItemCell : MonoBehaviour {

	public UILabel labelRank;
	public UILabel labelName;
	public UILabel labelScore;
	public UITexture texturePhoto;
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void initItem(int _rank, Texture2D _photo_texture, string _photo_url, string _name, int _score, string _id) {
		labelRank.text = _rank.ToString() + ".";
		labelName.text = _name;
		labelScore.text = _score.ToString();
		
		if(_photo_texture != null) {
			texturePhoto.mainTexture = _photo_texture;
		}
		else if(!_photo_url.Equals(string.Empty)) {
			SceneSingleton<WebTextureCacheManager>.Instance.getTexture(_photo_url, new WebTextureCacheCallback(onDownloadImage) );
		}
		else {
		}
	}
	
	protected void onDownloadImage(Texture2D texture) {
		texturePhoto.mainTexture = texture;
	}
}
