/*
 * Drives a vertically scrolling NGUI map plate. It builds stage buttons, ticket-lock buttons,
 * reward sprites and friend markers as its own children, placing them from guide objects. It
 * scrolls the plate by touch drag, lets it slide on with friction after release, and clamps it to
 * a boundary taken from the background textures. Once game data is loaded, dataLoadEnded places
 * the plate and the current-position marker on a stage index and may tween the marker to the next
 * stage. That tween's finish callback is picked by name (spriteMoveEnded or a Locked, Review or
 * Popup variant), and each path ends by opening a stage through MapSceneManager or by showing a
 * popup. Two states are kept: status (EMapPlateStatus) gates all touch input, and dStatus
 * (EDragStatus) tells Update whether to slide the plate or only refresh the scroll activators.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MapPlateDraggable : MonoBehaviour
{
    /// <summary>
    /// Update reads this state each frame: Touched accumulates draggedTime, Released moves the
    /// plate by slideVelocity and decays it by friction, Animating only refreshes activators while
    /// tweens move the plate, and Stopped does nothing.
    /// </summary>
    private enum EDragStatus
    {
        Stopped,
        Released,
        Touched,
        Animating,
    }

    /// <summary>
    /// Touch handlers do work only while this is Stopped; DataLoading, MovingNext, Started and
    /// Zooming all make OnTouchBegan, OnDrag and OnTouchEnded return early.
    /// </summary>
    public EMapPlateStatus status = EMapPlateStatus.Stopped;

    /// <summary>
    /// Screen position where the current drag stroke began; OnDrag moves it to the last sample
    /// whenever the vertical direction flips, so tap distance and slide speed use only the last
    /// stroke.
    /// </summary>
    private Vector3 originPosition = Vector3.zero;
    /// <summary>
    /// Previous drag sample; the difference to touchedPosition is the per-call drag delta applied
    /// to the plate.
    /// </summary>
    private Vector3 prevTouchedPosition = Vector3.zero;
    private Vector3 touchedPosition = Vector3.zero;
    /// <summary>
    /// Zeroed on long drags and at every touch end; OnTouchEnded calls setZoom when it is 2 or
    /// more.
    /// </summary>
    private int touchCount = 0;
    /// <summary>
    /// Seconds the current stroke has lasted, grown in Update while Touched; it is the divisor for
    /// the release speed in startRelease.
    /// </summary>
    private float draggedTime = 0;
    private bool isPinchMove = false;
    /// <summary>
    /// Index last passed to moveToIndex; openMovedIndexMap opens the button at this index, so it
    /// must be a valid buttons index by then.
    /// </summary>
    private int movedIndex = 0;
    /// <summary>
    /// Plate position saved at every touch end; pinchAction shifts the plate relative to it when
    /// the pinch shrinks.
    /// </summary>
    private Vector3 positionBeforeZooming = Vector3.zero;
    private float initialTouchDistance = 0;
    /// <summary>
    /// Zero means no pinch is in progress; the first pinchAction call records the starting distance
    /// instead of scaling.
    /// </summary>
    private float currentTouchDistance = 0;
    private float prevTouchDistance = 0;
    /// <summary>
    /// The map or ticket button that accepted pushDown at touch start; it gets pushUp or pushCancel
    /// at touch end and is then cleared.
    /// </summary>
    private MapButtonWithoutUIButton touchedButton = null;

    public MapSelectButton buttonSample = null;
    public MapTicketButton ticketButtonSample = null;
    /// <summary>
    /// Children named stage_1, stage_2, … give button positions in map-data order.
    /// </summary>
    public GameObject guideObject = null;
    /// <summary>
    /// The i-th child positions the ticket button for the i-th entry of getAllTicketDatas.
    /// </summary>
    public GameObject ticketGuideObject = null;
    /// <summary>
    /// Kept at the position of the first ticket button whose ticket is still locked (see
    /// nextFogPosition).
    /// </summary>
    public UISprite fogSprite = null;
    /// <summary>
    /// The first texture sets the top scroll limit and the last one sets the bottom limit in
    /// setBoundary; the list must not be empty.
    /// </summary>
    public List<UITexture> backgrounds = null;
    public GameObject currentPosObject = null;
    /// <summary>
    /// One sprite per chapter, indexed by chapter - 1; chapters not yet reached have their hand
    /// pushed one window width off to its side.
    /// </summary>
    public List<UISprite> handSprites = null;

    /// <summary>
    /// Entry i is the guide used for map data i in makeOneButton and makeRewardSprites.
    /// </summary>
    private List<GameObject> positionGuideList = null;
    /// <summary>
    /// Components refreshed by resetActivator after every plate movement; destroyed buttons are
    /// removed from it before rebuilding.
    /// </summary>
    private List<OnScrollAutoActivator> activatorList = null;

    /// <summary>
    /// Awake sets both limits to windowScaleFactor, so the clamp in pinchAction always yields that
    /// single value.
    /// </summary>
    private float smallerScale = 0;
    private float biggerScale = 0;
    private float currentScale = 0;
    private bool isZoomed = false;
    /// <summary>
    /// buttons[i] is taken as the button for stage index i by positionWithBtnIndex,
    /// openMovedIndexMap, spriteMoveEnded and others.
    /// </summary>
    private List<MapSelectButton> buttons = null;
    private Dictionary<int, UISprite> rewardSpriteDic = null;
    /// <summary>
    /// Keyed by the ticket's mapID, the stage index at which that ticket blocks progress.
    /// </summary>
    private Dictionary<int, MapTicketButton> ticketLockDic = null;

    /// <summary>
    /// left and right stay 0, so positionInside pins the plate's x to 0 and only vertical scrolling
    /// remains.
    /// </summary>
    private StEdgeF boundary = default(StEdgeF);
    private float windowScaleFactor = 0f;

    #region for exclusive dragging
    private EDragStatus dStatus = EDragStatus.Stopped;
    /// <summary>
    /// Sign of the last vertical drag delta, +1 or -1; it stays 0 until the first vertical
    /// movement, which makes a release slide stop at once.
    /// </summary>
    private float prevDirection = 0;
    /// <summary>
    /// Vertical slide speed in plate units per second, set by startRelease and decayed toward zero
    /// in Update.
    /// </summary>
    private float slideVelocity = 0;
    /// <summary>
    /// Deceleration in units per second squared, applied against prevDirection each frame of a
    /// slide.
    /// </summary>
    private float friction = 0;
    #endregion

    public RewardPopup rPopupSample = null;

    public ParticleSystem hereEffect = null;

    public TicketBuyPopup tBuyPopupSample = null;
    public DailyBonusPopup dbPopupSample = null;
    public PopupStory storyPopupSample = null;

    private UIAtlas atlas = null;

    public GameObject friendsPosObjSample = null;
    private List<FriendPosObject> friendPosObjects = null;
    public ReviewPopup reviewPopupSample = null;
    public LastTicketPopup lastTicketPopupSample = null;
    public NotiEventPopup notiEventPopupSample = null;

    void OnGUI()
    {
        GUI.backgroundColor = Color.clear;

        GUI.Button(new Rect(-1, -1, 1, 1), string.Empty);
    }

    /// <summary>
    /// Creates the collections before Start and the data-load path use them, caches the scale
    /// factor that setBoundary multiplies by, and subscribes to the fade end (removed again in
    /// fadeOutEnded) and to four notifications (removed in OnDestroy).
    /// </summary>
    void Awake()
    {
        buttons = new List<MapSelectButton>();
        rewardSpriteDic = new Dictionary<int, UISprite>();
        ticketLockDic = new Dictionary<int, MapTicketButton>();
        friendPosObjects = new List<FriendPosObject>();

        windowScaleFactor = Utility.WindowScaleFactor;

        setBoundary();

        makeActivatorList();

        smallerScale = windowScaleFactor;
        biggerScale = windowScaleFactor;

        // With this rate a slide at 800 units/s loses about 25.8 units/s per 16 ms frame and stops
        // after roughly half a second.
        friction = 1611;
        slideVelocity = 0f;

        atlas = AtlasLoader.Loader.atlas;

        SceneTransformManager.fadeOutEndEvent += fadeOutEnded;

        SceneSingleton<NotificationCenter>.Instance.AddObserver(OnBuddyListUpdated, Message.BuddyListUpdated);
        SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookConnected, Message.FacebookConnected);
        SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookMyInfoLoaded, Message.FacebookMyInfoLoaded);
        SceneSingleton<NotificationCenter>.Instance.AddObserver(OnFacebookDisconnected, Message.FacebookDisconnected);

        // When already logged in, the marker shows the player's own buddy at once instead of
        // waiting for OnFacebookMyInfoLoaded.
        if (FBManager.sharedManager.IsLogin())
        {
            Buddy me = SceneSingleton<BuddyManager>.Instance.Me();

            CurrentPosObject currentPosObject = this.currentPosObject.GetComponent<CurrentPosObject>();
            if (currentPosObject != null)
            {
                currentPosObject.setBuddy(me);
            }
        }
    }

    /// <summary>
    /// The null check skips removal when the NotificationCenter singleton no longer exists at
    /// teardown.
    /// </summary>
    void OnDestroy()
    {
        // Resource cleanup.
        if (SceneSingleton<NotificationCenter>.Instance != null)
        {
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnBuddyListUpdated);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookConnected);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookMyInfoLoaded);
            SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnFacebookDisconnected);
        }
    }

    /// <summary>
    /// Runs when the scene fade-out ends; it attaches the "here" effect to the marker and enables
    /// the buttons that Start disabled. It then unsubscribes so that later fades do not run it
    /// again.
    /// </summary>
    private void fadeOutEnded()
    {
        MapSceneEffectManager effectManager = MapSceneEffectManager.Instance;
        if (effectManager != null)
        {
            // The offset (-2, -40) matches the spot gameResume moves the effect back to after
            // gameReady pushes it aside.
            this.hereEffect = effectManager.ShowEffect(effectManager.mapHere, new Vector3(-2, -40, 0), true, true, currentPosObject);
        }

        setAllButtonIsEnabled(true);
        MapSceneSound.Play.playBGM();

        SceneTransformManager.fadeOutEndEvent -= fadeOutEnded;
    }

    /**
     *  set boundary
     *
     *  set left, right position is zero !!!
     */
    private void setBoundary()
    {
        // top comes from the first background as y - y * factor; for y 100 and factor 1.5 that is
        // -50. bottom is the negated span from the last background's top edge down to half the
        // window height, times the factor: y 2000, height 1024 and window height 960 give -(3024 -
        // 480) * 1.5 = -3816.
        boundary = default(StEdgeF);
        boundary.left = 0;
        boundary.right = 0;

        Vector3 windowSize = Utility.WindowSize;
        // LINQ Last throws on an empty list, so at least one background must be assigned.
        UITexture lastSprite = backgrounds.Last<UITexture>();
        foreach (UITexture pic in backgrounds)
        {
            int index = backgrounds.IndexOf(pic);
            int width = pic.width;
            int height = pic.height;

            Vector3 lastSpriteLocalPosition = pic.transform.localPosition;

            if (index == 0)
            {
                // first background
                float minY = pic.transform.localPosition.y - pic.transform.localPosition.y * windowScaleFactor;

                boundary.top = minY;
            }
        }
        boundary.bottom = ((lastSprite.transform.localPosition.y + lastSprite.height) - windowSize.y * 0.5f) * windowScaleFactor * -1;
    }

    /// <summary>
    /// Applies the full scale and boundary, then builds guides and ticket buttons before
    /// resetFogPosition, because the fog reads ticketLockDic. Stage buttons are built later in
    /// dataLoadEnded; if data is not yet loaded, status DataLoading keeps touch input off.
    /// </summary>
    void Start()
    {
        GameManager.Instance.clearGameManagerListenerList();

        currentScale = biggerScale;
        isZoomed = true;

        dStatus = EDragStatus.Stopped;
        gameObject.transform.localScale = new Vector3(currentScale, currentScale, 1);
        resetEdge();

        makeGuideList();
        makeTicketButtons();

        resetFogPosition();

        resetHandPosition();

        resetFriendsPosObjs();

        setAllButtonIsEnabled(false);
        if (GameDataManager.Instance.isDataLoaded)
        {
            // The short Invoke delay runs dataLoadEnded on a later frame, after Start has
            // finished.
            Invoke("dataLoadEnded", 0.01f);
        }
        else
        {
            status = EMapPlateStatus.DataLoading;
        }
    }

    /// <summary>
    /// For every chapter from the current one on (index + 1 &gt;= chapter), pushes that chapter's
    /// hand one window width further out on its own side. With window width 720, x -200 becomes
    /// -920; x 0 stays put because its side is unknown. spriteMoveEnded later subtracts the same
    /// amount to slide the hand back in.
    /// </summary>
    private void resetHandPosition()
    {
        Vector2 windowSize = Utility.WindowSize;
        int currentIndex = GameDataManager.Instance.maxReachedIndex;
        MapData currentData = GameDataManager.Instance.getMapData(currentIndex);

        foreach (UISprite hand in this.handSprites)
        {
            int index = handSprites.IndexOf(hand);

            if (currentData != null && index + 1 >= currentData.getChapter())
            {
                Vector3 handPos = hand.transform.localPosition;
                if (handPos.x != 0)
                {
                    handPos.x += windowSize.x * handPos.x / Mathf.Abs(handPos.x);
                }
                hand.transform.localPosition = handPos;
            }
        }
    }

    /// <summary>
    /// Collects activators from the backgrounds only; stage and ticket buttons add their own when
    /// they are created.
    /// </summary>
    private void makeActivatorList()
    {
        activatorList = new List<OnScrollAutoActivator>();
        foreach (UITexture pic in backgrounds)
        {
            OnScrollAutoActivator activator = pic.GetComponent<OnScrollAutoActivator>();
            if (activator != null)
            {
                activatorList.Add(activator);
            }
        }
    }

    private void resetActivator()
    {
        foreach (OnScrollAutoActivator activator in activatorList)
        {
            activator.resetActive();
        }
    }

    /// <summary>
    /// Builds the stage buttons and decides where the marker starts. It either schedules the
    /// animated move to the next stage, shows the daily bonus popup, starts the ticket-lock flow,
    /// or auto-presses the current button. It then adds friend markers and lets untouched presses
    /// fall through to the plate.
    /// </summary>
    private void dataLoadEnded()
    {
        makeMissingGuide();
        makeButtons();

        int nextEnableIndex = GameDataManager.Instance.currentClearedIndex;

        // Applies when clearedStatus ranks above Finished in the enum and no daily bonus is
        // pending. The marker then starts one stage back so it can walk forward: with
        // currentClearedIndex 5 the plate is placed at 4, and movingToNextStart later moves to 5.
        // A result of -1 is clamped to 0 without moving.
        if ((int)GameManager.Instance.clearedStatus > (int)EGameClearedStatus.Finished && UserDataManager.Instance.canDailyBonusGet == false)
        {
            // 1 stage 클리어 못한 경우
            nextEnableIndex -= 1;
            if (nextEnableIndex >= 0)
            {
                this.status = EMapPlateStatus.MovingNext;

                StageEventData eData = GameDataManager.Instance.getStageEventData(nextEnableIndex + 1);
                // For an EventBattle on the next stage, or a boss stage (bossID >= 0), no move is
                // scheduled and status stays MovingNext unless the check at the end resets it.
                if (eData == null
                    || eData.eventType != EStageEventType.EventBattle)
                {
                    MapData mData = GameDataManager.Instance.getMapData(nextEnableIndex);
                    if (mData.bossID < 0)
                    {
                        Invoke("movingToNextStart", 0.6f);
                    }
                }
            }
            else
            {
                nextEnableIndex = 0;
            }
        }

        setPosition(nextEnableIndex);
        this.currentPosObject.transform.localPosition = positionWithBtnIndex(nextEnableIndex);

        // The daily bonus popup takes precedence. Without it, a max reached stage that sits behind
        // a still-locked ticket gets the marker placed on the ticket and the lock flow started;
        // otherwise the current button is auto-pressed.
        if (status != EMapPlateStatus.MovingNext)
        {
            if (makeDailyBonusPopup() == false)
            {
                // daily bonus 까지 다 받은 상태
                int maxReachedIndex = GameDataManager.Instance.maxReachedIndex;
                TicketData tData = GameDataManager.Instance.getTicketData(maxReachedIndex);
                if (ticketLockDic.ContainsKey(maxReachedIndex) == true
                    && tData != null && ProcessSaveManager.sharedManager.isTicketUnlocked(tData) == false)
                {
                    GameDataManager.Instance.saveIndex(maxReachedIndex, false);
                    this.currentPosObject.transform.localPosition = positionWithBtnIndex(maxReachedIndex);
                    spriteMoveEndedButLocked();
                }
                else
                {
                    makeButtonMove(nextEnableIndex);
                }
                status = EMapPlateStatus.Stopped;
            }
        }
        // NGUI sends presses and drags that hit no collider to the fallThrough object, which is
        // how OnPress and OnDrag reach the plate.
        UICamera.fallThrough = gameObject;

        // Adds one marker per Facebook buddy other than the player, positioned by the buddy's
        // stage.
        for (int i = 0; i < SceneSingleton<BuddyManager>.Instance.buddyCount; ++i)
        {
            Buddy buddy = SceneSingleton<BuddyManager>.Instance.getBuddy(i);
            if (buddy.buddy_type == Buddy.BuddyType.TYPE_FACEBOOK && !buddy.isMe)
            {
                makeFriendsPosObj(buddy);
            }
        }

        // At the last stage, with no next map data, status becomes Stopped even if MovingNext was
        // set above.
        if (GameDataManager.Instance.getNextMapData(nextEnableIndex) == null)
        {
            status = EMapPlateStatus.Stopped;
        }
    }

    /// <summary>
    /// Triggers the button's automatic press animation after 1.3 s; an index past the end of
    /// buttons is ignored.
    /// </summary>
    private void makeButtonMove(int _index)
    {
        if (_index >= buttons.Count)
        {
            return;
        }

        MapSelectButton temp = buttons[_index];

        UIButtonAnimationSH button = temp.gameObject.GetComponent<UIButtonAnimationSH>();
        if (button != null)
        {
            button.autoPressTime = 1.3f;
            button.autoPress();
        }
    }

    /// <summary>
    /// Returns true only when the popup was created and given its phase and count. A thrown
    /// exception destroys the popup, resumes input and returns false; false is also returned when
    /// no bonus is available, so the caller goes on with its own flow.
    /// </summary>
    private bool makeDailyBonusPopup()
    {
        if (UserDataManager.Instance.canDailyBonusGet)
        {
            GameObject dbPopupObj = NGUITools.AddChild(this.gameObject, dbPopupSample.gameObject);
            // Negating the plate offset and dividing by the factor puts the popup at the origin of
            // the plate's parent: plate y -1200 with factor 1.5 gives local y 800, and 800 * 1.5 -
            // 1200 = 0.
            dbPopupObj.transform.localPosition = this.gameObject.transform.localPosition * -1 / Utility.WindowScaleFactor;
            DailyBonusPopup dbPopup = dbPopupObj.GetComponent<DailyBonusPopup>();
            if (dbPopup != null)
            {
                // Blocks touch input and disables the stage buttons while the popup is up; the
                // catch path undoes this with gameResume.
                gameReady();

                UserDataManager.Instance.refreshDailyBonusCount();
                try
                {
                    int phase = UserDataManager.Instance.dailyBonusPhase;
                    int count = UserDataManager.Instance.dailyBonusCount;
                    dbPopup.setPhaseNCount(phase, count);
                    return true;
                }
                catch (System.Exception ex)
                {
                    Debug.LogWarning("CANNOT MAKE DAILYBONUS / " + ex);
                    Destroy(dbPopupObj);
                    gameResume();
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Tweens the marker to the stage's spot and the plate to the offset that frames it, both
    /// linear with the same duration. Duration is 0.007 s per unit of marker travel, so 300 units
    /// take 2.1 s. The finish callback is checked in order: a still-locked ticket, then a review
    /// event not turned off, then a wicked-stage popup, else spriteMoveEnded.
    /// </summary>
    private void moveToIndex(int _index)
    {
        Debug.Log("##start::MoveToindex( " + _index + " )");
        this.status = EMapPlateStatus.MovingNext;

        Vector3 dest = positionWithBtnIndex(_index);
        movedIndex = _index;
        Vector3 platePositionDest = platePositionWithIndex(_index);

        float duration = Vector3.Distance(this.currentPosObject.transform.localPosition, dest) * 0.007f;
        UITweener.Method method = UITweener.Method.Linear;

        string callMethod = "spriteMoveEnded";
        if (ticketLockDic.ContainsKey(_index) && ticketLockDic[_index].isUnlocked == false)
        {
            callMethod = "spriteMoveEndedButLocked";
        }
        else if (GameDataManager.Instance.getStageEventData(_index) != null)
        {
            StageEventData sdata = GameDataManager.Instance.getStageEventData(_index);
            if (sdata.eventType == EStageEventType.EventReviewPopup && !UserDataManager.Instance.isNotShowReview())
            {
                callMethod = "spriteMoveEndedButReview";
            }
            else if (sdata.eventType == EStageEventType.EventWickedStagePopup)
            {
                callMethod = "spriteMoveEndedButPopup";
            }
        }
        Debug.Log("callWhenFinished = " + callMethod);
        // Animating makes Update refresh activators each frame while the plate tween moves it.
        dStatus = EDragStatus.Animating;

        TweenPosition tween = TweenPosition.Begin(currentPosObject, duration, dest);
        // NGUI calls the named method on eventReceiver when the tween finishes, so these names
        // must match the public methods below.
        tween.callWhenFinished = callMethod;
        tween.eventReceiver = gameObject;
        tween.method = method;

        TweenPosition plateTween = TweenPosition.Begin(gameObject, duration, platePositionDest);
        plateTween.method = method;
    }

    /// <summary>
    /// Entry point for the delayed Invoke in dataLoadEnded; it moves to currentClearedIndex.
    /// </summary>
    public void movingToNextStart()
    {
        SoundManager.playMapSceneSound(EMapSceneSound.MoveCurrentPosition);
        int nextEnableIndex = GameDataManager.Instance.currentClearedIndex;
        this.moveToIndex(nextEnableIndex);
    }

    /// <summary>
    /// Runs when the marker reaches a normal stage. For a boss stage not below maxReachedIndex, it
    /// slides the button and the chapter hand back in from the side, plays the boss effect and
    /// lengthens the popup delay. An unlock effect follows the marker, the stage opens after the
    /// delay, and the button auto-presses.
    /// </summary>
    public void spriteMoveEnded()
    {
        Debug.Log("##start::spriteMoveEnded");
        dStatus = EDragStatus.Stopped;

        int index = GameDataManager.Instance.currentClearedIndex;
        MapData mData = GameDataManager.Instance.getMapData(index);
        float popupsDelay = 0.66f;

        MapSceneEffectManager effectManager = MapSceneEffectManager.Instance;

        if (mData == null)
        {
            return;
        }
        else if (mData.bossID >= 0 && index >= GameDataManager.Instance.maxReachedIndex)
        {
            Debug.Log(" - bossID is upper 0");

            Vector2 windowSize = Utility.WindowSize;

            MapSelectButton mapButton = this.buttons[index];
            mapButton.gameObject.SetActive(true);
            UISprite handSprite = this.handSprites[mData.getChapter() - 1];

            Vector3 btnStartPos = mapButton.transform.localPosition;
            if (btnStartPos.x != 0)
            {
                // Undoes the one-window-width offset from makeOneButton: with width 720, x 820
                // tweens back to 100.
                btnStartPos.x -= windowSize.x * btnStartPos.x / Mathf.Abs(btnStartPos.x);
            }

            Vector3 handStartPos = handSprite.transform.localPosition;
            if (handStartPos.x != 0)
            {
                handStartPos.x -= windowSize.x * handStartPos.x / Mathf.Abs(handStartPos.x);
            }

            float t = 0.4f;
            TweenPosition btnTweenPos = TweenPosition.Begin(mapButton.gameObject, t, btnStartPos);
            btnTweenPos.method = UITweener.Method.EaseIn;
            btnTweenPos.steeperCurves = true;

            TweenPosition handTweenPos = TweenPosition.Begin(handSprite.gameObject, t, handStartPos);
            handTweenPos.method = btnTweenPos.method;
            handTweenPos.steeperCurves = btnTweenPos.steeperCurves;

            SoundManager.playMapSceneSound(EMapSceneSound.BossHandAppear);

            Vector3 effectDest = handStartPos;
            if (effectDest.x != 0)
            {
                // Places the boss effect at 42% of the window width toward the hand's side, or the
                // right side when x is 0; width 720 gives ±302.4.
                effectDest.x = windowSize.x * 0.42f * effectDest.x / Mathf.Abs(effectDest.x);
            }
            else
            {
                effectDest.x = windowSize.x * 0.42f;
            }
            effectDest.y -= 40;
            effectDest += gameObject.transform.localPosition;

            this.Invoke("openEffect", effectDest, 0.13f);

            // Delay becomes 0.66 + 0.4 + 0.78 = 1.84 s, so the stage opens only after the boss
            // slide-in and effect.
            popupsDelay += t + 0.78f;
        }

        if (effectManager != null)
        {
            CurrentPosObject currentPos = UnityEngine.Object.FindObjectOfType<CurrentPosObject>();
            // The effect starts at the marker's world position and FollowTarget keeps copying that
            // position onto it while the marker moves.
            ParticleSystem effect = effectManager.ShowEffect(effectManager.unlockMap, currentPos.transform.position, 1);
            Dictionary<string, GameObject> dict = new Dictionary<string, GameObject>();
            dict.Add("target", currentPos.gameObject);
            dict.Add("follow", effect.gameObject);

            StartCoroutine(FollowTarget(dict));
            //효과 있을 경우 효과 끝난 후 팝업 띄우기
            Invoke("openPopup", popupsDelay);
        }
        else
        {
            openPopup();
        }

        makeButtonMove(index);
    }

    /** 
     * 일정 간격 주기로 타겟의 위치를 받아 따라가는 코루틴
     */
    IEnumerator FollowTarget(Dictionary<string, GameObject> dict)
    {
        // Runs for at most 10 seconds of frame time and stops early once either object is
        // destroyed, since Unity reports destroyed objects as null.
        GameObject target = dict["target"];
        GameObject follow = dict["follow"];

        float accumTime = 0f;
        while (accumTime < 10f && follow != null && target != null)
        {
            follow.transform.position = target.transform.position;
            accumTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Without an effect manager the boss effect is skipped.
    /// </summary>
    private void openEffect(Vector3 _dest)
    {
        MapSceneEffectManager effectManager = MapSceneEffectManager.Instance;
        if (effectManager != null)
        {
            effectManager.ShowEffect(effectManager.bossOpenEffect, _dest);
        }
    }

    /// <summary>
    /// Reached by name through Invoke with popupsDelay; it opens the stage at movedIndex.
    /// </summary>
    private void openPopup()
    {
        Debug.Log("###start:: openPopup");
        this.openMovedIndexMap();
    }

    /// <summary>
    /// Runs when the marker stops at a ticket lock. An already unlocked ticket, or no ticket data,
    /// stops the bounce, marks the button unlocked and schedules moveToIndex again; that call then
    /// skips the lock case and picks another callback. A locked ticket makes the marker bounce and
    /// shows either the last-ticket popup or the ticket buy popup.
    /// </summary>
    public void spriteMoveEndedButLocked()
    {
        Debug.Log("###start:spriteMoveEndedButLocked");
        dStatus = EDragStatus.Stopped;

        int index = GameDataManager.Instance.currentClearedIndex;
        TicketData tData = GameDataManager.Instance.getTicketData(index);

        if (tData == null || ProcessSaveManager.sharedManager.isTicketUnlocked(tData) == true)
        {
            bounceStop();

            if (ticketLockDic.ContainsKey(index) == true)
            {
                MapTicketButton tickButton = ticketLockDic[index];
                tickButton.isUnlocked = true;
            }

            this.Invoke("moveToIndex", index, 0.1f);
        }
        else
        {
            bounceCurPosObject();

            // The ticket just before MAX_CHAPTER_INDEX gets the last-ticket popup instead of a buy
            // popup.
            if (tData.index == GameDataManager.MAX_CHAPTER_INDEX - 1)
            {
                // Shown only once: the key is STAGE_EVENT_INDEX_LAST_TICKET_POPUP_START plus the
                // ticket index, recorded in the cache after showing.
                if (UserDataManager.Instance.isConfirmedEventPopup((int)GameDataManager.STAGE_EVENT_INDEX_LAST_TICKET_POPUP_START + tData.index))
                {
                    return;
                }

                GameObject lastTicketPopupObj = NGUITools.AddChild(this.gameObject, lastTicketPopupSample.gameObject);
                LastTicketPopup lastTicketPopup = lastTicketPopupObj.GetComponent<LastTicketPopup>();

                if (lastTicketPopup == null)
                {
                    // No popup instance.
                    return;
                }

                // ticketDest places the popup slightly below the centre of the view; see that
                // property.
                lastTicketPopup.transform.localPosition = this.ticketDest;
                UserDataManager.Instance.addConfirmEventPopupCache((int)GameDataManager.STAGE_EVENT_INDEX_LAST_TICKET_POPUP_START + tData.index);
            }
            else
            {
                GameObject buyPopupObj = NGUITools.AddChild(this.gameObject, tBuyPopupSample.gameObject);
                TicketBuyPopup buyPopup = buyPopupObj.GetComponent<TicketBuyPopup>();

                if (buyPopup == null)
                {
                    //팝업생성실패하면 바로 넘어가자 ..
                    this.moveToIndex(index);
                    return;
                }

                buyPopup.transform.localPosition = this.ticketDest;
                buyPopup.ticketData = tData;
            }
        }
    }

    /// <summary>
    /// With no event data, or reviews turned off, the stage opens at once. Otherwise a review popup
    /// appears, and reviewPopupClosed opens the stage later.
    /// </summary>
    public void spriteMoveEndedButReview()
    {
        Debug.Log("###start:spriteMoveEndedButReview");
        dStatus = EDragStatus.Stopped;

        int index = GameDataManager.Instance.currentClearedIndex;
        StageEventData data = GameDataManager.Instance.getStageEventData(index);

        if (data == null || UserDataManager.Instance.isNotShowReview())
        {
            bounceStop();
            openMovedIndexMap();
        }
        else
        {
            GameObject reviewPopupObj = NGUITools.AddChild(this.gameObject, reviewPopupSample.gameObject);
            ReviewPopup reviewPopup = reviewPopupObj.GetComponent<ReviewPopup>();

            if (reviewPopup == null)
            {
                openMovedIndexMap();
                return;
            }

            reviewPopup.transform.localPosition = this.ticketDest;
        }
    }

    /// <summary>
    /// Shows the stage event popup only once per event index. With no event or an already confirmed
    /// one, the stage opens at once. Closing the popup calls notiEventPopupClosed, which resumes
    /// input rather than opening the stage.
    /// </summary>
    public void spriteMoveEndedButPopup()
    {
        Debug.Log("###start:spriteMoveEndedButPopup");
        dStatus = EDragStatus.Stopped;

        int index = GameDataManager.Instance.currentClearedIndex;
        StageEventData sData = GameDataManager.Instance.getStageEventData(index);

        if (sData == null || UserDataManager.Instance.isConfirmedEventPopup(sData.index))
        {
            bounceStop();
            openMovedIndexMap();
        }
        else
        {
            GameObject notiEventPopupObj = NGUITools.AddChild(this.gameObject, notiEventPopupSample.gameObject);
            NotiEventPopup notiEventPopup = notiEventPopupObj.GetComponent<NotiEventPopup>();

            if (notiEventPopup == null)
            {
                openMovedIndexMap();
                return;
            }

            notiEventPopup.setStageEventData(sData);
            notiEventPopup.transform.localPosition = this.ticketDest;
        }
    }

    /// <summary>
    /// The centre point as in makeDailyBonusPopup, moved down by 80 * factor: plate y -1200 with
    /// factor 1.5 gives 800 - 120 = 680.
    /// </summary>
    public Vector3 ticketDest
    {
        get
        {
            Vector3 result = this.gameObject.transform.localPosition * -1 / this.windowScaleFactor;
            result.y -= 80 * this.windowScaleFactor;

            return result;
        }
    }

    /// <summary>
    /// Bounces the marker 32 units up and back in 0.2 s halves. Each tween's finish starts the
    /// other, so the loop runs until bounceStop destroys the marker's TweenPosition.
    /// </summary>
    private void bounceCurPosObject()
    {
        Vector3 offset = new Vector3(0, 32, 0);
        Vector3 dest = currentPosObject.transform.localPosition + offset;

        TweenPosition tween = TweenPosition.Begin(currentPosObject, 0.2f, dest);
        tween.steeperCurves = true;
        tween.method = UITweener.Method.EaseOut;
        tween.callWhenFinished = "bounceUpEnd";
        tween.eventReceiver = this.gameObject;
    }

    private void bounceUpEnd()
    {
        Vector3 offset = new Vector3(0, 32, 0);
        Vector3 dest = currentPosObject.transform.localPosition - offset;

        TweenPosition tween = TweenPosition.Begin(currentPosObject, 0.2f, dest);
        tween.steeperCurves = true;
        tween.method = UITweener.Method.EaseIn;
        tween.callWhenFinished = "bounceCurPosObject";
        tween.eventReceiver = gameObject;
    }

    /// <summary>
    /// Destroying the TweenPosition ends the bounce loop and any move tween on the marker. The
    /// marker then snaps to the spot for currentClearedIndex, which is above the ticket while that
    /// ticket is still locked.
    /// </summary>
    private void bounceStop()
    {
        TweenPosition tween = currentPosObject.GetComponent<TweenPosition>();
        if (tween != null)
        {
            Destroy(tween);
        }

        currentPosObject.transform.localPosition = positionWithBtnIndex(GameDataManager.Instance.currentClearedIndex);
    }

    public void replaceCurrentPosObjectIndex(int index)
    {
        currentPosObject.transform.localPosition = positionWithBtnIndex(index);
    }

    /// <summary>
    /// Ends the bounce and shows the completion message with this object as receiver.
    /// buyCompleteManagerEnded then plays the ticket's unlock animation, and ticketUnlockEnded
    /// leads into unlockNextChapter.
    /// </summary>
    public void ticketUnlocked()
    {
        bounceStop();

        string completeMsg = Localization.Get("unlock_completed");
        BuyCompleteManager.instance.showPopup(completeMsg, gameObject);
    }

    /// <summary>
    /// Only the ticket keyed by currentClearedIndex animates; with no ticket there the chain stops
    /// here.
    /// </summary>
    private void buyCompleteManagerEnded()
    {
        int nextEnableIndex = GameDataManager.Instance.currentClearedIndex;
        if (ticketLockDic.ContainsKey(nextEnableIndex) == true)
        {
            MapTicketButton tickButton = ticketLockDic[nextEnableIndex];
            tickButton.playUnlockAnimation(gameObject);
        }
    }

    private void ticketUnlockEnded()
    {
        this.unlockNextChapter();
    }

    /// <summary>
    /// Moves the fog over 3 s to the next still-locked ticket, or far off the map when none is
    /// left. The new chapter's buttons start appearing at 1.7 s while the fog is still moving.
    /// </summary>
    private void unlockNextChapter()
    {
        TweenPosition tween = TweenPosition.Begin(fogSprite.gameObject, 3.0f, this.nextFogPosition);
        tween.method = UITweener.Method.EaseIn;
        Invoke("unlockNextChapterButton", 1.7f);
    }

    /// <summary>
    /// Input resumes first. Every button in the current button's chapter pops in 0.24 s after the
    /// previous one, so five buttons appear at 0.24, 0.48 … 1.2 s. buttonAppearEnded runs at 0.24 *
    /// 7.5 = 1.8 s.
    /// </summary>
    private void unlockNextChapterButton()
    {
        gameResume();

        int index = GameDataManager.Instance.currentClearedIndex;
        MapSelectButton button = buttons[index];
        int count = 0;
        float term = 0.24f;
        foreach (MapSelectButton btn in buttons)
        {
            if (button.mapData.getChapter() == btn.mapData.getChapter())
            {
                float delay = ++count * term;

                this.Invoke("buttonAppear", btn, delay);
            }
        }

        // The story is shown only when an unlocked ticket sits at this index.
        MapTicketButton ticketButton = ticketLockDic.ContainsKey(index) ? ticketLockDic[index] : null;
        if (ticketButton != null && ticketButton.isUnlocked)
        {
            ticketButton.showStory();
        }

        Invoke("buttonAppearEnded", term * 7.5f);
    }

    /// <summary>
    /// Starts the button at 1% scale and grows it to full size over 0.3 s.
    /// </summary>
    private void buttonAppear(MapSelectButton button)
    {
        button.gameObject.SetActive(true);

        button.setDataWithPrevData();

        button.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        TweenScale tween = TweenScale.Begin(button.gameObject, 0.3f, Vector3.one);
        tween.steeperCurves = true;
        tween.method = UITweener.Method.EaseInOut;
    }

    /// <summary>
    /// Walks the marker into the newly opened chapter, whose callback then opens the stage.
    /// </summary>
    private void buttonAppearEnded()
    {
        int index = GameDataManager.Instance.currentClearedIndex;
        this.moveToIndex(index);
        SoundManager.playMapSceneSound(EMapSceneSound.MoveNewChapterCurrentPosition);
    }

    /// <summary>
    /// Opens the stage at movedIndex through the MapSceneManager in the scene, which must exist.
    /// </summary>
    private void openMovedIndexMap()
    {
        Debug.Log("###start:: openMovedIndexMap");
        Debug.Log(" - movedIndex =" + this.movedIndex);
        MapSelectButton button = buttons[movedIndex];
        MapSceneManager manager = FindObjectOfType(typeof(MapSceneManager)) as MapSceneManager;
        manager.mapSceneSelected(button.mapData);
    }

    /// <summary>
    /// Only Stamina and Money rewards are granted here; other types do nothing.
    /// </summary>
    private void getReward(OnMapRewardData _data)
    {
        switch (_data.type)
        {
            case EOnMapRewardType.Stamina:
                UserDataManager.Instance.addHeart(_data.rewardValue);
                break;
            case EOnMapRewardType.Money:
                MoneyAniManager.instance.addCoinWithAnimation(Vector3.zero, _data.rewardValue, true);
                break;
        }
    }

    private void rewardPopupClosed()
    {
        //보상을 얻어서 block이 풀리면 보드로 들어가기..
        openMovedIndexMap();
    }

    public void reviewPopupClosed()
    {
        openMovedIndexMap();
    }

    public void notiEventPopupClosed()
    {
        gameResume();
    }

    /// <summary>
    /// Recomputed from the backgrounds and windowScaleFactor, so the limits do not depend on
    /// currentScale.
    /// </summary>
    private void resetEdge()
    {
        setBoundary();
    }

    /// <summary>
    /// Looks children up by the names stage_1 to stage_N, where N is the child count. A name that
    /// is not found is skipped, which shifts later guides down one index. Placeholders are then
    /// added for any stages still missing.
    /// </summary>
    private void makeGuideList()
    {
        positionGuideList = new List<GameObject>();
        for (int i = 0, size = guideObject.transform.childCount; i < size; ++i)
        {
            string name = "stage_" + (i + 1);

            Transform t = guideObject.transform.FindChild(name);
            GameObject obj = null;
            if (t != null)
            {
                positionGuideList.Add(t.gameObject);
            }
        }
        makeMissingGuide();
    }

    /// <summary>
    /// Runs only for data loaded from the web, when there are more map entries than guides.
    /// Placeholders go in a grid of five columns 90 units apart starting at (-180, -250), with rows
    /// 100 units higher: i = 7 is column 2, row 1, at (0, -150). A second call adds nothing once
    /// the counts match.
    /// </summary>
    private void makeMissingGuide()
    {
        if (GameDataManager.Instance.gameDataLoadingType != EGameDataLoadingType.InWeb)
        {
            return;
        }

        int cCount = positionGuideList.Count;
        int mCount = GameDataManager.Instance.getAllMapData().Count;
        if (cCount >= mCount)
        {
            return;
        }

        for (int i = 0; i < mCount - cCount; ++i)
        {
            string name = "stage_" + (i + cCount);
            UISprite missingGuide = NGUITools.AddSprite(guideObject, atlas, "map_icon_score");
            missingGuide.MakePixelPerfect();
            int x = i % 5;
            int y = i / 5;

            float posX = -180f + 90f * x;
            float posY = -250f + 100 * y;

            missingGuide.transform.localPosition = new Vector3(posX, posY, 0f);

            missingGuide.name = name;
            missingGuide.depth = 1;

            positionGuideList.Add(missingGuide.gameObject);
        }
    }

    /// <summary>
    /// Destroys any earlier reward sprites, then walks the guides with mapID counting in step from
    /// 0. Each map's unclaimed rewards are stacked above its guide.
    /// </summary>
    private void makeRewardSprites()
    {
        if (rewardSpriteDic.Values.Count > 0)
        {
            foreach (UISprite rewardSprite in rewardSpriteDic.Values)
            {
                Destroy(rewardSprite.gameObject);
            }

            rewardSpriteDic.Clear();
        }

        int mapID = 0;//맨 아래 맵부터 보여준다..

        foreach (GameObject guide in positionGuideList)
        {
            List<OnMapRewardData> dataList = GameDataManager.Instance.getOnMapRewardDatasWithMapID(mapID);

            if (dataList != null && dataList.Count > 0)
            {
                int count = 0;
                foreach (OnMapRewardData data in dataList)
                {
                    if (UserDataManager.Instance.isAlreadyGetReward(data.index, mapID) == false)
                    {
                        // count grows only for rewards still unclaimed, so claimed ones leave no
                        // gap in the stack.
                        makeRewardSprite(atlas, guide, data, mapID, ++count);
                    }
                }
            }

            ++mapID;
        }
    }

    /// <summary>
    /// Reward types without a sprite name produce no sprite. The sprite sits 15 units above the
    /// guide per stack slot (slot 1 is +15, slot 2 is +30) and is named "mapID/type".
    /// </summary>
    private void makeRewardSprite(UIAtlas _atlas, GameObject _guide, OnMapRewardData _data, int _index, int _count)
    {
        if (_data == null)
        {
            return;
        }

        string spriteName = "reward_";
        switch (_data.type)
        {
            case EOnMapRewardType.Stamina:
                spriteName += "stamina";
                break;
            case EOnMapRewardType.Money:
                spriteName += "money";
                break;
            case EOnMapRewardType.Item_InGame:
                spriteName += "itemgame";
                break;
            case EOnMapRewardType.Item_BeforeGame:
                spriteName += "itemmap";
                break;
            default:
                spriteName = null;
                break;
        }

        if (spriteName == null)
        {
            return;
        }

        UISprite rSprite = NGUITools.AddSprite(gameObject, _atlas, spriteName);
        Vector3 spritePos = _guide.transform.localPosition;
        spritePos.y += 15f * _count;

        rSprite.name = _index.ToString() + "/" + _data.type.ToString();

        rSprite.MakePixelPerfect();
        rSprite.transform.localPosition = spritePos;

        rSprite.depth = 7;

        rewardSpriteDic.Add(_index, rSprite);
    }

    public void resetTicketButtons()
    {
        makeTicketButtons();
    }

    /// <summary>
    /// Destroys the previous ticket buttons, removing their activators first so resetActivator
    /// never reaches a destroyed one. It then pairs each ticket guide child with the ticket at the
    /// same index, skipping tickets with a negative mapID and guides beyond the ticket list.
    /// </summary>
    private void makeTicketButtons()
    {
        if (ticketLockDic.Count > 0)
        {
            foreach (MapTicketButton ticketButton in ticketLockDic.Values)
            {
                OnScrollAutoActivator activator = ticketButton.GetComponent<OnScrollAutoActivator>();
                if (activator != null && activatorList.Contains(activator))
                {
                    activatorList.Remove(activator);
                }
                Destroy(ticketButton.gameObject);
            }

            ticketLockDic.Clear();
        }

        List<TicketData> ticketList = GameDataManager.Instance.getAllTicketDatas();
        for (int i = 0; i < ticketGuideObject.transform.childCount; ++i)
        {
            GameObject guide = ticketGuideObject.transform.GetChild(i).gameObject;

            if (i < ticketList.Count)
            {
                TicketData tData = ticketList[i];

                if (tData.mapID < 0)
                {
                    continue;
                }

                GameObject ticketButtonObj = NGUITools.AddChild(gameObject, ticketButtonSample.gameObject);
                
                MapTicketButton tButton = ticketButtonObj.GetComponent<MapTicketButton>();
                if (tButton == null)
                {
                    continue;
                }

                // Adds the guide parent's offset because the new button is parented to the plate
                // rather than to ticketGuideObject.
                tButton.transform.localPosition = guide.transform.localPosition + ticketGuideObject.transform.localPosition;
                tButton.ticketData = tData;
                ticketLockDic.Add(tData.mapID, tButton);

                OnScrollAutoActivator activator = tButton.gameObject.GetComponent<OnScrollAutoActivator>();
                if (activator != null)
                {
                    activator.movingPanel = gameObject;
                    activatorList.Add(activator);
                }
            }
        }
    }

    public void resetFogPosition()
    {
        fogSprite.transform.localPosition = this.nextFogPosition;
    }

    /// <summary>
    /// Returns the position of the first ticket button, in dictionary enumeration order, whose
    /// ticket is still locked. With none locked it returns y 100000, which puts the fog far outside
    /// the map.
    /// </summary>
    private Vector3 nextFogPosition
    {
        get
        {
            foreach (MapTicketButton tButton in ticketLockDic.Values)
            {
                if (!ProcessSaveManager.sharedManager.isTicketUnlocked(tButton.ticketData))
                {
                    return tButton.transform.localPosition;
                }
            }

            return new Vector3(0, 100000, 0);
        }
    }

    public void resetButtons()
    {
        makeButtons();
    }

    /// <summary>
    /// Destroys and rebuilds every stage button, removing old activators from the list first.
    /// Chapters above MAX_CHAPTER_INDEX are skipped unless this is the test version; index is the
    /// position in the full data list, so guides stay matched to data order.
    /// </summary>
    private void makeButtons()
    {
        if (buttons.Count > 0)
        {
            foreach (MapSelectButton button in buttons)
            {
                OnScrollAutoActivator activator = button.GetComponent<OnScrollAutoActivator>();
                if (activator != null && activatorList.Contains(activator))
                {
                    activatorList.Remove(activator);
                }
                Destroy(button.gameObject);
            }

            buttons.Clear();
        }

        List<MapData> list = GameDataManager.Instance.getAllMapData();
        foreach (MapData data in list)
        {
            int index = list.IndexOf(data);

            if (!UserDataManager.Instance.isTestVersion && data.getChapter() > GameDataManager.MAX_CHAPTER_INDEX)
            {
                continue;
            }
            else
            {
                this.makeOneButton(data, index);
            }
        }
    }

    /// <summary>
    /// Creates the button and registers its activator, then places it on its guide. A boss stage
    /// not yet reached, or equal to maxReachedIndex when clearedStatus ranks above Finished, is
    /// pushed one window width out toward its chapter's hand side. The guide sprite is hidden under
    /// a real button and left faint without one.
    /// </summary>
    private MapSelectButton makeOneButton(MapData _m, int _index)
    {
        MapSelectButton button = null;
        if (_m != null)
        {
            GameObject buttonObj = NGUITools.AddChild(gameObject, buttonSample.gameObject);
            button = buttonObj.GetComponent<MapSelectButton>();
            if (button != null)
            {
                button.name = "INDEX:" + _m.getIndex().ToString() + "/" + _m.getChapter().ToString() + "-" + _m.getLevel().ToString();
                button.setDatas(_m);
                buttons.Add(button);
            }
        }

        if (button != null)
        {
            OnScrollAutoActivator activator = button.GetComponent<OnScrollAutoActivator>();
            if (activator != null)
            {
                activator.movingPanel = gameObject;
                activatorList.Add(activator);
            }
        }

        GameObject posGuide = _index < positionGuideList.Count ? positionGuideList[_index] : null;
        if (posGuide != null)
        {
            float space = 0;
            float yspace = 0;
            Vector3 btnPos = posGuide.transform.localPosition + new Vector3(space, yspace, 0);

            if (button != null)
            {
                int maxReachedIndex = GameDataManager.Instance.maxReachedIndex;
                if (_m.bossID >= 0)
                {
                    if (_m.getIndex() > maxReachedIndex
                        || (_m.getIndex() == maxReachedIndex && ((int)GameManager.Instance.clearedStatus > (int)EGameClearedStatus.Finished)))
                    {
                        int chapter = _m.getChapter() - 1;
                        UISprite hand = chapter < handSprites.Count ? handSprites[chapter] : null;
                        Vector3 handLocalPos = hand != null ? hand.transform.localPosition : Vector3.zero;
                        Vector2 windowSize = Utility.WindowSize;

                        if (handLocalPos.x != 0)
                        {
                            // With width 720 and the hand at x -200, the button moves 720 units
                            // further left; spriteMoveEnded or positionWithBtnIndex takes this
                            // offset back out.
                            btnPos.x += windowSize.x * handLocalPos.x / Mathf.Abs(handLocalPos.x);
                        }
                    }
                }
                button.transform.localPosition = btnPos;
            }

            UISprite pSprite = posGuide.GetComponent<UISprite>();
            if (pSprite != null && _m != null)
            {
                pSprite.alpha = 0;
            }
            else if (pSprite != null)
            {
                pSprite.alpha = 0.3f;
            }
        }

        return button;
    }

    /// <summary>
    /// In a slide, the frame offset uses the velocity from before this frame's decay. The slide
    /// stops once velocity times direction drops below 1, or when clamping changes the target. At
    /// 800 units/s and 16 ms frames the plate moves 12.8 units and the speed drops to about 774.2.
    /// </summary>
    void Update()
    {
        if (dStatus == EDragStatus.Touched)
        {
            draggedTime += Time.deltaTime;
        }
        else if (dStatus == EDragStatus.Released)
        {
            Vector3 offset = new Vector3(0, slideVelocity * Time.deltaTime, 0);
            slideVelocity -= friction * Time.deltaTime * prevDirection;

            if (slideVelocity * prevDirection < 1)
            {
                slideVelocity = 0;
                dStatus = EDragStatus.Stopped;
            }
            else
            {
                Vector3 dest = this.gameObject.transform.localPosition + offset;
                Vector3 inDest = this.positionInside(dest);

                if (dest != inDest)
                {
                    slideVelocity = 0;
                    dStatus = EDragStatus.Stopped;
                }

                this.gameObject.transform.localPosition = inDest;
                this.resetActivator();
            }
        }
        else if (dStatus == EDragStatus.Animating)
        {
            this.resetActivator();
        }
    }

    /// <summary>
    /// NGUI sends press and release here because the plate is the fallThrough object.
    /// </summary>
    private void OnPress(bool _isDown)
    {
        if (_isDown)
        {
            OnTouchBegan();
        }
        else
        {
            OnTouchEnded();
        }
    }

    /// <summary>
    /// Ignored unless status is Stopped. It records the touch start for the tap and slide math,
    /// then hit-tests in plate-local space (touch minus plate offset) at currentScale, trying stage
    /// buttons before ticket buttons.
    /// </summary>
    private void OnTouchBegan()
    {
        if (status != EMapPlateStatus.Stopped)
        {
            return;
        }

        draggedTime = 0;
        originPosition = Utility.TouchedPosition();
        prevTouchedPosition = Utility.TouchedPosition();
        touchedPosition = Utility.TouchedPosition();
        dStatus = EDragStatus.Touched;

        Vector3 relativeTouchedPosition = touchedPosition - this.gameObject.transform.localPosition;
        bool isTouched = false;
        foreach (MapSelectButton button in buttons)
        {
            isTouched = button.pushDown(relativeTouchedPosition, currentScale);
            if (isTouched)
            {
                touchedButton = button;
                break;
            }
        }

        if (touchedButton == null)
        {
            foreach (MapTicketButton button in ticketLockDic.Values)
            {
                isTouched = button.pushDown(relativeTouchedPosition, currentScale);
                if (isTouched)
                {
                    touchedButton = button;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Uses the first touch from AllTouchedPosition instead of _delta. The plate follows the finger
    /// and is clamped, so x stays 0. A zero vertical delta keeps the previous direction; a flip
    /// restarts draggedTime and originPosition so the release speed reflects only the last stroke.
    /// </summary>
    private void OnDrag(Vector2 _delta)
    {
        if (status != EMapPlateStatus.Stopped)
        {
            return;
        }

        List<Vector2> positionList = Utility.AllTouchedPosition();

        this.touchedPosition = positionList[0];

        Vector3 delta = touchedPosition - prevTouchedPosition;
        Vector3 dest = this.gameObject.transform.localPosition + new Vector3(delta.x, delta.y, 0);
        float direction = delta.y == 0f ? this.prevDirection : delta.y / Mathf.Abs(delta.y);

        if (direction != this.prevDirection)
        {
            draggedTime = 0;
            this.prevDirection = direction;
            originPosition = prevTouchedPosition;
        }

        dest = this.positionInside(dest);

        this.gameObject.transform.localPosition = dest;
        this.resetActivator();

        this.prevTouchedPosition = touchedPosition;
        float dist = Vector3.Distance(originPosition, touchedPosition);
        // Moving more than 40 units from the stroke start counts as a drag rather than a tap for
        // touchCount.
        if (dist > 40f)
        {
            this.touchCount = 0;
        }
    }

    /// <summary>
    /// The first call records the start distance. Later calls scale by current / start distance,
    /// clamped to the scale limits: start 200 and current 100 give rate 0.5, so base 1.5 becomes
    /// 0.75 and is then clamped. When shrinking, the plate is shifted by (touch −
    /// positionBeforeZooming) * (1 − rate).
    /// </summary>
    private void pinchAction(Vector2 _prev, Vector2 _next)
    {
        if (currentTouchDistance == 0)
        {
            initialTouchDistance = Vector2.Distance(_prev, _next);
            currentTouchDistance = initialTouchDistance;
            prevTouchDistance = initialTouchDistance;
        }
        else if (_prev != _next)
        {
            currentTouchDistance = Vector2.Distance(_prev, _next);
            float scale = isZoomed ? biggerScale : smallerScale;
            float rate = currentTouchDistance / initialTouchDistance;

            float wantedScale = scale * rate;
            if (wantedScale < smallerScale)
            {
                wantedScale = smallerScale;
            }
            if (wantedScale > biggerScale)
            {
                wantedScale = biggerScale;
            }
            currentScale = wantedScale;

            resetEdge();

            if (rate < 1)
            {
                Vector3 blanks = touchedPosition - positionBeforeZooming;

                blanks *= (1f - rate);

                Vector3 dest = this.gameObject.transform.localPosition + blanks;
                gameObject.transform.localPosition = dest;
            }

            gameObject.transform.localScale = new Vector3(wantedScale, wantedScale, 1);
            prevTouchDistance = currentTouchDistance;
        }
    }

    /// <summary>
    /// Clamps each axis separately; with left = right = 0 x is always 0, and if bottom ever
    /// exceeded top the later top check would win.
    /// </summary>
    private Vector3 positionInside(Vector3 _dest)
    {
        Vector3 dest = _dest;

        if (dest.x < boundary.left)
        {
            dest.x = boundary.left;
        }
        if (dest.y < boundary.bottom)
        {
            dest.y = boundary.bottom;
        }
        if (dest.x > boundary.right)
        {
            dest.x = boundary.right;
        }
        if (dest.y > boundary.top)
        {
            dest.y = boundary.top;
        }

        return dest;
    }

    /// <summary>
    /// Affects stage buttons only; ticket buttons are not touched.
    /// </summary>
    public void setAllButtonIsEnabled(bool _value)
    {
        foreach (MapSelectButton button in buttons)
        {
            button.isEnabled = _value;
        }
    }

    /// <summary>
    /// While input is blocked this only resets touchCount. A touched button gets pushUp when the
    /// finger ended within 30 units of the stroke start, otherwise pushCancel and the plate slides.
    /// An empty touch always starts a slide.
    /// </summary>
    private void OnTouchEnded()
    {
        if (status != EMapPlateStatus.Stopped)
        {
            this.touchCount = 0; // to reset logic
            return;
        }

        currentTouchDistance = 0;

        float dist = Vector3.Distance(touchedPosition, originPosition);

        bool isTouch = draggedTime < 0.17f ? dist < 15 : false;

        touchCount = 0;
        if (touchedButton != null)
        {
            if (dist < 30f)
            {
                touchedButton.pushUp();
                dStatus = EDragStatus.Stopped;
            }
            else
            {
                touchedButton.pushCancel();
                dStatus = EDragStatus.Released;
            }
            touchedButton = null;
            touchCount = 0;
        }
        else
        {
            dStatus = EDragStatus.Released;
        }

        if (touchCount >= 2 || currentTouchDistance > 0)
        {
            bool isZoom = !isZoomed;
            setZoom(isZoom, null);
            touchCount = 0;
        }

        // Saved so a following pinch can shift the plate relative to where this touch left it.
        positionBeforeZooming = gameObject.transform.localPosition;
        isPinchMove = false;

        this.startRelease();
    }

    /// <summary>
    /// Speed is the vertical stroke distance over its duration, minus one frame of friction: 120
    /// units in 0.15 s is 800/s, which starts the slide at about 774 at 16 ms. A zero duration
    /// gives a slightly negative speed, which Update stops on the next frame.
    /// </summary>
    private void startRelease()
    {
        if (dStatus != EDragStatus.Released)
        {
            return;
        }

        float dist = touchedPosition.y - originPosition.y;
        float speed = draggedTime == 0 ? 0 : dist / draggedTime;

        slideVelocity = speed - friction * Time.deltaTime;
    }

    public void setZoom(bool _value, MapSelectButton _button)
    {
    }

    /// <summary>
    /// Zooming out divides touch plus plate offset by biggerScale; zooming in scales the offset
    /// minus the touch by currentScale. Both results are clamped to the boundary.
    /// </summary>
    private Vector3 positionWhenScaleChanged(bool _isZoom)
    {
        Vector3 position = Vector3.zero;
        if (!_isZoom)
        {
            position = (touchedPosition + gameObject.transform.localPosition) / biggerScale;
        }
        else
        {
            position = touchedPosition * -currentScale + gameObject.transform.localPosition * currentScale;
        }
        position = positionInside(position);

        return position;
    }

    /// <summary>
    /// Jumps the plate to frame the stage without a tween and refreshes activators for the new
    /// view.
    /// </summary>
    public void setPosition(int _index)
    {
        Vector3 dest = platePositionWithIndex(_index);

        gameObject.transform.localPosition = dest;
        this.resetActivator();
    }

    /// <summary>
    /// Marker spot for a stage: 35 units above a still-locked ticket, otherwise the button position
    /// plus (2, 40). An x beyond half the window is pulled back one window width, so a boss button
    /// at 820 with width 720 gives 822 - 720 = 102. An index below 0 or equal to or above
    /// buttons.Count returns zero.
    /// </summary>
    private Vector3 positionWithBtnIndex(int _index)
    {
        if (_index < 0 || _index > buttons.Count)
        {
            return Vector3.zero;
        }

        Vector3 position = Vector3.zero;
        if (ticketLockDic.ContainsKey(_index) == true && ticketLockDic[_index].isUnlocked == false)
        {
            MapTicketButton tButton = ticketLockDic[_index];
            position = tButton.transform.localPosition + new Vector3(0, 35, 0);
        }
        else if (_index != buttons.Count)
        {
            MapSelectButton button = buttons[_index];
            position = button.transform.localPosition + new Vector3(2f, 40f, 0);
            Vector2 windowSize = Utility.WindowSize;

            if ((Mathf.Abs(position.x) > windowSize.x * 0.5f))
            {
                position.x -= windowSize.x * position.x / Mathf.Abs(position.x);
            }
        }
        else
        {
            return Vector3.zero;
        }

        return position;
    }

    /// <summary>
    /// Plate offset that brings the target to the origin of the plate's parent: the target position
    /// negated and scaled by currentScale, then clamped. Button y 2000 at scale 1.5 gives -3000, or
    /// bottom if that is lower. An index equal to buttons.Count frames the last button.
    /// </summary>
    private Vector3 platePositionWithIndex(int _index)
    {
        if (_index < 0 || _index > buttons.Count)
        {
            return Vector3.zero;
        }

        Vector3 position = Vector3.zero;
        if (ticketLockDic.ContainsKey(_index) == true && ticketLockDic[_index].isUnlocked == false)
        {
            MapTicketButton tButton = ticketLockDic[_index];
            position = tButton.transform.localPosition;
        }
        else if (_index != buttons.Count)
        {
            MapSelectButton button = buttons[_index];
            position = button.transform.localPosition;
        }
        else
        {
            MapSelectButton button = buttons[_index - 1];
            position = button.transform.localPosition;
        }
        position *= -1f * currentScale;
        position = positionInside(position);

        return position;
    }

    private void zoomEnded()
    {
        if (status == EMapPlateStatus.Zooming)
        {
            status = EMapPlateStatus.Stopped;
        }
    }

    /// <summary>
    /// Both this and moveToHighest pass the chosen button to setZoom; an index outside buttons
    /// throws here.
    /// </summary>
    public void moveToCurrent()
    {
        int index = GameDataManager.Instance.currentClearedIndex;
        MapSelectButton button = buttons[index];
        this.setZoom(true, button);
    }

    public void moveToHighest()
    {
        int index = GameDataManager.Instance.maxReachedIndex;
        MapSelectButton button = buttons[index];
        this.setZoom(true, button);
    }

    /// <summary>
    /// Disables stage buttons, sets status Started so touches are ignored, and parks the here
    /// effect at x 1600 out of view; gameResume undoes all three.
    /// </summary>
    public void gameReady()
    {
        setAllButtonIsEnabled(false);
        status = EMapPlateStatus.Started;
        if (this.hereEffect != null)
        {
            this.hereEffect.transform.localPosition = new Vector3(1600, 0, -50);
        }
    }

    public void gameResume()
    {
        setAllButtonIsEnabled(true);
        status = EMapPlateStatus.Stopped;
        if (this.hereEffect != null)
        {
            this.hereEffect.transform.localPosition = new Vector3(-2, -40, -50);
        }
    }

    /// <summary>
    /// Destroys every friend marker and empties the list before markers are rebuilt.
    /// </summary>
    public void resetFriendsPosObjs()
    {
        foreach (FriendPosObject posObj in friendPosObjects)
        {
            Destroy(posObj.gameObject);
        }

        friendPosObjects.Clear();
    }

    /// <summary>
    /// Places the marker 30 units right of the buddy's stage spot; a stage outside the button range
    /// puts it at (30, 0, 0) because positionWithBtnIndex returns zero.
    /// </summary>
    public void makeFriendsPosObj(Buddy buddy)
    {
        if (buddy == null) return;

        int mapIndex = buddy.stage;

        Vector3 destination = positionWithBtnIndex(mapIndex);

        GameObject friendObj = NGUITools.AddChild(gameObject, friendsPosObjSample.gameObject);
        friendObj.transform.localPosition = destination + new Vector3(30, 0, 0);
        FriendPosObject friendPosObj = friendObj.GetComponent<FriendPosObject>();
        friendPosObj.setBuddy(buddy);

        friendPosObjects.Add(friendPosObj);
    }

    protected void OnFacebookConnected(Notification notification)
    {
    }

    /// <summary>
    /// When the player's info loads and the player is still logged in, the marker is bound to the
    /// player's own buddy, as in Awake.
    /// </summary>
    protected void OnFacebookMyInfoLoaded(Notification notification)
    {
        bool result = (bool)notification.userInfo["result"];

        if (result && FBManager.sharedManager.IsLogin())
        {
            Buddy me = SceneSingleton<BuddyManager>.Instance.Me();

            CurrentPosObject currentPosObject = this.currentPosObject.GetComponent<CurrentPosObject>();
            if (currentPosObject != null)
            {
                currentPosObject.setBuddy(me);
            }
        }
    }

    protected void OnFacebookDisconnected(Notification notification)
    {
        resetFriendsPosObjs();
    }

    /// <summary>
    /// Rebuilds all friend markers from the current buddy list by the same rule dataLoadEnded uses.
    /// </summary>
    protected void OnBuddyListUpdated(Notification notification)
    {
        resetFriendsPosObjs();

        for (int i = 0; i < SceneSingleton<BuddyManager>.Instance.buddyCount; ++i)
        {
            Buddy buddy = SceneSingleton<BuddyManager>.Instance.getBuddy(i);
            if (buddy.buddy_type == Buddy.BuddyType.TYPE_FACEBOOK && !buddy.isMe)
            {
                makeFriendsPosObj(buddy);
            }
        }
    }

}
