using UnityEngine;

/// <summary>
/// The store with its pages: the outfit (equip) page and the bank page.
/// </summary>
public class StoreScreen : MonoBehaviour
{
	public GameObject equipPage;
	public GameObject bankPage;

	/// <summary>
	/// Opens the store on its bank page.
	/// </summary>
	public void ShowBankStore()
	{
		gameObject.SetActive(true);
		equipPage.SetActive(false);
		bankPage.SetActive(true);
	}
}
