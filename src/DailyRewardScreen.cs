/*
 * On enable, starts a countdown coroutine that redraws the time to the next daily reward every
 * quarter second. It also starts a one-shot check that controls the mark; only the countdown is
 * stopped on disable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DailyRewardScreen : MonoBehaviour 
{
	private Coroutine _timerUpdate;
	public Text countDown;
	public GameObject mark;

	void Start () 
	{
	
	}

	void OnEnable()
	{
		_timerUpdate = StartCoroutine (UpdateTimer ());
		StartCoroutine (CheckReward ());
	}

	void OnDisable()
	{
		StopCoroutine (_timerUpdate);
	}

	IEnumerator CheckReward()
	{
		// Waits a short delay before asking the inventory for a reward.
		yield return new WaitForSeconds (0.25f);

		DailyRewardsStorage.DailyRewardData nextReward = MobileGame.Instance.playerInventory.CheckForReward ();

		// A null result shows the mark; a pending reward hides it for five seconds, after which it
		// is shown again regardless.
		if (nextReward == null) {
			mark.SetActive (true);
		} else {
			mark.SetActive(false);
		}

		yield return new WaitForSeconds (5f);

		mark.SetActive (true);
	}

	IEnumerator UpdateTimer()
	{
		while (true) 
		{
            // Until the storage instance exists, the loop yields with a zero wait and checks
            // again.
            if(DailyRewardsStorage.Instance != null)
            { 
			System.TimeSpan timeLeft = DailyRewardsStorage.Instance.CurrTimeUntilNextReward();
			countDown.text = ((int)timeLeft.TotalHours).ToString("D2") + ':' 
							 + timeLeft.Minutes.ToString("D2") + ':' 
							 + timeLeft.Seconds.ToString("D2");
			
			yield return new WaitForSeconds(0.25f);
            }

            else { yield return new WaitForSeconds(0f); }
		}
	}
}
