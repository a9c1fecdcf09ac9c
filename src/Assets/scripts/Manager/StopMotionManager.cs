/*
 * Lazily created shared holder of a fixed frame duration of 1/15 second, used for stop-motion
 * timing.
 */
using UnityEngine;

public class StopMotionManager {
	
	int frame;
	
	float mFrameTime;
	
	public StopMotionManager() {
		//Different device, Different time. So i fixed frame
		frame = 15;
		
		// 15 frames gives about 0.0667 s per frame.
		mFrameTime = 1f / (float)frame;
	}
	
	//Singleton : ...........................
	static StopMotionManager singletonInstance = null;
	public static StopMotionManager sharedManager {
		get {
			if(singletonInstance == null) {
				singletonInstance = new StopMotionManager();
				if(singletonInstance == null) {
					CGLog.Normal("StopMotionManager make FAIL.");
				}
			}
			return singletonInstance;
		}
	}
	
	public float frameTime {
		get {
			return mFrameTime;
		}
	}
}
