/*
 * Each time this component is enabled it broadcasts the clean-up message, so every registered
 * listener, such as the jackpot ending, resets.
 */
using UnityEngine;

public class GameReset : MonoBehaviour
{
    private void OnEnable()
    {
        resetLevel();
    }
    
    public void resetLevel()
    {
        Dispatcher.Dispatch(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES, null);
    }
}
