/*
 * Keeps a stack of main popups in popupQueue, with currentQueueIndex pointing at the visible one
 * (-1 when empty), and one sub popup per main popup in dicSiblingPopup. Adding a popup hides the
 * current one first. The new popup moves in only when the hidden popup's popupMovedOut message
 * arrives. Removing a popup drops it from the queue when its fade starts and reveals the popup
 * beneath once it is destroyed, unless it was a game start popup that launched the game. Update
 * turns an Escape release into a back action.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
		private int currentQueueIndex;

		public List<PopupBase> popupQueue;
		public Dictionary<PopupBase, PopupBase> dicSiblingPopup;

		private MapData  mData;
		public OptionButton optButton		= null;
		private bool backKeyActivated = false;
		protected bool gameStarted = false;

		public PopupBase currentPopup {
				get {
						if (currentQueueIndex < 0) {
								return null;
						}

						if (currentQueueIndex >= popupQueue.Count) {
								CGLog.Warning("Check data. currentQueueIndex:" + currentQueueIndex + " / Queue Count:" + popupQueue.Count);
								return null;
						}

						return popupQueue[currentQueueIndex];
				}
		}

		public MapData selectedMapData {
				set {
						mData = value;
				}
		}

		public PopupBase getSiblingPopup(PopupBase _mainPopup)
		{
				if (_mainPopup == null) {
						return null;
				}
				if (!dicSiblingPopup.ContainsKey(_mainPopup)) {
						return null;
				}

				return dicSiblingPopup[_mainPopup];
		}

		public static PopupManager sharedManager {
				get
				{
						// Searches the scene on every access and returns null when no PopupManager
						// exists.
						return FindObjectOfType(typeof(PopupManager)) as PopupManager;
				}
		}

		private void Awake()
		{
				backKeyActivated = false;
				popupQueue = new List<PopupBase>();
				dicSiblingPopup = new Dictionary<PopupBase, PopupBase>();
				currentQueueIndex = -1;
		}

		public void addPopupInQueue(PopupBase _popup)
		{
				if (popupQueue.Contains(_popup)) {
						return;
				}

				_popup.messageReceiver = gameObject;

				// Trace with [A] at index 0. Adding B calls A.moveOutAuto, appends B and raises
				// the index to 1. When A's fade ends, popupMovedOut finds B current and moves it
				// in.
				if (currentPopup != null) {
						if (dicSiblingPopup.ContainsKey(currentPopup)) {
								PopupBase _other = dicSiblingPopup[currentPopup];
								_other.moveOutAuto();
						}

						currentPopup.moveOutAuto();
				} else {
						_popup.moveIn();
				}

				popupQueue.Add(_popup);
				currentQueueIndex++;
		}

		public void removePopupInQueue()
		{
				removePopupInQueue(currentPopup);
		}

		public void removePopupInQueue(PopupBase _popup)
		{
				if (_popup == null) {
						return;
				}

				if (popupQueue.Contains(_popup)) { _popup.moveOut(true); }
		}

		public void addSubPopup(PopupBase _popup, PopupBase _mainPopup)
		{
				_popup.messageReceiver = gameObject;
				_popup.moveIn();

				// Dictionary.Add throws if _mainPopup already has a sub popup.
				dicSiblingPopup.Add(_mainPopup, _popup);
		}

		public void removeSubPopupWithMainPopup(PopupBase _mainPopup)
		{
				if (dicSiblingPopup.ContainsKey(_mainPopup)) {
						dicSiblingPopup.Remove(_mainPopup);
				}
		}

		public void removeSubPopup(PopupBase _popup)
		{
				if (_popup == null) {
						return;
				}

				// Only starts the destroying fade; the dictionary entry stays until
				// removeSubPopupWithMainPopup removes it.
				if (dicSiblingPopup.ContainsValue(_popup)) { _popup.moveOut(true); }
		}

		virtual protected void popupCalledMoveOutForDestroy(PopupBase _popup)
		{
				if (popupQueue.Contains(_popup)) {
						// A main popup takes its sub popup down with it. addSubPopup never queues
						// sub popups, so their removal stops here.
						if (_popup.popupMain == null && dicSiblingPopup.ContainsKey(_popup)) {
								removeSubPopup(dicSiblingPopup[_popup]);
						}

						popupQueue.Remove(_popup);
						currentQueueIndex--;
				}
		}

		virtual protected void popupAppeared(PopupBase _popup)
		{
		}

		virtual protected void popupMovedOut(PopupBase _popup)
		{
				// Sub popups reveal nothing when they leave. When a main popup leaves, the popup
				// now current and its sub popup move back in.
				if (currentPopup != null && _popup.popupMain == null) {
						if (dicSiblingPopup.ContainsKey(currentPopup)) {
								PopupBase _other = dicSiblingPopup[currentPopup];
								_other.moveIn();
						}

						currentPopup.moveIn();
				}
		}

		virtual protected void popupDestroyed(PopupBase _popup)
		{
				// A game start popup that starts the game leaves the next popup hidden. If
				// gameStart fails, for example because no map data is selected, the chain falls to
				// the last branch and reveals that popup.
				if (_popup.GetType() == typeof(GameStartPopup) && gameStart()) {
					    gameStarted = true;
				}
				else if (_popup.GetType() == typeof(WickedStageGameStartPopup) && gameStart()) {
						gameStarted = true;
				}
				else if (_popup.GetType() == typeof(OptionTipPopup)) {

				}
				else {
					    popupMovedOut(_popup);
				}
		}

		protected bool gameStart()
		{
				if (mData == null) { CGLog.Normal("No MapData Selected"); return false; }

				UserDataManager.Instance.resetMessageReceiver();

				List<EItemType> _items = GameManager.Instance.getItemsByStatus(EItemStatus.Stocked);
				foreach (EItemType _item in _items) {
						if ((int)_item > -1 && (int)_item < 7) {
								UserDataManager.Instance.useItem(_item);
						}
				}

				string _stage = string.Empty;
				// Stage names are 1-based: index 0 logs Stage_1, and a wicked stage at index 2
				// logs WickedStage_3.
				if (mData.getStageType() == EStageType.WickedStage) { _stage = "WickedStage_" + (mData.getIndex() + 1).ToString(); }
				else { _stage = "Stage_" + (mData.getIndex() + 1).ToString(); }
				EventLogManager.sharedManager.saveEvent(EEventType.GameStart, _stage, 1);
				EventLogManager.SendEvents();

				GameManager.Instance.startGame();
				SceneTransformManager.moveScene("game");

				return true;
		}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			backKeyActivated = true;
		}
		else if(Input.GetKeyUp(KeyCode.Escape))
		{
			// The back action fires on release only if this manager saw the press, so a release
			// without a matching key-down is ignored.
			if (backKeyActivated)
			{
				backKeyActivated = false;
				backKeyClicked();
			}
		}
	}
	private void backKeyClicked()
	{
		// Checks run from most specific to least: a visible item buy panel, then an item unlock
		// popup, then a result popup's close button. Otherwise the current popup is removed with
		// moveOut(true).
		if (currentPopup != null)
		{

			ItemBuyComponent _itemBuyComp = currentPopup.GetComponentInChildren<ItemBuyComponent>();
			if(_itemBuyComp != null && _itemBuyComp.visible)
			{
				_itemBuyComp.cancelButtonClicked();
				return;
			}

			ItemUnlockPopup _comp = currentPopup.GetComponentInChildren<ItemUnlockPopup>();
			if (_comp != null)
			{
				_comp.backkeyClicked();
				return;
			} 
			if(currentPopup.GetType() == typeof(ResultPopup))
			{
				ResultPopup _resPopup = currentPopup.GetComponent<ResultPopup>();

				if(_resPopup != null)
				{
					_resPopup.closeButtonTouched();
					return;
				}
			}

			
			currentPopup.moveOut(true);
		}
		
		else if (optButton != null)
		{
			// With no popup showing, the back key goes to the buy, unlock, tutorial guide and
			// tutorial dialogue layers in that order, and then to the option button.
			ItemBuyComponent _itemBuyComp = UIPanelFinder.Panel.GetComponentInChildren<ItemBuyComponent>();
			if (_itemBuyComp != null && _itemBuyComp.visible){				
				_itemBuyComp.cancelButtonClicked();
				return;
			}
			
			ItemUnlockPopup _comp = UIPanelFinder.Panel.GetComponentInChildren<ItemUnlockPopup>();
			if (_comp != null)
			{
				_comp.backkeyClicked();
				return;
			}
			

			TutorialGuideLayer _guideLayer = UIPanelFinder.Panel.GetComponentInChildren<TutorialGuideLayer>();

			if (_guideLayer != null)
			{
				_guideLayer.okButtonClicked();
				return;
			}
			
			// Looks for the dialogue layer on the manager's own object first, then under the UI
			// panel.
			TutorialDialogueLayer _dialogueLayer = GetComponent<TutorialDialogueLayer>();
			if(_dialogueLayer == null){_dialogueLayer = UIPanelFinder.Panel.GetComponentInChildren<TutorialDialogueLayer>();}

			if (_dialogueLayer != null)                                                                      
			{
				_dialogueLayer.okButtonClicked();
				return;
			}
			
			if (optButton.buttonBundleObject.activeSelf)
			{
				optButton.OnClick();
			}
			else
			{
				optButton.exitButtonClicked();
			}
		}
	}
}
