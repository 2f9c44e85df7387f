/*
 * Mirrors the left arrow: it logs the click, then sets a negative horizontal momentum on the
 * scroll view.
 */
using UnityEngine;
public class ChooseCountryRightArrow : MonoBehaviour
{
	public UIScrollView scrollView;
	public void buttonClicked ()
	{
		Debug.Log("buttonClicked......");
		scrollView.currentMomentum = new Vector3(- 0.1f, 0, 0);
	}
}
