/*
 * Polls pointer input each frame into a began, moving and ended state, with start, current and
 * previous screen positions. On iOS and Android it reads the first touch; elsewhere it reads the
 * left mouse button. The getters convert positions to world space through Camera.main at call
 * time. The instance is found once by FindObjectOfType and cached.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour {
	
	private Vector3		startPosition;
	private Vector3		beforePosition;
	private Vector3		touchedPosition;
	
	private ETouchStatus	touchStatus;
	
	private static TouchManager singletonInstance = null;
	
	public static TouchManager sharedManager {
		get {
			if (singletonInstance == null) {
				singletonInstance = FindObjectOfType (typeof(TouchManager)) as TouchManager;
				if (singletonInstance == null) {
					CGLog.Normal ("TouchManager fetch FAIL.");
				}	
			}
			return singletonInstance;
		}
	}
	
	void Start ()
	{
		touchStatus = ETouchStatus.TouchEnded;
		startPosition		= new Vector3(0f, 0f, 0f);
		beforePosition		= new Vector3(0f, 0f, 0f);
		touchedPosition		= new Vector3(0f, 0f, 0f);
	}
	
	void Update ()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.Android	) {
			// With no touches, status and positions keep their last values. Stationary and
			// Canceled phases leave the status as it was but still update positions.
			if (Input.touchCount > 0) {
				Touch touchedObj = Input.GetTouch (0);
				if (touchedObj.phase == TouchPhase.Began) {
					touchStatus = ETouchStatus.TouchBegan;
					startPosition = new Vector3 (touchedObj.position.x, touchedObj.position.y, 0f);
				} else if (touchedObj.phase == TouchPhase.Moved) {
					touchStatus = ETouchStatus.TouchMoving;
				} else if (touchedObj.phase == TouchPhase.Ended) {
					touchStatus = ETouchStatus.TouchEnded;
				}

				// beforePosition trails the current position by one frame.
				beforePosition = touchedPosition;
				touchedPosition = new Vector3 (touchedObj.position.x, touchedObj.position.y, 0f);
			}
		} else {
			if (Input.GetMouseButtonDown (0)) {
				// A new press only counts after the previous one has ended.
				if (touchStatus == ETouchStatus.TouchEnded) {
					touchStatus = ETouchStatus.TouchBegan;
					startPosition = Input.mousePosition;
				
				}	
			} else if (touchStatus == ETouchStatus.TouchBegan && !Input.GetMouseButtonUp (0)) {
				touchStatus = ETouchStatus.TouchMoving;	
			} else if (Input.GetMouseButtonUp (0)) {
				touchStatus = ETouchStatus.TouchEnded;
			}
			
			// Mouse positions update every frame, even with no button held.
			beforePosition = touchedPosition;
			touchedPosition = Input.mousePosition;
		}
	}
	
	public Vector3 getStartPosition ()
	{
		return Camera.main.ScreenToWorldPoint (startPosition);
	}
	
	public Vector3 getTouchedPosition ()
	{
		return Camera.main.ScreenToWorldPoint (touchedPosition);
	}
	
	public Vector3 getBeforePosition ()
	{
		return Camera.main.ScreenToWorldPoint (beforePosition);
	}
	
	
	public ETouchStatus getTouchStatus (){
		return touchStatus;
	}
}
