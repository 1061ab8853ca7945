/*
 * Every time it is enabled, clears the trigger chosen last time, then sets one randomly chosen
 * trigger from triggerNames.
 */
using UnityEngine;

public class ChooseRandomAnim : MonoBehaviour {

    public string[] triggerNames;
    private int randomNumber;

    private void OnEnable()
    {
        Animator anim = GetComponent<Animator>();
        // On the first enable this clears the trigger at index 0, because randomNumber starts at
        // zero.
        anim.ResetTrigger(triggerNames[randomNumber]);
        randomNumber = UnityEngine.Random.Range(0, triggerNames.Length);
        anim.SetTrigger(triggerNames[randomNumber]);
    }

}
