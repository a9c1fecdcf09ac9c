/*
 * One test: a Facebook button clicked without a completed login stays on Connect, with no spinner
 * and no own buddy.
 */
using UnityEngine;
using Xunit;
using static GameStart;

[Collection("game")]
public class ServiceTests
{
	[Fact]
	public void CancelledFacebookLoginLeavesTheButtonOnConnect()
	{
		Fresh();
		FacebookButton button = Engine.Create("FacebookButton", typeof(FacebookButton)).GetComponent<FacebookButton>();
		Engine.Run(1f);
		// Sent directly, as NGUI's click would send it.
		button.SendMessage("OnClick");
		Engine.Run(0.5f);
		Assert.False(FBManager.sharedManager.IsLogin());
		Assert.False(button.loadingObject.gameObject.activeSelf);
		Assert.True(button.labelButton.gameObject.activeSelf);
		Assert.Equal("Connect", button.labelButton.text);
		Assert.Null(SceneSingleton<BuddyManager>.Instance.Me());
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}
}
