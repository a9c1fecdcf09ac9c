/*
 * Presents one queued ItemButton as a popup. It copies the button's icon, appears at the button's
 * position and fills in the localized name 80 ms later. It marks the button unlocked when the next
 * button appears, and gives one of the item when OK or back is pressed.
 */
using UnityEngine;

public class ItemUnlockPopup : PopupSmallAppear {
	public UILabel itemNameLabel;
	public UISprite itemImage;

	ItemButton button;
	
	public void setItemButton(ItemButton _button, GameObject _messageReceiver, Vector3 _adjustPosForDarkness) {
		button = _button;
		messageReceiver = _messageReceiver;
		itemImage.spriteName = _button.iconSprite.spriteName;	
		appear(_button.transform.localPosition);
        darkness.transform.localPosition = _button.transform.localPosition + _adjustPosForDarkness;
		
		Invoke("setNameLate", 80f * 0.001f);
	}
	
	void setNameLate() {
        itemNameLabel.text = Localization.Get(button.itemData.name);
	}
	
	protected override void movePopupEnded() {
		base.movePopupEnded();
	}
	
	protected override void nextButtonAppeared() {
		button.isUnlocked = true;
		base.nextButtonAppeared();
	}
	
	protected override void okButtonClicked() {
		button.giveOneWhenUnlocked();
		base.okButtonClicked();
	}
	
	public void backkeyClicked() {
		okButtonClicked();
	}
}
