/*
 * Drives the daily bonus button. When the bonus is available it shows the click marker and the
 * unlocked background; otherwise it shows a countdown taken from the user data's remaining
 * seconds. Update ticks the countdown once per elapsed second and checks availability again at
 * zero, and resuming the app also checks again. A click opens a DailyBonusPopup, which gets the
 * phase and count only if the bonus is available.
 */
using UnityEngine;

public class DailyBonusManager : MonoBehaviour
{
	public UISprite buttonBGSprite = null;
	public UISprite clickSprite = null;
    public UILabel timerLabel = null;
    
    public DailyBonusPopup dbPopupSample;
    private DailyBonusPopup currentDBPopup;
    
    private bool canDailyBonusGet;
    private float timer;
    private float secondCheckTimer;
    
    void Awake()
    {
        secondCheckTimer = 0f;
        resetDailyBonusStatus();
    }
    
    public void resetDailyBonusStatus()
    {
        canDailyBonusGet = UserDataManager.Instance.canDailyBonusGet;
        if (canDailyBonusGet)
        {
            clickSprite.alpha = 1f;
            timerLabel.alpha = 0f;
            buttonBGSprite.spriteName = "item_back_3";

        }
        else
        {
            timer = UserDataManager.Instance.deltaSeconds;
            clickSprite.alpha = 0f;
            timerLabel.alpha = 1f;
            timerLabel.text = timerString;
            buttonBGSprite.spriteName = "item_locked";
        }
    }
    
    void Update()
    {
        if (!canDailyBonusGet)
        {
            // Time beyond one second is carried over rather than dropped, but at most one second
            // is taken off per frame.
            secondCheckTimer += Time.deltaTime;
            if (secondCheckTimer > 1f)
            {
                secondCheckTimer -= 1f;
                timer -= 1f;
                
                if (timer <= 0f)
                {
                    resetDailyBonusStatus();
                }
                else
                {
                    // refresh timer label
                    timerLabel.text = timerString;
                }
            }
        }
    }
    
    /// <summary>
    /// Formats the time as h:m:ss, leaving out hours when they are zero and not padding minutes.
    /// For example, 3725 s gives hour 1, min 2 and sec 5, so the text is "1:2:05".
    /// </summary>
    private string timerString { get {
            
            float remainTimer = timer;
            int hour = (int)(remainTimer / 60 / 60);
            remainTimer -= hour * 60 * 60;
            int min = (int)(remainTimer / 60);
            remainTimer -= min * 60;
            int sec = (int)remainTimer;
            
            string s = ((hour > 0) ? hour.ToString() + ":" : string.Empty);
            s += min.ToString() + ":";
            if (sec < 10) s += "0";
            s += sec.ToString();
            return s;
        }
    }
    
    private void dbGetButtonClicked()
    {
        // Allows one popup at a time. A destroyed popup compares equal to null in Unity, so once
        // the old popup is destroyed a new one can open.
        if (currentDBPopup == null)
        {
            GameObject obj = NGUITools.AddChild(UIPanelFinder.Panel.gameObject, dbPopupSample.gameObject);
            currentDBPopup = obj.GetComponent<DailyBonusPopup>();
            
            int phaseNumber = UserDataManager.Instance.dailyBonusPhase;
            int count = UserDataManager.Instance.dailyBonusCount;
            if (this.canDailyBonusGet && currentDBPopup != null)
                currentDBPopup.setPhaseNCount(phaseNumber, count);
        }
    }
    
    void OnApplicationPause(bool pauseStatus)
    {
        CGLog.Normal("OnApplicationPause: " + pauseStatus);
        
        if (!pauseStatus)	// resume
        {
            this.resetDailyBonusStatus();
        }
    }
}
