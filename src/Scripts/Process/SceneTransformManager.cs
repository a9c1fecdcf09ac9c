/*
 * Covers the screen with the darkness sprite while scenes change and runs the story sequences
 * shown on arrival. Awake starts with darkness opaque and takes one path: the intro mirror
 * animation on a fresh start, a boss-clear or stage-event story ending in a next button, a plain
 * fade-out, or, when no transition is pending, just hiding darkness. Steps are chained through
 * Invoke and tween callWhenFinished, both by method-name string, so renaming a method breaks the
 * chain without a compile error. moveScene fades darkness in, sets
 * ProcessSaveManager.sceneWillChange and loads asynchronously; the next scene's instance reads
 * that flag in Awake and clears it in fadeOutEnded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneTransformManager : MonoBehaviour
{
    //====================================================================================================
    #region VARIABLES
    //----------------------------------------------------------------------------------------------------
    #region DATA
    // 지하철 효과
    public UISprite darkness;
    // 로딩 객체
    public SceneLoadingObject loadingObject;
    // 진행 시간
    private float fadeTime;
    // 밝기
    private float appearAlpha;
    // 다음 Scene 명
    private string sceneName;
    // 진행여부 flag
    private bool fading;

    /// <summary>
    /// Static, so listeners need no reference to the instance; raised from fadeOutEnded once the
    /// darkness has fully faded out.
    /// </summary>
    public static event System.Action fadeOutEndEvent;

    /// <summary>
    /// False while a fade is in progress; SceneEffectManager.ShowEffect reads this and returns null
    /// instead of spawning particles during a transition.
    /// </summary>
    public bool effectAllowed
    {
        get { return !fading; }
    }
    #endregion
    //----------------------------------------------------------------------------------------------------
    #region EVENT
    public AfterEffectAnimation introAnimation;     // 거울 애니메이션
    public MapPlateDraggable plateForMapScene;      // MapScene 애니메이션 플레이를 위한 plate
    public GameObject mirrorObject;
    public UI2DSprite mirrorSprite;
    public UI2DSprite mirrorDarkSprite;
    public List<UILabel> labels;
    public UIButton nextButton;
    public UILabel nextButtonLabel;
    public List<Sprite> mirrorSpriteList;
    public List<Sprite> eventSpriteList;
    /// <summary>
    /// Position in both the story list and labels: -1 before the first line, reset by
    /// showMirrorDarkness, incremented at the start of each showMirrorCharacter call.
    /// </summary>
    private int labelIndex;
    /// <summary>
    /// At most one of targetTicketData and targetStageEventData is set by Awake;
    /// showMirrorCharacter checks the ticket first.
    /// </summary>
    private TicketData targetTicketData;
    private StageEventData targetStageEventData;
    #endregion
    //----------------------------------------------------------------------------------------------------
    #endregion
    //====================================================================================================
    #region FADE IN/OUT CONTROL
    void Awake()
    {
        // 거울객체는 끔
        if (mirrorObject != null) {
            mirrorObject.SetActive(false);
        }
        
        // Every tween uses fadeTime * 0.5, so each fade in or out takes 0.2 s.
        fadeTime = 0.4f;
        appearAlpha = 1f;

        // introAnimation
        if (introAnimation != null) {
            introAnimation.gameObject.SetActive(false);
        }
        
        // 우선 가리고 나중에 fadeOut
        darkness.alpha = appearAlpha;
        // Moving darkness to the origin puts the cover in view before anything else is drawn.
        darkness.transform.localPosition = Vector3.zero;

        // Language에 따라 폰트 사이즈 조정
        if (Localization.language == "Japanese") {
            // Japanese and Korean both get size 22; every other language keeps the size set on the
            // labels.
            foreach (UILabel label in labels) {
                label.fontSize = 22;
            }
        }
        else if (Localization.language == "Korean") {
            foreach (UILabel label in labels) {
                label.fontSize = 22;
            }
        }

        // 어둡게 되어 있는 객체(darkness)를 서서히 밝게 함
        if (ProcessSaveManager.sharedManager.isGameJustStarted && (introAnimation != null)) {
            // Only a fresh start with an intro animation present runs the mirror intro; the other
            // two branches depend on whether moveScene flagged a pending transition.
            StartCoroutine(MirrorAnimationCoroutine());
        }
        else if (ProcessSaveManager.sharedManager.sceneWillChange) {
            // currentClearedIndex - 1 is the map just cleared, and the story data is read at the
            // following index. For example, currentClearedIndex 5 reads map data 4 and ticket or
            // event data 5.
            int mapDataIndex = GameDataManager.Instance.currentClearedIndex - 1;
            MapData mapData = GameDataManager.Instance.getMapData(mapDataIndex);
            if ((mapData != null) && (mapData.bossID >= 0) &&
                (GameManager.Instance.clearedStatus == EGameClearedStatus.ClearedBoss) &&
                (plateForMapScene != null) && (mirrorObject != null)
            ) {
                targetTicketData = GameDataManager.Instance.getTicketData(mapDataIndex + 1);
                // Both sequences need plateForMapScene and mirrorObject, which this condition
                // checks, so the show methods can use them without null checks.
                Invoke("showBossClearAnimation", 0.1f);
            }
            else if ((mapData != null) && 
                     (GameManager.Instance.clearedStatus == EGameClearedStatus.ClearedNormal) &&
                     (plateForMapScene != null) && (mirrorObject != null)
            ) {
                targetStageEventData = GameDataManager.Instance.getStageEventData(mapDataIndex + 1);
                
                // Only an EventBattle event shows a story; missing data or any other event type
                // falls through to a plain fade-out.
                if(targetStageEventData != null && 
                   targetStageEventData.eventType == EStageEventType.EventBattle)
                {
                    Debug.Log("#@$@#$@#%@#TWE$ERTY#$%$@$%Y@$$@#%%@#%#");
                    Invoke("showStageEventAnimation", 0.1f);
                }
                else {
                    Debug.Log("EStageEventType.EventReview -> fadeOutDark");
                    Invoke("fadeOutDark", 0.06f);
                }
            }
            else {
                Invoke("fadeOutDark", 0.06f);
            }
        }
        else {
            darkness.gameObject.SetActive(false);
        }
    }
    

    // NoEvent일 경우 실행되는 얼럿
    void showMirrorAnimation()
    {
        if (introAnimation != null) {
            introAnimation.currentFrame = 0;
            introAnimation.gameObject.SetActive(true);
            introAnimation.Play();

            float delay = introAnimation.duration + 0.8f;
            Invoke("fadeOutDark", delay);
        }
    }

    IEnumerator MirrorAnimationCoroutine()
    {
        yield return new WaitForSeconds (0.8f);
        if (introAnimation != null) {
            introAnimation.currentFrame = 0;
            introAnimation.gameObject.SetActive(true);
            introAnimation.Play();
            while (introAnimation.currentFrame < 16) {
                yield return null;
            }
            if (introAnimation.currentFrame == 16) {
                introAnimation.Stop();
                introAnimation.currentFrame = 16;
                yield return new WaitForSeconds(2);
            }
            introAnimation.Play();
            while (introAnimation.isPlaying) {
                yield return null;
            }
            fadeOutDark();
        }
    }

    // Eventr가 있을 경우 hp_story Emotions
    void showBossClearAnimation()
    {
        // plate pause and map scene's sound off
        plateForMapScene.gameReady();
        
        // mirror object show and alpha 0
        mirrorObject.SetActive(true);
        nextButton.gameObject.SetActive(false);
        mirrorSprite.alpha = 0;
        mirrorDarkSprite.alpha = 0;
        foreach (UILabel label in labels) {
            UILocalize localize = label.gameObject.GetComponent<UILocalize>();
            if (localize == null) {
                label.gameObject.AddComponent<UILocalize>();
            }
            label.alpha = 0;
        }
        
        // select sprite
        int spriteIndex = targetTicketData.imageIndex;
        // An imageIndex past the end of the list leaves whatever sprite mirrorSprite already has.
        if (spriteIndex < mirrorSpriteList.Count) {
            mirrorSprite.sprite2D = mirrorSpriteList[spriteIndex];
        }
        TweenAlpha.Begin(mirrorSprite.gameObject, 0.1f, 1);
        Invoke("showMirrorDarkness", 0.9f);
    }
    
    
    // Eventr가 있을 경우 hp_story Emotions
    void showStageEventAnimation()
    {
        // plate pause and map scene's sound off
        plateForMapScene.gameReady();
        
        // mirror object show and alpha 0        
        mirrorObject.SetActive(true);
        nextButton.gameObject.SetActive(false);
        mirrorSprite.alpha = 0;
        mirrorDarkSprite.alpha = 0;
        foreach (UILabel label in labels) {
            UILocalize localize = label.gameObject.GetComponent<UILocalize>();
            if (localize == null) {
                label.gameObject.AddComponent<UILocalize>();
            }
            label.alpha = 0;
        }
        
        int spriteIndex = targetStageEventData.imageIndex;
        if (spriteIndex < eventSpriteList.Count) {
            mirrorSprite.sprite2D = eventSpriteList[spriteIndex];
        }
        TweenAlpha.Begin(mirrorSprite.gameObject, 0.1f, 1);
        
        Invoke("showMirrorDarkness", 0.9f);
    }
    
    
    // sprite별 동작
    void showMirrorDarkness()
    {
        labelIndex = -1;
        TweenAlpha tween = TweenAlpha.Begin(mirrorDarkSprite.gameObject, 0.4f, 0.4f);
        tween.callWhenFinished = "showMirrorCharacter";
        tween.eventReceiver = gameObject;
    }
    
    
    // label별 동작
    void showMirrorCharacter()
    {
        if(targetTicketData == null && targetStageEventData == null){
            showButtonDelay();
            return;
        }
        // Only the first call, when labelIndex is still -1, plays the mirror-appear sound.
        if(labelIndex == -1){
            SoundManager.playMapSceneSound(EMapSceneSound.MirrorAppear);
        }
        labelIndex++;

        List<string> targetStoryList = null;
        if(targetTicketData != null){
            targetStoryList = targetTicketData.storys;
        }
        else if(targetStageEventData != null){
            targetStoryList = targetStageEventData.storys;
        }


        // With three story lines, calls with index 0, 1 and 2 show labels, and the call with index
        // 3 brings up the button.
        if (targetStoryList.Count <= labelIndex) {
            showButtonDelay();
        }
        else {
            string labelString = targetStoryList[labelIndex];
            UILabel label = labels[labelIndex];
            label.text = labelString;
            
            TweenAlpha tween = TweenAlpha.Begin(label.gameObject, 0.5f, 1);
            tween.method = UITweener.Method.EaseOut;
            
            // Even indices wait 0.5 s and odd ones 1.8 s, so lines appear in pairs: the second
            // line of a pair follows quickly, then a longer pause comes before the next pair.
            float returnTime = ((labelIndex % 2) == 0)? 0.5f : 1.8f;
            Invoke("showMirrorCharacter", returnTime);
        }
    }
    
    
    // next button
    void showButtonDelay()
    {
        // The button appears 1.4 s after the last line.
        Invoke("showButton", 1.4f);
    }
    
    
    // next button
    void showButton()
    {
        nextButton.gameObject.SetActive(true);
        shakeNextButton();
    }
    
    
    // button별 동작
    void shakeNextButton()
    {
        TweenScale tween = TweenScale.Begin(nextButton.gameObject, 0.4f, new Vector3(1.3f, 1.3f, 1));
        tween.method = UITweener.Method.EaseOut;
        tween.callWhenFinished = "smallerNextButtonAnimation";
        tween.eventReceiver = gameObject;
    }
    
    
    // button별 동작
    void smallerNextButtonAnimation()
    {
        TweenScale tween = TweenScale.Begin(nextButton.gameObject, 0.4f, Vector3.one);
        tween.method = UITweener.Method.EaseIn;
        tween.callWhenFinished = "shakeNextButton";
        tween.eventReceiver = gameObject;
    }
    
    
    // button 클릭 시 동작
    public void nextButtonClicked()
    {
        // A 0.2 s delay comes before the mirror fades out.
        Invoke("fadeOutAllMirror", 0.2f);
    }


    // Element별 동작
    void fadeOutAllMirror()
    {
        // fadeOut 서서히 사라지게
        float time = 0.4f;
        TweenAlpha tween = TweenAlpha.Begin(mirrorSprite.gameObject, time, 0);
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "fadeOutDark";
        
        foreach (UILabel label in labels) {
            TweenAlpha.Begin(label.gameObject, time, 0);
        }
        TweenAlpha.Begin(nextButtonLabel.gameObject, time, 0);
    }
    #endregion
    //====================================================================================================

    // Emotions 후 darkness을 지움
    void fadeOutDark()
    {
        if (introAnimation != null) {
            introAnimation.gameObject.SetActive(false);
        }
        
        fading = true;
        TweenAlpha tween = TweenAlpha.Begin(darkness.gameObject, fadeTime * 0.5f, 0);
        tween.callWhenFinished = "fadeOutEnded";
        tween.eventReceiver = gameObject;
    }

    /// <summary>
    /// Ends a transition: clears fading and the pending-scene flag, notifies listeners, and, if a
    /// story mirror is still showing, hides it and lets the map plate move on.
    /// </summary>
    void fadeOutEnded()
    {
        fading = false;
        ProcessSaveManager.sharedManager.sceneWillChange = false;

        if (fadeOutEndEvent != null) {
            fadeOutEndEvent();
        }

        // mirrorObject is only activated by the story sequences, which required plateForMapScene
        // to be present, so the plate can be used here without a null check.
        if (mirrorObject != null && mirrorObject.activeSelf) {
            mirrorObject.SetActive(false);
            
            // plate play and map scene's sound on
            plateForMapScene.movingToNextStart();
        }
    }

    /// <summary>
    /// Fades through the scene's manager when it accepts the request; otherwise, or when no manager
    /// exists, the level is loaded at once with no fade.
    /// </summary>
    public static void moveScene(string _name)
    {
        bool sceneChanged = true;

        SceneTransformManager manager = FindObjectOfType(typeof(SceneTransformManager))
            as SceneTransformManager;

        if (manager == null) {
            sceneChanged = false;
        }
        else {
            sceneChanged = manager._moveScene(_name);
        }

        if (sceneChanged == false) {
            Application.LoadLevel(_name);
        }
    }

    /// <summary>
    /// Returns false when the caller should load directly: there is no darkness, or its alpha is
    /// above 0. Returns true when it starts the fade, or when a fade is already running, in which
    /// case this request is dropped. A scene opened without a pending transition leaves darkness at
    /// alpha 1 but inactive, so requests there take the direct-load path.
    /// </summary>
    public bool _moveScene(string _name)
    {
        if (darkness == null) {
            return false;
        }

        if (fading) {
            return true;
        }
        // in progress
        if (darkness.alpha > 0) {
            return false;
        }

        fading = true;
        sceneName = _name;
        // Pooled effects are cleared before the fade starts, and SceneEffectManager refuses new
        // particles while fading is true.
        removeAllEffect();
        // The loading object is moved on screen for every target scene except "log".
        if (loadingObject != null && !_name.Equals("log")) {
            loadingObject.transform.localPosition = Vector3.zero;
        }
        // This flag makes the next scene's Awake take the transition branch instead of just hiding
        // darkness.
        ProcessSaveManager.sharedManager.sceneWillChange = true;

        darkness.transform.localPosition = Vector3.zero;
        // Fades darkness to appearAlpha over 0.2 s; fadeInEnded then starts the async load.
        TweenAlpha tween = TweenAlpha.Begin(darkness.gameObject, fadeTime * 0.5f, appearAlpha);
        tween.callWhenFinished = "fadeInEnded";
        tween.eventReceiver = gameObject;

        return true;
    }

    void fadeInEnded()
    {
        StartCoroutine("loadSceneAsync");
    }

    void removeAllEffect()
    {
        SceneEffectManager effectManager = FindObjectOfType(typeof(SceneEffectManager))
            as SceneEffectManager;

        if (effectManager != null) {
            effectManager.destroyAllEffects();
        }
    }

    IEnumerator loadSceneAsync()
    {
        AsyncOperation loadStart = Application.LoadLevelAsync(sceneName);
        yield return loadStart;

        while (true) {
            List<GameObject> fads = new List<GameObject>();
            fads.Add(null);

            yield return null;
        }
    }
}
