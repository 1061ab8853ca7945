using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Shows the user whether they've hit the alley.
/// </summary>
public class ShowAlleyValue : MonoBehaviour
{
	// Either Text objects attached to the HUD
	private GameObject goTicketText;
	private GameObject goRemptionText;
	private Text ticketText;
	private Text redemptionText;
	private Color adjustedColor;
	
	public AudioClip crowdSound;

	// Triggered flag
	private bool triggeredEvent = false;
	
	/// <summary>
	/// Init the component
	/// </summary>
	private void Awake()
	{
		// Setup text
		goTicketText = GameObject.Find("PlayingCanvas/TicketText");
		goRemptionText = GameObject.Find("PlayingCanvas/RedemptionTypeText");
		
		// Get values
		ticketText = goTicketText.GetComponent<Text>();
		redemptionText = goRemptionText.GetComponent<Text>();
		
		// Modify color
		adjustedColor = ticketText.color;
	}
	
	/// <summary>
	/// Get called every time this object is enabled.
	/// </summary>
	private void OnEnable()
	{
		// Re-arming on enable lets a pooled or reused alley show the winnings again after being
		// switched back on.
		triggeredEvent = false;
	}
	
	/// <summary>
	/// Get called every time this object is disabled.
	/// </summary>
	private void OnDisable()
	{
		// Hides the HUD texts whenever this alley goes away so stale winnings don't stay on
		// screen.
		goTicketText.SetActive(false);
		goRemptionText.SetActive(false);
	}
	
	/// <summary>
	/// Detection of the player collider.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	private void OnTriggerEnter(Collider other)
	{
		// Check for flag
		if (triggeredEvent)
		{
			return;
		}
		
		// Set flag and alpha
		triggeredEvent = true;
		// Alpha restarts at zero each trigger so the coroutine fades from fully transparent; both
		// texts share one colour so they fade in step.
		adjustedColor.a = 0.0f;
		ticketText.color = adjustedColor;
		redemptionText.color = adjustedColor;
		
		// Enable text values
		goTicketText.SetActive(true);
		goRemptionText.SetActive(true);

		Audio.Instance.PlayClip(crowdSound);
		
		// Start transitions
		StartCoroutine(fadeInTicketWinnings());
	}
	
	private IEnumerator fadeInTicketWinnings()
	{
		// At 0.5 per second the fade takes about two seconds to reach full alpha, e.g. 60 fps adds
		// roughly 0.0083 per frame.
		while (adjustedColor.a < 1.0f)
		{
			adjustedColor.a += (0.5f * Time.deltaTime);
			if (adjustedColor.a > 1.0f)
			{
				// Don't go above 1.0
				adjustedColor.a = 1.0f;
			}
			
			ticketText.color = adjustedColor;
			redemptionText.color = adjustedColor;
			
			yield return null;
		}
	}
}
