/*
 * Creates one TutorialManager the first time sharedManager is read and returns that same instance
 * every time after that. The class holds no other state.
 */
using UnityEngine;

public class TutorialManager {
    private static TutorialManager singletonInstance = null;

    public static TutorialManager sharedManager {
        get {
            if(singletonInstance == null) {
                singletonInstance = new TutorialManager();

                if(singletonInstance == null) {
                    CGLog.Normal("TutorialManager make FAIL.");
                }
            }
            return singletonInstance;
        }
    }
}
