/*
 * Drives the small confirm bar for the pickaxe item, which slides up from a hidden position when
 * GameSceneItemUIManager.pickaxeReady shows it. Confirming calls TileManager.usePickaxe and
 * cancelling calls cancelRemoveOneItem. Either way the side item panel slides back in and this bar
 * slides out.
 */
using System;
using UnityEngine;

public class GameSceneItemUsingUIManager : MonoBehaviour
{
	private Vector3 appearPosition;

	private Vector3 disappearPosition;

	private bool animating = false;
	
	private TileManager tManager;
	
	private EItemType mItemType;
	
	
	private void Awake ()
	{
		this.appearPosition = this.gameObject.transform.localPosition;
		this.disappearPosition = this.appearPosition;
		// The bar starts 100 units below its placed position, so it is hidden until isShowing is
		// set to true.
		this.disappearPosition.y -= 100.0f;
		this.gameObject.transform.localPosition = disappearPosition;
		
		tManager = TileManager.Instance;
	}
	
	public bool isShowing
	{
		set
		{
			// Requests made while a slide is running are dropped; moveEnded clears the flag.
			if (!this.animating)
			{
				this.animating = true;
			
				var willMovePos = value ? this.appearPosition : this.disappearPosition;

				if (this.gameObject.transform.localPosition == willMovePos)
				{
					moveEnded();
				}
				else
				{
				
					var tween1 = TweenPosition.Begin (this.gameObject, 0.30f, willMovePos);
					tween1.callWhenFinished = (new Action(this.moveEnded)).Method.Name;
					tween1.eventReceiver = this.gameObject;
					
					tween1.method = value ? UITweener.Method.EaseIn : UITweener.Method.EaseOut;
					tween1.steeperCurves = true;
				}
			}
		}	
	}
	
	
	private void moveEnded()
	{
		this.animating = false;
	}
	
	public EItemType itemType
	{
		set
		{
			mItemType = value;
		}
	}
	
	
	private void okButtonClicked()
	{
		tManager.usePickaxe();
		
		// Looks up the side item manager in the scene each time; if none is found, only this bar
		// is hidden.
		var mgr = UnityEngine.Object.FindObjectOfType(typeof(GameSceneItemUIManager)) as GameSceneItemUIManager;
		
		if (mgr != null)
		{
			mgr.isShowing = true;
		}
		
		this.isShowing = false;
	}
	
	private void cancelButtonClicked()
	{
		tManager.cancelRemoveOneItem();
		
		var mgr = UnityEngine.Object.FindObjectOfType(typeof(GameSceneItemUIManager)) as GameSceneItemUIManager;
		
		if (mgr != null)
		{
			mgr.isShowing = true;
			
			// The side buttons are refreshed after a cancel so they show the item counts again.
			mgr.refreshItem();
		}
		
		this.isShowing = false;
	}
}
