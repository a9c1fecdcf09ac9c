using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("game")]
public class ServiceTests
{
	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++) {
			Engine.Step();
			System.Threading.Thread.Sleep(5);
		}
	}

	[Fact]
	public void FacebookProfileAccessesTheServerWhichThenHoldsTheLocalScores()
	{
		GameStart.Fresh();
		Engine.Run(1f);
		UserDataManager.Instance.saveScore(0, 1234);
		FB.SignInForTest("fb-ann", "Ann", new Dictionary<string, string>());
		try {
			FBManager.sharedManager.RequestFBUserData();
			RunUntil(() => UserDataManager.Instance.uid == "fb-ann");
		} finally {
			FB.SignOutForTest();
		}
		Assert.Equal("fb-ann", UserDataManager.Instance.uid);

		NetworkResult ranks = null;
		SceneSingleton<NetworkHandler>.Instance.selectStageScore(0, r => ranks = r);
		RunUntil(() => ranks != null);
		Assert.True(ranks.success);
		Dictionary<string, object> mine = (Dictionary<string, object>)((List<object>)ranks.data["friend_list"])[0];
		Assert.Equal(1234, Convert.ToInt32(mine["score"]));
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void CancelledFacebookLoginLeavesTheButtonOnConnect()
	{
		GameStart.Fresh();
		FacebookButton button = Engine.Create("FacebookButton", typeof(FacebookButton)).GetComponent<FacebookButton>();
		Engine.Run(1f);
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
