/*
 * Shows a full-tile aim overlay only on the six bomb types and hides it on every other type.
 * blinkOn and blinkOff toggle the overlay through Invoke while the blink flag stays set.
 */
using UnityEngine;

public class TileUISprite : MonoBehaviour {

	public UISprite aimSprite;
	bool blink;
	
	public void setTileUITexture(ETileColor _color, ETileType _type, bool _isTarget, bool _composed){
		blink = false;
	
		switch(_type){
		case ETileType.Bomb_C1:
		case ETileType.Bomb_C2:		
		case ETileType.Bomb_C3:		
		case ETileType.Bomb_C4:		
		case ETileType.Bomb_C5:
		case ETileType.Bomb_C6:
			break;
		default:
			// Non-bomb tiles only hide the overlay and return, so its size, name and depth stay as
			// they were.
			aimSprite.alpha = 0;
			return;
		}
		
		aimSprite.width = GameManager.Instance.tileWidth;
		aimSprite.height = GameManager.Instance.tileHeight;
		aimSprite.alpha = 1;
		string spName = "bomb_block_aim";
		if(_composed){
			spName += "_combo";
		}
		aimSprite.spriteName = spName;
		aimSprite.depth = 8;
	}
	
	public void setBlinkTexture(ETileColor _color){
	
	}
	private void blinkOff(){
		if(!blink){
			// Once blink is cleared, the next step cancels every pending Invoke on this component,
			// which ends the loop.
			CancelInvoke();
			return;
		}
		
		aimSprite.alpha = 0;
		Invoke("blinkOn", 0.2f);
	}
	private void blinkOn(){
		if(!blink){
			CancelInvoke();
			return;
		}
		
		aimSprite.alpha = 1;
		Invoke("blinkOff", 0.25f);
	}
}
