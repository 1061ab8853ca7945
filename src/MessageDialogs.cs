using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's message and confirmation dialog. Sits on an active object and shows or hides its
/// dialog panel; each button hides the panel, then runs its action.
/// </summary>
public class MessageDialogs : MonoBehaviour
{
	public GameObject dialog;
	public Text titleText;
	public Text messageText;
	public Button yesButton;
	public Button noButton;

	private static MessageDialogs _instance = null;

	private Action _onYes;
	private Action _onNo;

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Debug.LogWarning("Attempting to create a second MessageDialogs, destroying new one.");
			Destroy(this);
			return;
		}

		_instance = this;
		yesButton.onClick.AddListener(OnYesPressed);
		noButton.onClick.AddListener(OnNoPressed);
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	public static void ShowMessageDialog(string title, string message, string buttonText, Action onButton)
	{
		Show(title, message, buttonText, onButton, null, null);
	}

	public static void ShowConfirmationDialog(string title, string message, string yesText, Action onYes, string noText, Action onNo)
	{
		Show(title, message, yesText, onYes, noText, onNo);
	}

	/// <summary>
	/// A null noText shows the yes button alone. Each Show replaces the earlier actions.
	/// </summary>
	private static void Show(string title, string message, string yesText, Action onYes, string noText, Action onNo)
	{
		if (_instance == null)
		{
			Debug.LogWarning("No MessageDialogs in the scene to show: " + title);
			return;
		}

		MessageDialogs d = _instance;
		d._onYes = onYes;
		d._onNo = onNo;
		d.dialog.SetActive(true);
		d.noButton.gameObject.SetActive(noText != null);
		d.titleText.text = title;
		d.messageText.text = message;
		d.yesButton.GetComponentInChildren<Text>().text = yesText;
		if (noText != null)
			d.noButton.GetComponentInChildren<Text>().text = noText;
	}

	public void OnYesPressed()
	{
		Close(_onYes);
	}

	public void OnNoPressed()
	{
		Close(_onNo);
	}

	/// <summary>
	/// Hides first, so an action may show another dialog. A press while hidden does nothing.
	/// </summary>
	private void Close(Action action)
	{
		if (!dialog.activeSelf)
			return;

		dialog.SetActive(false);
		if (action != null)
			action();
	}
}
