/*
 * Shows a tutorial guide texture beside a board tile for a bomb-making or match-3 step, with a
 * looping finger animation. setType picks the texture by tile type and places it with
 * guidePosition, then starts moveFinger. moveFinger tweens the finger sprite upward from the tile,
 * and the tween's finish callback, moveFingerEnd, calls moveFinger again after a delay, so the
 * gesture repeats.
 */
using UnityEngine;

public class TutorialBombMakeLayer : TutorialLayer
{
    public UISprite sprite;
    public UITexture texture;
    public Texture[] textureList;
	public UISprite fingerSprite;
	Vector3 fingerStartPosition;
	Vector3 fingerDestPosition;

    public void setType(ETileType _type, int _row, int _col)
    {
        texture.transform.localPosition = guidePosition(_type, _row, _col);
		fingerStartPosition = Utility.PositionWithRowNCol(_row,_col);
		// The finger starts on the tile centre and ends 1.1 tile heights above it; with a tile
		// height of 80 the finger rises 88 units.
		fingerDestPosition = fingerStartPosition;
		Vector3 tileSize = GameManager.Instance.GetTileSize();
		fingerDestPosition.y += tileSize.y * 1.1f;

        // Tile types not listed in the switch keep index 0 and show the first texture.
        int textureIndex = 0;
        string atlasName = string.Empty;
        switch (_type)
        {
            case ETileType.Bomb_M4:
                atlasName = "tutorial_m4_make";
                textureIndex = 0;
                break;
            case ETileType.Bomb_M5:
                atlasName = "tutorial_m5_make";
                textureIndex = 1;
                break;
            case ETileType.Bomb_M6:
                atlasName = "tutorial_m6_make";
                textureIndex = 2;
                break;
            case ETileType.Normal:
                atlasName = "tutorial_match_3";
                textureIndex = 3;
                break;
        }


        // textureList needs at least four entries, because Normal uses index 3.
        texture.mainTexture = this.textureList[textureIndex];
		moveFinger();
    }

    private Vector3 guidePosition(ETileType _type, int _row, int _col)
    {
        Vector3 tPosition = Utility.PositionWithRowNCol(_row, _col);
        tPosition.z = -1;
        Vector3 guidePosition = Vector3.zero;
        switch (_type)
        {
            case ETileType.Bomb_M4:
                guidePosition.x += 58;
                guidePosition.y += 113;
                break;
            case ETileType.Bomb_M5:
                guidePosition.x += 91;
                guidePosition.y += 46;
                break;
            case ETileType.Bomb_M6:
                guidePosition.x += 30;
				guidePosition.y += 15;
                break;
            case ETileType.Normal:
                guidePosition.x += 60;
                guidePosition.y += 111;
                break;
        }
        // The offsets are base-resolution units scaled to the window; with a factor of 2, the M4
        // offset (58, 113) becomes (116, 226) from the tile position.
        guidePosition *= Utility.WindowScaleFactor;
		return tPosition + guidePosition;
    }

    private Vector3 guideScale(ETileType _type)
    {
        Vector3 s = Vector3.one;
        Vector3 win = Utility.WindowSize;
        // The scale is proportional to window width over 480, so a width of 960 gives 2 on every
        // axis.
        s *= win.x / 480;

        if (_type == ETileType.Bomb_M5)
            s.y *= -1;

        return s;
    }

	private void moveFinger()
	{
		// With no finger sprite assigned, the layer shows only the guide texture.
		if( fingerSprite == null)
			return;

		// Each cycle snaps the finger back to the tile before tweening again.
		fingerSprite.transform.localPosition = fingerStartPosition;
		TweenPosition tween = TweenPosition.Begin(fingerSprite.gameObject,1.8f, fingerDestPosition);
		// The callback is looked up by name on eventReceiver, so this string must match
		// moveFingerEnd.
		tween.callWhenFinished = "moveFingerEnd";
		tween.eventReceiver = gameObject;
	}

	private void moveFingerEnd()
	{
		Invoke("moveFinger",1.6f);
	}

}
