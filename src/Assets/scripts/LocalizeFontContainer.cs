/*
 * Lazily created singleton holding one settable UIFont, null until assigned. The private
 * constructor leaves Instance as the only way to reach it.
 */
using UnityEngine;

public class LocalizeFontContainer {
	static LocalizeFontContainer singletonInstance = null;
	
	private LocalizeFontContainer() {
		fontLocalized = null;
	}
	
	public UIFont fontLocalized { get; set; }
	
	public static LocalizeFontContainer Instance {
		get {
			if (singletonInstance == null) {
				singletonInstance = new LocalizeFontContainer();
				
				if (singletonInstance == null) Debug.LogError("INITIALIZE FAILED");
			}
			
			return singletonInstance;
		}
	}
}
