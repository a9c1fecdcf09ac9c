/*
 * Drives one ticket button on the map: it shows the ticket's locked or unlocked look, toggles a
 * buy popup or a last-ticket popup on click, and plays a chained unlock animation. Setting
 * ticketData reads the saved unlock state, which sets the sprite alphas and shows or hides the
 * story quote. The unlock animation is a chain of NGUI tweens whose finish callbacks are named
 * methods on this object. It ends by marking the ticket unlocked and sending ticketUnlockEnded to
 * the object passed to playUnlockAnimation.
 */
using UnityEngine;

public class MapTicketButton : MapButtonWithoutUIButton {
	public TicketBuyPopup buyPopupSample;
    public LastTicketPopup lastTicketPopupSample;
	private TicketBuyPopup buyPopup;
    private LastTicketPopup lastTicketPopup;
	private TicketData mTicketData;
	public UISprite bgSprite;
	public UISprite lockSprite;
	public UILabel storyLabel;
	
	private bool mIsUnlocked;
	
	public TicketData ticketData {
		get {
			return mTicketData;
		}
		set {
			mTicketData = value;
			// Must run before the branch below, since it both updates the look and sets
			// mIsUnlocked, which the branch reads.
			isUnlocked = ProcessSaveManager.sharedManager.isTicketUnlocked(mTicketData);
			if (!mIsUnlocked)
			{
				storyLabel.gameObject.SetActive(false);
			}
			else
			{
				showStory();				
			}
		}
	}
	
	public bool isUnlocked {
		get {
			return mIsUnlocked;
		}
		set {
			mIsUnlocked = value;
			if (mIsUnlocked)
			{
				// Unlocked tickets hide the background and lock through alpha only, so both
				// objects stay active.
				bgSprite.alpha = 0f;
				lockSprite.alpha = 0f;
			}
			else
			{
				bgSprite.alpha = 1f;
				lockSprite.alpha = 1f;
			}
		}
	}
	
	public UISprite haloSprite;
	public UISprite lightBGSprite;
    
    void Awake()
    {
        // Both effect sprites start hidden; only the unlock animation turns them on, and
        // sendMessageToListener turns them off again.
        haloSprite.gameObject.SetActive(false);
        lightBGSprite.gameObject.SetActive(false);
    }
	
	protected override void initButtonAndSetAreaSprite ()
	{
		base.initButtonAndSetAreaSprite ();
		// Replaces whatever area sprite the base chose, so the background sprite defines the
		// button's area.
		areaSprite = bgSprite;
	}
	
	protected override void OnClick ()
	{		
		int _maxMapID = GameDataManager.Instance.maxReachedIndex;
        
        // 언락되는 중인 경우 블락
        if(unlockAnimationPlaying) return;

        // 이미 언락된 경우 블락
        if(mIsUnlocked) return;
        
        // 최근 도달한 인덱스와 티켓 데이터의 인덱스가 일치하지 않는 경우 블락
        if(_maxMapID != mTicketData.mapID) return;

        // 맨 마지막 티켓인 경우
        if(mTicketData.index == GameDataManager.MAX_CHAPTER_INDEX - 1)
        {
            // 아직 없음. 생성시킴.
            if(lastTicketPopup == null)
            {
                // Each click toggles: the first creates the popup as a sibling of this button, and
                // the next destroys it. The index check above picks this popup when index equals
                // MAX_CHAPTER_INDEX - 1, e.g. 9 when the constant is 10.
                GameObject _newPopupObj 
                    = NGUITools.AddChild(this.gameObject.transform.parent.gameObject, lastTicketPopupSample.gameObject);
                lastTicketPopup = _newPopupObj.GetComponent<LastTicketPopup>();
                
                if (lastTicketPopup == null)
                {
                    return;
                }
                
                MapPlateDraggable _md = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
                // Placed at the plate's ticketDest, or at the parent's local origin when no plate
                // is found.
                lastTicketPopup.transform.localPosition = _md != null ? _md.ticketDest : Vector3.zero;
            }
            
            // 있음. 소멸시킴.
            else
            {
                Destroy(lastTicketPopup.gameObject);
                lastTicketPopup = null;
            }
        }
        // 마지막 티켓이 아닌 경우
        else
        {
            // 아직 없음. 생성시킴.
            if (buyPopup == null)
            {
                GameObject _newPopupObj
                    = NGUITools.AddChild(this.gameObject.transform.parent.gameObject, buyPopupSample.gameObject);
                buyPopup = _newPopupObj.GetComponent<TicketBuyPopup>();
                
                if (buyPopup == null)
                {
                    return;
                }
    
                MapPlateDraggable _md = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
                buyPopup.transform.localPosition = _md != null ? _md.ticketDest : Vector3.zero;
                // The buy popup gets the ticket data right after creation; the last-ticket popup
                // gets none.
                buyPopup.ticketData = mTicketData;
            }

            // 있음. 소멸시킴.
            else
            {
                Destroy(buyPopup.gameObject);
                buyPopup = null;
            }
        }
	}
    
