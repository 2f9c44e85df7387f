// The host's part: the main menu scene's objects, as the Unity scene holds them.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the main menu. Most objects come from Ui, which also gives each one a sprite, and
		/// the side panels listed at the end start hidden.
		/// </summary>
		static void MainMenu()
		{
			const string M = "UI Root/Menu/";
			Kit.Add<Platform>("Platform");
			// PlayingData and GamingData share one object, found by the name PlayingData.
			Kit.Add("PlayingData", typeof(PlayingData), typeof(GamingData));
			AddAudio();

			// the prefabs (assets, not in the scene): a daily task row, an achievement row, a flying coin and diamond
			GameObject prefabs = Kit.Add("Prefabs");
			// These are made before Fill, so if a show component has a field of this name, Fill
			// finds this sprite object instead of making a bare one.
			Ui("Prefabs/DailyTaskItem/collectButton");
			Ui("Prefabs/AchieveItem/collectButton");
			Kit.Fill(Kit.Add<DailyTaskShow>("Prefabs/DailyTaskItem"));
			Kit.Fill(Kit.Add<AchieveShow>("Prefabs/AchieveItem"));

			MainButtonClick menu = Kit.Add<MainButtonClick>(M.TrimEnd('/'));
			menu.mainUI = Ui(M + "mainUI");
			// Sets these seven fields by name through reflection; a name with no public field
			// makes GetField return null and SetValue throw.
			foreach (string button in new[] { "optionButton", "saleButton", "moreGameButton", "quickGameButton", "challengeButton", "targetButton", "creditsButton" })
				typeof(MainButtonClick).GetField(button).SetValue(menu, Ui(M + "mainUI/" + button));
			menu.targetPoint = Ui(M + "mainUI/targetButton/targetPoint").GetComponent<UISprite>();
			// The target marker's sprite starts disabled.
			menu.targetPoint.enabled = false;
			Kit.Fill(Kit.Add<SaleTimeCT>(M + "mainUI/saleButton"));
			menu.coinNumber = Kit.Add<UILabel>(M + "TopBar/coinNumber");
			menu.diamondNumber = Kit.Add<UILabel>(M + "TopBar/diamondNumber");
			menu.coinPlusButton = Ui(M + "TopBar/coinPlusButton");
			menu.diamondPlusButton = Ui(M + "TopBar/diamondPlusButton");
			Kit.Fill(Kit.Add<EnergyCT>(M + "TopBar/Energy"));

			// settings, credits, the quick game's four difficulties, no network
			menu.shezhiUI = Ui(M + "shezhiUI");
			menu.soundsEffect = Kit.Add<UISlider>(M + "shezhiUI/soundsEffect");
			menu.musicBackground = Kit.Add<UISlider>(M + "shezhiUI/musicBackground");
			// Moving either slider calls the menu's matching handler.
			menu.soundsEffect.onChange.Add(new EventDelegate(menu.onChangeSound));
			menu.musicBackground.onChange.Add(new EventDelegate(menu.onChangeMusic));
			menu.optionReturnButton = Ui(M + "shezhiUI/optionReturnButton");
			menu.creditsUI = Ui(M + "creditsUI");
			Kit.OnClick(Ui(M + "creditsUI/creditsReturn"), menu.creditsReturnButton);
			menu.tankuangUI = Ui(M + "tankuangUI");
			menu.easyButton = Ui(M + "tankuangUI/easy1");
			menu.normalButton = Ui(M + "tankuangUI/normal2");
			menu.difficultButton = Ui(M + "tankuangUI/difficult3");
			menu.legendButton = Ui(M + "tankuangUI/legend4");
			Kit.OnClick(Ui(M + "tankuangUI/quickReturn"), menu.qucikButtonReturn);
			menu.wifiLessUI = Ui(M + "wifiLessUI");
			Kit.OnClick(Ui(M + "wifiLessUI/wifiLessReturn"), menu.wifiLessReturn);

			// the target panel, under the main panel: daily bonus (days 1..7), daily tasks, achievements
			menu.targetUI = Ui(M + "targetUI");
			menu.targetReturnButton = Ui(M + "targetUI/targetReturnButton");
			DailyBonusCT bonus = Kit.Add<DailyBonusCT>(M + "targetUI/DailyBonus");
			for (int day = 1; day <= 7; day++)
			{
				// Ui makes the day button with a sprite, and Kit.Add on its path adds a
				// BoxCollider; day 1 goes to slot 0 and day 7 to slot 6.
				bonus.bonusButton[day - 1] = Kit.Add(Commands.PathOf(Ui(M + "targetUI/DailyBonus/" + day)), typeof(BoxCollider));
				Ui(M + "targetUI/DailyBonus/" + day + "/Done");
				Ui(M + "targetUI/DailyBonus/" + day + "/TodayReward");
			}
			DailyTaskCT tasks = Kit.Add<DailyTaskCT>(M + "targetUI/DailyTask");
			tasks.gameObject.AddComponent<UIPanel>();
			tasks.myGrid = Kit.Add(M + "targetUI/DailyTask/myGrid", typeof(UIGrid));
			// Both grids take their row template from the hidden Prefabs object.
			tasks.myPrefab = Ui("Prefabs/DailyTaskItem");
			AchieveCT achieve = Kit.Add<AchieveCT>(M + "targetUI/Achieve");
			achieve.gameObject.AddComponent<UIPanel>();
			achieve.myGrid = Kit.Add(M + "targetUI/Achieve/myGrid", typeof(UIGrid));
			achieve.myPrefab = Ui("Prefabs/AchieveItem");

			// the shops: coin and diamond packs under parents 1..6, the limited sale
			menu.coinStoreUI = Ui(M + "coinStoreUI");
			menu.diamondStoreUI = Ui(M + "diamondStoreUI");
			// Six packs of each currency are made under parents 1 to 6, each with its buy
			// component on Buy.
			for (int i = 1; i <= 6; i++)
			{
				Ui(M + "coinStoreUI/" + i + "/Buy").AddComponent<CoinCT>();
				Kit.Add(M + "coinStoreUI/" + i + "/Buy/Label", typeof(UILabel));
				Ui(M + "diamondStoreUI/" + i + "/Buy").AddComponent<DiamondCT>();
				Kit.Add(M + "diamondStoreUI/" + i + "/Buy/Label", typeof(UILabel));
			}
			Kit.OnClick(Ui(M + "coinStoreUI/coinStoreClose"), menu.coinStoreClose);
			Kit.OnClick(Ui(M + "diamondStoreUI/diamondStoreClose"), menu.diamondStoreClose);
			// saleUI carries the BackButtonCT whose saleBuy and hideUIPanel the two sale buttons
			// call.
			BackButtonCT sale = Kit.Add<BackButtonCT>(M + "saleUI");
			menu.saleUI = Ui(M + "saleUI");
			Kit.OnClick(Ui(M + "saleUI/saleBuy"), sale.saleBuy);
			Kit.OnClick(Ui(M + "saleUI/saleClose"), sale.hideUIPanel);

			// leaving: the exit panels (ads are off) and the confirm box that asks "exit?"
			ExitUICT exit = Kit.Add<ExitUICT>(M + "exitUI");
			// The exit object is both the ExitUICT object and the menu's exitUI; its two variants
			// also start hidden.
			menu.exitUI = exit.gameObject;
			menu.exitHasAd = Ui(M + "exitUI/exitHasAd");
			menu.exitNoAd = Ui(M + "exitUI/exitNoAd");
			Kit.OnClick(Ui(M + "exitUI/exitNoAd/exitYes"), exit.exitGameButton);
			Kit.OnClick(Ui(M + "exitUI/exitNoAd/exitNo"), exit.noExitGameButton);
			menu.myConfirmBuyCT = Kit.Add<ConfirmBuyCT>(M + "myConfirmBuyCT");
			Ui(M + "myConfirmBuyCT/BJ");
			Kit.Add(M + "myConfirmBuyCT/BJ/Label", typeof(UILabel));
			menu.myConfirmBuyCT.confirmButton = Ui(M + "myConfirmBuyCT/BJ/Yes");
			Kit.Add(M + "myConfirmBuyCT/BJ/Yes/Label", typeof(UILabel));
			Kit.OnClick(Ui(M + "myConfirmBuyCT/BJ/No"), menu.myConfirmBuyCT.closeConfirmUI);
			// Fill runs last, so only the menu fields left empty get children named after them.
			Kit.Fill(menu);

			// the tutorial hints: the first-come one inside the challenge one; the quick game button ends its hint
			TeachCT teach = Kit.Add<TeachCT>("UI Root/Teach");
			teach.challengeCT = Ui("UI Root/Teach/challengeCT");
			teach.firstComeCT = Ui("UI Root/Teach/challengeCT/firstComeCT");
			teach.quickGameCT = Ui("UI Root/Teach/quickGameCT");
			// The quick game button, set by reflection above, also ends the tutorial hint when
			// clicked.
			Kit.OnClick(menu.quickGameButton, teach.quickGameClick);

			NoEnergyUI noEnergy = Kit.Add<NoEnergyUI>("UI Root/NoEnergy");
			noEnergy.noEnergyUI = Ui("UI Root/NoEnergy/noEnergyUI");
			Kit.OnClick(Ui("UI Root/NoEnergy/noEnergyUI/noEnergyClose"), Kit.Add<BackButtonCT>("UI Root/NoEnergy/noEnergyUI").hideUIPanel);
			MoneyFlyAction coinFly = Kit.Add<MoneyFlyAction>("UI Root/CoinFly");
			coinFly.flyPrefab = Ui("Prefabs/jinbi");
			// Flying coins and diamonds head for the labels of the top bar.
			coinFly.target = menu.coinNumber.transform;
			DiamondFlyAction diamondFly = Kit.Add<DiamondFlyAction>("UI Root/DiamondFly");
			diamondFly.flyPrefab = Ui("Prefabs/baoshi");
			diamondFly.target = menu.diamondNumber.transform;

			// These objects start hidden; targetUI is not among them.
			Kit.Hide(prefabs, menu.shezhiUI, menu.creditsUI, menu.tankuangUI, menu.wifiLessUI, menu.coinStoreUI, menu.diamondStoreUI, menu.saleUI,
				menu.exitUI, menu.exitHasAd, menu.exitNoAd, menu.myConfirmBuyCT.gameObject, teach.challengeCT, teach.quickGameCT, noEnergy.noEnergyUI);

			// art is missing: each shown object is a sprite named after it
			GameObject Ui(string path)
			{
				// The object's own name becomes its sprite name only where none was set, so a
				// sprite name given earlier is kept.
				GameObject go = Kit.Add(path, typeof(UISprite));
				if (string.IsNullOrEmpty(go.GetComponent<UISprite>().spriteName))
					go.GetComponent<UISprite>().spriteName = go.name;
				return go;
			}
		}
	}
}
