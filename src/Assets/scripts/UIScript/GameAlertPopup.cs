/*
 * Alert popup with settable title and message labels; both the OK and close buttons dismiss it by
 * calling moveOut(true) on the base popup.
 */
using UnityEngine;

public class GameAlertPopup : PopupNormalBig
{
	public UILabel labelMessage;

	public UILabel labelTitle;

	protected override void initPopup()
	{
		base.initPopup();
	}

	private void OnDestroy()
	{
	}

	public void okButtonClicked()
	{
		base.moveOut(true);
	}

	public void closeButtonClicked()
	{
		base.moveOut(true);
	}

	public void setTitle(string title)
	{
		this.labelTitle.text = title;
	}

	public void setMessage(string message)
	{
		this.labelMessage.text = message;
	}
}
