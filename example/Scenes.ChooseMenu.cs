// The host's part: the choose menu scene's objects, as the Unity scene holds them.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the choose menu by path. Kit.Add finds or makes each object, so a path named
		/// twice, such as Top or a level button, yields one object carrying the components of both
		/// calls.
		/// </summary>
		static void ChooseMenu()
		{
			const string R = "UI Root/ChooseMenu/";
			Kit.Add<PlayingData>("PlayingData");
			AddAudio();

			// the two player models: body and cloth renderers, the head bone that holds the hair
			GameObject[] models = { Kit.Add("P1/nanren"), Kit.Add("P2/nvren") };
			foreach (GameObject m in models)
			{
				Kit.Add(Commands.PathOf(m) + "/body", typeof(SkinnedMeshRenderer));
				Kit.Add(Commands.PathOf(m) + "/cloth", typeof(SkinnedMeshRenderer));
			}
			ChooseMenuRoot root = Kit.Add<ChooseMenuRoot>(R.TrimEnd('/'));
			// Kit.Add returns the leaf, so the parents of nanren and nvren are the root objects P1
			// and P2.
			root.P1 = models[0].transform.parent.gameObject;
			root.P2 = models[1].transform.parent.gameObject;
			root.currentPerson = root.P1;
			root.manClothObj = models[0].transform.Find("cloth").GetComponent<SkinnedMeshRenderer>();
			root.womanClothObj = models[1].transform.Find("cloth").GetComponent<SkinnedMeshRenderer>();
			// Kit.Add finds the existing P1/nanren and makes only Head_M and the hair object under
			// it.
			root.manHairObj = Kit.Add("P1/nanren/Head_M/nan_toufa_1");
			root.womanHairObj = Kit.Add("P2/nvren/Head_M/nvren_toufa_1");
			PersonRotatePanel person = Kit.Add<PersonRotatePanel>(R + "Person");
			person.manSkinObj = models[0].transform.Find("body").GetComponent<SkinnedMeshRenderer>();
			person.womanSkinObj = models[1].transform.Find("body").GetComponent<SkinnedMeshRenderer>();
			// All six slots of each sex are filled, so any skin number from 0 to 5 that
			// PersonRotatePanel reads finds a texture.
			for (int i = 0; i < 6; i++)
			{
				person.manSkin[i] = new Texture2D(0, 0) { name = "manSkin" + i };
				person.womanSkin[i] = new Texture2D(0, 0) { name = "womanSkin" + i };
			}
			// Fill skips the two renderer fields set above because they already hold objects. It
			// makes children only for the fields still empty, such as the arrow buttons used next.
			Kit.Fill(person);
			root.myPersonRotate = root.myPersonPanel = person;
			Sprite(person.leftArrowButton, "arrowLeft");
			Sprite(person.rightArrowButton, "arrowRight");

			// the country choice (first time): a scrolled list of flags, one item per CountryList row
			root.chooseCountryObj = Kit.Add(R + "ChooseCountry");
			GameObject list = Kit.Add(R + "ChooseCountry/Countries", typeof(UIPanel), typeof(UIScrollView), typeof(ItemChooseManager));
			// One grid item is made per CountryList row, named by its row index from 0.
			for (int i = 0; i < GamingData.FileCSV("CountryList").Count; i++)
			{
				Kit.Add(R + "ChooseCountry/Countries/Panel/Grid/" + i, typeof(UIButton), typeof(CountryItem));
				Sprite(Kit.Add(R + "ChooseCountry/Countries/Panel/Grid/" + i + "/ChooseBox"), "xuanzhong");
				Sprite(Kit.Add(R + "ChooseCountry/Countries/Panel/Grid/" + i + "/Sprite"), "");
			}
			ChooseCountryLeftArrow left = Kit.Add<ChooseCountryLeftArrow>(R + "ChooseCountry/Left");
			ChooseCountryRightArrow right = Kit.Add<ChooseCountryRightArrow>(R + "ChooseCountry/Right");
			// Both arrows scroll the same country list.
			left.scrollView = right.scrollView = list.GetComponent<UIScrollView>();
			Kit.OnClick(Sprite(left.gameObject, "arrowLeft"), left.buttonClicked);
			Kit.OnClick(Sprite(right.gameObject, "arrowRight"), right.buttonClicked);
			root.confirmCountry = Sprite(Kit.Add(R + "ConfirmCountry"), "confirmCountry");
			root.confirmYesButton = Sprite(Kit.Add(R + "ConfirmCountry/Yes"), "yes");
			root.confirmNoButton = Sprite(Kit.Add(R + "ConfirmCountry/No"), "no");
			root.worldCupObj = Sprite(Kit.Add(R + "WorldCup"), "worldCup");

			// the level choice: 5 pages of 5 levels in a clipped panel, the arrows page through it
			root.chooseLevel = Kit.Add(R + "ChooseLevel");
			UIPanel panel = Kit.Add<UIPanel>(R + "ChooseLevel/Scroll");
			// The clip is 1000 wide and the pages sit 1000 apart, so one page fills it; for
			// example, page 3 sits at x = 2000.
			panel.baseClipRegion = new Vector4(0, 0, 1000, 400);
			ChooseLevelArrow arrows = Kit.Fill(Kit.Add<ChooseLevelArrow>(R + "ChooseLevel/Arrows"));
			arrows.myScrollView = panel;
			Sprite(arrows.arrowLeft, "arrowLeft");
			Sprite(arrows.arrowRight, "arrowRight");
			for (int p = 1; p <= 5; p++)
			{
				ChooseLevel page = Kit.Add<ChooseLevel>(R + "ChooseLevel/Scroll/Page" + p);
				page.transform.localPosition = new Vector3(1000 * (p - 1), 0, 0);
				arrows.myUICenter[p - 1] = page.gameObject.AddComponent<UICenterOnClick>();
				for (int b = 1; b <= 5; b++)
				{
					string level = Commands.PathOf(page.gameObject) + "/Level" + b;
					page.CLButton[b - 1] = Kit.Add(level);
					page.CLButtonBlack[b - 1] = Sprite(Kit.Add(level + "/Lock"), "lock");
					// The labels number levels 1 to 25 across the pages; for example, page 2,
					// button 3 gives (2 - 1) * 5 + 3 = 8.
					page.chooseLabel[b - 1] = Sprite(Kit.Add(level + "/Number", typeof(TweenScale)), ((p - 1) * 5 + b).ToString());
					page.chooseedTip[b - 1] = Sprite(Kit.Add(level + "/Tip"), "chosen");
				}
			}
			root.startEnergyNum = Kit.Add<UILabel>(R + "ChooseLevel/Energy");

			// male / female, back and next, the confirm dialog of the shop and the energy button
			root.maleButton = Sprite(Kit.Add(R + "Male"), "male");
			root.chooseMaleSprite = Sprite(Kit.Add(R + "Male/Chosen"), "chosen");
			root.femaleButton = Sprite(Kit.Add(R + "Female"), "female");
			root.chooseFemaleSprite = Sprite(Kit.Add(R + "Female/Chosen"), "chosen");
			UIEventListener.Get(Sprite(Kit.Add(R + "Back"), "back")).onClick = root.backClicked;
			UIEventListener.Get(Sprite(Kit.Add(R + "Next"), "next")).onClick = root.nextClicked;
			root.myConfirmBuyCT = Kit.Add<ConfirmBuyCT>(R + "ConfirmBuy");
			root.myConfirmBuyCT.confirmButton = Sprite(Kit.Add(R + "ConfirmBuy/BJ/Yes"), "yes");
			Kit.Add<UILabel>(R + "ConfirmBuy/BJ/Label");
			Kit.Add<UILabel>(R + "ConfirmBuy/BJ/Yes/Label");
			Kit.OnClick(Sprite(Kit.Add(R + "ConfirmBuy/BJ/No"), "no"), root.myConfirmBuyCT.closeConfirmUI);
			// Fill runs after the assignments above, so it makes children only for the root's
			// fields that are still empty.
			Kit.Fill(root);

			// EnergyCT and MenuButtonClick share the Top object, because the second Kit.Add finds
			// it again.
			Sprite(Kit.Fill(Kit.Add<EnergyCT>(R + "Top")).energyPlusButton, "plus");
			MenuButtonClick money = Kit.Fill(Kit.Add<MenuButtonClick>(R + "Top"));
			NoEnergyUI noEnergy = Kit.Fill(Kit.Add<NoEnergyUI>(R + "NoEnergy"));
			// The close button calls hideUIPanel of a BackButtonCT placed on the noEnergyUI panel
			// itself.
			Kit.OnClick(Sprite(Kit.Add(R + "NoEnergy/noEnergyUI/Close"), "close"), Sprite(noEnergy.noEnergyUI, "noEnergy").AddComponent<BackButtonCT>().hideUIPanel);

			// the four stat bars
			FourProperty four = Kit.Add<FourProperty>(R + "FourProperty");
			// This order gives FourProperty its indices: bars 0 and 1 scale to 200, and bars 2 and
			// 3 to 100.
			string[] stats = { "Attack", "Defence", "Speed", "Accuracy" };
			for (int i = 0; i < 4; i++)
			{
				four.propertySlider[i] = Kit.Add<UISlider>(R + "FourProperty/" + stats[i]);
				four.propertyLabel[i] = Kit.Add<UILabel>(R + "FourProperty/" + stats[i] + "/Value");
				four.effectLabel[i] = Kit.Add<UILabel>(R + "FourProperty/" + stats[i] + "/Plus");
			}

			// the team training panel and the store, one shown at a time by the two tabs
			TeamTraning training = Kit.Fill(Kit.Add<TeamTraning>(R + "Training"));
			Sprite(training.chooseMaleTeam, "maleTeam");
			Sprite(training.chooseFemaleTeam, "femaleTeam");
			Kit.OnClick(Sprite(Kit.Add(R + "Training/Train"), "train"), training.trainButtonClick);
			GameObject store = Kit.Add(R + "Store");
			// There are 21 items, 0 to 20; only the first six, 0 to 5, also get a count, a
			// description and a plus button.
			for (int i = 0; i <= 20; i++)
			{
				string item = R + "Store/Items/" + i;
				Kit.Add<StoreElement>(item);
				Kit.Add<UILabel>(item + "/coin/Label");
				Sprite(Kit.Add(item + "/coin/Sprite"), "");
				if (i > 5)
					continue;
				Kit.Add<UILabel>(item + "/toolNum");
				Kit.Add<UILabel>(item + "/description/desWords");
				Sprite(Kit.Add(item + "/PlusItem"), "plus");
			}
			GameObject storeTab = Sprite(Kit.Add(R + "StoreTab"), "store");
			GameObject trainingTab = Sprite(Kit.Add(R + "TrainingTab"), "training");
			// Each tab shows its own panel and switches the other off, so the two panels swap.
			Tab(storeTab, store, training.gameObject);
			Tab(trainingTab, training.gameObject, store);
			// Besides its tweens, the training tab also calls changeToTrain.
			Kit.OnClick(trainingTab, root.changeToTrain);

			// the tutorial hints of this scene
			TeachCT teach = Kit.Add<TeachCT>("UI Root/Teach");
			teach.chooseCountry = Sprite(Kit.Add("UI Root/Teach/chooseCountry"), "teachChooseCountry");
			teach.chooseCountryHand = Sprite(Kit.Add("UI Root/Teach/chooseCountryHand"), "hand");
			teach.levelChooseCT = Sprite(Kit.Add("UI Root/Teach/levelChooseCT"), "teachLevelChoose");
			teach.levelChooseHand = Sprite(Kit.Add("UI Root/Teach/levelChooseHand"), "hand");
			Kit.OnClick(teach.chooseCountry, teach.chooseCountryClick);
			Kit.OnClick(teach.levelChooseCT, teach.levelChooseClick);

			// These objects start hidden; the store is among them, so the training panel shows
			// first.
			Kit.Hide(root.confirmCountry, root.myConfirmBuyCT.gameObject, money.coinStoreUI, money.diamondStoreUI, noEnergy.noEnergyUI, store,
				teach.chooseCountry, teach.chooseCountryHand, teach.levelChooseCT, teach.levelChooseHand);
			// The +N labels stay hidden until showEffect switches them on.
			foreach (UILabel plus in four.effectLabel)
				Kit.Hide(plus.gameObject);

			// a tab: shows its panel (switched on as NGUI does) and switches the other one off
			void Tab(GameObject tab, GameObject show, GameObject hide)
			{
				// The tab carries two tweens: one shows its panel and the other hides the other
				// panel.
				UIPlayTween on = tab.AddComponent<UIPlayTween>(), off = tab.AddComponent<UIPlayTween>();
				on.tweenTarget = show;
				// EnableThenPlay switches a disabled target on before playing, which the hidden
				// store needs.
				on.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
				off.tweenTarget = hide;
				// The other panel is switched off once its forward play ends.
				off.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;
			}

			// Reuses a UISprite already on the object and returns the object, so calls can be
			// nested.
			GameObject Sprite(GameObject go, string spriteName)
			{
				(go.GetComponent<UISprite>() ?? go.AddComponent<UISprite>()).spriteName = spriteName;
				return go;
			}
		}
	}
}
