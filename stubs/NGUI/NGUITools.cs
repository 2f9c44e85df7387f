// Replaces NGUI's NGUITools (only AddChild).
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Unlike NGUI's AddChild, this stub neither sets localRotation to identity nor copies the
	/// parent's layer, and a null parent throws.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localScale = Vector3.one;
		return go;
	}
}
