/*
 * Watches typed keyboard text and invokes a cheat's UnityEvent when the buffered characters
 * exactly equal that cheat's input string. OnEnable clears the buffer and warns about empty inputs
 * or inputs that are prefixes of each other. Update appends each frame's text, then clears the
 * buffer on a match or when no cheat can still be completed.
 */
using UnityEngine;

using UnityEngine.Events;

public class Cheats : MonoBehaviour
{
	[System.Serializable]
	public struct Cheat {
		public string input;
		public CheatActivatedEvent onEntered;
	}
	[System.Serializable]
	public class CheatActivatedEvent : UnityEvent {};

	public Cheat[] cheats;
	
	private string _currentInput = string.Empty;
	
	void OnEnable(){
		_currentInput = string.Empty;

		for(int i=0; i<cheats.Length; i++) {
			if (cheats [i].input.Length <= 0) {
				Debug.LogWarning ("Cheat with no input defined, will never be activated.");
			}
			
			for (int j=i+1; j<cheats.Length; j++) {
				if(cheats[i].input.StartsWith(cheats[j].input) || cheats[j].input.StartsWith(cheats[i].input)) {
					Debug.LogWarning("Cheats "+cheats[i].input+" and "+cheats[j].input+" overlap and only the shortest one will work.");
				}
			}
		}
	}
	
	void Update()
	{
		if(Input.inputString.Length <= 0) return;
				
		_currentInput += Input.inputString;
		
		bool anyCheatCouldContinue = false;
		bool anyCheatWasEntered = false;
		
		for(int i = 0; i < cheats.Length; i++)
		{
			if(cheats[i].input.Length <= 0) continue;
			
			if(cheats[i].input.StartsWith(_currentInput))
			{
				if(cheats[i].input.Equals(_currentInput))
				{
					cheats[i].onEntered.Invoke();
					anyCheatWasEntered = true;
				}
				
				anyCheatCouldContinue = true;
			}
		}

		// With cheats "god" and "gold", typing "gx" fits no prefix and clears the buffer, while
		// "god" fires its event and clears it.
		if(!anyCheatCouldContinue || anyCheatWasEntered)
		{
			_currentInput = string.Empty;
		}

	}

}
