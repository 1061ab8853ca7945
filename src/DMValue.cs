/*
 * Reads and writes the Text on its first child, cached in Awake; with no child, GetValue returns
 * an empty string and SetValue does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DMValue : MonoBehaviour
{
	private Text _value = null;

	void Awake()
	{
		_value = null;

		if ( transform.childCount > 0 )
			_value = transform.GetChild( 0 ).GetComponent<Text>();
	}

	public string GetValue()
	{
		if ( _value != null )
			return _value.text;

		return string.Empty;
	}

	public void SetValue( string textValue )
	{
		if ( _value != null )
			_value.text = textValue;

	}
}
