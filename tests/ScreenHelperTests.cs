/*
 * Exercises small UI and activation components through their public calls. Covered are the shared
 * message dialog, the item-unlocked notice, the frame-rate label, objects that switch other
 * objects on their own activation, and leaving the menu, which refreshes ticket signs and the
 * lowest score from ArcadeConfig.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenHelperTests : Scene
{
	// Set up inactive, then activated, as a scene loads: Awake and OnEnable see the fields.
	static T Build<T>(string name, Action<T> setup) where T : Component
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		T c = g.AddComponent<T>();
		setup(c);
		g.SetActive(true);
		return c;
	}

	/// <summary>
	/// The child is created at the root and then reparented, so lookups such as
	/// GetComponentInChildren on the parent find it.
	/// </summary>
	static T Child<T>(string name, Component parent) where T : Component
	{
		T c = new GameObject(name).AddComponent<T>();
		c.transform.SetParent(parent.transform);
		return c;
	}

	[Fact]
	public void MessageDialogHidesBeforeRunningTheActionOfTheButtonPressed()
	{
		string log = "";
		MessageDialogs dialogs = Build<MessageDialogs>("Dialogs", d =>
		{
			d.dialog = new GameObject("Panel");
			d.titleText = Child<Text>("Title", d.dialog.transform);
			d.messageText = Child<Text>("Message", d.dialog.transform);
			d.yesButton = Child<Button>("Yes", d.dialog.transform);
			d.noButton = Child<Button>("No", d.dialog.transform);
			Child<Text>("Label", d.yesButton);
			Child<Text>("Label", d.noButton);
		});
		// ShowMessageDialog is static and must reach the MessageDialogs built above; a one-button
		// dialog leaves No hidden.
		MessageDialogs.ShowMessageDialog("Saved", "All done", "OK", () => log += "ok ");
		Assert.True(dialogs.dialog.activeSelf && !dialogs.noButton.gameObject.activeSelf);
		Assert.Equal("Saved All done OK", dialogs.titleText.text + " " + dialogs.messageText.text + " " + dialogs.yesButton.GetComponentInChildren<Text>().text);
		// Pressing Yes twice logs only once, because the first press hides the dialog and the
		// action does not run again.
		dialogs.yesButton.onClick.Invoke();
		dialogs.yesButton.onClick.Invoke();
		Assert.Equal("ok ", log);
		Assert.False(dialogs.dialog.activeSelf);

		// The No action opens another dialog from inside the click handler. Because the dialog
		// hides before the action runs, the new dialog stays visible instead of being closed.
		MessageDialogs.ShowConfirmationDialog("Quit?", "Sure?", "Yes", () => log += "yes ", "No", () => MessageDialogs.ShowMessageDialog("Stay", "", "OK", null));
		Assert.Equal("No", dialogs.noButton.GetComponentInChildren<Text>().text);
		dialogs.noButton.onClick.Invoke();
		Assert.True(dialogs.dialog.activeSelf);
		Assert.Equal("Stay", dialogs.titleText.text);
		// Yes was never pressed on the confirmation, so the log still holds only the first ok.
		Assert.Equal("ok ", log);
	}

	[Fact]
	public void ItemUnlockedOkayRunsTheLatestActionOnceThenHides()
	{
		ItemUnlockedDialog dialog = Add<ItemUnlockedDialog>("Unlocked");
		dialog.noticeText = Child<Text>("Notice", dialog);
		dialog.image = Child<Image>("Icon", dialog);
		Button ok = Child<Button>("OK", dialog);
		// The dialog is deactivated after its children are attached, so Show has to reactivate it.
		dialog.gameObject.SetActive(false);
		int first = 0, second = 0;
		Sprite gloves = new Sprite();

		dialog.Show("Gloves unlocked", null, () => first++);
		// A second Show before OK replaces the first call's text, sprite and action, so only the
		// second counter can change.
		dialog.Show("Boxing gloves unlocked", gloves, () => second++);
		Engine.Frame();
		ok.onClick.Invoke();
		ok.onClick.Invoke();
		Assert.Equal((0, 1), (first, second));
		Assert.False(dialog.gameObject.activeSelf);
		Assert.Equal("Boxing gloves unlocked", dialog.noticeText.text);
		Assert.Same(gloves, dialog.image.sprite);
	}

	[Fact]
	public void FpsDisplayShowsTheFrameTimeAndRate()
	{
		Text fps = Add<FPSDisplay>("FPS").gameObject.AddComponent<Text>();
		Engine.Frame();
		// The label pairs the frame time with its reciprocal: 1000 / 300 gives about 3.3 ms.
		Assert.Equal("3.3 ms (300 fps)", fps.text);
	}

	[Fact]
	public void ActivationListsFollowTheActivationOfTheirObject()
	{
		GameObject a = new GameObject("A"), b = new GameObject("B"), both = new GameObject("Both");
		a.SetActive(false);
		// Null entries are skipped. Both appears in both lists and ends inactive, so deactivation
		// is applied after activation.
		Build<ActivateOnActivate>("Menu", m => { m.activate = new[] { a, null, both }; m.deactivate = new[] { b, both }; });
		Assert.True(a.activeSelf);
		Assert.False(b.activeSelf || both.activeSelf);

		ChangeActivationOnActivation change = Build<ChangeActivationOnActivation>("Panel", c =>
		{
			c.activateOnActivate = new[] { b };
			c.deactivateOnActivate = new[] { a };
			c.activateOnDeactivate = new[] { a, null };
			c.deactivateOnDeactivate = new[] { b };
		});
		Assert.True(b.activeSelf && !a.activeSelf);
		// Deactivating the panel runs its OnDeactivate lists, which swaps a and b back.
		change.gameObject.SetActive(false);
		Assert.True(a.activeSelf && !b.activeSelf);

		ShowInitialScreen loader = Add<ShowInitialScreen>("Loader");
		loader.initialScreen = new GameObject("Title");
		loader.initialScreen.SetActive(false);
		loader.Show();
		Engine.Frame();
		Assert.True(loader.initialScreen.activeSelf);
		// A destroyed Unity object compares equal to null, so this shows the loader removed itself
		// after showing the screen.
		Assert.True(loader == null);
	}

	[Fact]
	public void LeavingTheMenuRefreshesScoresAndTicketsFromTheConfig()
	{
		ArcadeConfig config = Add<ArcadeConfig>("Config");
		config.configValues = new[] { Value("AlleyValue", 10), Value("BonusBuildingValue", 500), Value("Tickets", 3) };
		GameScore score = config.gameObject.AddComponent<GameScore>();
		TextMesh tickets = Add<TextMesh>("Tickets"), missing = Add<TextMesh>("Missing");
		Build<UpdateTicketTextMesh>("TicketSign", u => { u.configName = "Tickets"; u.textObject = tickets; });
		// OldSign names a config value that is absent, and its text falls back to 0.
		Build<UpdateTicketTextMesh>("OldSign", u => { u.configName = "Gone"; u.textObject = missing; });
		GameObject menu = Add<MenuStateEvent>("Menu").gameObject;
		Engine.Frame();
		// lowestScore is taken from AlleyValue.
		Assert.Equal(("3", "0", 10), (tickets.text, missing.text, score.lowestScore));

		config.configValues = new[] { Value("AlleyValue", 20), Value("BonusBuildingValue", 500), Value("Tickets", 5) };
		// The config is changed before deactivation, so the new 5 and 20 only appear if leaving
		// the menu rereads it.
		menu.SetActive(false);
		Assert.Equal(("5", 20), (tickets.text, score.lowestScore));
	}

	static ArcadeConfig.ConfigValue Value(string name, int value) { return new ArcadeConfig.ConfigValue { name = name, value = value }; }
}
