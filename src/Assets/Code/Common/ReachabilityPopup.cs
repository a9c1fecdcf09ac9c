/*
 * Popup whose OK and close buttons both just move it out.
 */
using UnityEngine;

public class ReachabilityPopup : PopupNormalBig {

	protected override void initPopup()
	{
		base.initPopup ();
	}

	void OnDestroy()
	{
	}

	public void okButtonClicked()
	{
		this.moveOut (true);
	}

	public void closeButtonClicked()
	{
		this.moveOut (true);
	}
}
