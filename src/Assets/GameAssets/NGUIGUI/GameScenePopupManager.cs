/*
 * Game-scene popup manager that reacts to popups closing and queues tutorial tips. Closing a start
 * popup before the game has started returns to the map scene. Closing the buy-more-chance popup
 * tells the item UI manager whether the game continues or fails. Tip popups are shown one at a
 * time: when one closes, the next queued tile gets a tip, and when the queue is empty the game is
 * stopped and the tile ending runs.
 */
using UnityEngine;
using System;

public class GameScenePopupManager : PopupManager {
	public TutorialTipPopup tipPopupSample;
	public TutorialTipPopup tipPopup = null;
	
	public UIPanel commonUIPanel;
	
	public static GameScenePopupManager sharedManager {
		get {
			// Searches the scene on every access with no caching, so this yields null when no such
			// manager exists.
			return UnityEngine.Object.FindObjectOfType(typeof(GameScenePopupManager)) as GameScenePopupManager;
		}
	}
	
	protected override void popupDestroyed(PopupBase _popup) {
		base.popupDestroyed(_popup);
		
		if (_popup.GetType() == typeof(GameStartPopup) && !gameStarted) {
			SceneTransformManager.moveScene("map");
		}
		else if (_popup.GetType() == typeof(WickedStageGameStartPopup) && !gameStarted) {
			SceneTransformManager.moveScene("map");
		}
		else if (_popup.GetType() == typeof(BuyMoreChancePopup)) {
			var mgr = UnityEngine.Object.FindObjectOfType(typeof(GameSceneItemUIManager)) as GameSceneItemUIManager;
			if (mgr != null) {
				BuyMoreChancePopup popup = _popup as BuyMoreChancePopup;
				// The message name is chosen by whether the player bought the item in the popup.
				mgr.SendMessage(popup.isItemBought ? "gameContinued" : "gameFailed");
			}
		}
	}
	
	public TutorialTipPopup makeBombMakeTipPopup(Tile _t) {
		// At most one tip exists at a time, so a request made while one is open gets the existing
		// popup back.
		if (tipPopup != null) {
			return tipPopup;
		}
		
		GameObject b = NGUITools.AddChild(this.gameObject, tipPopupSample.gameObject);
		TutorialTipPopup p = b.GetComponent<TutorialTipPopup>();
		
		if (p == null) {
			return p;
		}
		
		p.animationStartFromTile(_t, this.gameObject);
		
		tipPopup = p;
		
		return p;
	}
	
	public bool tipPopupLoaded { get { return tipPopup != null; } }
	
	
	private void smallPopupClosed(TutorialTipPopup _popup) {
		// destroy it!
		Destroy(tipPopup.gameObject);
		tipPopup = null;
		
		// Tips are shown from this queue one after another, each after the previous one is
		// destroyed.
		Tile t = ProcessSaveManager.sharedManager.popTipShowQueue();
		// find next popup to show
		if (t != null) {
			makeBombMakeTipPopup(t);
		}
		else {
			GameManager.Instance.gameStatus = EGameStatus.Stopped;	// end
			TileManager.Instance.endingWhenTileMoveEnded();	// a game ended while the tip was open goes on to its ending
		}
	}
}
