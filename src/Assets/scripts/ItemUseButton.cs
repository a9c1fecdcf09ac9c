/*
 * On click, passes its configured item type to GameManager's readyItem.
 */
using UnityEngine;

public class ItemUseButton : MonoBehaviour {
	public EItemType itemType;
	
	void OnClick() {
		GameManager.Instance.readyItem(itemType);
	}
}
