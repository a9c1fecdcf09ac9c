/*
 * Keeps the drag duration in a lazily created shared instance. Two static multipliers return 1 on
 * move-limited maps or when no map data exists, and smaller values otherwise.
 */
using UnityEngine;

/**
 * 전체 게임의 시간을 통괄하는 매니저, 글로벌하게 설계되어 Singleton으로 구현되어있다.
 */
public class TimeManager {
	
	private float mDragTime;
	private static TimeManager singletonInstance = null;
	
	public static TimeManager sharedManager {
		get {
			if (singletonInstance == null) {
				singletonInstance = new TimeManager ();
				if (singletonInstance == null) {
					CGLog.Normal ("TimeManager make FAIL.");
				}	
			}
			return singletonInstance;
		}
	}
	
	public TimeManager()
	{
		setDragTime(EDragTimeType.NormalDrag);
	}
	
	public float dragTime
	{
		get {
			return mDragTime;	
		}
	}
	
	public void setDragTime (EDragTimeType _type)
	{
		//1f = 60프레임
		float time = 0.18f;
		// Any type other than AIDrag gets 0.18, and AIDrag gets three times that.
		switch(_type)
		{
		default:
			break;
		case EDragTimeType.AIDrag:
			time = 0.54f;//3 * 0.18f;
			break;
		}
		mDragTime = time;
	}
	
	static public float afterBombTimeValue {
		get {
			if(GameManager.mapData == null)
			{
				return 1f;
			}
			
			// A move limit of 0 or less gives 0.4, so timings that use this value shrink on maps
			// without a move limit.
			if(GameManager.Instance.getMoveCountLimit() > 0)
			{
				return 1f;
			}
			else
			{
				return 0.4f;
			}
		}
	}
	
	static public float scoringTimeValue{
		get {
			if(GameManager.mapData == null)
			{
				return 1f;
			}
			if(GameManager.Instance.getMoveCountLimit() > 0)
			{
				return 1f;
			}
			else
			{
				return 0.54f;//3 * 0.18f;
			}
		}
	}
}
