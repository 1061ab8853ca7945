// The mobile prefab: the mobile managers and the screens under an always shown bar of coins and bucks,
// their buttons wired as the inspector does.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static partial class Scene
{
	/// <summary>
	/// Builds the Mobile prefab in two halves: Game, with the loader, game logic and Carl factory,
	/// then UI, with every screen made before the buttons so that each Nav can refer to its
	/// targets.
	/// </summary>
	static GameObject Mobile(string contentURL)
	{
		GameObject m = P("Mobile"), game = P("Game", m);
		AssetBundleLoader loader = Add<AssetBundleLoader>(game);
		loader.baseURL = contentURL;
		// The bundle names match the world and carl bundles that Build registers.
		loader.version = "1";
		loader.bundleNames = new[] { "world", "carl" };
		MobileGame mobile = Add<MobileGame>(game);
		mobile.primaryLight = Add<Light>(P("Sun", game));
		mobile.landedOnBuildingSounds = new[] { Clip("crowd_cheer") };
		mobile.landedOnGroundSounds = new[] { Clip("splat") };
		mobile.cannonSpawnPos = At(P("CannonSpot", game), -30, 0, 0).transform;
		// The camera system, background, jackpot and bird manager all share the one Origin
		// transform.
		mobile.cameraSystemSpawnPos = mobile.bgObjsSpawnPos = mobile.jackpotSpawnPos = mobile.birdManagerSpawnPos = P("Origin", game).transform;
		mobile.cameraTargetGroup = P("CameraTargets", game).transform;
		// This matches the Hips node that Carl creates under Root.
		mobile.watchedNode = "Hips";
		mobile.celebrationFXPrefab = Fx("Confetti");
		MobileCarlFactory factory = Add<MobileCarlFactory>(game);
		factory.ragdollCarlPrefab = Carl("RagdollCarl", true);
		factory.celebrationCarlPrefab = Carl("CelebrationCarl", false);
		// Only the celebration Carl gets CarlCelebration.
		Add<CarlCelebration>(factory.celebrationCarlPrefab);
		factory.poseCarlPrefab = Carl("PosingCarl", false);
		Add<IAPStore>(game);

		// MainMenu is the only screen active at the start; the other five start hidden.
		GameObject ui = P("UI", m), menu = P("MainMenu", ui), fire = P("FireScreen", ui, false), summary = P("Summary", ui, false),
			store = P("Store", ui, false), reward = P("DailyReward", ui, false), challenges = P("DailyChallenges", ui, false);
		// No listener built here touches TopBar, so the coin and bucks texts stay visible
		// whichever screen is shown.
		GameObject bar = P("TopBar", ui);
		Add<CoinText>(P("Coins", bar));
		Add<CashText>(P("Bucks", bar));
		// MessageDialogs sits on UI while its Dialog panel starts hidden. Yes and No get no
		// persistent listeners here, and their text is filled when a dialog is shown, through the
		// Text child that Btn makes.
		MessageDialogs dialogs = Add<MessageDialogs>(ui);
		dialogs.dialog = P("Dialog", ui, false);
		dialogs.titleText = Label(dialogs.dialog, "Title", "");
		dialogs.messageText = Label(dialogs.dialog, "Message", "");
		dialogs.yesButton = Btn(dialogs.dialog, "Yes", "");
		dialogs.noButton = Btn(dialogs.dialog, "No", "");

		// Outfit starts as the visible store page and Bank as the hidden one.
		StoreScreen shop = Add<StoreScreen>(store);
		GameObject equip = shop.equipPage = P("Outfit", store), bank = shop.bankPage = P("Bank", store, false);
		EquipScreen outfit = Add<EquipScreen>(equip);
		(string, InventoryCategory, UnityAction)[] categories = { ("Head", InventoryCategory.Head, outfit.SetHeadCategory),
			("Body", InventoryCategory.Body, outfit.SetBodyCategory), ("Gloves", InventoryCategory.Gloves, outfit.SetGlovesCategory),
			("Boots", InventoryCategory.Boots, outfit.SetBootsCategory) };

		Label(menu, "Title", "CARL THE STUNTMAN");
		Nav(menu, "Play", "Play", menu, fire);
		// Opens the store on its Outfit page: menu hidden, store and Outfit shown, then Bank
		// hidden.
		Set(Nav(menu, "Store", "Store", menu, store, equip), false, bank);
		Nav(menu, "Reward", "Daily Reward", menu, reward);
		Nav(menu, "Challenges", "Daily Challenges", menu, challenges);
		GameObject wearing = P("Wearing", menu);
		// Each slot button on the menu hides menu, Bank and Outfit, sets its category while Outfit
		// is hidden, then shows the store and Outfit.
		foreach ((string name, InventoryCategory category, UnityAction show) in categories)
		{
			Button b = Set(Btn(wearing, name, "-"), false, menu, bank, equip);
			// The "-" label is only the button's starting text; the EquippedItemButton is given
			// the slot's category.
			Add<EquippedItemButton>(b.gameObject).category = category;
			b.onClick.AddPersistentListener(show);
			Set(b, true, store, equip);
		}

		FireScreen launch = Add<FireScreen>(fire);
		FireScreenAudio audio = Add<FireScreenAudio>(fire);
		// The ambience loops in the default group 0; the whoosh plays in group 1.
		audio.onStartClips = new[] { new Audio.AudioGroupClip { clip = Clip("street_ambience"), loops = true } };
		audio.onFireClips = new[] { new Audio.AudioGroupClip { clip = Clip("whoosh"), group = 1 } };
		// Energy stays shown on the fire screen; the four state panels start hidden.
		GameObject energy = P("Energy", fire), tutorial = P("Tutorial", fire, false), ready = P("Ready", fire, false),
			flying = P("Flying", fire, false), recover = P("NoEnergy", fire, false);
		launch.powerDisplay = Add<PowerDisplay>(energy);
		launch.powerDisplay.valueText = Label(energy, "Value", "");
		launch.summaryScreen = summary;
		// Each state turns its own panel on and the other three off, so exactly one state panel
		// shows after any one of them is applied.
		launch.tutorialState = State(tutorial, ready, flying, recover);
		launch.startState = State(ready, tutorial, flying, recover);
		launch.firedState = State(flying, tutorial, ready, recover);
		launch.recoverState = State(recover, tutorial, ready, flying);
		Label(tutorial, "Text", "Fire Carl into the street: the higher the floor he lands on, the more coins.");
		Btn(tutorial, "OK", "Got it", launch.SetStartState);
		Btn(ready, "Fire", "FIRE!", launch.SetFiredState);
		// Back hides the whole fire screen, not only the ready panel.
		Nav(ready, "Back", "Back", fire, menu);
		Label(flying, "Text", "Carl is flying...");
		NoEnergyLeftWidget widget = Add<NoEnergyLeftWidget>(recover);
		widget.rootScreen = fire;
		widget.storeScreen = shop;
		// When energy comes back, the power display refreshes first and then the screen returns to
		// its start state.
		widget.onSomeHealthRecovered = new UnityEvent();
		widget.onSomeHealthRecovered.AddPersistentListener(launch.powerDisplay.ForceValueUpdate);
		widget.onSomeHealthRecovered.AddPersistentListener(launch.SetStartState);
		Label(recover, "Text", "Out of energy!");
		Btn(recover, "BuyEnergy", "+1 energy for 1 buck", widget.BuyPotion);
		Btn(recover, "WatchAd", "+1 energy for watching an ad", widget.WatchAd);
		Nav(recover, "Back", "Back", fire, menu);

		Cheats cheats = Add<Cheats>(ui);
		cheats.cheats = new[] { new Cheats.Cheat { input = "jackpot", onEntered = new Cheats.CheatActivatedEvent() } };
		// The cheat whose input is jackpot calls FireScreen.Cheat when it is entered.
		cheats.cheats[0].onEntered.AddPersistentListener(launch.Cheat);

		Label(summary, "Title", "Round over!");
		Nav(summary, "Again", "Fire again", summary, fire);
		Nav(summary, "Menu", "Menu", summary, menu);

		// Each tab hides the other page first, then shows its own.
		Set(Btn(store, "OutfitTab", "Outfit"), false, bank).onClick.AddPersistentListener(equip.SetActive, true);
		Set(Btn(store, "BankTab", "Bank"), false, equip).onClick.AddPersistentListener(bank.SetActive, true);
		Nav(store, "Back", "Back", store, menu);
		GameObject tabs = P("Categories", equip);
		// Category tabs hide Outfit, switch the category, then show Outfit again, so the page is
		// off while the category changes and on afterwards.
		foreach ((string name, InventoryCategory category, UnityAction show) in categories)
		{
			Button b = Set(Btn(tabs, name, name), false, equip);
			b.onClick.AddPersistentListener(show);
			Set(b, true, equip);
		}
		outfit.contentTf = P("Items", equip).transform;
		outfit.itemButtonPrefab = ItemButtonPrefab();
		// The preview's display point is the Podium, at x 200 inside Outfit.
		Add<CharacterDisplay>(P("Preview", equip)).displayPoint = At(P("Podium", equip), 200, 0, 0).transform;
		BankScreen vault = Add<BankScreen>(bank);
		// 1 buck buys 100 coins and 5 bucks buy 600, so the larger pack gives 120 coins per buck.
		vault.bucksForCoins = new[] { new BankScreen.BucksForCoinsEntry { buckCost = 1, coinsRecieved = 100 }, new BankScreen.BucksForCoinsEntry { buckCost = 5, coinsRecieved = 600 } };
		vault.gridDisplay = P("Packs", bank).transform;
		vault.buttonPrefab = BankButtonPrefab();
		// The purchase panel starts hidden with a fixed Purchasing text.
		vault.purchaseDialog = P("Purchasing", bank, false);
		Label(vault.purchaseDialog, "Text", "Purchasing...");

		DailyRewardScreen daily = Add<DailyRewardScreen>(reward);
		Label(reward, "Title", "Daily Reward");
		daily.countDown = Label(reward, "NextRewardIn", "");
		// The Claimed mark starts hidden.
		daily.mark = P("Claimed", reward, false);
		Label(daily.mark, "Text", "Today's reward is claimed.");
		Nav(reward, "Back", "Back", reward, menu);

		Label(challenges, "Title", "Daily Challenges");
		DailyChallengesScreen today = Add<DailyChallengesScreen>(challenges);
		today.countDown = Label(challenges, "NewChallengesIn", "");
		// The row order Easy, Medium, Hard sets indexes 0 to 2 in the three label arrays, which
		// therefore stay aligned row by row.
		GameObject[] rows = { P("Easy", challenges), P("Medium", challenges), P("Hard", challenges) };
		today.challengeNames = System.Array.ConvertAll(rows, r => Label(r, "Name", ""));
		today.challengeDescriptions = System.Array.ConvertAll(rows, r => Label(r, "Description", ""));
		today.challengeProgress = System.Array.ConvertAll(rows, r => Label(r, "Progress", ""));
		Nav(challenges, "Back", "Back", challenges, menu);
		return m;
	}

	/// <summary>
	/// Turns on only the given panel and turns off every panel listed after it.
	/// </summary>
	static FireScreen.State State(GameObject on, params GameObject[] off) { return new FireScreen.State { turnOn = new[] { on }, turnOff = off }; }

	/// <summary>
	/// A template built without a parent, whose Button calls ItemButton.OnClicked;
	/// EquippedBackground starts hidden, and each group carries an empty Text child.
	/// </summary>
	static GameObject ItemButtonPrefab()
	{
		GameObject g = P("ItemButton");
		ItemButton item = Add<ItemButton>(g);
		Add<Button>(g).onClick.AddPersistentListener(item.OnClicked);
		item.normalBG = P("Background", g);
		item.equippedBG = P("EquippedBackground", g, false);
		item.icon = Add<Image>(P("Icon", g));
		item.coinsGroup = Group(g, "Coins");
		item.bucksGroup = Group(g, "Bucks");
		item.levelGroup = Group(g, "Level");
		item.ownedGroup = Group(g, "Owned");
		return g;
	}

	/// <summary>
	/// A named child that holds an empty Text child named Text.
	/// </summary>
	static GameObject Group(GameObject parent, string name) { GameObject g = P(name, parent); Label(g, "Text", ""); return g; }

	/// <summary>
	/// A template built without a parent, whose Button calls BankButton.BuyThing; the bucks and
	/// coins icons are objects with a text label rather than images.
	/// </summary>
	static GameObject BankButtonPrefab()
	{
		GameObject g = P("BankButton");
		BankButton pack = Add<BankButton>(g);
		Add<Button>(g).onClick.AddPersistentListener(pack.BuyThing);
		pack.realCostText = Label(g, "Price", "");
		pack.stuntBucksCostGroup = P("BucksPrice", g);
		pack.stuntBucksCostText = Label(pack.stuntBucksCostGroup, "Text", "");
		pack.valueText = Label(g, "Value", "");
		pack.buckImage = P("BucksIcon", g);
		Label(pack.buckImage, "Text", "bucks");
		pack.coinImage = P("CoinsIcon", g);
		Label(pack.coinImage, "Text", "coins");
		return g;
	}
}
