/*
 * Tracks which tutorial prompts the player has dismissed, storing a 0/1 flag per slot both in the
 * static teachState array and in PlayerPrefs under the teachItem name. Start loads the flags and,
 * depending on the loaded scene, shows the first prompt not yet done. Each click handler hides its
 * prompt, may show a follow-up object, and sets its flag in memory and in PlayerPrefs.
 */
using UnityEngine;

public class TeachCT : MonoBehaviour {
	public static TeachCT instance;
	public enum teachItem {
		challengeCT = 0,
		firstComeCT = 1,
		quickGameCT = 2,
		chooseCountryCT = 3,
		LevelChooseCT = 4
	}
	/// <summary>
	/// Holds 8 slots while teachItem has 5 members; casting 5–7 to teachItem gives ToString results
	/// "5", "6" and "7", which become those slots' PlayerPrefs keys.
	/// </summary>
	public static int[] teachState = new int[8];
	public GameObject challengeCT;
	public GameObject firstComeCT;
	public GameObject quickGameCT;
	public GameObject chooseCountry;
	public GameObject chooseCountryHand;
	public GameObject levelChooseCT;
	public GameObject levelChooseHand;

	void Awake () {
		instance = this;
	}
	// Use this for initialization
	void Start () {
		for (int i = 0; i < 8; i++) {
			teachState[i] = PlayerPrefs.GetInt(((teachItem)i).ToString(), 0);
		}
		// In the main menu the challenge prompt comes first; the quick-game prompt shows only once
		// the challenge flag is set.
		if (Application.loadedLevelName.Equals(SceneSwitch.mainMenu) && challengeCT != null) {
			if (teachState[(int)teachItem.challengeCT] == 0) {
				challengeCT.SetActiveRecursively(true);
			}
			else if (teachState[(int)teachItem.quickGameCT] == 0) {
				quickGameCT.SetActiveRecursively(true);
			}
		}
		else if (Application.loadedLevelName.Equals(SceneSwitch.chooseMenu) && chooseCountry != null) {
			if (teachState[(int)teachItem.chooseCountryCT] == 0) {
				chooseCountry.SetActiveRecursively(true);
			}
		}
	}
	public void quickGameClick () {
		FlurryMap.flurrySwitch(FlurryMap.flurryState.Guide_quickGame);
		quickGameCT.SetActiveRecursively(false);
		teachState[(int)teachItem.quickGameCT] = 1;
		PlayerPrefs.SetInt(teachItem.quickGameCT.ToString(), 1);
	}
	/// <summary>
	/// Marks both firstCome and challenge as done and shows challengeCT directly, so the challenge
	/// prompt is not shown again by Start later.
	/// </summary>
	public void firstComeClick () {
		FlurryMap.flurrySwitch(FlurryMap.flurryState.Guide_firstCome);
		FlurryMap.flurrySwitch(FlurryMap.flurryState.Guide_challenge);
		firstComeCT.SetActiveRecursively(false);
		challengeCT.SetActiveRecursively(true);
		teachState[(int)teachItem.firstComeCT] = 1;
		teachState[(int)teachItem.challengeCT] = 1;
		PlayerPrefs.SetInt(teachItem.firstComeCT.ToString(), 1);
		PlayerPrefs.SetInt(teachItem.challengeCT.ToString(), 1);
	}
	/// <summary>
	/// Swaps the country prompt for its hand pointer and records it as done.
	/// </summary>
	public void chooseCountryClick () {
		FlurryMap.flurrySwitch(FlurryMap.flurryState.Guide_chooseCountry_1);
		chooseCountry.SetActiveRecursively(false);
		chooseCountryHand.SetActiveRecursively(true);
		teachState[(int)teachItem.chooseCountryCT] = 1;
		PlayerPrefs.SetInt(teachItem.chooseCountryCT.ToString(), 1);
	}
	public void levelChooseClick () {
		FlurryMap.flurrySwitch(FlurryMap.flurryState.Guide_LevelChoose);
		levelChooseCT.SetActiveRecursively(false);
		levelChooseHand.SetActiveRecursively(true);
		teachState[(int)teachItem.LevelChooseCT] = 1;
		PlayerPrefs.SetInt(teachItem.LevelChooseCT.ToString(), 1);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
