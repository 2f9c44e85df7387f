// Replaces NGUI's UICamera as the input dispatcher; the Host* members and CanTouch are the host's (it feeds touches through them).
// Screen positions are pixels from the bottom left; UI world units are taken as pixels from the screen centre (NGUI's UIRoot).
using UnityEngine;

public static class UICamera
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	public static int currentTouchID = -1;
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	static Vector2 mPressPos;

	public static bool CanTouch(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider c = go.GetComponent<Collider>();
		return c == null || c.enabled;
	}

	static void Send(GameObject go, string message, object arg)
	{
		if (CanTouch(go)) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	public static void HostPress(GameObject go, Vector2 pos)
	{
		currentTouchID = 0;
		currentTouch.pos = pos;
		mPressPos = pos;
		Send(go, "OnPress", true);
	}

	public static void HostDrag(GameObject go, Vector2 delta)
	{
		currentTouch.pos += delta;
		Send(go, "OnDrag", delta);
	}

	public static void HostRelease(GameObject go)
	{
		Send(go, "OnPress", false);
		// A fixed 40 px, NGUI's touch click threshold; NGUI uses 10 for the mouse.
		if ((currentTouch.pos - mPressPos).magnitude < 40f) Send(go, "OnClick", null);
	}

	public static void HostClick(GameObject go)
	{
		Vector2 pos = Vector2.zero;
		if (go != null) pos = new Vector2(Screen.width * 0.5f + go.transform.position.x, Screen.height * 0.5f + go.transform.position.y);
		HostPress(go, pos);
		HostRelease(go);
	}
}
