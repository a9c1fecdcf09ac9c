/*
 * Shows a tutorial step where the player drags one tile onto another, either to swap and form a
 * match (BombMake) or to fire a bomb (BombShoot). setTutorialData reads the held and target
 * positions from the step's extra data, or picks them from the board. startAnimation then places
 * the arrow, hand and bomb sprites and fetches both tiles, after which the tiles involved are
 * raised above the shade. A finger loop runs setInitial, moveFinger, showDrop and back to
 * setInitial until isPlaying turns false, and OnDestroy lowers the raised tiles again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class TutorialBombShootLayer : TutorialLayer
{
    Tile mHoldedTile;
    public Tile holdedTile { get { return mHoldedTile; } }
    Tile mTargetTile;
    public Tile targetTile { get { return mTargetTile; } }

    public UISprite arrow;
    public UISprite finger;
    public UISprite dragSprite;
    public UISprite dropSprite;
    public UISprite bombHereSprite;
    public UISprite bombDestAreaSprite;
    public UISprite dragAreaSprite;

    TileManager tManager;
    
    /// <summary>
    /// Same-colored tiles beside the target that are raised above the shade, keyed by their offset
    /// from it (1, -1, 2, -2).
    /// </summary>
    Dictionary<int, Tile> horShowTileDic;
    Dictionary<int, Tile> verShowTileDic;
    Vector3 startPos;
    Vector3 destPos;
    /// <summary>
    /// Checked by every animation step; once it is false, the loop stops at its next step.
    /// </summary>
    bool isPlaying;

    protected override void initLayer()
    {
        base.initLayer();
        horShowTileDic = new Dictionary<int, Tile>();
        verShowTileDic = new Dictionary<int, Tile>();
        tManager = TileManager.Instance;
    }

    public override void setTutorialData(TutorialData _data)
    {
        base.setTutorialData(_data);
        
        int startRow = -1;
        int startCol = -1;
        int destRow = -1;
        int destCol = -1;

		// Without a tile manager no tiles can be found, so the step ends at once.
		if( tManager == null ) {
			tutorialEnd();
			return;
		}

        if (_data.dataType == ETutorialDataType.BombMake)
        {
            dragSprite.gameObject.SetActive(false);
            dropSprite.gameObject.SetActive(false);
        }

        try
        {
            // Expected format is "row,col-row,col" with the held tile first: "3,4-3,5" gives start
            // (3,4) and target (3,5).
            string[] dataArray = _data.etcData.Split('-');
            // bomb shoot, bomb make 타일 찾기
            string[] holdedPosition = dataArray[0].Split(',');
            startRow = int.Parse(holdedPosition[0]);
            startCol = int.Parse(holdedPosition[1]);
            string[] targetPosition = dataArray[1].Split(',');
            destRow = int.Parse(targetPosition[0]);
            destCol = int.Parse(targetPosition[1]);
        }
        catch (Exception e)
        {


            // Any parse failure, such as missing or malformed extra data, falls back to positions
            // taken from the current board.
            if (_data.dataType == ETutorialDataType.BombMake)
            {
                // Drags element 1 onto element 0 of the matchable tiles the manager returns.
                List<Tile> tileList = tManager.tilesCanBeMatched(false);
                startRow = tileList[1].getRow();
                startCol = tileList[1].getCol();
                destRow = tileList[0].getRow();
                destCol = tileList[0].getCol();
            }
            else if (_data.dataType == ETutorialDataType.BombShoot)
            {

                Tile bombTile = null;
                // An existing explosive tile is preferred as the target, then any normal tile; if
                // there is neither, the tutorial is skipped.
                List<Tile> bombList = tManager.makeRandomTiles(-1, ETileType.__Explosive_Start__);
                if (bombList == null || bombList.Count <= 0)
                {
                    List<Tile> anyTile = tManager.makeRandomTiles(-1, ETileType.Normal);
                    if (anyTile == null || anyTile.Count <= 0)
                    {
                        // 튜토리얼 건너 띄기
                        tutorialEnd();
                        return;
                    }
                    bombTile = anyTile[UnityEngine.Random.Range(0, anyTile.Count)];
                }
                else
                {
                    bombTile = bombList[UnityEngine.Random.Range(0, bombList.Count)];
                }
                

                while (true)
                {
                    // Each offset lies in -2..2, and only pairs whose absolute values sum to 2 or
                    // 3 are kept: (1,1) or (2,1) pass, while (0,1) and (2,2) are rejected. The
                    // first such neighbour that exists becomes an M4 bomb to drag onto the target.
                    int randomVal = UnityEngine.Random.Range(-2, 3);
                    int randomVal2 = UnityEngine.Random.Range(-2, 3);
                    if (Mathf.Abs(randomVal) + Mathf.Abs(randomVal2) > 3 || Mathf.Abs(randomVal) + Mathf.Abs(randomVal2) < 2) // 대각선 방향 3 타일 근처는 터치가 잘못될 수 있으므로 빼준다.
                        continue;
                    Tile tile = tManager.getTile(bombTile.getRow() + randomVal, bombTile.getCol() + randomVal2);
                    if (tile != null)
                    {
                        tile.SetTileType(ETileType.Bomb_M4);
                        startRow = tile.getRow();
                        startCol = tile.getCol();
                        break;
                    }
                }

                destRow = bombTile.getRow();
                destCol = bombTile.getCol();
            }
        }
        
        int heRow = startRow;
        int heCol = startCol;
        int hdRow = destRow;
        int hdCol = destCol;
        
        // Must run before the depth calls and findShowTile, because it is what assigns mHoldedTile
        // and mTargetTile.
        startAnimation(startRow,startCol,destRow,destCol);

        // Raising these tiles by the shade's depth draws them above the shade; OnDestroy subtracts
        // the same amount.
        mHoldedTile.addDepth(currentShade.depth);
        mTargetTile.addDepth(currentShade.depth);
        if (_data.dataType == ETutorialDataType.BombMake)
        {
            findShowTile(false, startRow, startCol, destRow, destCol);
            findShowTile(true, startRow, startCol, destRow, destCol);

            // Scales the drag-area sprite so its height equals one tile height while keeping its
            // aspect: a tile height of 80 on a 100x40 sprite gives scale 2 and a 200x80 sprite.
            float scale = (float)GameManager.Instance.tileHeight / (float)dragAreaSprite.height;
            float width = dragAreaSprite.width * scale;
            float height = dragAreaSprite.height * scale;   
            dragAreaSprite.width = (int)width;
            dragAreaSprite.height = (int)height;

            Vector3 centerPos = (mHoldedTile.transform.localPosition + mTargetTile.transform.localPosition) * 0.5f;
            dragAreaSprite.transform.localPosition = centerPos;
            // Different columns mean a side-by-side swap, so the sprite is turned 90 degrees; the
            // same column keeps it at 0.
            float angle = mHoldedTile.getCol() - mTargetTile.getCol() != 0 ? 90 : 0;
            dragAreaSprite.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle)); 
        }
        else 
        {
            dragAreaSprite.gameObject.SetActive(false);        
        }
    }

    /// <summary>
    /// With _horizontal true, the rows above and below the target in its column are scanned;
    /// otherwise the columns beside it in its row. Offsets are visited as 1, -1, 2, -2.
    /// </summary>
    private void findShowTile(bool _horizontal, int _startRow, int _startCol, int _destRow, int _destCol)
    {
        Tile startTile = tManager.getTile(_startRow, _startCol);
        Dictionary<int, Tile> hORvDic = _horizontal ? horShowTileDic : verShowTileDic;
        for (int i = 1; i <= 2; i++)
        {
            for (int j = 1; j >= -1; j -= 2)
            {
                int offset = i * j;
                int checkRow = _horizontal ? _destRow + offset : _destRow;
                int checkCol = !_horizontal ? _destCol + offset : _destCol;
                Tile tile = tManager.getTile(checkRow, checkCol);

                // Only normal tiles of the held tile's color can take part in the match.
                if (tile == null || tile.getTileType() != ETileType.Normal ||
                    tile.getTileColor() != startTile.getTileColor())
                    continue;

                if (tile == mTargetTile || tile == mHoldedTile)
                    continue;

                // An offset of ±2 is taken only if the ±1 tile on the same side was already taken,
                // so only an unbroken run next to the target is raised.
                if (offset != j && !hORvDic.ContainsKey(j))
                    continue;

                tile.addDepth(currentShade.depth);
                hORvDic.Add(offset, tile);
            }
        }
    }

    private void startAnimation(int _startRow, int _startCol, int _destRow, int _destCol)
    {
        isPlaying = true;
        startPos = Utility.PositionWithRowNCol(_startRow, _startCol);
        destPos = Utility.PositionWithRowNCol(_destRow, _destCol);
        bombDestAreaSprite.alpha = 0.0f;

        // 폭탄 이미지들 setting
        float wScale = Utility.WindowScaleFactor;
        // The bomb marker sits on the held tile, sized by the window scale factor and hidden at
        // first.
        float width = bombHereSprite.width * wScale;
        float height = bombHereSprite.height * wScale;
        bombHereSprite.transform.localPosition = startPos;
        bombHereSprite.width = (int)width;
        bombHereSprite.height = (int)height;
        bombHereSprite.alpha = 0.0f;
        // Both hand sprites sit 30 units above their tile, scaled with the window.
        Vector3 dragHandPos = new Vector3(0, 30, 0) * wScale;
        dragSprite.transform.localPosition = startPos + dragHandPos;
        Vector3 dropHandPos = new Vector3(0, 30, 0) * wScale;
        dropSprite.transform.localPosition = destPos + dropHandPos;

        // arrow rotation, height setting
        float angle = Mathf.Atan2(destPos.y - startPos.y, destPos.x - startPos.x) * 180 / Mathf.PI - 90;
        // The arrow starts at the held tile and is as tall as the distance to the target. It is
        // rotated by the direction angle minus 90 degrees so its up axis points at the target: a
        // target directly to the right gives 0 - 90 = -90.
        float distance = Vector3.Distance(startPos, destPos);
        arrow.height = (int)distance;
        arrow.transform.localPosition = startPos;
        arrow.transform.localRotation = Quaternion.Euler(0, 0, angle);
        arrow.alpha = 0.0f;

        TileManager tManager = TileManager.Instance;
        // Fills the fields that setTutorialData and the depth handling rely on after this call.
        mHoldedTile = tManager.getTile(_startRow, _startCol);
        mTargetTile = tManager.getTile(_destRow, _destCol);

        setInitial();
    }

    private void setInitial()
    {
        if (!isPlaying)
            return;

        // Resets the finger to the held tile with the drag hand shown, then starts the move.
        finger.transform.localPosition = startPos;
        finger.alpha = 1.0f;
        dragSprite.alpha = 1.0f;
        dropSprite.alpha = 0.0f;
        currentShade.alpha = shadeAlpha;
        moveFinger();
    }

    private void moveFinger()
    {
        if (!isPlaying)
            return;
        
        // Tween time in seconds is 1% of the distance, so 100 units take 1 second. When it
        // finishes, NGUI calls showDrop by name on this object.
        float dist = Vector3.Distance(startPos, destPos) * 0.01f;
        TweenPosition tween = TweenPosition.Begin(finger.gameObject, dist, destPos);
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "showDrop";
    }

    private void showDrop()
    {
        if (!isPlaying)
            return;
        
        dragSprite.alpha = 0.0f;
        dropSprite.alpha = 1.0f;
        // Holds the drop pose for 1.1 seconds before the loop restarts.
        Invoke("setInitial", 1.1f);
    }

    /// <summary>
    /// Setting true restarts the loop from setInitial. Setting false hides the hands, drag area,
    /// shade and finger, and the next scheduled step returns early.
    /// </summary>
    public bool isPlayingAnimation
    {
        set
        {
            isPlaying = value;
            if (value)
            {
                setInitial();
            }
            else
            {
                dragSprite.alpha = 0.0f;
                dropSprite.alpha = 0.0f;
                dragAreaSprite.alpha = 0.0f;
                currentShade.alpha = 0.0f;
                finger.alpha = 0.0f;
            }
        }
    }

    void OnDestroy()
    {
        // The negated shade depth undoes the raise applied in setTutorialData and findShowTile.
        int depth = currentShade.depth * -1;
        foreach (Tile tile in horShowTileDic.Values)
        {
            tile.addDepth(depth);
        }

        foreach (Tile tile in verShowTileDic.Values)
        {
            tile.addDepth(depth);
        }

        horShowTileDic.Clear();
        verShowTileDic.Clear();

        if (mHoldedTile != null)
            mHoldedTile.addDepth(depth);
        if (mTargetTile != null)
            mTargetTile.addDepth(depth);

        // Cancels a pending setInitial so it cannot run after the layer is gone.
        base.CancelInvoke();
    }

}
