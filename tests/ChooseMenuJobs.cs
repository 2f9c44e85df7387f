// The choose menu, entered from the main menu with the challenge button: hints, the energy refill, the challenge choice, the store and the training.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test calls Start with an action that sets the PlayerPrefs values it starts from, enters the
/// choose menu through Enter, then drives it with clicks and waits and checks labels, visibility
/// and stored PlayerPrefs.
/// </summary>
public class ChooseMenuJobs : GameTest
{
	/// <summary>
	/// Full path of the hint objects: the asserts check hints by this path, while clicks use
	/// shorter paths such as Teach/chooseCountry.
	/// </summary>
	const string Teach = "UI Root/Teach/";

	/// <summary>
	/// Clicks the challenge button and waits a second, then requires the choose menu to be the
	/// loaded level before the given steps run, so a test fails at once if entering went wrong.
	/// </summary>
	void Enter(params string[] then)
	{
		Do("click challengeButton", "wait 1");
		Assert.Equal(SceneSwitch.chooseMenu, Application.loadedLevelName);
		Do(then);
	}

	/// <summary>
	/// Name of the texture on the man's cloth, which tells which outfit is worn: ManCloth/1 after
	/// equipping store item 6, ManCloth/BRA after taking it off again.
	/// </summary>
	static string Cloth() => ChooseMenuRoot.instance.manClothObj.material.mainTexture.name;

	[Fact]
	public void ChooseMenuHintsShownOnceAndRemembered()
	{
		Start();
		Assert.True(Shown(Teach + "challengeCT"));
		Enter();
		Assert.Equal(1, PlayerPrefs.GetInt("challengeCT"));
		Assert.True(Shown(Teach + "chooseCountry"));
		Do("click Teach/chooseCountry");
		Assert.False(Shown(Teach + "chooseCountry"));
		Assert.True(Shown(Teach + "chooseCountryHand"));
		// The middle step confirms the country; after the next Next, levelChooseCT is shown and
		// the country hand is hidden.
		Do("click Next", "click ConfirmCountry/Yes", "click Next");
		Assert.True(Shown(Teach + "levelChooseCT"));
		Assert.False(Shown(Teach + "chooseCountryHand"));
		Do("click Teach/levelChooseCT");
		Assert.False(Shown(Teach + "levelChooseCT"));
		Assert.True(Shown(Teach + "levelChooseHand"));

		// a new program (fresh statics) on the same folder: no hint comes back
		Assert.Equal(0, EngineHost.ExceptionCount);
		new ChooseMenuJobs().Dispose();
		Start();
		Assert.False(Shown(Teach + "challengeCT"));
		// With the hints remembered, one Next reaches the level list directly, and no path under
		// UI Root/Teach/ appears in the Show output.
		Enter("click Next");
		Assert.True(Shown("ChooseLevel/Scroll"));
		Assert.DoesNotContain("UI Root/Teach/", Show());
	}

	[Fact]
	public void EnergyPlusBuysRefillWithDiamondsAfterConfirm()
	{
		// Starting with 10 diamonds and 10 of 15 energy: the refill costs 5 diamonds (10 to 5) and
		// fills energy to 15/15; a second try refused with No leaves the 5.
		Start(() => { PlayerPrefs.SetFloat("mydiamond", 10); PlayerPrefs.SetFloat("energyNumber", 10); });
		Enter("click energyPlusButton");
		Assert.Equal("10/15", Text("Top/energyNumLabel"));
		Assert.Equal("Are you sure to buy this item?", Text("ConfirmBuy/BJ/Label"));
		Assert.Equal("10", Text("Top/diamondNumber"));
		Do("click ConfirmBuy/BJ/Yes", "wait 0.1");
		Assert.False(Shown("ConfirmBuy/BJ/Label"));
		Assert.Equal("15/15", Text("Top/energyNumLabel"));
		Assert.Equal("5", Text("Top/diamondNumber"));
		Assert.Equal(5f, PlayerPrefs.GetFloat("mydiamond"));
		Do("click energyPlusButton", "click ConfirmBuy/BJ/No");
		Assert.False(Shown("ConfirmBuy/BJ/Label"));
		Assert.Equal(5f, PlayerPrefs.GetFloat("mydiamond"));
	}

