// The main menu, played as the host program joins it: money, energy, hints, daily bonus and tasks, achievements, settings, shops, the exit, the quick game, sounds.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Start can be called more than once in a test: each call resets static state but keeps the same
/// data folder, so what the game saved carries over, as a program started again would see it.
/// </summary>
public class MenuJobs : GameTest
{
	/// <summary>
	/// Prefix of the menu's object paths; only Names uses it, to reach a panel's grid under
	/// targetUI.
	/// </summary>
	const string M = "UI Root/Menu/";

	// what the game logs (Debug.Log goes to standard error) while act runs
	static string Logged(System.Action act)
	{
		// The old error writer is restored in finally, so a failing act does not leave later logs
		// captured.
		TextWriter stderr = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		try { act(); } finally { Console.SetError(stderr); }
		return log.ToString();
	}

	/// <summary>
	/// Marks the three menu hints as already seen, as a preset before Start, so their overlays stay
	/// hidden.
	/// </summary>
	static void TeachDone()
	{
		foreach (string key in new[] { "challengeCT", "firstComeCT", "quickGameCT" })
			PlayerPrefs.SetInt(key, 1);
	}

	static AudioSource Sound(string name) => Commands.Find("Audio/" + name).GetComponent<AudioSource>();

	[Fact]
	public void StartShowsMoneyEnergyCountdownAndFirstComeHint()
	{
		// With 14.9 energy the label shows the whole part, 14; the countdown shows what is left of
		// the fraction: 0.1 of 300 s is about 30 s, shown as 00:29.
		Start(() => { PlayerPrefs.SetFloat("mycoin", 120); PlayerPrefs.SetFloat("mydiamond", 45); PlayerPrefs.SetFloat("energyNumber", 14.9f); });
		Assert.Equal("120", Text("TopBar/coinNumber"));
		Assert.Equal("45", Text("TopBar/diamondNumber"));
		Assert.Equal("14/15", Text("energyNumLabel"));
		Assert.Equal("00:29", Text("energyTimeLabel"));
		Assert.True(Shown("Teach/challengeCT/firstComeCT"));
		Assert.False(Shown("Teach/quickGameCT"));
		// 340 s is far more than the 30 s to the cap of 15; past the cap no countdown is shown.
		Do("wait 340"); // the countdown ends at the cap, which holds
		Assert.Equal("15/15", Text("energyNumLabel"));
		Assert.Equal("", Text("energyTimeLabel"));
	}

	[Fact]
	public void TutorialHintsShownOnceAndRemembered()
	{
		Start();
		Assert.True(Shown("firstComeCT"));
		Do("click challengeButton", "wait 1");
		Assert.Equal("ChooseMenu", Application.loadedLevelName);
		Start();
		Assert.False(Shown("challengeCT"));
		Assert.True(Shown("quickGameCT"));
		Do("click quickGameButton");
		Assert.False(Shown("quickGameCT"));
		Start();
		Assert.DoesNotContain("UI Root/Teach/", Show());
	}

