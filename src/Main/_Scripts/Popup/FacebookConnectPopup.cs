/*
 * A popup whose OK and close buttons both slide it out through moveOut(true), with no connect call
 * of its own.
 */
using UnityEngine;
using Facebook;

public class FacebookConnectPopup : PopupNormalBig {

	public UILabel buttonLabel;

	// override
	protected override void initPopup() {

		// common data
		base.initPopup();
	}

	void OnDestroy() {
	}

	// ------------------------------

	public void okButtonClicked() {

		moveOut(true);
	}

	public void closeButtonClicked() {
		moveOut(true);
	}
}
