/*
 * Lays out one day of the daily bonus grid. setDailyBonusData picks the cell's state by comparing
 * its index with the current day, fills the day and reward labels, and places the cell. On the
 * current day the check mark is enlarged, then shrunk and faded after 0.7 s, and the end of that
 * animation shows the get button. Pressing the button sends getButtonClicked with this cell to the
 * parent object given at setup.
 */
using UnityEngine;

public class DailyBonusCell : MonoBehaviour 
{
    enum EDailyBonusCellStatus
    {
        Passed  = 0,
        Get,
        NotYet,
    };
    
    private DailyBonusData dbData;
    
    public UISprite itemSprite = null;
    public UISprite checkSprite = null;
    public UISprite passBGSprite = null;
    public UILabel dayLabel = null;
    public UILabel nameLabel = null;
    public UIButton getButton = null;
    private float biggerValue;
    
    private GameObject parentObject;
    
    public DailyBonusData dailyBonusData
    {
        get { return this.dbData; }
    }
    
    public void setDailyBonusData(DailyBonusData _data, int _index, int _currentDayIndex, GameObject _parentObject, bool _isSpecial)
    {
        getButton.gameObject.SetActive(false);
        this.dbData = _data;
        
        // An index below the current day is Passed, an equal one is Get, and a higher one is
        // NotYet. For example, with current day 2, cells 0 and 1 show a check, cell 2 animates,
        // and cells 3 to 6 show none.
        EDailyBonusCellStatus status = EDailyBonusCellStatus.Get;
        if (_index < _currentDayIndex) status = EDailyBonusCellStatus.Passed;
        else if (_index > _currentDayIndex) status = EDailyBonusCellStatus.NotYet;
        
        string dayString = Localization.Get("day##");
        // The day label counts from one: index 0 puts 1 in place of "##".
        string tenpString = dayString.Replace("##", (_index + 1).ToString());
        dayLabel.text = tenpString;
        
        if (passBGSprite != null) passBGSprite.alpha = 0f;
        checkSprite.alpha = 0f;
        if (status != EDailyBonusCellStatus.NotYet)
        {
            if (status == EDailyBonusCellStatus.Passed)
            {
                if (passBGSprite != null) passBGSprite.alpha = 1f;
                checkSprite.alpha = 1f;
            }
            else if (status == EDailyBonusCellStatus.Get)
            {
                // The scale is doubled here and divided by the same biggerValue in
                // checkSpriteAnimation, so the check tweens back to its starting scale.
                biggerValue = 2f;
                Vector3 scale = checkSprite.transform.localScale * biggerValue;
                checkSprite.transform.localScale = scale;
                this.Invoke("checkSpriteAnimation", 0.7f);
            }
        }
        
        if (this.dbData.type == EDailyBonusType.Coin)
        {
            string coinString = Localization.Get("##coin");
            string tempString = coinString.Replace("##", this.dbData.rewardCoin.ToString());
            nameLabel.text = tempString;
            
            string imgName = "coin_daily";
            if (_isSpecial) imgName += "_special";
            itemSprite.spriteName = imgName;
            itemSprite.MakePixelPerfect();
        }
        else
        {
            ItemMetaData data = GameDataManager.Instance.getItemData(this.dbData.rewardItemType);
            if (data != null)
            {
                nameLabel.text = Localization.Get(data.name);
                itemSprite.spriteName = ItemButton.itemIconSrc(this.dbData.rewardItemType);
            }
            else
            {
                // For an unknown item type the label shows ERROR and the sprite keeps the prefab's
                // image.
                nameLabel.text = "ERROR";
            }
        }
        
        if (!_isSpecial)
        {
            // Regular cells fill a grid four wide, starting at (-174, 62) and spaced 112 across
            // and 182 down. For example, index 5 is column 1, row 1, at (-62, -120).
            int x = _index % 4;
            int y = _index / 4;
            float xx = -174 + x * 112;
            float yy = 62 - y * 182;
            this.gameObject.transform.localPosition = new Vector3(xx, yy, 0);
        }
        else
        {
            this.gameObject.transform.localPosition = new Vector3(128, -50, 0);
        }
        
        this.parentObject = _parentObject;
    }
    
    private void checkSpriteAnimation()
    {
        Vector3 vec = this.checkSprite.transform.localScale/biggerValue;
        float animationTimeSec = 0.5f;
        TweenScale ts = TweenScale.Begin(checkSprite.gameObject, animationTimeSec, vec);
        ts.method = UITweener.Method.EaseOut;
        ts.steeperCurves = true;
        // The check fades to 0.6 alpha rather than vanishing. Only the end of this tween shows the
        // get button.
        TweenAlpha ta = TweenAlpha.Begin(checkSprite.gameObject, animationTimeSec, 0.6f);
        ta.method = ts.method;
        ta.steeperCurves = ts.steeperCurves;
        ta.callWhenFinished = new System.Action(this.checkAnimationEnded).Method.Name;
        ta.eventReceiver = this.gameObject;
    }
    
    private void checkAnimationEnded()
    {
        getButton.gameObject.SetActive(true);
    }
    
    private void getButtonClicked()
    {
        // parentObject stays null until setDailyBonusData runs, so a click before then does
        // nothing.
        if (this.parentObject != null)
            this.parentObject.SendMessage("getButtonClicked", this);
    }
}
