using UnityEngine;
using UnityEngine.Advertisements;

/// 
/// The base of all game state objects.  Game state objects are responsible for any views needed in that state... Please
/// put any common information that needs to run on the states, in the state base.
/// 
public class GameStateBase : MonoBehaviour
{

	/// <summary>
	/// Not read or written by any code in this base class.
	/// </summary>
	protected bool initFlag=false;

	/// 
	/// Awake hook for derived states.
	/// 
	protected virtual void Awake()
	{
	}

	/// 
	/// Start hook for derived states.
	/// 
	protected virtual void Start ()
	{	
	}

	/// 
	/// Toggle state on.  Activates the game object of this state.
	/// 
	public void ToggleStateOn()
	{
		// Activating the object runs OnEnable on its components, which is how a state shows its
		// views.
		gameObject.SetActive( true );
	}

	/// 
	/// Toggle state off.  Deactivates the game object of this state.
	/// 
	public void ToggleStateOff()
	{
		gameObject.SetActive( false );

	}

	/// <summary>
	/// Returns this component itself, typed as the base state.
	/// </summary>
	public GameStateBase returnState()
	{
		return this;
	}

}
