/*
 * Arrow button that nudges the country scroll view by giving it a small positive horizontal
 * momentum.
 */
using UnityEngine;
public class ChooseCountryLeftArrow : MonoBehaviour
{
	public UIScrollView scrollView;
	public void buttonClicked ()
	{
		scrollView.currentMomentum = new Vector3(0.1f, 0, 0);
	}
}
