// Stand-in for Unity UI components: they hold their values and draw nothing.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = new Color(1, 1, 1, 1);

		public Color color { get => m_Color; set => m_Color = value; }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";

		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
	}

	public class Selectable : MonoBehaviour { }

	/// <summary>
	/// Nothing here raises onClick on a click or submit as Unity's Button does; listeners run only
	/// when code calls onClick.Invoke.
	/// </summary>
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
	}

	public class InputField : Selectable
	{
		[SerializeField] string m_Text = "";

		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class AspectRatioFitter : MonoBehaviour
	{
		[SerializeField] float m_AspectRatio = 1f;

		public float aspectRatio { get => m_AspectRatio; set => m_AspectRatio = value; }
	}
}
