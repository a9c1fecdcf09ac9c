/*
 * Drives an aiming arrow. setCrosshairType shows or hides the arrow and creates or destroys a
 * bomb-aim particle effect at a tile, and crosshairDragged stretches and turns the arrow toward
 * the drag point while moving the effect there.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour 
{
	public UISprite arrowSprite = null;
	public GameObject messageReceiver = null;
	private Vector3 actionCancelDest;
	private Vector3 targetUpperPosition;
	private ParticleSystem aimEffect = null;
	
	void Awake()
	{
		Vector3 tileSize = GameManager.Instance.GetTileSize();
		// Half a tile's height, exposed as upperHeight.
		targetUpperPosition = new Vector3(0, tileSize.y * 0.5f, 0);
	}

    public float upperHeight { get { return this.targetUpperPosition.y; } }
	
	public void setCrosshairType(ECrosshairType _type, Tile _tile = null)
	{
		// A null tile is handled like Disabled, since the effect needs the tile's position.
		if (_type == ECrosshairType.Disabled || _tile == null)
		{
			arrowSprite.alpha = 0f;
			
			// delete effect
			if (aimEffect != null)
				Destroy(aimEffect.gameObject);
		}
		else
		{
			arrowSprite.alpha = 1f;
			
			// create effect
			if (aimEffect == null)
			{
				GameSceneEffectManager gsEffectManager = GameSceneEffectManager.Instance;
				if (gsEffectManager != null)
				{
					aimEffect = gsEffectManager.ShowEffect(gsEffectManager.bombAim, _tile.transform.localPosition, true, true, 0);
				}
			}
		}
	}
	
	public void crosshairDragged(Vector3 _pos)
	{
		Vector3 vector = _pos - this.gameObject.transform.localPosition;	// destination - current pos
		
		// Atan2 of a zero vector is guarded to 0. The -90 turns the angle so the sprite's height
		// axis points at the target, e.g. a drag straight to the right gives 0 - 90 = -90 degrees.
		float angle = (vector.x == 0 && vector.y == 0) ? 0 : Mathf.Atan2(vector.y, vector.x);
        angle = angle*180 / Mathf.PI - 90;
		
		if (aimEffect != null)
			aimEffect.transform.localPosition = _pos;
		
        // The length is stretched by 1.14 and cut to whole units, so a drag of 100 units gives a
        // height of 114.
        float length = vector.magnitude * 1.14f;
        arrowSprite.height = (int)length;
        arrowSprite.transform.localRotation = Quaternion.Euler(0, 0, angle);
	}
	
	public void crosshairTargetChanged(Tile _t)
	{
	}

    /// <summary>
    /// 1.7 tile diagonals, e.g. a 60 by 60 tile gives about 84.85 * 1.7 ≈ 144.2.
    /// </summary>
    public float range { get { return GameManager.Instance.GetTileSize().magnitude * 1.7f;} }
}
