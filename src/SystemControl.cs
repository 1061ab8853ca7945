using UnityEngine;

/// <summary>
/// Scene singleton that owns both board controllers and is the entry point for tickets, credits,
/// buttons and lights.
/// </summary>
public class SystemControl : MonoBehaviour {
    /// 
    /// Public singleton accessor
    /// 
    public static SystemControl Instance
    {
        get
        {
            return _instance;
        }
    }

	// Singleton instance variable
    static SystemControl _instance = null;

	// Error flag
	bool errorInSystem = false;

	// DOOR BOARD CONTROL
	DoorboardControl doorBoard;

	// LIGHT BOARD CONTROL
	LightboardControl lightBoard;
		
	public void Awake( )
	{
		//if the _system exists when trying to create another instance, destroy this system, only keep the first
		if ( _instance != null && _instance != this )
		{
			Debug.Log( "Attempting to create a second instance of the SystemControl, destroying." );
			// Returning here keeps a second instance from starting its own board threads on the
			// same devices.
			Destroy( this );
			return;	
		}

		_instance = this;

		// Create a door board class for communication to the door boards
		// also assumes 1 door board

		// DOOR BOARD CONTROL
		doorBoard = new DoorboardControl();
		if( doorBoard != null )
		{
			// Door number 0 maps to /dev/DoorBoard1 and starts that board's thread.
			doorBoard.Init( 0 );  // create the singleton object for board interface on device 0
		}
		else
		{
			  Debug.Log("Error creating door board controller");
			  errorInSystem = true;
		}
			
		// LIGHT BOARD CONTROL
	    lightBoard = new LightboardControl();
	    if( lightBoard != null )
		{
	    	// Starts the thread that polls /dev/CCPlunger.
	    	lightBoard.Init( );  // create the object for the light board interface
		}
	
		else
		{
			  Debug.Log("Error creating light board controller!");
			  errorInSystem = true;
		}
		
	} // Awake()

	void OnDestroy( )
	{
		if( doorBoard != null )
			doorBoard.Quit( );
		if( lightBoard != null )
			lightBoard.Quit( );
	}


	public bool isCannonFired()
	{
		// While errorInSystem is set, door and plunger calls do nothing and queries return false,
		// 0 or Unknown.
		if( errorInSystem == true )
			return false;

		return lightBoard.cannonFired( );
	}

	//
	// DOOR BOARD CALLS
	//

	public void clearTickets( uint player = 0)
	{
		if( errorInSystem == true )
			return;

		doorBoard.clearTickets();
	}
	
	public void issueTickets( int amount, uint player = 0)
	{
		if( errorInSystem == true )
			return;

		doorBoard.issueTickets( amount );
	}

	public int returnTickets( uint player = 0)
	{
		if( errorInSystem == true )
			return 0;

		return doorBoard.returnTickets();
	}	
	
	public void subtractCredits( uint numberOfCredits, uint player = 0)
	{
		if( errorInSystem == true )
			return;

		doorBoard.subtractCredits( numberOfCredits );
	}

	public int returnCredits( uint player = 0 )
	{
		if( errorInSystem == true )
			return 0;

		return doorBoard.returnCredits();
	}

	public void clearCredits( uint player = 0)
	{
		if( errorInSystem == true )
			return;

		doorBoard.clearCredits();
	}

	public bool isMenuButtonPressed()
	{
		if( errorInSystem == true )
			return false;

		return doorBoard.isMenuButtonPressed();
	}

	public bool isMenuSelectButtonPressed()
	{
		if( errorInSystem == true )
			return false;

		return doorBoard.isMenuSelectButtonPressed();
	}
	
	public string getSoftwareVersion()
	{
		// Reports the door board's version string, not the light board's.
		if( errorInSystem == true )
			return( "Unknown" );

		return ( doorBoard.returnVersionString() );
	}

	//
	// LIGHT BOARD CALLS
	//
	
	public bool flashMonitorLights()
	{
	
		short lightSignal = lightBoard.monitorFrameLightFlash();  // toggle the current light state  
		return true;
	}

	public bool setLightsAttractState()
	{
		lightBoard.setAttractState();
		return true;
	}

	public bool setLightsPlayingState()
	{
		lightBoard.setPlayingState();
		return true;
	}

	public bool setLightsGameOverState()
	{
		lightBoard.setGameOverState();
		return true;
	}

	public bool setLightsWinnerState()
	{
		lightBoard.setWinnerState();
		return true;
	}

	public bool setLightsJackpotState()
	{
		lightBoard.setJackpotState();
		return true;
	}

	public bool setLightsLaunchedState()
	{
		lightBoard.setPlayerLaunchedState();
		return true;
	}
}
