/*
 * Reads a point value from ArcadeConfig by configName at Start and whenever the menu system exits,
 * then dispatches PUSH_SCORE with it when any collider enters the trigger and POP_SCORE when one
 * leaves.
 */
using UnityEngine;

public class ScoringTrigger : MonoBehaviour
{
    public string configName;
    private int score;

    void Start()
    {
        getScoreValueFromSetting();
    }

    void OnEnable()
    {
        MenuStateEvent.menuSystemExit += getScoreValueFromSetting;
    }

    void OnDisable()
    {
        MenuStateEvent.menuSystemExit -= getScoreValueFromSetting;
    }

    void getScoreValueFromSetting()
    {
        // Reset first so a missing config entry sends 0 rather than a stale value.
        score = 0;
        ArcadeConfig.ConfigValue sectionValue = ArcadeConfig.Instance.GetValue(configName);
        if(sectionValue != null)
        {
            score = sectionValue.value;
        }
        else
        {
            Debug.LogWarning("Unable to find value for " + configName + " in ArcadeConfig.");
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Dispatcher.Instance.DispatchMessage(Dispatcher.Messages.PUSH_SCORE, score);
    }

    private void OnTriggerExit(Collider other)
    {
        Dispatcher.Instance.DispatchMessage(Dispatcher.Messages.POP_SCORE, score);
    }
}
