/*
 * Scales a popup to the window, then slides it in from the right to sit at the bottom of the
 * screen, and out to the left.
 */
using UnityEngine;

public class PopupBottomAppear : PopupBase
{
		override protected void initPopup() 
		{
				base.initPopup();
				moveTime = 0.35f;
		}

		private Vector3 popupAppearPos;
		private Vector3 popupDisappearPos;
		protected float popupHeight = 192f;

		private void Start()
		{
			float _popupScale = Utility.WindowScaleFactor;

			// Scale is capped at 1.4, cut by 7% above 1 and by 20% on tablets. For example, factor
			// 1.6 gives 1.4, then 1.302, then 1.0416 on a tablet.
			if (_popupScale > 1.4f) {
					_popupScale = 1.4f;
			} if (_popupScale > 1f) {
					_popupScale *= 0.93f;
			} if (Utility.isTablet) {
				_popupScale *= 0.8f;
			}

			popupObject.transform.localScale = new Vector3(_popupScale, _popupScale, _popupScale);

			popupAppearPos = popupObject.transform.localPosition;
			Vector2 _windowSize = Utility.WindowSize;

			// The y value puts the scaled popupHeight at the window bottom, so height 720 at scale
			// 1 gives -(720-192)/2 = -264.
			popupAppearPos = new Vector3(popupObject.transform.localPosition.x, -1f * (_windowSize.y - popupHeight * _popupScale) / 2f, popupObject.transform.localPosition.z);

			popupDisappearPos = popupAppearPos;
			popupDisappearPos.x -= 620f;

			Vector3 _pos = popupDisappearPos;
			_pos.x *= -1f;

			popupObject.transform.localPosition = _pos;
		}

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
