/*
 * Drives a menu entry made of a Text label on this object and an optional value Text on its first
 * child. On and Off recolour the label blue or black, and the value accessors act only on the
 * child.
 */
using UnityEngine;
using UnityEngine.UI;

public class DMButton : MonoBehaviour
{
	private Text _text = null;
	private Text _value = null;

	public bool playOnAttractMixer = false;

	void Awake()
	{
		_text = GetComponent<Text>();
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

	public void On()
	{
		_text.color = Color.blue;		
	}

	public void Off()
	{
		_text.color = Color.black;	
	}
}
