/*
 * Base class for the item side panels. On Awake it clones buyComponentSample as a hidden child if
 * no buy popup was assigned, and subclasses override useItem and cancelItem.
 */
using UnityEngine;

/// <summary>
/// 아이템 팝업 
/// </summary>
public class ItemSideUIComponent : MonoBehaviour 
{
	public ItemBuyComponent buyComponent;
	public ItemBuyComponent buyComponentSample;
	
	protected GameObject mMessageReceiver;
	public GameObject messageReceiver {
		get { return mMessageReceiver; }
		set { mMessageReceiver = value; }
	}
	
	void Awake() 
	{
		initComponent();
	}
	
	protected virtual void initComponent()
	{
		if (buyComponent == null && buyComponentSample != null) {
			GameObject buyObj = NGUITools.AddChild(gameObject, buyComponentSample.gameObject);
			buyComponent = buyObj.GetComponent<ItemBuyComponent>();
			// A clone that lacks ItemBuyComponent is logged and destroyed, which leaves
			// buyComponent null.
			if (buyComponent == null) {
				Debug.LogError("WRONG PREFAB " + buyObj);
				Destroy(buyObj);
				return;
			}
			
			buyComponent.visible = false;
		}
	}
	
	
	// TO BE OVERRIDE
	public virtual void useItem() {}
	
	public virtual void cancelItem() {}
}
