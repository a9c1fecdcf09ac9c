/*
 * Draws one stage button on the map from a MapData. The background sprite depends on lock state,
 * boss flag and success type, and the button also shows the stage number, stars earned from the
 * best score, and a time marker. Clicking an unlocked button zooms the plate onto it, hands the
 * data to MapSceneManager to open the start popups, and saves its index as the selection. The
 * chapter-and-level overloads look the data up and delegate to the MapData overload, which does
 * all the drawing.
 */
using UnityEngine;

public class MapSelectButton : MapButtonWithoutUIButton
{
    MapData mData = null;
    public UILabel nLabel;
    public UISprite bgImage;
    public UISprite[] stars;
    public UISprite grayStarImage;
    
    public int chapter;
    public int level;

    public UISprite bossImage;    // 보스 스테이지인 경우에 활성화 됨
    public UISprite torchImage;    // 블라인드 스테이지인 경우에 활성화 됨
	public UISprite timeSprite;
    
    private bool isUnlocked;
    
    protected override void initButtonAndSetAreaSprite()
    {
        base.initButtonAndSetAreaSprite();
        // areaSprite is set after the base call, so the background image replaces whatever the
        // base initialization assigned.
        areaSprite = bgImage;
    }

	
	// _isLocked 는 사용하지 않음.
	public void setDatas(int _chapter, int _level, bool _isLocked)
	{
        CGLog.Warning("DEPRECATED METHOD");
		mData = GameDataManager.Instance.getMapData(_chapter, _level);
		setDatas(mData);
	}
	
	/// <summary>
	/// Redraws from the stored data; if no data was ever set, this shows the "0" fallback.
	/// </summary>
	public void setDataWithPrevData()
	{
		setDatas(mData);
	}
	
    public void setDatas(MapData _m)
    {
        mData = _m;
        
        // With no data the label shows "0" and every other sprite is left as it was.
        if (mData == null)
        {
            nLabel.text = "0";
            return;
        }

		// While a locked ticket remains for this stage, outside test versions, the number and
		// background are hidden by alpha rather than disabled.
		if (
		    ProcessSaveManager.sharedManager.isLockedTicketRemained(mData.getIndex()) &&
                !UserDataManager.Instance.isTestVersion
		) 
		{
			nLabel.alpha = 0f;
			bgImage.alpha = 0f;
		}
		else
		{
			nLabel.alpha = 1f;
			bgImage.alpha = 1f;
		}

        isUnlocked = mData.isUnlocked;
        EGameSuccessType _successType = mData.firstSuccessType;

        // Unlocked stages get "map_icon_" plus a suffix, so a boss stage becomes "map_icon_boss"
        // and a GatherMarble stage "map_icon_mirror". Locked stages use "map_icon_lock" as is.
        string _bgImageName = isUnlocked ? "map_icon_" : "map_icon_lock";

        if (isUnlocked)
        {
            if (mData.bossID >= 0)
            {
                _bgImageName += "boss";
            }
            else
            {

                switch (_successType)
                {
                    case EGameSuccessType.GatherMarble:
                        _bgImageName += "mirror";
                        break;
                    case EGameSuccessType.KillEveryMonster:
                        _bgImageName += "cloud";
                        break;
                    case EGameSuccessType.ShootDwarf:
                        _bgImageName += "dwarf";
                        break;
                    case EGameSuccessType.OverScore:
                        _bgImageName += "score";
                        break;
                    case EGameSuccessType.AchieveMission:
                        _bgImageName += "mission";
                        break;
                    case EGameSuccessType.BreakMirror:
                        _bgImageName += "mission";
                        break;
                }
            }
        }


        bgImage.spriteName = _bgImageName;

		
		// Label에 용사가 있을 때는 MapNo 중첩 문제때문에 보류.
		int _idx = mData.getIndex() + 1;
		if(isUnlocked)
		{
			nLabel.text = _idx.ToString();
			grayStarImage.alpha = 1;
		}
		else
		{
			nLabel.text = "";
			grayStarImage.alpha = 0;
		}
		nLabel.depth = 5;
		
        int _maxScore = UserDataManager.Instance.maxScore(mData.getIndex());
        int _haveStar = mData.starCount(_maxScore);
        
        // All three stars are cleared first, then the first _haveStar are lit. Any value outside
        // 1–3 leaves them all hidden.
        for (int i = 0; i < 3; i++)
        {
            stars[i].alpha = 0;
        }

        switch (_haveStar)
        {
            case 1: 
                stars[0].alpha = 1;   // 1성 켬
                break;
            case 2:
                stars[0].alpha = 1;   // 1성 켬
                stars[1].alpha = 1;   // 2성 켬
                break;
            case 3:
                stars[0].alpha = 1;   // 1성 켬
                stars[1].alpha = 1;   // 2성 켬
                stars[2].alpha = 1;   // 3성 켬
                break;
            default:
                break;
        }
        
        bossImage.alpha = 0;
        // Boss stages resize the background to the sprite's native pixel size.
        if (mData.bossID >= 0)
        {
            bgImage.MakePixelPerfect();
        }
        
        
        if (!mData.getIsBlind())
        {
            torchImage.alpha = 0;
        }
        
        // The timer icon shows only for unlocked stages with a positive time limit.
        if (mData.getTimeLimit() <= 0 || !isUnlocked)
        {
            timeSprite.alpha = 0;
        }
        else
        {
            timeSprite.alpha = 1;
        }
	}
	
    
    //사용하지 않음.
    public void setDatas(int _chapter, int _level)
    {
        mData = GameDataManager.Instance.getMapData( _chapter, _level); 
        setDatas(mData);
    }
    /// <summary>
    /// Locked stages ignore clicks. Otherwise the plate zooms onto this button before
    /// MapSceneManager opens the popups for the stage.
    /// </summary>
    protected override void OnClick()
    {
        // 잠겨있지 않은 경우 확대됨
        if (!mData.isUnlocked) return;

        MapPlateDraggable plate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
        plate.setZoom(true, this);

        MapSceneManager mapScene = FindObjectOfType(typeof(MapSceneManager)) as MapSceneManager;
        mapScene.mapSceneSelected( mData );

        // 선택된 인덱스
        GameDataManager.Instance.saveIndex(mData.getIndex(), false);
    }
    public MapData mapData{get{return mData;}}
}
