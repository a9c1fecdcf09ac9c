/*
 * Review-request popup that plays a sound when it opens. Each of its three buttons tells the map
 * plate it has closed and then moves the popup out. The no and go-review buttons also mark the
 * review request as not to be shown again, and go-review opens the store page for the current
 * build.
 */
using UnityEngine;

public class ReviewPopup : PopupNormalBig {
	protected override void initPopup()
	{
		base.initPopup ();

		MapSceneSound.Play.playSound(EMapSceneSound.PopupAppear);
	}

	private void okButtonClicked()
	{
		MapPlateDraggable mapPlate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
		if(mapPlate != null)
		{
			mapPlate.reviewPopupClosed();
		}

		this.moveOut (true);
	}

	private void noButtonClicked()
	{
		UserDataManager.Instance.setNotShowReview();

		MapPlateDraggable mapPlate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
		if(mapPlate != null)
		{
			mapPlate.reviewPopupClosed();
		}

		this.moveOut (true);
	}

	private void goReviewButtonClicked()
	{
		UserDataManager.Instance.setNotShowReview();

		// Only the two listed store builds open a page; any other build just closes the popup.
		if(Utility.ANDROID_GOOGLE_PLAY)
		{
			Application.OpenURL ("market://details?id=com.pribezo.snowwhite");
		}
		else if(Utility.ANDROID_AMAZON)
		{
			Application.OpenURL ("amzn://apps/android?p=com.renlavio.marble");
		}


		MapPlateDraggable mapPlate = FindObjectOfType(typeof(MapPlateDraggable)) as MapPlateDraggable;
		if(mapPlate != null)
		{
			mapPlate.reviewPopupClosed();
		}
		
		this.moveOut (true);
	}
}
