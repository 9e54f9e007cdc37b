// Replaces NGUI: UICamera, the path by which a touch reaches a node (no screen input is read).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>One finger or the mouse: where it is and what it is on.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static Vector3 lastWorldPosition;
	public static GameObject hoveredObject;
	/// <summary>The object that has the keyboard: the last one pressed.</summary>
	public static GameObject selectedObject;

	/// <summary>Sends funcName(obj) to the scripts of an active node, UIEventListener among them.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A touch down and up on the node, as the host clicks it: OnPress(true), OnPress(false),
	/// OnClick. A node whose collider is off lets the touch through and gets nothing.
	/// </summary>
	public static void Click(GameObject go)
	{
		if (go == null) return;
		Collider col = NGUITools.FindOwn<Collider>(go);
		if (col != null && !col.enabled) return;
		lastWorldPosition = go.transform.position;
		currentTouch.pos = new Vector2(lastWorldPosition.x, lastWorldPosition.y);
		hoveredObject = go;
		selectedObject = go;
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
	}
}
