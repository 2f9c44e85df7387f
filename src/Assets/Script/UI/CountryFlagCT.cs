using UnityEngine;

public class CountryFlagCT : MonoBehaviour {
	
	private UISprite countryFlag;

	// Use this for initialization
	void Start () {
		countryFlag = GetComponent<UISprite>();
		countryFlag.spriteName = "jianada";
	}
	
	// Update is called once per frame
	void Update () {

	}
}
