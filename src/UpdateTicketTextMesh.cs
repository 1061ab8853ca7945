using UnityEngine;

/// 
/// Subscribes to the MenuStateEvent for when the menu system was exited.  On that state change
/// the on screen text is updated to display the current config value.
/// 
public class UpdateTicketTextMesh : MonoBehaviour
{
	/// 
	/// Text that is updated.  This assumes this mesh text is being displayed but the menu but
	/// never uses the text mesh.  If the text mesh is used, then the text mesh needs to
	/// always have its text updated...
	/// 
	public TextMesh textObject;
	
	/// 
	/// This is the name of the config value that is to be updated on this Text object.
	/// 
	public string configName;


	public int buildingTicketIndex = 0;


	/// 
	/// Updates the text when the component starts.
	/// 
	void Start()
	{
		updateValue();		
	}
	
	/// 
	/// When the component is enabled, subscribe to the menuSystemExit event.
	/// 
	void OnEnable ()
	{
		// The event is static, so this must be paired with the removal in OnDisable or disabled
		// components would still be called.
		MenuStateEvent.menuSystemExit += updateValue;
		updateValue();
	}
	
	/// 
	/// When the component is disabled, unsubscribe from the menuSystemExit event.
	/// 
	void OnDisable ()
	{	
		MenuStateEvent.menuSystemExit -= updateValue;
	}

	public void updateUsingThisValue(int val)
	{
		// With no mesh assigned, nothing is shown.
		if ( textObject == null )
			return;
        textObject.text = val.ToString();
    }
	
	/// 
	/// Called to update the text with a new value.  This should be called after the menu
	/// state has switched (after the menuSystemExit event).
	/// 
	public void updateValue()
	{
        // ArcadeConfig.Instance is dereferenced here, so it must exist before Start or OnEnable
        // runs.
        ArcadeConfig.ConfigValue Value = ArcadeConfig.Instance.GetValue(configName);
        if (Value != null)
        {
            updateUsingThisValue(Value.value);
        }
        else
        {
            // A missing config name logs a warning and shows 0 rather than leaving the old text.
            Debug.LogWarning("Unable to find value for " + configName + " in ArcadeConfig.");
            updateUsingThisValue(0);
        }
    }
}
