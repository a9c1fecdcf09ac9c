/*
 * Base behaviour for a popup with a dimming overlay. On Awake it stores the overlay's target
 * alpha, hides the overlay and registers with the scene's PopupManager, either as a queued main
 * popup or as the sub popup of popupMain. moveIn fades the overlay up to the target and moveOut
 * fades it to zero. Each fade's finish callback is found by method name and reports popupAppeared,
 * popupMovedOut or popupDestroyed to messageReceiver through SendMessage, so renaming those
 * methods breaks the links.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour
{
		
		public UISprite             darkness;
		public  float               darknessAlphaEditor = 0f;
		/// <summary>
		/// Target overlay alpha in the 0–1 range. The overlay itself starts at zero and moveIn
		/// tweens it to this value.
		/// </summary>
		private float               mDarknessAlpha      = 0f;

		public float darknessAlpha {
				get{
						return mDarknessAlpha;
				}
				set{
						mDarknessAlpha = value;

						// Values above 1 are read as 0–255 and scaled down, so 128 becomes about
						// 0.502. The setter also writes the overlay at once, which initPopup then
						// resets to zero.
						if (mDarknessAlpha > 1f) {
								mDarknessAlpha /= 255f;
						}

						darkness.alpha = mDarknessAlpha;
				}
		}

		public GameObject popupObject;

		protected PopupManager      manager;
		protected float             moveTime;
		public GameObject           messageReceiver;

		protected bool              willBeDestroyed;
		public PopupBase            popupMain           = null;
		public bool                 playAppearSound     = true;
		protected bool              insertPopupManager  = true;

		void Awake()
		{
				willBeDestroyed = false;

				initPopup();
		}

		public static T MakePopupStatic<T>(string _src) where T : Component
		{
				return MakePopupStatic<T>(_src, UIPanelFinder.Panel.gameObject);
		}

		public static T MakePopupStatic<T>(string _src, GameObject _parent) where T : Component
		{
				GameObject _gObject = Resources.Load(_src) as GameObject;
				// Returns null when no prefab exists at the Resources path. The instance is
				// parented under _parent and the component is looked up on its root object.
				if (_gObject == null) { return null; }
				GameObject _child = NGUITools.AddChild(_parent, _gObject);
				return _child.GetComponent<T>();
		}

		virtual protected void initPopup()
		{
				if (darknessAlphaEditor > 0f) {
						darknessAlpha = darknessAlphaEditor;
				} else {
						darknessAlpha = darkness.alpha;
				}

				darkness.alpha = 0f;
				moveTime = 0.55f;

				// Registration comes after the alpha and moveTime setup because addPopupInQueue
				// may call moveIn right away, and moveIn needs both values.
				if (popupMain == null) {
						manager = PopupManager.sharedManager;
						if (manager == null) { CGLog.Error("ADD PopupManager ANYWHERE"); return; }
						manager.addPopupInQueue(this);
				} else {
						manager = PopupManager.sharedManager;
						if (manager == null) { CGLog.Error("ADD PopupManager ANYWHERE"); return; }
						manager.addSubPopup(this, popupMain);
				}
		}

		private void Start()
		{
			float _parentScale = gameObject.transform.parent.gameObject.transform.localScale.x;
			float _popupScale = Utility.WindowScaleFactor;
			_popupScale /= _parentScale;

			// The three checks run one after another. A factor of 2 under a parent scale of 1 is
			// capped to 1.4, reduced to 1.302, and on a tablet to about 1.172.
			if (_popupScale > 1.4f) {
					_popupScale = 1.4f;
			} if (_popupScale > 1f) {
					_popupScale *= 0.93f;
			} if (Utility.isTablet) {
					_popupScale *= 0.9f;
				}

			gameObject.transform.localScale = new Vector3(_popupScale, _popupScale, _popupScale);

			// Shifts the popup down as it grows past 1 and up as it shrinks below 1; a scale of
			// 1.302 moves it about 45.3 units down.
			Vector3 _offSet = new Vector3(0f, 150f * (1f-_popupScale), 0f);
			gameObject.transform.localPosition = gameObject.transform.localPosition + _offSet;
		}

		virtual public void moveIn()
		{
				CGLog.Normal(gameObject + " moveIn");

				TweenAlpha darknessMover = TweenAlpha.Begin(darkness.gameObject, moveTime * 0.5f, darknessAlpha);
				darknessMover.callWhenFinished = "popupAppeared";
				darknessMover.eventReceiver = gameObject;

				if (playAppearSound) {
						SoundManager.playPopupDownSound();
				}
		}

		virtual protected void popupAppeared()
		{
				if (messageReceiver != null) {
						messageReceiver.SendMessage("popupAppeared", this);
				}
		}

		public void moveOutAuto()
		{
				// Whether the popup is destroyed or only hidden depends on willBeDestroyed, which
				// Awake resets to false. The manager calls this to hide the current popup when a
				// new one is queued.
				moveOut(willBeDestroyed);
		}

		virtual public void moveOut(bool _destroy)
		{
				CGLog.Normal(gameObject + " moveOut");

				TweenAlpha darknessMover = TweenAlpha.Begin(darkness.gameObject, moveTime * 0.5f, 0f);
				darknessMover.callWhenFinished = _destroy ? "destroyPopup" : "popupMovedOut";
				darknessMover.eventReceiver = gameObject;

				// The manager is told when the fade starts, not when it ends, so it drops this
				// popup from its queue before destroyPopup runs.
				if (messageReceiver != null && _destroy) {
						messageReceiver.SendMessage("popupCalledMoveOutForDestroy", this);
				}
		}

		private void destroyPopup()
		{
				CGLog.Normal(gameObject + " destroyed");

				if (messageReceiver != null) {
						messageReceiver.SendMessage("popupDestroyed", this);
				}

				Destroy(gameObject);
		}

		private void popupMovedOut()
		{
				CGLog.Normal(gameObject + " moved out");

				if (messageReceiver != null) {
						messageReceiver.SendMessage("popupMovedOut", this);
				}
		}
}
