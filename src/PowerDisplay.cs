using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's energy as "current/max" in whole points.
/// </summary>
public class PowerDisplay : MonoBehaviour
{
	public Text valueText;

	public void ForceValueUpdate()
	{
		PlayerInventory inv = MobileGame.Instance.playerInventory;
		valueText.text = Mathf.FloorToInt(inv.CurrentStamina) + "/" + Mathf.FloorToInt(inv.MaxStamina);
	}
}
