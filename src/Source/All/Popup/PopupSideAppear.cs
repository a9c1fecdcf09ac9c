/*
 * Slides a popup in from the right to its placed position and out to the left, each over 0.34
 * seconds.
 */
using UnityEngine;

public class PopupSideAppear : PopupBase
{
		override protected void initPopup() 
		{
				base.initPopup();
				moveTime = 0.35f;

				popupAppearPos = popupObject.transform.localPosition;

				popupDisappearPos = popupAppearPos;
				popupDisappearPos.x -= 620f;

				// The start is the exit point mirrored in x, so a popup placed at x 0 enters from
				// +620 and leaves to -620.
				Vector3 _pos = popupDisappearPos;
				_pos.x *= -1f;

				popupObject.transform.localPosition = _pos;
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
				TweenPosition pTween = TweenPosition.Begin(popupObject, moveTime - 0.01f, popupAppearPos);
				pTween.steeperCurves = true;
				pTween.method = UITweener.Method.EaseOut;
		}

		override public void moveOut(bool _destroy)
		{
				base.moveOut(_destroy);

				TweenPosition pTween = TweenPosition.Begin(popupObject, moveTime - 0.01f, popupDisappearPos);
				pTween.steeperCurves = true;
				pTween.method = UITweener.Method.EaseIn;
		}
}
