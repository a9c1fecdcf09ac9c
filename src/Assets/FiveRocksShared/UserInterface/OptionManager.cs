using UnityEngine;

public class OptionManager
{
	static OptionManager singletonInstance = null;
	
	private bool mSfx;
	public bool sfx
	{
		get
		{
			return mSfx;
		}
		set
		{
			mSfx = value;
			Utility.saveValue<bool>(sfxFileName, mSfx);
		}
	}
	private bool mBgm;
	public bool bgm
	{
		get
		{
			return mBgm;
		}
		set
		{
			mBgm = value;
			Utility.saveValue<bool>(bgmFileName, mBgm);
			if(currentSoundManager != null)
			{
				currentSoundManager.pauseBGM(!value);
			}
			else
			{
				CGLog.Normal("CANNOT FIND SOUND MANAGER");
			}
		}
	}
	private bool mPush;
	public bool push
	{
		get
		{
			return mPush;
		}
		set
		{
			mPush = value;
			Utility.saveValue<bool>(pushFileName, mPush);
			
			if(mPush == false)
			{
				#if UNITY_ANDROID
				SA_Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications();
				#endif
			}
		}
	}
	
	string sfxFileName;
	string bgmFileName;
	string pushFileName;
	
	private OptionManager()
	{
		sfxFileName = "sfx_on_off";
		bgmFileName = "bgm_on_off";
		pushFileName = "push_on_off";
		
		if(Utility.isValueStored(sfxFileName) == false)
		{
			sfx = true;
		}
		else
		{
			mSfx = Utility.loadValue<bool>(sfxFileName);
		}
		
		if(Utility.isValueStored(bgmFileName) == false)
		{
			bgm = true;
		}
		else
		{
			mBgm =Utility.loadValue<bool>(bgmFileName);
		}
		
		if(Utility.isValueStored(pushFileName) == false)
		{
			push = true;
		}
		else
		{
			mPush = Utility.loadValue<bool>(pushFileName);
		}
		
	}
	
	public static OptionManager sharedManager
	{
		get
		{
			if(singletonInstance == null)
			{
				singletonInstance = new OptionManager();
				if(singletonInstance == null)
				{
					CGLog.Normal("OptionManager make FAIL.");
				}
			}
			return singletonInstance;
		}
	}
	
	SoundManager currentSoundManager;
	public SoundManager soundManager
	{
		set
		{
			currentSoundManager = value;
		}
	}
	
	public void disableSoundManager()
	{
		currentSoundManager = null;
	}
}
