/*
 * Shows the assigned screen once, then removes this component.
 */
using UnityEngine;

public class ShowInitialScreen : MonoBehaviour
{
	public GameObject initialScreen;

	public void Show()
	{
		initialScreen.SetActive(true);
		Destroy(this);
	}

}
