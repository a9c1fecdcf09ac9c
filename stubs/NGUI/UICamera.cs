// Stands in for NGUI's UICamera: holds the current touch (the mouse position follows it) and sends OnPress/OnDrag/OnClick to the touched object (fallThrough when it hits nothing).
using UnityEngine;

public class MouseOrTouch
{
	public Vector2 pos;
	public Vector2 delta;
	public GameObject pressed;
}

public class UICamera : MonoBehaviour
{
	public bool useTouch = true;

	public static MouseOrTouch currentTouch;
	public static Vector2 lastTouchPosition;
	public static GameObject fallThrough;
	static MouseOrTouch mTouch;

	// touch down at screen point pos on go (null: nothing hit)
	public static void Press(GameObject go, Vector2 pos)
	{
		mTouch = new MouseOrTouch();
		mTouch.pos = pos;
		mTouch.pressed = Hit(go);
		Send(mTouch.pressed, "OnPress", true);
	}

	// the finger moves to pos: OnDrag(delta) goes to the pressed object (no touch down: go is pressed first)
	public static void Drag(GameObject go, Vector2 pos)
	{
		if (mTouch == null) Press(go, pos);
		mTouch.delta = pos - mTouch.pos;
		mTouch.pos = pos;
		Send(mTouch.pressed, "OnDrag", mTouch.delta);
	}

	// touch up at pos: OnPress(false) to the pressed object, OnClick when released over it
	public static void Release(GameObject go, Vector2 pos)
	{
		if (mTouch == null) Press(go, pos);
		mTouch.delta = pos - mTouch.pos;
		mTouch.pos = pos;
		GameObject pressed = mTouch.pressed;
		Send(pressed, "OnPress", false);
		if (pressed != null && pressed == Hit(go)) Send(pressed, "OnClick", null);
		mTouch = null;
	}

	// a tap on go
	public static void Click(GameObject go)
	{
		Press(go, lastTouchPosition);
		Release(go, lastTouchPosition);
	}

	// a disabled button lets the touch through
	static GameObject Hit(GameObject go)
	{
		if (go == null) return fallThrough;
		UIButton button = go.GetComponent<UIButton>();
		return button != null && !button.isEnabled ? fallThrough : go;
	}

	static void Send(GameObject go, string message, object arg)
	{
		lastTouchPosition = mTouch.pos;
		Engine.SetMouse(mTouch.pos.x, mTouch.pos.y);
		// the finger stays on the screen (Input's touches) from press to release
		Engine.Touches.Clear();
		if (message == "OnDrag" || (message == "OnPress" && (bool)arg)) Engine.Touches.Add(new Touch { position = mTouch.pos, phase = message == "OnDrag" ? TouchPhase.Moved : TouchPhase.Began });
		UICamera cam = (UICamera)FindObjectOfType(typeof(UICamera));
		if (go == null || (cam != null && !cam.useTouch)) return;
		currentTouch = mTouch;
		if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		currentTouch = null;
	}
}
