/*
 * Counts the checked items and switches the buy popup's button between a buy look and a Close look
 * when that count crosses between zero and one. A click readies and uses every stocked item type,
 * but only while the count is positive, and then shows Close.
 */
using UnityEngine;


/// <summary>
/// 아이템 살 때 나오는 팝업에 있는 Use 버튼
/// 		-> 아이템 구매 팝업에 있는 USE 버튼 맞음
/// </summary>
public class ItemBuyButton : MonoBehaviour 
{
	private int checkedCount = 0;
	public UISprite sprite;
	public UILabel statusLabel;
	
	public int addCheckCount() 
	{
		checkedCount ++;
		// Only the step from 0 to 1 redraws the button; higher counts just return the new number.
		if (checkedCount == 1) {
			setIsChecked(true);
		}
		
		return checkedCount;
	}
	
	public int reduceCheckCount() 
	{
		checkedCount --;
		if (checkedCount == 0) {
			setIsChecked(false);
		}
		
		return checkedCount;
	}
	
	
	/// <summary>
	/// The label and sprite are chosen from checkedCount, not from _value.
	/// </summary>
	private void setIsChecked(bool _value) 
	{
		CGLog.Normal("CHECKED : " + checkedCount);
		
		if (statusLabel != null) {
			if (checkedCount > 0) {
				statusLabel.text = Localization.Get("buy_item");
			}
			else {
				statusLabel.text = "Close";
			}
		}
		
		if (sprite == null) return;
		
		
		sprite.spriteName = (checkedCount > 0 ? "use" : "back");
	}
	
	void OnClick() 
	{
		System.Collections.Generic.List<EItemType> itemsToBuy = GameManager.Instance.getItemsByStatus(EItemStatus.Stocked);
		foreach (EItemType itemType in itemsToBuy) {
			if (checkedCount > 0) {
				GameManager.Instance.readyItem(itemType);
				UserDataManager.Instance.useItem(itemType);
			}
		}
		
		if (statusLabel != null) {
			statusLabel.text = "Close";
		}
		
	}
}
