/*
 * Moves background sprites across the tile area along the gravity direction. makeSprite either
 * creates a new sprite or reuses the sprite of a finished tween. It places the sprite on the entry
 * side of the tile area at a random offset and tweens it to the mirrored position. The tween then
 * calls makeSprite again by name, so each sprite keeps looping.
 */
using UnityEngine;

public class BackgroundGravityAnimation : MonoBehaviour {


	private int xGravityValue;
	private int yGravityValue;
	private UIAtlas atlas = null;
	private bool spriteMade = false;
	
	private void makeSprite(TweenPosition _pos)
	{
		UISprite currentSprite = null;
		if (_pos == null) {
			currentSprite = NGUITools.AddSprite(this.gameObject, this.atlas, "m4_m6_center");
			currentSprite.width = 56;
			currentSprite.height = 56;
			currentSprite.depth = -1;
		} else {
			currentSprite = _pos.cachedTransform.gameObject.GetComponent<UISprite>();
		}
		
		Vector3 screenTilePosition = GameManager.Instance.getTileAreaPosition();
		float tileXPosition = screenTilePosition.x;
		float tileYPosition = screenTilePosition.y;

		// 스프라이트의 크기를 구함.
		Vector3 screenTileSize = GameManager.Instance.getTileAreaSize();
		
		// Nonzero x gravity scatters the start along y, and negative x gravity flips x to the
		// other side; y gravity works the same way on the other axis. Example: x gravity -1 turns
		// tile x 100 into -100.
		if (this.xGravityValue != 0) {
			tileYPosition += Random.Range(0,screenTileSize.y);
			if (this.xGravityValue < 0) {
				tileXPosition *= -1;
			}
		}
		
		if (this.yGravityValue != 0) {
			tileXPosition += Random.Range(0, screenTileSize.x);
			if (this.yGravityValue < 0) {
				tileYPosition *= -1;
			}
		}
		
		screenTilePosition.x = tileXPosition;
		screenTilePosition.y = tileYPosition;
		
		currentSprite.transform.localPosition = screenTilePosition;
		
		// 타일 생성의 반대 방향 위치를 구함.
		Vector3 reverseSpritePosition = screenTilePosition;
		// The target mirrors the start across the origin on each axis that has gravity.
		if (this.xGravityValue != 0) {
			reverseSpritePosition.x *= -1;
		}
		if (this.yGravityValue != 0) {
			reverseSpritePosition.y *= -1;
		}

		// Each pass gets a random duration between 5.7 and 9.2 seconds.
		float dura = Random.Range(5.7f, 9.2f);
		TweenPosition tweener = TweenPosition.Begin(currentSprite.gameObject, dura, reverseSpritePosition);
		System.Action<TweenPosition> action = makeSprite;
		// The tween sends this method name to eventReceiver when it ends, which restarts
		// makeSprite on the same object.
		tweener.callWhenFinished = action.Method.Name;
		tweener.eventReceiver = this.gameObject;
	}
}
