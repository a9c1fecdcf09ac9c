/*
 * Sizes and orients a portal's back and front sprites against a game tile and plays an entry or
 * exit particle effect for the portal. Awake puts the front sprite one depth above the back and
 * caches the scene's effect manager. setGravityDirection resizes the sprites, offsets them and
 * rotates the whole object. setIsOut chooses which effect playPortalAnimation later plays.
 */
using UnityEngine;

public class PortalObject : MonoBehaviour
{
	public UISprite portalBackSprite;	// image of behind portal
	public UISprite portalFrontSprite;	// image of front portal

	GameSceneEffectManager effectMgr = null;
	bool mIsOut = false;

	private void Awake()
	{
		portalBackSprite.depth = 5;
		portalFrontSprite.depth = (portalBackSprite.depth + 1);
		effectMgr = FindObjectOfType(typeof(GameSceneEffectManager)) as GameSceneEffectManager;
	}

	private void resetSpriteScale(EMovingDirection _dir)
	{
		Vector3 tileSize = GameManager.Instance.GetTileSize();
		int pbs_w = portalBackSprite.width;
		int pbs_h = portalBackSprite.height;
		int pfs_w = portalFrontSprite.width;
		int pfs_h = portalFrontSprite.height;
		float backAndFrontSpriteStretchRatio = 118f/100f;

		// Height is scaled by tile width over the current sprite width, while the new width also
		// gets the 1.18 stretch; e.g. tile width 80 and a 100x20 sprite give 94x16.
		float thinness = tileSize.x/pbs_w;
		float thinnessPF = tileSize.x/pfs_w;

		pbs_w = (int) (tileSize.x * backAndFrontSpriteStretchRatio);
		pbs_h = (int) (pbs_h*thinness);

		pfs_w = (int) (tileSize.x * backAndFrontSpriteStretchRatio);
		pfs_h = (int) (pfs_h*thinnessPF);

		portalBackSprite.width = pbs_w;
		portalBackSprite.height = pbs_h;
		
		portalFrontSprite.width = pfs_w;
		portalFrontSprite.height = pfs_h;
	}

	public void setGravityDirection(EMovingDirection _dir, bool _isOnTop)	// 인자는 방향 및 포탈이 타일의 윗면에 있는지 아랫면에 있는지를 결정한다
	{
		Vector3 localPos = Vector3.zero;
		Vector3 tileSize = GameManager.Instance.GetTileSize();
		float eulerZ = 0f;
		switch(_dir)
		{
		case EMovingDirection.Horizontal:
			localPos.y -= tileSize.x * 0.5f;
			eulerZ = _isOnTop ? 90 : -90;
			break;
		case EMovingDirection.Vertical:
			localPos.y -= tileSize.y * 0.5f;
			eulerZ = _isOnTop ? 180 : 0;
			break;
		}
		
		this.resetSpriteScale(_dir);

		// The offset is applied to the sprites before the parent is rotated, so a 180 rotation
		// puts them half a tile on the other side; a direction outside both cases gives zero
		// offset and zero rotation.
		portalBackSprite.transform.localPosition = localPos;
		portalFrontSprite.transform.localPosition = localPos;

		this.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, eulerZ));
	}

	public void setIsOut(int _portalID)
	{
		// Any positive id marks an exit portal; zero or a negative id marks an entry portal.
		if(_portalID > 0)
			mIsOut = true;
		else
			mIsOut = false;
	}

	public void playPortalAnimation()
	{
		if(effectMgr == null)
			return;

		ParticleSystem ps = mIsOut ? effectMgr.portalOut : effectMgr.portalIn;

		effectMgr.ShowEffect(ps, gameObject.transform.localPosition, 0);
	}



}
