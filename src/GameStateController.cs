using UnityEngine;

/// <summary>
/// Keeps at most one entry of allStates active. It switches either at once or after a delay counted
/// down in Update.
/// </summary>
public class GameStateController : MonoBehaviour {

    static GameStateController instance = null;
	public GameStateBase[] allStates = null;


	// State to change to, set through changeGameState().
	private GameStateBase nextState = null;

	// Initial state when starting the application
	public GameStateBase startState = null;

	private float delayBeforeChange = 0;
	private float elapsedTime = 0;
	/// <summary>
	/// True when no delayed change is pending. Starting true means Update does nothing until
	/// changeGameState(state, delay) is called.
	/// </summary>
	private bool stateChanged = true; 

    /// 
    /// Public singleton accessor
    /// 
    public static GameStateController Instance
    {
        get
        {
            return instance;
        }
    }

	/// 
	/// Awake function to insure only one of these controllers exists in the scene.
	/// 
	void Awake()
	{
		// If an instance of this class already exists when trying to create another instance, 
		// destroy this one, only keep the first.
		if ( instance != null && instance != this )
		{
			// Destroy(this) removes only this component and leaves its game object in place.
			Destroy( this );
			return;	
		}

		instance = this;
	}

    /// 
    /// Start function.  Changes game state to the initial start state.
    /// 
    void Start ()
	{
		// change the default state
		changeGameState( startState );
	}
	
	/// 
	/// Called at every interval to check to see if a state change has been initiated.
	/// If so, disable the current state, and activate the next state.
	/// 
	void Update () 
	{
		if ( stateChanged == false )
		{
			// update how much time has elapsed from the last update call
			elapsedTime += Time.deltaTime;

			// If the elapsed time has passed the commanded time, do the state change
			if ( elapsedTime >= delayBeforeChange )
			{
				// Change state
				changeGameState( nextState );

				// Signal that change has occurred
				stateChanged = true;
			}
		}
	}

	/// 
	/// Reset all states by toggling them inactive
	/// 
	private void resetAllStates()
	{
		// Null entries are skipped, so gaps in the array are allowed.
		for( int i = 0; i < allStates.Length; i++ )
		{
			// If found valid state, toggle it inactive
			if ( allStates[ i ] != null )
				allStates[ i ].ToggleStateOff();
		}
	}

	/// 
	/// Schedules a change to the given state after the given delay.
	/// 
	public void changeGameState( GameStateBase ns, float delay )
	{
		// If current state is not the same as the next state, reset all states to inactive, and required the new state to activate
		// after the commanded delay has elapsed.
		if ( this.nextState != ns )
		{
			// If current state is not the same as the next state, perform the state change
			this.nextState = ns;

			// Set state change criteria
			this.delayBeforeChange = delay;
			this.elapsedTime = 0;
			this.stateChanged = false; 

			// Begin the state change process next update when elapsedTime >= delayBeforeChange == true
		}
	}

	/// 
	/// Immediately deactivates all states and activates the given one.
	/// 
	public void changeGameState( GameStateBase state )
	{
		// Reset all states to inactive
		resetAllStates();

		// Determine if the passed in state is valid, and if so toggle it active.
		if ( state != null )
		{
			// Recording the shown state here makes a later delayed request for that same state a
			// no-op.
			nextState = state;
			state.ToggleStateOn();
		}

	}

}
