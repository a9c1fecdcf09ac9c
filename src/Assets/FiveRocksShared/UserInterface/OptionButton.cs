/*
 * Drives an expandable option menu. A click toggles a bundle of sub-buttons between hidden and
 * fanned out, animated with NGUI tweens, and each sub-button opens a popup or leaves the scene.
 * animationPlaying is set when either animation starts and cleared by its last tween callback, and
 * it blocks clicks in between. Awake picks the scene's popup manager, and the sub-button handlers
 * do nothing while that manager shows a popup. In the game scene the button also listens for hide
 * and show notifications that move it 1000 units off screen and back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OptionButton : MonoBehaviour
{
	public OptionPopup optionPopupSample;
	public OptionTipPopup tipPopupSample;
	public AchievementPopup achievementPopupSample;
	public OptionLeaderBoardPopup leaderBoardPopupSample;
	public OutGamePopup outGamePopupSample;
	
	bool isSaveHeart;
	public bool isOnGameScene;
	public bool isOnMapScene;
	
	public UISprite arrowSprite;
	
	bool animationPlaying;
	
	public GameObject buttonBundleObject;
	public List<GameObject> buttonList;
	int currentButtonIndex;
	
	Vector3 buttonAnimationDest;
	float buttonAddedValue;
	float buttonMoveTime;
	
	public UISprite darkSprite;
	public UISprite buttonBundleBGSprite;
	int originBGHeight;
	
	float endAnimationTime;
	
	/// <summary>
	/// True only when no open or close animation is running and the popup manager shows no popup; a
	/// null manager counts as no popup.
	/// </summary>
	bool subButtonCanBeClicked
	{
		get
		{
			return (!animationPlaying
			        && (pManager == null || pManager.currentPopup == null));
		}
	}
	
	UIPanel panel;
	PopupManager pManager;
	
	Vector3 buttonOrgPosition;	

	/// <summary>
	/// The isOnGameScene and isOnMapScene flags choose the popup manager, so they must be set
	/// before Awake runs; only the game scene registers notification observers. originBGHeight
	/// keeps the full background height that the open animation grows back to.
	/// </summary>
	void Awake()
	{
		if (isOnGameScene)
		{
			buttonBundleBGSprite.alpha = 1f;
			pManager = GameScenePopupManager.sharedManager;
			SceneSingleton<NotificationCenter>.Instance.AddObserver(OnHideOptionUI, Message.HideOptionUI);
			SceneSingleton<NotificationCenter>.Instance.AddObserver(OnShowOptionUI, Message.ShowOptionUI);
		}
		else if (isOnMapScene)
		{
			isSaveHeart = false;
			buttonBundleBGSprite.alpha = 1f;
			pManager = MapScenePopupManager.sharedManager;
		}
		else
		{
			isSaveHeart = false;
			buttonBundleBGSprite.alpha = 1f;
			pManager = IntroScenePopupManager.sharedManager;
		}
		originBGHeight = buttonBundleBGSprite.height;

		endAnimationTime = 0.4f;

		// The bundle starts hidden, and OnClick reads its activeSelf to decide which way to
		// animate.
		buttonBundleObject.SetActive(false);
		panel = UIPanelFinder.Panel;
		
		// Kept so that OnHideOptionUI and OnShowOptionUI can tell whether the button already sits
		// in its shown position.
		buttonOrgPosition = gameObject.transform.localPosition;
	}
	
	/// <summary>
	/// Ignored while an animation runs, after game over in the game scene, or while a popup is
	/// open. Otherwise it opens the bundle if it is hidden, closes it if it is shown, and plays the
	/// option sound in both cases.
	/// </summary>
	public void OnClick()
	{
		if(animationPlaying == true)
			return;
		if(isOnGameScene == true && GameManager.Instance.isGameOver == true)
			return;
		if(pManager.currentPopup != null)
			return;

		if(buttonBundleObject.activeSelf == false)
		{
			buttonMoveOutAnimation();
		}
		else
		{
			buttonMoveInAnimation();
		}
		
		SoundManager.playOptionButtonSound();
	}
	
	void buttonMoveOutAnimation()
	{
		animationPlaying = true;
		buttonBundleObject.gameObject.SetActive(true);
		foreach(GameObject wObject in buttonList)
		{
			wObject.transform.localPosition = Vector3.zero;
		}

		float floatTime = 0.085f;
		buttonAddedValue = 1.4f;
		
		// Divided here because moveOutButton multiplies before each step, so the first button
		// moves in exactly 0.085 s and each later one takes 1.4 times longer.
		buttonMoveTime = floatTime / buttonAddedValue;
		currentButtonIndex = -1;
		// This is the geometric sum of n+1 step times 0.085·1.4^k. With 3 buttons it is
		// 0.085+0.119+0.167+0.233, about 0.604 s. Only the background height tween below uses the
		// result.
		float totalAnimationTime = floatTime  = floatTime * (Mathf.Pow(buttonAddedValue, buttonList.Count+1) - 1) / (buttonAddedValue - 1);
		
		TweenRotation tRotationArrow =
			TweenRotation.Begin(
				arrowSprite.gameObject, 
				endAnimationTime, 
				Quaternion.Euler(new Vector3(0f, 0f, 180f)));
		tRotationArrow.method = UITweener.Method.EaseOut;
		
		TweenAlpha tAlphaDark =
			TweenAlpha.Begin(
				darkSprite.gameObject, 
				endAnimationTime, 
				.7f);
		tAlphaDark.method = UITweener.Method.EaseOut;
		tAlphaDark.steeperCurves = true;
		
		// The background is stretched only while it is visible. It starts square (height = width)
		// and grows to its original height over 85% of the total time. A leftover alpha tween from
		// an earlier close is removed, so it stops changing the alpha that is reset to 1 here.
		if(buttonBundleBGSprite.alpha > 0f)
		{

			buttonBundleBGSprite.height = buttonBundleBGSprite.width;
			TweenHeight tHeightBundle =
				TweenHeight.Begin(
					buttonBundleBGSprite,
					totalAnimationTime * 0.85f,
					originBGHeight);
			tHeightBundle.steeperCurves = true;
			tHeightBundle.method = UITweener.Method.EaseOut;

			TweenAlpha _TweenAlpha = buttonBundleBGSprite.gameObject.GetComponent<TweenAlpha>();
			if(_TweenAlpha != null)
			{
				GameObject.Destroy(_TweenAlpha);
			}
			buttonBundleBGSprite.alpha = 1f;
		}

		moveOutButton();
	}
	
	/// <summary>
	/// Called once directly and then as each position tween's finish callback, which is looked up
	/// by this method's name on this object. This makes the buttons fan out one after another. Each
	/// button starts at the previous one's position and moves 80 units above it; the first goes
	/// from the origin to y = 90. Once the index reaches Count, the animation ends.
	/// </summary>
	void moveOutButton()
	{
		buttonMoveTime *= buttonAddedValue;
		currentButtonIndex++;
		
		if(currentButtonIndex < buttonList.Count)
		{
			GameObject previousButton = (currentButtonIndex > 0) ? buttonList[currentButtonIndex-1] : null;
			Vector3 previousPosition = Vector3.zero;
			GameObject currentButton = buttonList[currentButtonIndex];
			if(previousButton != null)
			{
				previousPosition = buttonList[currentButtonIndex-1].transform.localPosition;
				currentButton.transform.localPosition = previousButton.transform.localPosition;
			}
			else
			{
				previousPosition.y += 10;
			}
			Vector3 buttonDistance = new Vector3(0f, 80f, 0f);
			Vector3 nextButtonMovingVector = previousPosition + buttonDistance;
			TweenPosition tPosition =
				TweenPosition.Begin(
				currentButton.gameObject, 
				buttonMoveTime, 
				nextButtonMovingVector);
			tPosition.method = UITweener.Method.EaseOut;
			tPosition.callWhenFinished = "moveOutButton";
			tPosition.eventReceiver = gameObject;
		}
		else
		{
			buttonMoveOutAnimationEnded();
		}
	}
	
	void buttonMoveOutAnimationEnded()
	{
		animationPlaying = false;
	}
	
	/// <summary>
	/// Tweens every button back to the origin, the arrow back to 0° and the overlay to transparent.
	/// Only the overlay tween's callback ends the animation, after endAnimationTime (0.4 s). The
	/// background fades to 0.01 rather than 0, so the alpha &gt; 0 check on the next open still
	/// passes.
	/// </summary>
	void buttonMoveInAnimation()
	{
		animationPlaying = true;
		
		TweenAlpha tAlphaDark =
			TweenAlpha.Begin(
				darkSprite.gameObject, 
				endAnimationTime, 
				0f);
		tAlphaDark.method = UITweener.Method.EaseOut;
		tAlphaDark.steeperCurves = true;
		tAlphaDark.callWhenFinished = "buttonMoveInAnimationEnded";
		tAlphaDark.eventReceiver = gameObject;
		
		TweenRotation tRotationArrow =
			TweenRotation.Begin(
				arrowSprite.gameObject, 
				endAnimationTime, 
				Quaternion.Euler(Vector3.zero));
		tRotationArrow.method = UITweener.Method.EaseOut;
		
		foreach(GameObject wButton in buttonList)
		{
			TweenPosition tPosition =
				TweenPosition.Begin(
				wButton, 
				endAnimationTime, 
				Vector3.zero);
			tPosition.method = UITweener.Method.EaseOut;
			tPosition.steeperCurves = true;
		}
		
		if(buttonBundleBGSprite.alpha > 0f)
		{
			TweenAlpha tAlphaBundle =
				TweenAlpha.Begin(
					buttonBundleBGSprite.gameObject, 
					endAnimationTime + 0.2f, 
					0.01f);
			tAlphaBundle.method = UITweener.Method.EaseOut;
			tAlphaBundle.steeperCurves = true;
		}
	}
	
	/// <summary>
	/// The bundle is hidden only after the fade, so the next OnClick sees it inactive and opens it
	/// again.
	/// </summary>
	void buttonMoveInAnimationEnded()
	{
		buttonBundleObject.SetActive(false);
		animationPlaying = false;
	}
	
	/// <summary>
	/// In the game scene the game is paused before the option popup is added under the panel found
	/// in Awake.
	/// </summary>
	public void optionButtonClicked()
	{
		if(subButtonCanBeClicked == false)
			return;
		
		if(isOnGameScene == true)
		{
			GameManager.Instance.pause = true;
		}
		
		NGUITools.AddChild(panel.gameObject, optionPopupSample.gameObject);
	}
	
	public void tipButtonClicked()
	{
		if(subButtonCanBeClicked == false)
			return;
		
		NGUITools.AddChild(panel.gameObject, tipPopupSample.gameObject);
	}
	
	public void achieveButtonClicked()
	{
		if(subButtonCanBeClicked == false)
			return;

		if (Utility.ANDROID_GOOGLE_PLAY) {		
			NGUITools.AddChild(panel.gameObject, achievementPopupSample.gameObject);
		} else {
			NGUITools.AddChild(panel.gameObject, achievementPopupSample.gameObject);
		}
	}
	
	public void leaderBoardButtonClicked()
	{
		if(subButtonCanBeClicked == false)
			return;

		NGUITools.AddChild(panel.gameObject, leaderBoardPopupSample.gameObject);
	}
	
	/// <summary>
	/// In the intro scene it reschedules the heart push notification and quits the application. In
	/// the map scene it returns to intro. In the game scene, if no game has been played yet, it
	/// adds the map's heart value back to the user and leaves for the map. Otherwise it shows the
	/// out-game confirmation popup.
	/// </summary>
	public void exitButtonClicked()
	{
		if(subButtonCanBeClicked == false)
			return;
		
		isSaveHeart = !GameManager.Instance.isGamePlayed;
		
		if(isOnGameScene == false && isOnMapScene == false)
		{
			UserDataManager.Instance.CancelScheduleHeartPushNotification();
			UserDataManager.Instance.scheduleHeartPushNotification();
			Application.Quit();
		}
		else if(isOnGameScene == false && isOnMapScene == true)
		{
			SceneTransformManager.moveScene("intro");
		}
		else if(isSaveHeart == true)
		{
			int heartValue = GameManager.mapData.getHeart();
			UserDataManager.Instance.addHeart(heartValue);
			GameManager.Instance.exitGame();
			SceneTransformManager.moveScene("map");
		}
		else
		{
			NGUITools.AddChild(panel.gameObject, outGamePopupSample.gameObject);
		}
	}
	
	/// <summary>
	/// Starts closing the bundle if it is open. The button moves down 1000 units only from its
	/// original position, so repeated hide notifications do not push it further.
	/// </summary>
	protected void OnHideOptionUI(Notification notification)
	{
		if(buttonBundleObject.activeSelf)
		{
			buttonMoveInAnimation();
		}

		if(gameObject.transform.localPosition != buttonOrgPosition)
			return;
		
		gameObject.transform.localPosition += new Vector3(0f, -1000f, 0f);
	}
	
	/// <summary>
	/// Moves the button back up 1000 units unless it is already at its original position, so a show
	/// that has no hide before it leaves the button in place.
	/// </summary>
	protected void OnShowOptionUI(Notification notification)
	{
		if(buttonBundleObject.activeSelf)
		{
			buttonMoveInAnimation();
		}

		if(gameObject.transform.localPosition == buttonOrgPosition)
			return;
		
		gameObject.transform.localPosition += new Vector3(0f, 1000f, 0f);
	}
	
	/// <summary>
	/// Runs in every scene, although only the game scene registered these handlers.
	/// </summary>
	void OnDestroy() {
		if(SceneSingleton<NotificationCenter>.Instance != null) {
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnHideOptionUI);
			SceneSingleton<NotificationCenter>.Instance.RemoveObserver(OnShowOptionUI);
		}
	}
}
