/*
 * Marks a board tile with its gravity direction and a counter. setDirection creates a tile-sized
 * sprite on first use, named from the direction's integer value, and later only renames it.
 * Setting restCount likewise creates a red label once and then updates its text. Both child
 * objects are destroyed along with the tile.
 */
using UnityEngine;

public class GravityChangeTile : MonoBehaviour {

	private EGravityDirection 	mDirection;
	private UISprite			gravitySprite;
	private UILabel				gravityLabel;
	private int					mRestCount;


	void Awake()
	{
		// Starting at Invalid means any real direction passes the equality check on the first
		// call.
		mDirection = EGravityDirection.Invalid;
		mRestCount = 0;
	}

	public void setDirection(EGravityDirection _dir)
	{
		if(mDirection ==_dir) return;

		mDirection = _dir;
		
		string gravityDesc = "block_gravity_";
		gravityDesc += ((int)mDirection).ToString();
		
		// if it has no sptie
		if(gravitySprite == null)
		{
			gravitySprite	= NGUITools.AddSprite(gameObject, AtlasLoader.Loader.atlas, gravityDesc);
			
			gravitySprite.width		= GameManager.Instance.tileWidth;
			gravitySprite.height	= GameManager.Instance.tileHeight;
			gravitySprite.depth	= 10;
		}else{
			gravitySprite.spriteName = gravityDesc;
		}
	}

	
	void OnDestroy(){
		
		if(gravitySprite != null)		Destroy (gravitySprite.gameObject);
		if(gravityLabel != null)		Destroy (gravityLabel.gameObject);
		
	}



	public EGravityDirection direction{
		get {
			return mDirection;
		}

	}

	public int	restCount{
		get {
			return mRestCount;
		}
		set{
			mRestCount = value;

			if(gravityLabel == null)
			{
				gravityLabel		= NGUITools.AddWidget<UILabel>(gameObject);
				gravityLabel.font	= AtlasLoader.Loader.forText;
				gravityLabel.fontSize = 30;
				gravityLabel.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
				gravityLabel.transform.localPosition = new Vector3(17,20,0);

			}

			gravityLabel.text = value.ToString();


		}
	}


}
