// Rule tests: the caps, checks and timers that the menu jobs rest on, through the game's own code.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the game's limits through its own static data classes (PlayingData, EnergyCT,
/// DailyTaskCT, DoodlePreferences) and through the menus, which the GameTest harness drives with
/// Start, Do, Text and Shown. Several tests pass Start an action that writes PlayerPrefs keys, then
/// check what the menus and data classes report from those keys. State is kept in PlayerPrefs and
/// static fields, so each test sets the values it relies on, such as EnergyCT.currentEnergyNum. The
/// private initialisation flag of DoodlePreferences is cleared by reflection so that its init can
/// run again.
/// </summary>
public class MenuRules : GameTest
{
	[Fact]
	public void TaskAndAchievementCountsStopAtTheirTarget()
	{
		Start(); // the main menu loads the task and achievement tables
		for (int i = 0; i < 3; i++)
			PlayingData.setDailyTaskCount(0); // "Play 3 challenge matches"
		Assert.Equal(3, PlayingData.getDailyTaskCount(0));
		// A fourth call, past the target of 3, leaves the count at 3.
		PlayingData.setDailyTaskCount(0);
		Assert.Equal(3, PlayingData.getDailyTaskCount(0));
		PlayingData.setDailyTaskCount(4); // "Train your team once"
		// Task 4 has a target of 1, so this second call adds nothing.
		PlayingData.setDailyTaskCount(4);
		Assert.Equal(1, PlayingData.getDailyTaskCount(4));
		for (int i = 0; i < 10; i++)
			PlayingData.setAchievementCount(8); // Fashion Guy, top tier 10
		Assert.Equal(10, PlayingData.getAchievementCount(8));
		PlayingData.setAchievementCount(8);
		Assert.Equal(10, PlayingData.getAchievementCount(8));
		// The sixth call is dropped because the tier has already reached 5.
		for (int i = 0; i < 6; i++)
			PlayingData.setAchievementCount(9); // New Hair Style, top tier 5
		Assert.Equal(5, PlayingData.getAchievementCount(9));
		// Counts are kept per index, so achievement 7, never touched, stays at 0.
		Assert.Equal(0, PlayingData.getAchievementCount(7));
	}

	[Fact]
	public void FinishLevelClothAndStatCaps()
	{
		PlayingData.setFinishLevel(24); // the 25th level, the last
		// Index 25 is past the last level and is ignored, both in memory and in the saved
		// "finishLevel" key.
		PlayingData.setFinishLevel(25);
		Assert.Equal(24, PlayingData.getFinishLevel());
		Assert.Equal(24, PlayerPrefs.GetInt("finishLevel"));
		PlayingData.saveFashionCloth(10);
		// Outfit numbers above 10 and below 0 are ignored, while 10 and 0 are kept.
		PlayingData.saveFashionCloth(11);
		PlayingData.saveFashionCloth(-1);
		Assert.Equal(10, PlayingData.getFashionCloth());
		PlayingData.saveFashionCloth(0); // taken off
		// The default of -1 shows that the key was written as 0, not left unset.
		Assert.Equal(0, PlayerPrefs.GetInt("fashionCloth", -1));
		// attack and defence (0..3) go to 200, speed and accuracy (4..7) to 100
		float[] values = { 199, 200, 150, 200, 99, 100, 100, 50 };
		// Each value here is the cap minus the saved value: index 0 gives 200 - 199 = 1, index 7
		// gives 100 - 50 = 50.
		float[] left = { 1, 0, 50, 0, 1, 0, 0, 50 };
		for (int i = 0; i < 8; i++)
		{
			PlayingData.savePropertyNum(i, values[i]);
			Assert.Equal(left[i], PlayingData.toPropertyFullCount(i));
		}
	}

	[Fact]
	public void EnergyRefusedWhenShortCappedAt15AndRefilledOneEvery300s()
	{
		EnergyCT.currentEnergyNum = 2;
		Assert.False(EnergyCT.useEnergy(3));
		// A request for zero is refused as well, even though 2 units are on hand.
		Assert.False(EnergyCT.useEnergy(0));
		Assert.True(EnergyCT.useEnergy(2));
		Assert.Equal(0, EnergyCT.currentEnergyNum);
		EnergyCT.currentEnergyNum = 14;
		Assert.True(EnergyCT.addOneEnergy(1));
		Assert.Equal(15, EnergyCT.currentEnergyNum);
		// At the cap of 15, adding returns false.
		Assert.False(EnergyCT.addOneEnergy(1));
		EnergyCT.currentEnergyNum = 14.5f;
		// 14.5 + 1 is clamped to 15, not 15.5, and the call still counts as a success.
		Assert.True(EnergyCT.addOneEnergy(1));
		Assert.Equal(15, EnergyCT.currentEnergyNum);

		EnergyCT.currentEnergyNum = -1; // a fresh program: read from the saved value
		Start(() => PlayerPrefs.SetFloat("energyNumber", 14.9f)); // 0.1 of a unit: 30 s to go
		Do("wait 0.1");
		// The label shows whole units, so 14.9 reads as 14.
		Assert.Equal("14/15", Text("energyNumLabel"));
		// About 29.9 s remain and the timer shows 00:29, so fractions of a second are cut.
		Assert.Equal("00:29", Text("energyTimeLabel"));
		Do("wait 28");
		Assert.Equal("14/15", Text("energyNumLabel"));
		// By about 32 s the 30 s refill has finished, and at the cap the timer label is emptied.
		Do("wait 4");
		Assert.Equal("15/15", Text("energyNumLabel"));
		Assert.Equal("", Text("energyTimeLabel"));
		Assert.InRange(EnergyCT.currentEnergyNum, 15f, 15.01f);
	}

