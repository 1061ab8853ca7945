using UnityEngine;
using UnityEngine.UI;

/// 
/// Subscribes to the MenuStateEvent for when the menu system was exited.  On that state change
/// the on screen text is updated.
/// 
public class UpdateRedemptionText : MonoBehaviour
{
	/// 
	/// Text that is updated.  This assumes this mesh text is being displayed but the menu but
	/// never uses the text mesh.  If the text mesh is used, then the text mesh needs to
	/// always have its text updated...
	/// 
	public TextMesh textObjectMesh = null;
	/// <summary>
	/// Either or both targets may be set, and SetText skips whichever is null.
	/// </summary>
	public Text textObjectUI = null;
	public string associatedValue = "AlleyValue";
	public bool special = false;

	/// 
	/// Updates the text when the component starts.
	/// 
	void Start()
	{
		// Start and OnEnable both refresh, so the first activation sets the text twice.
		updateValue();		
	}
	
	/// 
	/// When the component is enabled, subscribe to the menuSystemExit event.
	/// 
	void OnEnable ()
	{
		// The event is static and outlives this component. Pairing this with the removal in
		// OnDisable keeps at most one handler per enabled component.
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

	///
	///	SetText should be used to set the text rather than setting the text of the Text and TextMesh
	/// directly.
	/// 
	private void SetText(string txt)
	{
		if( textObjectMesh != null )
			textObjectMesh.text = txt;
		if( textObjectUI != null)
			textObjectUI.text = txt;
	}

	public void updateUsingThisValue(int val)
	{
	}
	
	/// 
	/// Called to update the text with a new value.  This should be called after the menu
	/// state has switched (after the menuSystemExit event).
	/// 
	public void updateValue()
	{
		// Always shows the same fixed label.
		SetText( "COINS" );
	}

}
