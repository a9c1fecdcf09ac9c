/*
 * Fills a reward popup from OnMapRewardData: it picks an icon by reward type, shows the value as
 * "x N" and sets the popup's message name.
 */
using UnityEngine;

public class RewardPopup : UpperDefaultPopup {

	public UILabel descLabel;
	public UILabel valueLabel;
	public UISprite rewardItemSprite;

	public void setRewardData(OnMapRewardData _data)
	{
		string spriteName = string.Empty;

		switch(_data.type)
		{
		case EOnMapRewardType.Stamina:
			spriteName = "reward_stemina";
			break;
		case EOnMapRewardType.Money:
			spriteName = "reward_coin";
			break;
		// Item rewards and unknown types keep the current sprite, dimmed to 0.1 alpha.
		case EOnMapRewardType.Item_BeforeGame:
		case EOnMapRewardType.Item_InGame:
			rewardItemSprite.alpha = 0.1f;
			break;
		default:
			rewardItemSprite.alpha = 0.1f;
			break;
		}

		this.messageName = "rewardPopupClosed";

		// An empty name means no icon was chosen, so the existing sprite stays.
		if(spriteName.Equals(string.Empty) == false)
		{
			rewardItemSprite.spriteName = spriteName;
		}

		valueLabel.text = "x "+_data.rewardValue.ToString();
	}
}
