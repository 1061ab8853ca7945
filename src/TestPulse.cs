using UnityEngine;
using UnityEngine.UI;

public class TestPulse : MonoBehaviour
{
	public InputField startInput;
	public InputField endInput;
	public InputField stepInput;
	public InputField timeInput;
	public GameObject button;
	
	public NumberCounter counter;
	
	public void RunPulse()
	{
		// int.Parse throws on empty or non-numeric input before the button is hidden, so it stays
		// shown for another try.
		int start = int.Parse(startInput.text);
		int end = int.Parse(endInput.text);
		int time = int.Parse(timeInput.text);
		
		button.SetActive(false);
		
		// Counting direction follows the inputs: up when end exceeds start, otherwise down,
		// including when they are equal.
		counter.SetValues(start, end, time, 0.0f, (end > start), PulseDone);
		counter.StartCounting();
	}
	
	private void PulseDone()
	{
		button.SetActive(true);
	}
}
