/*
 * Wraps FlurryAgent analytics behind a lazily created shared instance. startFlurry picks an API
 * key from the store build flags and opens the session, and onStop closes it. Stage events pass
 * from the public log methods through logEventWithStageAndAction, which names the event after the
 * stage. From there they go to logEventWithKeyValue, which packs one key-value pair into a
 * dictionary, and then to logEventF, which hands it to FlurryAgent.
 */
using System.Collections.Generic;

public class FlurryLogManager
{
	private static FlurryLogManager singletonInstance = null;

	/// <summary>
	/// Creates the instance on the first read and returns that same object on every later read.
	/// </summary>
	public static FlurryLogManager sharedManager
	{
		get
		{
			if (FlurryLogManager.singletonInstance == null)
			{
				FlurryLogManager.singletonInstance = new FlurryLogManager();
				if (FlurryLogManager.singletonInstance == null)
				{
					CGLog.Normal("FlurryLogManager make FAIL.");
				}
			}
			return FlurryLogManager.singletonInstance;
		}
	}

	public void startFlurry()
	{
		string text = string.Empty;
		// Google Play is checked first; a build flagged for neither store returns here without
		// starting a session.
		if (Utility.ANDROID_GOOGLE_PLAY)
		{
			text = "YOUR_FLURRY_API_KEY_GOOGLE_PLAY";
		}
		else
		{
			if (!Utility.ANDROID_AMAZON)
			{
				return;
			}
			text = "YOUR_FLURRY_API_KEY_AMAZON";
		}
		// Location reporting is turned off before the session starts.
		FlurryAgent.Instance.setReportLocation(false);
		FlurryAgent.Instance.onStartSession(text);
	}

	public bool logItemUseEvent(EItemType _type)
	{
		return false;
	}

	public bool logCoinBuyEvent(int _coinValue)
	{
		return false;
	}

	public bool logStaminaRefillEvent()
	{
		return false;
	}

	public bool logGameStartEvent(int _stage, EStageType _stageType)
	{
		return this.logEventWithStageAndAction(_stage, "Start", _stageType);
	}

	public bool logGameExitEvent(int _stage, EStageType _stageType)
	{
		return this.logEventWithStageAndAction(_stage, "Exit", _stageType);
	}

	public bool logGameSuccessEvent(int _stage, EStageType _stageType)
	{
		return this.logEventWithStageAndAction(_stage, "Success", _stageType);
	}

	public bool logGameFailEvent(int _stage, EStageType _stageType)
	{
		return this.logEventWithStageAndAction(_stage, "Fail", _stageType);
	}

	public bool logGameRetryOnSuccessEvent(int _stage, EStageType _stageType)
	{
		return this.logEventWithStageAndAction(_stage, "Retry_after_Success", _stageType);
	}

	public bool logGameRetryOnFailEvent(int _stage, EStageType _stageType)
	{
		return this.logEventWithStageAndAction(_stage, "Retry_after_Fail", _stageType);
	}

	public bool logTicketUnlockEvent(int _ticketID)
	{
		return false;
	}

	public bool logBuyM4Event(int _stage)
	{
		return false;
	}

	public bool logStarEvent(int _starCount, int _stage)
	{
		return false;
	}

	public bool logDailyBonusEvent(int _count)
	{
		return false;
	}

	public bool logDailyBonusClearEvent(int _phase)
	{
		return false;
	}

	/// <summary>
	/// For example, a WickedStage call with stage 3 logs event "WickedStage_2", stage 0 is clamped
	/// to "WickedStage_0", and any other stage type with stage 5 logs "Stage_5".
	/// </summary>
	private bool logEventWithStageAndAction(int _stage, string _action, EStageType _stageType)
	{
		string text = string.Empty;
		if (_stageType == EStageType.WickedStage)
		{
			int num = _stage - 1;
			if (num < 0)
			{
				num = 0;
			}
			text = "WickedStage_" + num;
		}
		else
		{
			text = "Stage_" + _stage;
		}
		// The action becomes the parameter key with value "0", so logGameStartEvent(5) for a
		// non-Wicked stage sends event "Stage_5" with {"Start": "0"}.
		return this.logEventWithKeyValue(text, _action, 0);
	}

	private bool logEventWithKeyValue(string _eventID, string _key, int _value)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add(_key, _value.ToString());
		return this.logEventF(_eventID, dictionary);
	}

	/// <summary>
	/// Sends the player's highest reached index from GameDataManager as the value under the given
	/// key.
	/// </summary>
	private bool logEventWithKeyNMaxStage(string _eventID, string _key)
	{
		int maxReachedIndex = GameDataManager.Instance.maxReachedIndex;
		return this.logEventWithKeyValue(_eventID, _key, maxReachedIndex);
	}

	private bool logEventWithStageID(string _eventID, int _stage)
	{
		return this.logEventWithKeyValue(_eventID, "Stage", _stage);
	}

	/// <summary>
	/// Logs the highest reached index under the fixed key "Stage".
	/// </summary>
	private bool logEventWithMaxStage(string _eventID)
	{
		int maxReachedIndex = GameDataManager.Instance.maxReachedIndex;
		return this.logEventWithStageID(_eventID, maxReachedIndex);
	}

	private bool logEventF(string _eventID)
	{
		return this.logEventF(_eventID, false);
	}

	private bool logEventF(string _eventID, bool _timed)
	{
		FlurryAgent.Instance.logEvent(_eventID);
		return true;
	}

	private bool logEventF(string _eventID, Dictionary<string, string> _param)
	{
		return this.logEventF(_eventID, _param, false);
	}

	/// <summary>
	/// Returns true after passing the event and its parameters to FlurryAgent.logEvent.
	/// </summary>
	private bool logEventF(string _eventID, Dictionary<string, string> _param, bool _timed)
	{
		FlurryAgent.Instance.logEvent(_eventID, _param);
		return true;
	}

	/// <summary>
	/// Ends the Flurry session that startFlurry opened.
	/// </summary>
	public void onStop()
	{
		FlurryAgent.Instance.onEndSession();
	}
}
