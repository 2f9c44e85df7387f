// Replaces NGUI's UIPanel, UIScrollView, UICenterOnClick and UIGrid: clip region and offset, scrolling and grid layout
// as numbers on transforms (nothing is drawn or clipped). Scrolling moves the panel by d and its clipOffset by -d.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 baseClipRegion;	// centre x, y; size z, w
	public Vector2 clipOffset;

	public Vector2 GetViewSize()
	{
		if (baseClipRegion.z > 0f && baseClipRegion.w > 0f) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		return new Vector2(Screen.width, Screen.height);
	}

	public void Scroll(Vector3 d)
	{
		transform.localPosition += d;
		clipOffset -= new Vector2(d.x, d.y);
	}
}

public class UIScrollView : MonoBehaviour
{
	public Vector3 currentMomentum;

	public void ResetPosition()
	{
		UIPanel panel = GetComponent<UIPanel>();
		currentMomentum = Vector3.zero;
		// Sets clipOffset back to zero; NGUI instead aligns the content bounds to the view's top
		// left.
		if (panel != null) panel.Scroll(new Vector3(panel.clipOffset.x, panel.clipOffset.y, 0f));
	}

	void LateUpdate()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null || currentMomentum == Vector3.zero) return;
		// NGUI's spring dampening (strength 9): the whole move comes to about 6.64 x the momentum
		float keep = Mathf.Pow(0.991f, Time.deltaTime * 1000f);
		panel.Scroll(currentMomentum * ((1f - keep) * 6.64f));
		currentMomentum *= keep;
		if (currentMomentum.magnitude < 0.0001f) currentMomentum = Vector3.zero;
	}
}

public class UICenterOnClick : MonoBehaviour
{
	public void OnClick()
	{
		Vector3 p = transform.localPosition;
		Transform t = transform.parent;
		while (t != null && t.GetComponent<UIPanel>() == null) { p += t.localPosition; t = t.parent; }
		if (t == null) return;
		UIPanel panel = t.GetComponent<UIPanel>();
		Vector2 centre = new Vector2(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y);
		panel.Scroll(new Vector3(centre.x - p.x, centre.y - p.y, 0f));
		UIScrollView view = t.GetComponent<UIScrollView>();
		if (view != null) view.currentMomentum = Vector3.zero;
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Sorting { None, ByNumber }

	public Sorting sorting = Sorting.None;
	public float cellWidth = 200f;

	static int Number(Transform t)
	{
		int n;
		return int.TryParse(t.name, out n) ? n : 0;
	}

	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
		if (sorting == Sorting.ByNumber)
		{
			// stable, as the children keep their order among equal numbers
			List<Transform> order = new List<Transform>(list);
			list.Sort((a, b) => Number(a) != Number(b) ? Number(a).CompareTo(Number(b)) : order.IndexOf(a).CompareTo(order.IndexOf(b)));
		}
		for (int i = 0; i < list.Count; i++)
			list[i].localPosition = new Vector3(cellWidth * i, 0f, list[i].localPosition.z);
	}
}
