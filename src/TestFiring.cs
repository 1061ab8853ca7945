/*
 * Drives a test firing round: space fires the cannon, and a RAGDOLL_SPAWNED message carries the
 * spawned object. From that object it takes the child Rigidbody named watchedNode and watches it
 * until it comes to rest. GameScore then evaluates the landing, and one of three ending coroutines
 * runs: default, jackpot or celebration. Each ending finally sets GameScore.Instance.gameOver and
 * resets the camera layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestFiring : MonoBehaviour
{
	public CameraLayout cameraLayout;
	
	public string watchedNode;
	public Cannon cannon;
	
	private Rigidbody _watchedRB;
	
	private bool alreadyFired;
	
	public AudioClip landedOnBuildingSound;
	public AudioClip crowdApplauseSound;
	
	// FX
	public GameObject celebrationFXPrefab;
	public JackpotEnding jackpotEnding;
    
	private void OnEnable()
	{
		// The handler is registered only while enabled and erased in OnDisable, so a disabled
		// component ignores spawned ragdolls.
		Dispatcher.RecordMessageHandler(Dispatcher.Messages.RAGDOLL_SPAWNED, RagdollSpawned);
		
		alreadyFired = false;
	}
	
	private void OnDisable()
	{
		Dispatcher.EraseMessageHandler(Dispatcher.Messages.RAGDOLL_SPAWNED, RagdollSpawned);
	}
	
	private void Start()
	{
		// Clean-up is dispatched before respawn, so old configurables are cleared before new ones
		// appear.
		Dispatcher.Instance.DispatchMessage(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES);
		Dispatcher.Instance.DispatchMessage(Dispatcher.Messages.RESPAWN_CONFIGURABLES);
	}
	
	private void RagdollSpawned(Dispatcher.Messages messageID, object data)
	{
		// We need to get all active carls in the alley...
		GameObject carlsInAlley = (GameObject)data;
		// Wanted to be accurate and only get active rigid bodies, but Unity doesn't have a method like GetComponentsInChildren that has an includeType param
		Rigidbody[] rigidbodies = carlsInAlley.GetComponentsInChildren<Rigidbody>();
	
		// If several bodies share the watched name, the last one found wins; if none match,
		// _watchedRB keeps its earlier value.
		foreach (Rigidbody rigidbody in rigidbodies )
		{
			if (rigidbody.gameObject.name.Equals(watchedNode))
			{
				_watchedRB = rigidbody;
			}	
		}
	
		Debug.Log("Starting the ragdoll Spawned thingy...");
		StartCoroutine("WatchForBodyRest");
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			Fire();	
		}
	}
	
	public void Fire()
	{
		// While a watched body is set, space presses and Fire calls do nothing.
		if (_watchedRB != null)
		{
			return;
		}
		
		// Just fire!
		cannon.Fire();
	}
	
	/// <summary>
	/// Waits for a carl to rest on the ground, then evaluates the score.
	/// </summary>
	private System.Collections.IEnumerator WatchForBodyRest()
	{
		float totalTime = 0.0f;
		float deactivateDelay = 0.0f;
		
		do
		{
			// Speed above 0.2 (squared 0.04) resets the rest timer, but only during the first 25
			// seconds. The loop ends after eight untouched 0.25 s steps, so it waits for 2 seconds
			// of rest and returns by about 27 seconds at most.
			if (_watchedRB.velocity.sqrMagnitude > 0.04f && totalTime < 25.0f)
			{
				deactivateDelay = 0.0f;
			}
			
			yield return new WaitForSeconds(0.25f);
			totalTime += 0.25f;
			deactivateDelay += 0.25f;
		}
		while (deactivateDelay < 2.0f);

		// Scores are evaluated first; the default flag is checked before jackpot, and anything
		// else takes the celebration path.
		GameScore.Instance.FindScore();
		 
		if (GameScore.Instance.GotDefaultScore)
		{
			 StartCoroutine(GotDefaultScore());
		}
		else if ( GameScore.Instance.GotJackpotScore)
		{
			StartCoroutine(GotJackpotScore());
		}
		else
		{
			StartCoroutine(GotCelebrationScore());
		}
	}
	
	private Vector3 GetRestPoint()
	{
		// The rest point sits 0.15 below the watched body.
		Vector3 bestPos = _watchedRB.position;
		
		bestPos.y -= 0.15F;
		
		return bestPos;
	}
	
	private void DestroyWatchedRB()
	{
		// Climbs to the top-most ancestor so the whole ragdoll is destroyed, not just the watched
		// bone.
		Transform parentTransform = _watchedRB.transform;
		while (parentTransform.parent != null)
		{
			parentTransform = parentTransform.parent;
		}
		
		Destroy(parentTransform.gameObject);
	}

	private IEnumerator GotJackpotScore()
	{
        DestroyWatchedRB();
		Audio.Instance.PlayClip(crowdApplauseSound);
		// The jackpot ending plays at the rest point for 40 seconds before it is stopped and the
		// round ends.
		jackpotEnding.StartPlaying(GetRestPoint());
		yield return new WaitForSeconds(40.0f);
		jackpotEnding.Stop();
		GameScore.Instance.gameOver = true;
		cameraLayout.ResetCameras();
    }
	
	private IEnumerator GotCelebrationScore()
	{
		// The rest point is read before the ragdoll is destroyed.
		Vector3 bestPos = GetRestPoint();

		Audio.Instance.PlayClip(crowdApplauseSound);
		Audio.Instance.PlayLoopingClip(landedOnBuildingSound);
		DestroyWatchedRB();
		Instantiate(celebrationFXPrefab, bestPos, Quaternion.identity);

		// Give a brief delay between the fx and the celebration object spawn
		yield return new WaitForSeconds(0.25f);

		// Spawn the celebration carl at the rest point
		GameObject celebration = CarlFactory.Instance.CreateACarl(CarlFactory.CarlType.Celebration, bestPos, Quaternion.Euler(0.0f, 180.0f, 0.0f), null);
		 
		float totalTime = 0.0f;
		// Twenty 0.25 s steps give about 5 seconds of celebration before the round ends.
		while (totalTime < 5.0f )
		{
			yield return new WaitForSeconds(0.25f);
			totalTime += 0.25f;
		}
			
		GameScore.Instance.gameOver = true;
		cameraLayout.ResetCameras();
	}
	
	private IEnumerator GotDefaultScore()
	{
		Debug.Log("Default Score...1");
	    AudioStorage.Instance.outroSounds.PlaySound();
    	// Reset the filters for some fun playing.
    	AudioStorage.Instance.outroSounds.ResetFilters();
    
		float totalTime = 0.0f;
		// Same 5-second wait as the celebration ending, then the round ends.
		while (totalTime < 5.0f )
		{
			yield return new WaitForSeconds(0.25f);
			totalTime += 0.25f;
		}
			
		GameScore.Instance.gameOver = true;
		cameraLayout.ResetCameras();
	}
}