	/// <summary>
	/// Opens the store tab from the main menu through the challenge button and waits for it to
	/// load, so Start must run first.
	/// </summary>
	void Store(params string[] commands)
	{
		Do("wait 0.1", "click challengeButton", "wait 1", "click StoreTab", "wait 0.1");
		Do(commands);
	}

	[Fact]
	public void StoreShortageSpendsNothingAndDiamondItemsTakeDiamonds()
	{
		// 199 coins and 9 diamonds are each one short of the prices used below, 200 and 10.
		Start(() => { PlayerPrefs.SetInt("chooseedCountry", 0); PlayerPrefs.SetFloat("mycoin", 199); PlayerPrefs.SetFloat("mydiamond", 9); });
		Store("click Items/0/PlusItem");
		Assert.Equal("Coins Shortage!", Text("ConfirmBuy/BJ/Label"));
		// On a shortage prompt, Yes only closes the dialog.
		Do("click ConfirmBuy/BJ/Yes");
		Assert.False(Shown("ConfirmBuy"));
		Do("click Items/13/coin", "click ConfirmBuy/BJ/Yes"); // outfit 8: 10 diamonds
		Assert.Equal("Diamond Shortage", Text("ConfirmBuy/BJ/Label"));
		Do("click ConfirmBuy/BJ/Yes");
		// A refused buy takes no coins or diamonds and grants no item.
		Assert.Equal((199f, 9f, 0, 0), (PlayingData.getMyCoin(), PlayingData.getMyDiamond(), PlayingData.getStoreTools(0), PlayingData.getStoreTools(13)));
		Assert.Equal("199", Text("Top/coinNumber"));

		// With exactly the price on hand the buy goes through and leaves 0, so a balance equal to
		// the price is enough.
		PlayingData.saveMyCoin(200); // exactly the price
		PlayingData.saveMyDiamond(10);
		Do("click Items/0/PlusItem", "click Items/13/coin", "click ConfirmBuy/BJ/Yes");
		Assert.Equal((0f, 0f, 1, 1), (PlayingData.getMyCoin(), PlayingData.getMyDiamond(), PlayingData.getStoreTools(0), PlayingData.getStoreTools(13)));
		Assert.Equal("Equip", Text("Items/13/coin/Label"));
		// Store item 13 is saved under the key cloth8Tool.
		Assert.Equal(1, PlayerPrefs.GetInt("cloth8Tool"));
	}

	[Fact]
	public void StoreCancelledBuyIsNotMadeByTheNextConfirm()
	{
		Start(() => { PlayerPrefs.SetInt("chooseedCountry", 0); PlayerPrefs.SetFloat("mycoin", 1200); });
		// Item 6 is declined and item 7 is confirmed, so the Yes must apply only to item 7.
		Store("click Items/6/coin", "click ConfirmBuy/BJ/No", "click Items/7/coin", "click ConfirmBuy/BJ/Yes");
		Assert.Equal(500f, PlayingData.getMyCoin()); // only outfit 2 (700)
		Assert.Equal((0, 1), (PlayingData.getStoreTools(6), PlayingData.getStoreTools(7)));
	}

