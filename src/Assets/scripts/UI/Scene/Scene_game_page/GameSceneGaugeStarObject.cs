/*
 * Shows or hides a star sprite through its alpha, which also stores the opened state.
 */
using UnityEngine;

public class GameSceneGaugeStarObject : MonoBehaviour {

	public UISprite starSprite;

	void Awake(){
		opened = false;
	}

	public void setStarCount(int _count){
		starSprite.spriteName = "small_star_1_s";
		
		this.opened = true;
		
	}

	public bool opened{
		// Any alpha other than exactly 1, such as partway through a fade, reads as closed.
		get{ return starSprite.alpha == 1.0f;}
		set{ 
			if(value){
				starSprite.alpha = 1.0f;
			}else{
				starSprite.alpha = 0.0f;
			}

		}
	}


}
