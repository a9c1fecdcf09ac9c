/*
 * Builds the seven-day daily bonus grid for a phase and pays out the chosen reward. setPhaseNCount
 * makes six regular cells and one large special cell last, passing the count as the day to claim
 * and this popup as the receiver of each cell's get message. getButtonClicked grants the item, the
 * coins or both, logs the claim, marks the bonus as taken and moves the popup out.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyBonusPopup : PopupNormalBig
{
    public DailyBonusCell dbCellSample;
    public DailyBonusCell dbBigCellSample;
    
    private List<DailyBonusCell> dbCellList;
    
    protected override void initPopup()
    {
        base.initPopup();
        dbCellList = new List<DailyBonusCell>();
    }
    
    public void setPhaseNCount(int _phase, int _count)
    {
        List<DailyBonusData> list = GameDataManager.Instance.getAllDailyBonusData(_phase);
        
        // The phase list is read by direct index for seven entries, so it must hold at least
        // seven.
        int totalCount = 7; int i=0;
        for (i = 0; i < totalCount; i++)
        {
            bool isSpecial = (i == totalCount - 1);
            
            GameObject prefab = isSpecial ? dbBigCellSample.gameObject : dbCellSample.gameObject;
            GameObject obj = NGUITools.AddChild(this.popupObject, prefab);
            DailyBonusCell cell = obj.GetComponent<DailyBonusCell>();
            
            DailyBonusData _data = list[i];
            if (cell != null && _data != null)
            {
                cell.setDailyBonusData(_data, i, _count, this.gameObject, isSpecial);
                // A cell whose component or data is missing is still created but is not added to
                // the list.
                dbCellList.Add(cell);
            }
        }
    }
    
    private void getButtonClicked(DailyBonusCell _cell)
    {
        DailyBonusData dbData = _cell.dailyBonusData;
        if (dbData != null)
        {
            // add item to user data
            if (dbData.rewardItemType != EItemType.Invalid)
            {
                // A reward can carry both an item and coins, and each is granted on its own.
                UserDataManager.Instance.buyItem(dbData.rewardItemType, true);
            }
            
            // add coins to user data
            if (dbData.rewardCoin > 0)
            {
                SoundManager.playCoinSound();
                MoneyAniManager.instance.addCoinWithAnimation(
                    _cell.transform.localPosition,
                    dbData.rewardCoin,
                    true);
            }
            
            // set user data refreshed
            EventLogManager.sharedManager.saveEvent(EEventType.DailyBonusGet, dbData.index.ToString(), 1);
            FiveRocksUnity.FiveRocks.TrackEvent("COIN", "DAILYBONUS", dbData.index.ToString(), GameDataManager.Instance.maxReachedIndex.ToString(), 1);
            UserDataManager.Instance.getDailyBonus();
        }
        
        this.moveOut(true);
    }
    
    private void closeButtonClicked()
    {
    }
}
