/*
 * Shows a countdown number over a background sprite, offset from the tile's centre, and hides both
 * when the count is negative. Awake must run before countdown is set, because the setter writes to
 * the label and sprite that Awake creates.
 */
using UnityEngine;

public class TileTimeBombComponent : MonoBehaviour {
	
	UILabel countdownLabel;
	UISprite countdownBGSprite;
	
	private int mCountdown;
	private int mTimeBombID;
	
	public int timeBombID{
		get{return mTimeBombID;}
		set{mTimeBombID = value;}
	}
	
	public int countdown{
		get{return mCountdown;}
		set{
			mCountdown = value;
			countdownLabel.text = mCountdown.ToString();
			
			bool _visible = true;
			// Zero still shows; only values below zero hide the label and its background.
			if(mCountdown < 0){
				_visible = false;
			}
			countdownLabel.gameObject.SetActive(_visible);
			countdownBGSprite.gameObject.SetActive(_visible);
		}
	}
	
	void Awake(){
		AtlasLoader loader = AtlasLoader.Loader;
		Vector3 offset = GameManager.Instance.GetTileSize();
		// Moves the label and sprite by 21% of the tile size, to the right and, with y negated,
		// downward.
		offset.y *= -0.21f;
		offset.x *= 0.21f;
		
		countdownLabel = NGUITools.AddWidget<UILabel>(gameObject);
		countdownLabel.font = loader.forText;
		countdownLabel.fontSize = 20;
		countdownLabel.depth = 14;
		countdownLabel.transform.localPosition = offset;
		
		countdownBGSprite = NGUITools.AddSprite(gameObject, loader.atlas, "dwarf_counting");
		countdownBGSprite.MakePixelPerfect();
		countdownBGSprite.depth = 13;
		countdownBGSprite.transform.localPosition = offset;
	}
	
	public void addDepth(int _depth){
		countdownLabel.depth += _depth;
		countdownBGSprite.depth += _depth;
	}
	
	void OnDestroy(){
		Destroy(countdownLabel.gameObject);
		Destroy(countdownBGSprite.gameObject);
	}
	
}