	[Fact]
	public void ChallengeCountrySkinGenderLevelsNextAndBack()
	{
		Start(() => PlayerPrefs.SetInt("serveTeach", 1));
		// Country 4 with the right arrow's skin is stored as chooseedCountry 4 and manSkinNum 1,
		// and the eight stats stored for it are checked next.
		Enter("click Grid/4", "click Person/rightArrowButton", "click Next", "click ConfirmCountry/Yes");
		Assert.False(Shown("ChooseCountry"));
		Assert.False(Shown("Person/rightArrowButton"));
		Assert.Equal(4, PlayerPrefs.GetInt("chooseedCountry"));
		Assert.Equal(1, PlayerPrefs.GetInt("manSkinNum"));
		Assert.Equal(new float[] { 70, 70, 65, 65, 55, 55, 60, 60 }, new[] { "attackMan", "attackWoman", "defenceMan",
			"defenceWoman", "speedMan", "speedWoman", "accurateMan", "accurateWoman" }.Select(k => PlayerPrefs.GetFloat(k)));
		Assert.Equal("65", Text("FourProperty/Defence/Value"));
		Do("click Female");
		Assert.True(Shown("Female/Chosen") && Shown("Training/chooseFemaleTeam"));
		Assert.False(Shown("Male/Chosen"));
		// Level 1 is open and level 2 locked, and clicking level 2 does not move the tip to it;
		// four right-arrow clicks reach the page where the right arrow hides.
		Do("click Male", "click Next", "click Page1/Level2");
		Assert.True(Shown("Page1/Level1/Tip"));
		Assert.False(Shown("Page1/Level2/Tip"));
		Assert.False(Shown("Page1/Level1/Lock"));
		Assert.True(Shown("Page1/Level2/Lock"));
		Assert.Equal("1", Text("ChooseLevel/Energy"));
		Assert.False(Shown("Arrows/arrowLeft"));
		Do("click Arrows/arrowRight", "click Arrows/arrowRight", "click Arrows/arrowRight", "click Arrows/arrowRight");
		Assert.True(Shown("Arrows/arrowLeft"));
		Assert.False(Shown("Arrows/arrowRight"));
		Do("click Back");
		Assert.False(Shown("ChooseLevel/Scroll"));
		Do("click Back", "wait 1");
		Assert.Equal(SceneSwitch.mainMenu, Application.loadedLevelName);

		// With the country already confirmed, two Nexts go through loading into the game, where
		// energyNumber is 14 and the team flag reads [RUS].
		Enter("click Next", "click Next");
		Assert.Equal(PlayingData.loadingScene, Application.loadedLevelName);
		Do("wait 1");
		Assert.Equal(SceneSwitch.gameScene, Application.loadedLevelName);
		Assert.Equal(14f, PlayerPrefs.GetFloat("energyNumber"));
		Assert.Contains("UI Root/myTeamFlag: [RUS]", Show());
	}

	[Fact]
	public void StoreBoostsForShownGenderAndCloth()
	{
		// From 900 coins, two of item 0 cost 400 (500 left); one raises the man's attack to 71,
		// the other goes to the woman after Female, and with none left the button shows the price
		// 200 again.
		Start(() => PlayerPrefs.SetFloat("mycoin", 900));
		Enter("click Next", "click ConfirmCountry/Yes", "click StoreTab", "click Items/0/PlusItem", "click Items/0/PlusItem");
		Assert.Equal("500", Text("Top/coinNumber"));
		Assert.Equal("x2", Text("Store/Items/0/toolNum"));
		Assert.Equal("Use", Text("Store/Items/0/coin/Label"));
		Do("click Items/0/coin");
		Assert.Equal("71", Text("FourProperty/Attack/Value"));
		Do("click Female", "click Items/0/coin");
		Assert.Equal(new[] { 71f, 71f }, new[] { PlayerPrefs.GetFloat("attackMan"), PlayerPrefs.GetFloat("attackWoman") });
		Assert.Equal("200", Text("Store/Items/0/coin/Label"));

		// Item 6 takes the remaining 500 coins after the confirm; each later click toggles it,
		// switching the cloth and fashionCloth between 1 and 0.
		Do("click Male", "click Items/6/coin", "click ConfirmBuy/BJ/Yes");
		Assert.Equal("0", Text("Top/coinNumber"));
		Assert.Equal("Equip", Text("Store/Items/6/coin/Label"));
		Do("click Items/6/coin");
		Assert.Equal("Equiped", Text("Store/Items/6/coin/Label"));
		Assert.Equal("ManCloth/1", Cloth());
		Assert.Equal(1, PlayerPrefs.GetInt("fashionCloth"));
		Do("click Items/6/coin");
		Assert.Equal("ManCloth/BRA", Cloth());
		Assert.Equal(0, PlayerPrefs.GetInt("fashionCloth"));

		// With no coins left, item 1 brings the shortage dialog, and Yes only closes it:
		// defenceTool stays 0.
		Do("click Items/1/PlusItem");
		Assert.Equal("Coins Shortage!", Text("ConfirmBuy/BJ/Label"));
		Do("click ConfirmBuy/BJ/Yes");
		Assert.False(Shown("ConfirmBuy/BJ/Label"));
		Assert.Equal(0, PlayerPrefs.GetInt("defenceTool"));
	}

	[Fact]
	public void TrainingRaisesShownTeamThenCoolsDownUntilTimer()
	{
		// Training the women raises attackWoman to 71 and accurateWoman to 61 and starts a
		// 30-minute timer; the pattern allows for up to two seconds to have passed. A second
		// Train, for the men, leaves attack at 70.
		Start(() => PlayerPrefs.SetFloat("mydiamond", 5));
		Enter("click Next", "click ConfirmCountry/Yes", "click Female", "click Train");
		Assert.Equal("61", Text("FourProperty/Defence/Value"));
		Assert.Equal(new[] { 70f, 71f, 61f }, new[] { "attackMan", "attackWoman", "accurateWoman" }.Select(k => PlayerPrefs.GetFloat(k)));
		Assert.Matches("^(30:00|29:5[89])$", Text("Training/trainTimeLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("trainingPlayer"));
		Do("click Male", "click Train");
		Assert.Equal("70", Text("FourProperty/Attack/Value"));

		// Item 4 takes all 5 diamonds; once it is used, Train works for the men again and
		// attackMan rises to 71.
		Do("click StoreTab", "click Items/4/PlusItem", "click Items/4/coin", "click TrainingTab", "click Train");
		Assert.Equal("0", Text("Top/diamondNumber"));
		Assert.Equal("71", Text("FourProperty/Attack/Value"));
		Assert.Equal(71f, PlayerPrefs.GetFloat("attackMan"));
	}
}