	[Fact]
	public void StoreEquipSwapsTakesOffAndStopsBoostsAtTheCap()
	{
		Start(() =>
		{
			PlayerPrefs.SetInt("chooseedCountry", 4);
			// Owns outfits 1 and 2 and haircuts 1 and 2, and wears outfit 1 and haircut 1.
			foreach (string tool in new[] { "cloth1Tool", "cloth2Tool", "haircut1Tool", "haircut2Tool" })
				PlayerPrefs.SetInt(tool, 1);
			PlayerPrefs.SetInt("fashionCloth", 1);
			PlayerPrefs.SetInt("hairNum", 1);
			PlayerPrefs.SetInt("attackTool", 2);
			PlayerPrefs.SetInt("speedTool", 1);
			// Attack is set one below its cap of 200, and speed is already at its cap of 100.
			PlayerPrefs.SetFloat("attackMan", 199);
			PlayerPrefs.SetFloat("speedMan", 100);
		});
		Store();
		Assert.Equal(("Equiped", "Equip"), (Text("Items/6/coin/Label"), Text("Items/7/coin/Label")));
		// Clicking an owned item equips it and clears the mark from the item worn before.
		Do("click Items/7/coin", "click Items/17/coin");
		Assert.Equal(("Equip", "Equiped"), (Text("Items/6/coin/Label"), Text("Items/7/coin/Label")));
		Assert.Equal(("Equip", "Equiped"), (Text("Items/16/coin/Label"), Text("Items/17/coin/Label")));
		Assert.Equal((2, 2), (PlayerPrefs.GetInt("fashionCloth"), PlayerPrefs.GetInt("hairNum")));
		Assert.Equal("ManCloth/2", ChooseMenuRoot.instance.manClothObj.material.mainTexture.name);
		Do("click Items/7/coin", "click Items/17/coin"); // take both off
		Assert.Equal(("Equip", "Equip"), (Text("Items/7/coin/Label"), Text("Items/17/coin/Label")));
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("fashionCloth"), PlayerPrefs.GetInt("hairNum")));
		// Once the outfit is taken off, the texture goes back to the one for the chosen country.
		Assert.Equal("ManCloth/RUS", ChooseMenuRoot.instance.manClothObj.material.mainTexture.name);

		Do("click Items/0/coin", "click Items/0/coin", "click Items/2/coin"); // attack 199 -> 200, then refused; speed already 100
		Assert.Equal((200f, 100f), (PlayingData.getPropertyNum(0), PlayingData.getPropertyNum(4)));
		// Attack tools drop from 2 to 1, while the speed tool stays at 1 because speed is already
		// at its cap.
		Assert.Equal((1, 1), (PlayingData.getStoreTools(0), PlayingData.getStoreTools(2)));
		Assert.Equal("x1", Text("Items/0/toolNum"));
	}

	[Fact]
	public void DailyTasksResetAfter24HoursNotBefore()
	{
		// Ages one minute below and one minute above a day of 86400 s.
		foreach (long age in new long[] { 86400 - 60, 86400 + 60 })
		{
			// Ticks count 100 ns steps, so dividing by 10^7 gives whole seconds.
			long now = DateTime.Now.Ticks / 10000000;
			Start(() =>
			{
				PlayerPrefs.SetString("dailyTaskTimeTip", (now - age).ToString());
				PlayerPrefs.SetInt("finishChallenge", 2);
				PlayerPrefs.SetInt("dailyTaskGetKey4", 1);
			});
			bool reset = age > 86400;
			Assert.Equal(reset ? 0 : 2, PlayingData.getDailyTaskCount(0));
			Assert.Equal(reset ? 0 : 2, PlayerPrefs.GetInt("finishChallenge"));
			Assert.Equal(reset ? 0 : 1, PlayerPrefs.GetInt("dailyTaskGetKey4"));
			Assert.Equal(reset ? 0 : 1, DailyTaskCT.isDailyTaskGet[4]);
			// After a reset the timestamp is set again to a time within 5 s of now; otherwise it
			// keeps the seeded value.
			Assert.InRange(long.Parse(PlayerPrefs.GetString("dailyTaskTimeTip")), reset ? now : now - age, reset ? now + 5 : now - age);
		}
	}

	[Fact]
	public void DoodleSaleTimerCountsDownFromTwoDaysAndCoinsAddUpAcrossRestarts()
	{
		PlayerPrefs.SetInt("UserCoins", 10);
		DoodlePreferences.init(); // as the sale button does
		Assert.InRange(DoodlePreferences.GetTimeOnSaleLeft(), 2 * 86400 - 5, 2 * 86400);
		Assert.True(DoodlePreferences.isFirstOpen);
		DoodlePreferences.AddCoins(5);
		DoodlePreferences.AddCoins(7);
		// 10 seeded + 5 + 7 = 22.
		Assert.Equal(22, DoodlePreferences.GetUserCoins());
		string saleEnds = PlayerPrefs.GetString("timeOnSale");

		// a restart: the saved timer is kept, not begun again
		typeof(DoodlePreferences).GetField("initiliazed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		EngineHost.Reset(data);
		// Moving the saved end one DAY earlier makes a day look passed, which leaves about 86400
		// s.
		PlayerPrefs.SetString("timeOnSale", (long.Parse(saleEnds) - DoodlePreferences.DAY).ToString()); // a day later
		DoodlePreferences.init();
		Assert.InRange(DoodlePreferences.GetTimeOnSaleLeft(), 86400 - 5, 86400);
		Assert.False(DoodlePreferences.isFirstOpen);
		// The coins are read back from the saved key, not begun again from zero.
		Assert.Equal(22, DoodlePreferences.GetUserCoins());
		DoodlePreferences.AddCoins(1);
		Assert.Equal(23, PlayerPrefs.GetInt("UserCoins"));
	}
}
