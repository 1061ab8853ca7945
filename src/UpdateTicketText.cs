/*
 * Calls updateValue both when it starts and every time it is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateTicketText : MonoBehaviour
{
	public Text _textObject;
	public string _configName;

	void Start()
	{
		updateValue();
	}

	void OnEnable()
	{
		updateValue();
	}

	public void updateValue()
	{
	}

}
