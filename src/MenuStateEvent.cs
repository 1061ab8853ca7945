using UnityEngine;

/// 
/// Class that simply invokes an event when the game object that this script is attached
/// to is enabled, and when it is disabled.
/// 
public class MenuStateEvent : MonoBehaviour
{
	public delegate void ExitMenuSystem();
	public delegate void EnterMenuSystem();
	
	/// 
	/// Event called when the game object is disabled; menuSystemEnter is called when it is enabled.
	/// 
	public static event ExitMenuSystem menuSystemExit;
	/// <summary>
	/// Both events are static, so every MenuStateEvent in the scene raises the same handlers.
	/// </summary>
	public static event EnterMenuSystem menuSystemEnter;

    /// <summary>
    /// Disabling the menu object signals exit. Listeners refresh their displayed values in the
    /// handler.
    /// </summary>
    void OnDisable()
	{
		if( menuSystemExit != null )
			menuSystemExit();
	}
	
	void OnEnable()
	{
		if ( menuSystemEnter != null )
			menuSystemEnter();
	}
}
