/*
 * Runs the launch screen through four State presets, each listing objects to switch on or off.
 * Enabling restores stamina and picks a preset: the tutorial on first run, recovery when stamina
 * is below 1, otherwise start. It also begins bird spawning. SetFiredState spends one stamina,
 * fires, and waits for ROUND_FINISHED to swap to the summary screen. SetState is throttled, so
 * once a state applies, further changes are ignored for 0.75 seconds.
 */
using UnityEngine;
using System.Collections;

public class FireScreen : MonoBehaviour {

	[System.Serializable]
	public class State
	{
		public GameObject[] turnOn;
		public GameObject[] turnOff;
	}

	public State tutorialState;
	public State startState;
	public State firedState;
	public State recoverState;

	public GameObject summaryScreen;
	public PowerDisplay powerDisplay;

    private const string SHOW_TUTORIAL_ID = "SHOW_TUTORIAL";

	/// <summary>
	/// Cleared by SetState and restored by TransitionDelay; forcing it true on enable lets the
	/// first state always apply.
	/// </summary>
	private bool _allowTransition;
	private Coroutine _transitionCort;

	void OnEnable() {
		var state = Random.state; // prevent crash

		// Ensure the player can always get at least one more shot.
		MobileGame.Instance.playerInventory.RecoverStamina ();

        _allowTransition = true;

        // The flag is written before the tutorial shows, so it appears only once for this
        // PlayerPrefs store.
        if(PlayerPrefs.GetInt(SHOW_TUTORIAL_ID, 0) == 0)
        {
            PlayerPrefs.SetInt(SHOW_TUTORIAL_ID, 1);
			SetState (tutorialState);
        }
        else if(MobileGame.Instance.playerInventory.CurrentStamina < 1)
        {
            // Stat's too low to fire. Have player replenish it.
            SetState(recoverState);
        }
        else
        {
    		SetState (startState);
        }

		powerDisplay.ForceValueUpdate ();

		if (BirdController.Instance != null) {
			BirdController.Instance.StartSpawningBirds();
		}
	}
	
	IEnumerator TransitionDelay()
	{
		yield return new WaitForSeconds (0.75f);
		_allowTransition = true;
	}

	void OnDisable ()
	{
		if (BirdController.Instance != null) {
			BirdController.Instance.StopSpawningBirds();
		}
		StopCoroutine (_transitionCort);
	}

	public void SetStartState()
	{
		SetState (startState);
	}

	public void SetFiredState()
	{
		// Presses during the 0.75 second window are ignored, so a quick double tap cannot spend
		// stamina twice.
		if (!_allowTransition) {
			return;
		
		}

		MobileGame.Instance.ClearCurrencyGains ();
		// Only a successful one-stamina spend leads to the shot.
		if (MobileGame.Instance.playerInventory.AttemptToSpendStamina (1f))
		{
			MobileGame.Instance.ClearCurrencyGains ();
			powerDisplay.ForceValueUpdate ();
			SetState (firedState);
			MobileGame.Instance.Fire ();

			// The handler is added per shot and removed in RoundFinished, so each shot yields one
			// summary.
			Dispatcher.RecordMessageHandler (Dispatcher.Messages.ROUND_FINISHED, RoundFinished);
		} else if (MobileGame.Instance.playerInventory.Bucks >= 1){
            MessageDialogs.ShowConfirmationDialog("Not Enough Energy",
                                              "You don't have enough energy left.\nDo you want purchase more energy?",
                                              "Yes", null, "No", null);
		}
        else
        {
            MessageDialogs.ShowMessageDialog("Not Enough Energy",
                                              "You don't have enough energy left.\nTry again later.",
                                              "OK", null);
        }
	}

	void RoundFinished (Dispatcher.Messages message, object data)
	{
		Dispatcher.EraseMessageHandler (Dispatcher.Messages.ROUND_FINISHED, RoundFinished);
		MobileGame.Instance.ResetCannon ();
		summaryScreen.SetActive (true);
		// Hiding this screen runs OnDisable, which stops bird spawning.
		gameObject.SetActive (false);
	}

	public void SetState(State newState)
	{

		if (!_allowTransition) {
			return;
		}

		_allowTransition = false;
		// The handle is kept so OnDisable can stop the delay.
		_transitionCort = StartCoroutine (TransitionDelay ());

		// turnOn runs before turnOff, so an object in both lists ends up off; null entries are
		// skipped.
		foreach (GameObject g in newState.turnOn)
		{
			if(g == null)
			{
				continue;
			}
			
			g.SetActive (true);
		}
		
		foreach (GameObject g in newState.turnOff)
		{
			if(g == null)
			{
				continue;
			}
			
			g.SetActive (false);
		}
	}

    /// <summary>
    /// Moves the Player-tagged object onto the scoring trigger with the highest configured value;
    /// on ties, the first one found wins.
    /// </summary>
    public void Cheat()
    {
        GameObject ragdoll = GameObject.FindGameObjectWithTag("Player");
        
        if (ragdoll == null) { return; }

        ScoringTrigger[] triggers = FindObjectsOfType<ScoringTrigger>();
        Transform maxg = null;
        int maxValue = int.MinValue;
        for(int i = 0; i < triggers.Length; i++)
        {
            int currvalue = ArcadeConfig.Instance.GetValue(triggers[i].configName).value;
            if(currvalue > maxValue)
            {
                maxValue = currvalue;
                maxg = triggers[i].transform;
            }
        }

        if (maxg == null) { return; }

        ragdoll.transform.position = maxg.position;
        
        // Only direct children are zeroed, then every rigidbody's velocity is cleared so the
        // ragdoll settles there.
        for(int i = 0; i < ragdoll.transform.childCount; i++)
        {
            Transform ch = ragdoll.transform.GetChild(i);
            ch.localPosition = Vector3.zero;
        }
        
        Rigidbody[] rgbs = ragdoll.GetComponentsInChildren<Rigidbody>();
        foreach(Rigidbody rb in rgbs)
        {
            rb.velocity = Vector3.zero;
        }
    }
}
