/*
 * Shows the credit and tickets texts when the menu system is exited and hides them when it is
 * entered, through MenuStateEvent's static events. It also runs a coroutine that waits in 5-second
 * steps until the application quits.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SystemUpdate : MonoBehaviour
{
	public Text ticketsOwed;
	public Text creditMessage;

	WaitForSeconds systemUpdateTime = new WaitForSeconds( 5f );
	bool keepUpdating = true;

	void Start ()
	{
		// launch the constant tasks
		StartCoroutine( constantSystemUpdate() );
	}

	/// <summary>
	/// These subscriptions pair with OnDisable, so a disabled component is not left attached to the
	/// static events.
	/// </summary>
	void OnEnable()
	{	
		MenuStateEvent.menuSystemExit += enableSwipeCardState;
		MenuStateEvent.menuSystemEnter += disableSwipeCardState;
	}

	void OnDisable()
	{
		MenuStateEvent.menuSystemExit -= enableSwipeCardState;	
		MenuStateEvent.menuSystemEnter -= disableSwipeCardState;
	}
	
	void enableSwipeCardState()
	{
		creditMessage.enabled = true;
		ticketsOwed.enabled = true;
	}

	void disableSwipeCardState()
	{
		creditMessage.enabled = false;
		ticketsOwed.enabled = false;
	}

	IEnumerator constantSystemUpdate()
	{
		// kick it off with a delay
		yield return systemUpdateTime;
		
		// keep iterating
		while( keepUpdating )
		{
			// wait for time duration
			yield return systemUpdateTime;
		}

		yield return null;
	}
	
	void OnApplicationQuit()
	{
		// stop iterating
		keepUpdating = false;
	}
	
}