    bool unlockAnimationPlaying = false;
    public void playUnlockAnimation(GameObject _messageReceiver)
    {
        // Re-entry is ignored while playing, and the same flag makes OnClick ignore clicks until
        // sendMessageToListener clears it.
        if(unlockAnimationPlaying) return;
        SoundManager.playMapSceneSound(EMapSceneSound.TicketOpen);
        
        messageReceiver = _messageReceiver;
        unlockAnimationPlaying = true;
        
        haloSprite.gameObject.SetActive(true);
        haloScaleCount = 0;
        haloAnimationBigger();
    }
    
    float haloScaleTime;
    float haloScaleValue;
    int haloScaleCount;
    
    void haloAnimationBigger()
    {
        // Each pulse is shorter and larger. For haloScaleCount 0 to 3 the time is 0.8, 0.4, about
        // 0.27 and 0.2 seconds and the scale is 1.5, 1.6, 1.7 and 1.8, so a 100-wide halo grows to
        // 150, 160, 170 and 180.
        haloScaleTime = 0.8f / (haloScaleCount + 1);

        haloScaleValue = 1.4f + (haloScaleCount + 1) * 0.1f;
        int scaleWidth = (int)(haloSprite.width * haloScaleValue);
        int scaleHeight = (int)(haloSprite.height * haloScaleValue);
        
        TweenSize tween = TweenSize.Begin(haloSprite, haloScaleTime, scaleWidth, scaleHeight);
        tween.steeperCurves = true;
        tween.method = UITweener.Method.EaseIn;
        
        tween.callWhenFinished = "haloAnimationSmaller";
        tween.eventReceiver = this.gameObject;
    }
    
    void haloAnimationSmaller()
    {
        haloScaleCount++;
        // Four grow-and-shrink pulses run in total; after the fourth shrink the chain moves on to
        // showAura instead of growing again.
        string methodToInvoke = haloScaleCount >= 4 ? "showAura" : "haloAnimationBigger";
        
        // Divides the grown size by the same factor, bringing it back to about its start, e.g. 150
        // / 1.5 = 100; int truncation can shave a pixel off each pulse.
        int scaleWidth = (int)(haloSprite.width / haloScaleValue);
        int scaleHeight = (int)(haloSprite.height / haloScaleValue);
        
        TweenSize tween = TweenSize.Begin(haloSprite, haloScaleTime, scaleWidth, scaleHeight);
        tween.steeperCurves = true;
        tween.method = UITweener.Method.EaseOut;
        
        tween.callWhenFinished = methodToInvoke;
        tween.eventReceiver = this.gameObject;
    }
    
    void showAura()
    {
        lightBGSprite.gameObject.SetActive(true);
        lightBGSprite.alpha = 0f;
        
        MapSceneEffectManager _em = MapSceneEffectManager.Instance;
        if(_em != null)
        {
            // The effect object is spawned only when the shared effect manager is the map scene's
            // one; the aura fade runs either way.
            _em.makeEffectObj(_em.objTicketUnlocked, Vector3.zero, _em.gameObject, false);
        }
        
        TweenAlpha tween = TweenAlpha.Begin(lightBGSprite.gameObject, 1.2f, 1f);
        tween.callWhenFinished = "showAuraEnded";
        tween.eventReceiver = this.gameObject;
    }
    
    void showAuraEnded()
    {
        // Keeps the finished aura on screen for 1.6 seconds before the animation ends.
        Invoke("sendMessageToListener", 1.6f);
    }
    
    GameObject messageReceiver = null;
    void sendMessageToListener()
    {
        unlockAnimationPlaying = false;
        haloSprite.gameObject.SetActive(false);
        lightBGSprite.gameObject.SetActive(false);
        
        // This hides the background and lock sprites; the story label is not shown by this path.
        this.isUnlocked = true;

        if (messageReceiver != null){
            messageReceiver.SendMessage("ticketUnlockEnded");
        }
        // Cleared so a later animation needs a new receiver; a missing receiver is skipped without
        // a message.
        messageReceiver = null;
    }
    
    public void showStory()
    {
        this.storyLabel.gameObject.SetActive(true);
        // Each slash in the quote becomes a line break, e.g. "a/b" shows as two lines, and the
        // label then fades from 0 to 1 over 0.6 seconds.
        this.storyLabel.text = mTicketData.quote.Replace("/", "\n");
        this.storyLabel.alpha = 0f;
        TweenAlpha __tween = TweenAlpha.Begin(this.storyLabel.gameObject, 0.6f, 1f);
        __tween.method = UITweener.Method.EaseIn;
    }
    
    void OnEnable()
    {
        // Replays the story fade-in each time an unlocked button is re-enabled.
        if(mIsUnlocked)
        {
            showStory();   
        }
    }
}