	[Fact]
	public void EnergyRefillsIsSpentAndShortShowsPopup()
	{
		// 1.99 shows as 1/15 with 0.01 of 300 s, about 3 s, left; easy1 costs 2 energy, so it is
		// refused with the popup and the menu stays.
		Start(() => { TeachDone(); PlayerPrefs.SetFloat("energyNumber", 1.99f); });
		Assert.Equal("1/15", Text("energyNumLabel"));
		Assert.Equal("00:02", Text("energyTimeLabel"));
		Do("click quickGameButton", "click easy1");
		Assert.True(Shown("noEnergyUI"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Do("click noEnergyClose", "wait 3");
		Assert.False(Shown("noEnergyUI"));
		Assert.Equal("2/15", Text("energyNumLabel"));
		// After the refill to 2 a new 300 s countdown starts, shown as 04:59.
		Assert.Equal("04:59", Text("energyTimeLabel"));
		Do("click quickGameButton", "click normal2");
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		// Under 0.01 left: normal2 took the two whole energies.
		Assert.InRange(PlayerPrefs.GetFloat("energyNumber"), 0f, 0.01f);
		// The quit stores a quit time; the next Start replaces it with one 600 s back, and 600 /
		// 300 gives the two energies seen below.
		Do("quit");
		// started again after 10 minutes away: the activity hands the time to the game, one energy per 300 s
		Start(() => PlayerPrefs.SetString("AndroidStandIn.quitTime", (DateTimeOffset.Now.ToUnixTimeMilliseconds() - 600000).ToString()));
		Assert.Equal("2/15", Text("energyNumLabel"));
	}

	[Fact]
	public void DailyBonusClaimedOnceAndNotOffline()
	{
		Start();
		// Offline the claim pays nothing and leaves the day unclaimed.
		Do("click targetButton", "net off", "click DailyBonus/1");
		Assert.Equal("0", Text("TopBar/coinNumber"));
		Do("net on");
		Assert.True(Shown("DailyBonus/1/TodayReward"));
		Assert.False(Shown("DailyBonus/1/Done"));
		Do("click DailyBonus/1");
		Assert.Equal("200", Text("TopBar/coinNumber"));
		Assert.True(Shown("DailyBonus/1/Done"));
		// A second claim of day 1 and a claim of day 2 pay nothing more.
		Do("click DailyBonus/1", "click DailyBonus/2", "quit");
		Assert.Equal("200", Text("TopBar/coinNumber"));
		// started again the same day: today's reward stays taken
		Start();
		Do("click targetButton");
		Assert.True(Shown("DailyBonus/1/Done"));
		Assert.False(Shown("DailyBonus/1/TodayReward"));
		Do("click DailyBonus/1");
		Assert.Equal("200", Text("TopBar/coinNumber"));
	}

	[Fact]
	public void DailyTasksCollectOnceAndResetAfterADay()
	{
		// Ticks count 100 ns, so dividing by 10,000,000 gives seconds, the unit dailyTaskTimeTip
		// is stored in.
		long now = DateTime.Now.Ticks / 10000000;
		Start(() => { PlayerPrefs.SetInt("finishQuick", 3); PlayerPrefs.SetString("dailyTaskTimeTip", now.ToString()); });
		Assert.Equal(6, Rows("DailyTask"));
		Assert.Equal("Play 3 quick games", Text("DailyTask/myGrid/3/childName"));
		Assert.Equal("3/3", Text("DailyTask/myGrid/3/dailyTaskShowNumber"));
		Do("click DailyTask/myGrid/3/collectButton");
		Assert.Equal("200", Text("TopBar/coinNumber"));
		Assert.False(Shown("DailyTask/myGrid/3/collectButton"));
		Start();
		// The collected task comes back as row 103 after a restart and pays nothing again.
		Assert.True(Shown("DailyTask/myGrid/103"));
		Assert.Equal("200", Text("TopBar/coinNumber"));
		// A stamp one day and one second old renews the tasks: the rows become 10 to 15, counts
		// back at zero.
		Start(() => PlayerPrefs.SetString("dailyTaskTimeTip", (now - 86401).ToString()));
		Assert.Equal(Enumerable.Range(10, 6).Select(n => n.ToString()), Names("DailyTask"));
		Assert.Equal("0/3", Text("DailyTask/myGrid/13/dailyTaskShowNumber"));
	}

	[Fact]
	public void AchievementTierCollectedAndNextShown()
	{
		// 5 meets tier I's target of 5; once it is collected, row 61 shows tier II against 20, not
		// yet collectable, and the row count stays 10.
		Start(() => PlayerPrefs.SetInt("gameMaster", 5));
		Assert.Equal(10, Rows("Achieve"));
		Assert.Equal("Game Master I", Text("Achieve/myGrid/0/childName"));
		Assert.Equal("5/5", Text("Achieve/myGrid/0/achieveNumber"));
		Do("click Achieve/myGrid/0/collectButton");
		Assert.Equal("200", Text("TopBar/coinNumber"));
		Assert.Equal("Game Master II", Text("Achieve/myGrid/61/childName"));
		Assert.Equal("5/20", Text("Achieve/myGrid/61/achieveNumber"));
		Assert.False(Shown("Achieve/myGrid/61/collectButton"));
		Assert.Equal(10, Rows("Achieve"));
	}

	int Rows(string panel) => Names(panel).Count();

	/// <summary>
	/// Row names are sorted as numbers; int.Parse throws if any child of the grid is not named by
	/// an integer.
	/// </summary>
	string[] Names(string panel)
	{
		Transform grid = Commands.Find(M + "targetUI/" + panel + "/myGrid").transform;
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).name).OrderBy(n => int.Parse(n)).ToArray();
	}

