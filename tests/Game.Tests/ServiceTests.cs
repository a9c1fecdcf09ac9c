using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++) {
			Engine.Step();
			System.Threading.Thread.Sleep(5);
		}
	}

	static void Tap(GemButton button)
	{
		button.SendMessage("buyButtonClicked");
		button.SendMessage("buyButtonClicked");
		Engine.Run(0.2f);
	}

	[Fact]
	public void GemPurchaseGivesCoinsOnlyWhenBillingAnswersPaid()
	{
		Engine.Reset();
		Engine.Values["PopupBase.popupMain"] = Engine.Values["PopupManager.optButton"] = null;
		Engine.Prefabs["Prefab/Common/GemBuyPopup"] = () => Engine.Create("GemBuyPopup", typeof(GemBuyPopup));
		Engine.Create("UI Root", typeof(UIRoot), typeof(UIPanel), typeof(UIPanelFinder));
		Engine.Create("Managers", typeof(IAPHelper), typeof(MoneyAniManager), typeof(PopupManager));
		GemBuyPopup popup = GemBuyPopup.MakeGemPopup();
		GemButton button = popup.popupObject.GetComponentInChildren<GemButton>();
		ItemGemData gem = GameDataManager.Instance.allGemData[0];
		int coins = UserDataManager.Instance.money;

		Tap(button);
		Assert.Equal("RELOAD", button.priceLabel.text);
		Assert.Equal(coins, UserDataManager.Instance.money);

		AndroidInAppPurchaseManager.answerPaidForTest = true;
		try {
			Tap(button);
		} finally {
			AndroidInAppPurchaseManager.answerPaidForTest = false;
		}
		Assert.Equal(coins + gem.coin, UserDataManager.Instance.money);
		Engine.Run(1f);
		Assert.True(popup == null);
		Assert.Equal("", string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void FacebookProfileAccessesTheServerWhichThenHoldsTheLocalScores()
	{
		Engine.Reset();
		TestEnv.Server();
		Engine.Create("Singletons", typeof(NotificationCenter), typeof(NetworkHandler), typeof(BuddyManager), typeof(PushNotificationManager));
		Engine.Create("GameStartManager", typeof(GameStartManager));
		Engine.Step();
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
		Engine.Reset();
		Engine.Create("Singletons", typeof(NotificationCenter), typeof(BuddyManager));
		FacebookButton button = Engine.Create("FacebookButton", typeof(FacebookButton)).GetComponent<FacebookButton>();
		FBManager.sharedManager.Init();
		Engine.Step();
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
