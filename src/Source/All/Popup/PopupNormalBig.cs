/*
 * Drops a popup from one window height above its placed position on moveIn, and raises it back
 * there on moveOut.
 */
using UnityEngine;

public class PopupNormalBig : PopupBase
{
		override protected void initPopup() 
		{
				base.initPopup();
				moveTime = 0.36f;

				popupAppearPos = popupObject.transform.localPosition;

				popupDisappearPos = popupAppearPos;
				popupDisappearPos.y += Utility.WindowSize.y;

				popupObject.transform.localPosition = popupDisappearPos;
		}

		private Vector3 popupAppearPos;
		private Vector3 popupDisappearPos;

		override public void moveIn() 
		{
				base.moveIn();
				Invoke("moveDown", 0.05f);
		}

		private void moveDown()
		{
				// Resetting to the hidden spot first makes each appearance start from above. The
				// tween lasts moveTime minus 0.05, which is 0.31 seconds.
				popupObject.transform.localPosition = popupDisappearPos;
				TweenPosition pTween = TweenPosition.Begin(popupObject, moveTime - 0.05f, popupAppearPos);
				pTween.steeperCurves = true;
				pTween.method = UITweener.Method.EaseOut;
		}

		override public void moveOut(bool _destroy)
		{
				base.moveOut(_destroy);

				TweenPosition pTween = TweenPosition.Begin(popupObject, moveTime - 0.05f, popupDisappearPos);
				pTween.steeperCurves = true;
				pTween.method = UITweener.Method.EaseIn;
		}
}