	[Fact]
	public void SettingsSlidersSetVolumesSavedOnReturnAndCredits()
	{
		Start(TeachDone);
		Do("click creditsButton");
		Assert.True(Shown("creditsUI"));
		// The sliders set the live sources at once; the values reach PlayerPrefs only when the
		// options panel is closed.
		Do("click creditsReturn", "click optionButton", "slide soundsEffect 0.4", "slide musicBackground 0.3");
		Assert.False(Shown("creditsUI"));
		Assert.Equal(0.4f, Sound("COIN").volume);
		Assert.Equal(0.3f, Sound("MAIN_UI_BACK").volume);
		Assert.False(PlayerPrefs.HasKey("soundsEffect"));
		Do("click optionReturnButton");
		Assert.False(Shown("shezhiUI"));
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("soundsEffect"));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("musicBackground"));
		Do("click optionButton", "slide soundsEffect 1", "click optionReturnButton"); // back to full
		Assert.Equal(1f, PlayerPrefs.GetFloat("soundsEffect"));
	}

	[Fact]
	public void ShopsGoToBillingAndPurchaseCredits()
	{
		Start(TeachDone);
		string billed = Logged(() => Do("click coinPlusButton", "click coinStoreUI/3/Buy", "click coinStoreClose",
			"click diamondPlusButton", "click diamondStoreUI/2/Buy", "click diamondStoreClose", "click saleButton", "click saleBuy"));
		// Each Buy only logs a billing request with its id; nothing is credited until a purchase
		// succeeds.
		Assert.Contains("Billing >_< id:[2]", billed);
		Assert.Contains("Billing >_< id:[7]", billed);
		Assert.Contains("Billing >_< id:[12]", billed);
		Assert.Equal("0", Text("TopBar/coinNumber"));
		Assert.Equal("0", Text("TopBar/diamondNumber"));
		// The two purchases together give 30000 coins and 130 diamonds.
		Platform.Instance.OnPurchaseSuccess("coin_999");
		Platform.Instance.OnPurchaseSuccess("gold_499");
		Assert.Equal("30000", Text("TopBar/coinNumber"));
		Assert.Equal("130", Text("TopBar/diamondNumber"));
		// The sale adds 13000 coins and 130 diamonds; its button is hidden after a frame, hence
		// the wait.
		Platform.Instance.OnPurchaseSuccess("limit_sale");
		Do("wait 0.1");
		Assert.Equal("43000", Text("TopBar/coinNumber"));
		Assert.Equal("260", Text("TopBar/diamondNumber"));
		Assert.False(Shown("mainUI/saleButton"));
	}

	[Fact]
	public void EscapeClosesPanelThenAsksToExit()
	{
		Start(TeachDone);
		// The first escape closes the open panel; the next asks to exit, and only Yes requests the
		// quit.
		Do("click optionButton", "key escape");
		Assert.False(Shown("shezhiUI"));
		Do("key escape");
		Assert.Equal("Are you sure to exit the game?", Text("myConfirmBuyCT/BJ/Label"));
		Assert.False(EngineHost.QuitRequested);
		Do("click BJ/Yes");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void QuickGamePaysEnergyAndOpensGameScene()
	{
		// Country 0 is Brazil, as the name checked below shows.
		Start(() => { TeachDone(); PlayerPrefs.SetInt("chooseedCountry", 0); });
		Do("click quickGameButton");
		Assert.True(Shown("tankuangUI"));
		Do("click legend4");
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		Do("wait 1");
		Assert.Equal("GameScene", Application.loadedLevelName);
		// legend4 sets level 28 and takes 2 energy, leaving 13.
		Assert.Equal(28, PlayingData.levelNumber);
		Assert.Equal("Brazil", Text("myTeamCountryName"));
		Assert.NotEqual("Brazil", Text("oppoTeamCountryName"));
		Assert.NotEqual("", Text("oppoTeamCountryName"));
		Assert.Equal(13f, PlayerPrefs.GetFloat("energyNumber"), 2);
	}

	[Fact]
	public void MenuMusicAndEffectsAtSetVolumes()
	{
		// Saved volumes are applied at start: music from musicBackground, effects from
		// soundsEffect.
		Start(() => { PlayerPrefs.SetFloat("soundsEffect", 0.7f); PlayerPrefs.SetFloat("musicBackground", 0.5f); });
		AudioSource music = Sound("MAIN_UI_BACK");
		Assert.True(music.isPlaying && music.loop);
		Assert.Equal(0.5f, music.volume);
		Do("click coinPlusButton");
		Assert.Equal("Coin", Sound("COIN").clip.name);
		Assert.True(Sound("COIN").isPlaying);
		Assert.Equal(0.7f, Sound("COIN").volume);
	}

	[Fact]
	public void LibraryCallsWithNoScreen()
	{
		// Runs without Start, so no scene is loaded; init opens a sale of two days, checked within
		// 5 s, and clears firstOpen.
		DoodlePreferences.init();
		Assert.InRange(DoodlePreferences.GetTimeOnSaleLeft(), 2 * 86400 - 5, 2 * 86400);
		Assert.Equal(0, PlayerPrefs.GetInt("firstOpen", 1));
		// Coins added here are kept in PlayerPrefs under UserCoins.
		DoodlePreferences.AddCoins(5);
		Assert.Equal(5, DoodlePreferences.GetUserCoins());
		Assert.Equal(5, PlayerPrefs.GetInt("UserCoins"));
		string log = Logged(() => { PerformanceTest.test(new PerformanceTest.Fun[] { PerformanceTest.mutl }); Utils.printStackInfo(); });
		Assert.Contains("performaceTest:mutl fun: ", log);
		Assert.Contains("stackInfo--> total:", log);
	}
}
