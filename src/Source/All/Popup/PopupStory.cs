/*
 * Story popup that slides up from below the screen at 0.3 scale, grows to full size, fades its
 * labels in one by one, waits and then removes itself. Each stage starts the next one through
 * tween finish callbacks named by string. moveOut reverses this by shrinking the popup and then
 * sliding it up off-screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupStory : PopupBase
{
		public UITexture bgTexture;

		public List<UILabel> storyLabelList;
		private int showingLabelCount;

		private float scaleTime;
		private Vector3 smallerScale;
		public Vector3 initialOutPosition;
		private Vector3 moveOutPosition;

		override protected void initPopup()
		{
				base.initPopup();

				// Position tweens run for moveTime minus scaleTime, 0.6 s. Scale tweens take 0.7
				// s, and the inherited overlay fade takes moveTime × 0.5, 0.65 s.
				moveTime = 1.3f;
				scaleTime = 0.7f;
				smallerScale = new Vector3(0.3f, 0.3f, 1f);

				Vector2 _windowSize = Utility.WindowSize;

				// An x and y of zero means the start position is unset, and it falls back to one
				// window height below centre.
				if (initialOutPosition.x == 0f && initialOutPosition.y == 0f) {//If value is not zero, it is adjusted into editor.
						initialOutPosition = new Vector3(0f, _windowSize.y * -1f, 0f);
				}

				moveOutPosition = new Vector3(0f, _windowSize.y * 1f, 0f);

				popupObject.transform.localScale = smallerScale;
				popupObject.transform.localPosition = initialOutPosition;
		}

		public void setData(TicketData _data)
		{
				List<string> _stories = _data.storys;

				// Each story indexes storyLabelList directly, so there must be no more stories
				// than labels.
				for (int _i = 0; _i < _stories.Count; _i++) {
						string _story = _stories[_i];
						storyLabelList[_i].text = _story;
						storyLabelList[_i].alpha = 0f;
				}
		}

		override public void moveIn()
		{
				base.moveIn();

				TweenPosition tween = TweenPosition.Begin(popupObject, moveTime - scaleTime, Vector3.zero);
				tween.method = UITweener.Method.EaseOut;
				tween.steeperCurves = true;
				tween.callWhenFinished = "moveInEnded";
				tween.eventReceiver = gameObject;
		}

		private void moveInEnded()
		{
				// Starts at -1 because textAppear pre-increments, so the first label shown is
				// index 0.
				showingLabelCount = -1;

				TweenScale sTween = TweenScale.Begin(popupObject, scaleTime, Vector3.one);
				sTween.method = UITweener.Method.EaseOut;
				sTween.callWhenFinished = "textAppear";
				sTween.eventReceiver = gameObject;
		}

		private void textAppear()
		{
				string _call = "endStoryPopup";

				// Trace with 3 labels: three 0.3 s fades run, then a fourth call schedules
				// endStoryPopup for 1.9 s later. IsInvoking stops it from being scheduled twice.
				if ((++showingLabelCount) < storyLabelList.Count) {
						UILabel _label = storyLabelList[showingLabelCount];
	
						TweenAlpha tween = TweenAlpha.Begin(_label.gameObject, 0.3f, 1f);
						tween.callWhenFinished = "textAppear";
						tween.eventReceiver = gameObject;
				}
				else {
						if (!IsInvoking(_call))
								Invoke(_call, 1.9f);
				}
		}

		private void endStoryPopup()
		{
				moveOut(true);
		}

		override public void moveOut(bool _destroy)
		{
				base.moveOut(_destroy);

				TweenScale sTween = TweenScale.Begin(popupObject, scaleTime, smallerScale);
				sTween.method = UITweener.Method.EaseOut;
				sTween.callWhenFinished = "smallerEnded";
				sTween.eventReceiver = gameObject;
		}

		private void smallerEnded()
		{
				TweenPosition tween = TweenPosition.Begin(popupObject, moveTime - scaleTime, moveOutPosition);
				tween.method = UITweener.Method.EaseIn;
				tween.steeperCurves = true;
		}
}
