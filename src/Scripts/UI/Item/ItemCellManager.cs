/*
 * Fills a shop cell for itemType by finding its child sprite and the two labels whose text is
 * still the placeholder "price" or "count". It shows the price from GameDataManager and clears the
 * sprite name and count text; itemClicked later writes "CHECK" or nothing into the count label.
 */
using UnityEngine;

public class ItemCellManager : MonoBehaviour
{
	public EItemType itemType;
	
	private UISprite sprite;
	private UILabel labelPrice;
	private UILabel labelCount;
	
	
	void Start()
	{
		sprite = 
			GetComponentInChildren<UISprite>();
		
		UILabel[] labels = 
			GetComponentsInChildren<UILabel>(true);
		// Labels are matched by their starting text, so this must run before anything changes it;
		// unmatched labels stay null and the lines below fail.
		foreach (UILabel label in labels) {
			if (label.text == "price") {
				labelPrice = label;
			}
			else if (label.text == "count") {
				labelCount = label;
			}
		}
		
		ItemMetaData itemData = GameDataManager.Instance.getItemData(itemType);
		
		sprite.spriteName = string.Empty;
		labelPrice.text = itemData.price.ToString();
		labelCount.text = string.Empty;
	}
	
	
	public void itemClicked(bool _isChecked)
	{
		// 아이템 체크 여부
		if (_isChecked) {
			labelCount.text = "CHECK";
		}
		else {
			labelCount.text = string.Empty;
		}
		
	}
}
