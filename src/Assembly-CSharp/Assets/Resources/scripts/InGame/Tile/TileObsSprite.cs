/*
 * Picks and shows the sprite for an obstacle drawn over a board tile. The static obsSrc turns a
 * tile type, a hit count and an animation flag into a sprite name. setTileObsTexture applies that
 * name, hides the sprite for types outside the obstacle range, and for virus types plays a
 * four-frame stop-motion once. When that animation ends, stopMotionEnded pins the sprite to its
 * last frame and removes the animator.
 */
using UnityEngine;

public class TileObsSprite : MonoBehaviour {
	
	private float timer;
	
	private bool animationPlayed;
	
	private ETileType type;
	
	public UISprite sp;
	
	/// <summary>
	/// Uses count 0 with the animation marked as played, so virus types resolve to their final "_3"
	/// frame.
	/// </summary>
	public static string obsSrc(ETileType _type){
		return obsSrc(_type, 0, true);
	}
	public static string obsSrc(ETileType _type, int _count, bool _aniPlayed){
		int typeInt = (int)_type;
		// CrystalWeakVirus reuses the sprite numbered one below its own enum value.
		if(_type == ETileType.CrystalWeakVirus)
			typeInt--;
		string spriteName = "obs_"+typeInt;
		// Only types strictly between 100 and 201 get suffixes. Gem, Coin and types 60 to 63
		// replace the name entirely, and any other type keeps "obs_" plus its number.
		if((int)_type > 100 && (int)_type < 201){
			if(_type == ETileType.Virus || _type == ETileType.WeakVirus){
				if(!_aniPlayed){
					spriteName += "_0";
				}else{
					spriteName += "_3";
				}
			}else if(_type == ETileType.Rock && _count >= 2){
				spriteName += "_double";
			}
		}else if(_type == ETileType.Gem){
			spriteName = "gem";
		}else if(_type == ETileType.Coin){
			spriteName = "coin";
		}else if((int)_type >= 60 && (int)_type <= 63){
			spriteName = "exp_"+typeInt;
		}
		
		CGLog.Warning("OBS NAME: "+spriteName+" / "+_type+" / "+_count);
		return spriteName;
	}
	
	public void setTileObsTexture(ETileType _type, int _count){
		type = _type;
		// The type is stored before this check, so stopMotionEnded sees it even for hidden
		// sprites.
		if((int)_type < 100 || (int)_type > 201){
			sp.alpha = 0;
			return;
		}else{
			sp.alpha = 1;
		}
	
		sp.spriteName = obsSrc(_type, _count, animationPlayed);
		
		//ANI
		if(_type == ETileType.Virus || _type == ETileType.WeakVirus){
			sp.depth = 13;
			// animationPlayed stays true for this component's lifetime, so later virus calls only
			// set the "_3" name and never add a second animator.
			if(!animationPlayed){
				sp.MakePixelPerfect();
				StopMotionSprite stopMotion = sp.gameObject.AddComponent<StopMotionSprite>();
				// With WindowScaleFactor 2 on a tablet, the scale is 2 × 0.6 × 0.8 = 0.96 of the
				// pixel-perfect size.
				float scale = Utility.WindowScaleFactor * 0.6f;
				if(Utility.isTablet){
					scale *= 0.8f;
				}
				int w = (int)(sp.width * scale);
				int h = (int)(sp.height * scale);
				stopMotion.frameCount = 4;
				stopMotion.frameTime = 0.07f;
				stopMotion.isRepeat = false;
				stopMotion.nameFormat = "obs_"+((int)_type);
				// The receiver is this object, which defines the stopMotionBegan, stopMotionPassed
				// and stopMotionEnded handlers below.
				stopMotion.messageReceiver = gameObject;
				stopMotion.startAnimation();
				stopMotion.forceWidth = w;
				stopMotion.forceHeight = h;
				animationPlayed = true;
			}
		}else{
			sp.width = GameManager.Instance.tileWidth;
			sp.height = GameManager.Instance.tileHeight;
			sp.depth = 12;
		}
	}
	
	private void stopMotionBegan(){
	
	}
	private void stopMotionPassed(){
	
	}
	/// <summary>
	/// Freezes the sprite on the "_3" frame named from the stored type, then removes the animator
	/// if one is still attached.
	/// </summary>
	private void stopMotionEnded(){
		sp.spriteName = "obs_"+((int)type)+"_3";
		StopMotionSprite stopMotion = sp.gameObject.GetComponent<StopMotionSprite>();
		if(stopMotion != null){
			Destroy(stopMotion);
		}
	}
}
