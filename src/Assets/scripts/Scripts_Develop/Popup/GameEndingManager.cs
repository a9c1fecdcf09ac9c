/*
 * Drives the start-and-result bar for both the opening and the ending of a stage, then builds the
 * result popups. Start points the bar's message receiver at this object, and openingStart or
 * endingStart plays the bar's animation. The bar's two callbacks then check isEnded to tell the
 * opening from the ending. At the end, the result popup is made first and the stage rank popup
 * second, because the rank popup is given the result popup.
 */
using UnityEngine;

public class GameEndingManager : MonoBehaviour {

    public ResultPopup resultPopupSample = null;
    public ResultPopup bossResultPopupSample = null;
    public ResultPopup wickedStageResultPopupSample = null;
    public StageRankPopup stageRankPopupSample = null;
    StageRankPopup stageRankPopup = null;

    public UIPanel uiPanel = null;

    public ItemSideUIManager lowerItemUI = null;

    bool isSucceeded = false;
    bool isEnded = false;

    /// <summary>
    /// Resets isEnded and makes this object the bar's message receiver, so that the bar's animation
    /// callbacks can reach barFirstAnimationEnded and barLastAnimationEnded here.
    /// </summary>
    void Start () {
        isEnded = false;
        startBar.gameObject.SetActive(true);
        startBar.messageReceiver = gameObject;
        startBar.setInitial();
    }

    public void openingStart() {
        GameManager.Instance.gameStatus = EGameStatus.Appearing;
        startBar.gameObject.transform.localPosition = Vector3.zero;
        startBar.animationStart ();
    }

    public void openingSkip() {
        startBar.CancelInvoke ();
        startBar.animationSkip();
    }

    /// <summary>
    /// Schedules the bar's animationEnd 1.1 s later for the opening or 0.7 s later for the ending,
    /// and shows the success effect only on an ending that was won.
    /// </summary>
    void barFirstAnimationEnded() {
        float nextDelayTime = 1.1f;
        if (isEnded) {
            nextDelayTime = 0.7f;

            GameSceneEffectManager effectMgr = GameSceneEffectManager.Instance;
            if (effectMgr != null && isSucceeded)
            {
                effectMgr.makeEffectObj (effectMgr.objGameSuccess, Vector3.zero, effectMgr.gameObject, true);
            }
        }
        startBar.Invoke ("animationEnd", nextDelayTime);
    }

    /// <summary>
    /// In the opening, this tells the tile manager the flag move has ended and shows the unlock
    /// popup when the lower item UI holds an ItemSideUIUsingItem. In the ending, it builds the
    /// popups.
    /// </summary>
    void barLastAnimationEnded() {
        if (! isEnded) {
            TileManager tm = TileManager.Instance;
            if (tm != null) tm.openingFlagMoveEnded ();

            ItemSideUIComponent comp = lowerItemUI.component;
            if (comp.GetType () == typeof(ItemSideUIUsingItem)) 
            {
                ItemSideUIUsingItem lowerItemComp = (ItemSideUIUsingItem)comp;
                lowerItemComp.showUnlockPopup ();
            }
        } else {
            // Must run before makeStageRankPopup, which passes mPopup to the rank popup.
            makePopup ();

            if (GameManager.mapData.getStageType() != EStageType.WickedStage)
                makeStageRankPopup ();
        }
        // Moves the bar away from the centre, and openingStart and endingStart bring it back to
        // zero.
        startBar.gameObject.transform.localPosition = new Vector3(-1234, 0, 0) ;
    }

    public void endingStart() {
        // Makes repeated calls do nothing, so the result sound, effect and bar run once.
        if (isEnded)
            return;

        isEnded = true;

        isSucceeded = GameManager.Instance.isGameSucceeded;
        if (isSucceeded) 
        {
            GameSceneSound.Instance.playSound (EGameSceneSound.ResultSuccess);
        } 
        else
        {
            GameSceneSound.Instance.playSound (EGameSceneSound.ResultFail);

            // A bossID of 0 or more marks a boss stage, which also shows the boss failure effect.
            if (GameManager.mapData.bossID >= 0) 
            {
                GameSceneEffectManager effectMgr = GameSceneEffectManager.Instance;
                if (effectMgr != null) 
                {
                    effectMgr.ShowEffect (effectMgr.bossModeFailed, Vector3.zero, 0);
                }
            }
        }

        startBar.gameObject.SetActive(true);
        startBar.setGameEnded (isSucceeded);

        startBar.gameObject.transform.localPosition = Vector3.zero;
        startBar.animationStart ();
    }

    void makePopup() {
        if (mPopup != null)
            return;

        GameManager.Instance.clearStageAfterGame ();

        GameObject prefab;
        // For example, a non-wicked stage with bossID 2 uses the boss prefab, while bossID -1 uses
        // the normal one.
        if (GameManager.mapData.getStageType () == EStageType.WickedStage)
            prefab = wickedStageResultPopupSample.gameObject;
        else
            prefab = GameManager.mapData.bossID >= 0 ? bossResultPopupSample.gameObject : resultPopupSample.gameObject;

        GameObject popupObj = NGUITools.AddChild (this.gameObject, prefab);
        mPopup = popupObj.GetComponent<ResultPopup> ();
        if (mPopup == null)
            return;
        
        mPopup.setPopup (isSucceeded);
    }

    void makeStageRankPopup() {
        if (stageRankPopup != null)
            return;

		// Set on the sample before cloning, so the new instance carries the result popup
		// reference.
		stageRankPopupSample.popupMain = mPopup;

        GameObject popupObj = NGUITools.AddChild (uiPanel.gameObject, stageRankPopupSample.gameObject);
        stageRankPopup = popupObj.GetComponent<StageRankPopup> ();
        if (stageRankPopup != null)
        {
            stageRankPopup.setStageIndex (GameManager.mapData.getIndex ());
        }
    }

    ResultPopup mPopup = null;

    UISprite darkness = null;
    public GameStartBar startBar = null;
}
