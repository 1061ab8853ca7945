/*
 * Collects candidate scores pushed and popped through the dispatcher and picks the final game
 * score from them. It works as a scene singleton. Its thresholds come from an ArcadeConfig on the
 * same object at start and whenever the menu system exits. FindScore must run after the scores for
 * a game are in: it sets gameScore and the default and jackpot flags that ending code reads.
 * resetForNextGame clears the collected scores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameScore : MonoBehaviour
{
    public int gameScore;
    public bool gameOver;
    public int lowestScore;
    public int jackpotScore;

    private static GameScore instance = null;
    private List<int> _scores = new List<int>();

    public static GameScore Instance
    {
        get { return instance; }
    }

    public bool GotDefaultScore { get; private set; }
    public bool GotJackpotScore { get; private set; }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Debug.LogWarning("Attempting to create a second instance of the GameScore, destroying.");
            // Only the duplicate component is removed, not its GameObject, and the first instance
            // stays registered.
            Destroy(this);
            return;
        }
        instance = this;
    }

    void Start()
    {
        updateScoreValues();
        resetForNextGame();
    }

    public void resetForNextGame()
    {
        _scores.Clear();
        gameScore = 0;
        gameOver = false;
    }

    private void OnEnable()
    {
        MenuStateEvent.menuSystemExit += updateScoreValues;

        Dispatcher.RecordMessageHandler(Dispatcher.Messages.PUSH_SCORE, PushScore);
        Dispatcher.RecordMessageHandler(Dispatcher.Messages.POP_SCORE, PopScore);
    }

    private void OnDisable()
    {
        MenuStateEvent.menuSystemExit -= updateScoreValues;

        Dispatcher.EraseMessageHandler(Dispatcher.Messages.PUSH_SCORE, PushScore);
        Dispatcher.EraseMessageHandler(Dispatcher.Messages.POP_SCORE, PopScore);
    }

    private void PushScore(Dispatcher.Messages messageID, object data)
    {
        // data is converted with Convert.ToInt32, so any boxed numeric or numeric string is
        // accepted. Duplicates are kept.
        _scores.Add(Convert.ToInt32(data));
    }

    private void PopScore(Dispatcher.Messages messageID, object data)
    {
        // List.Remove drops only the first matching entry, so a value pushed twice needs two pops.
        _scores.Remove(Convert.ToInt32(data));
    }

    /// <summary>
    /// Scores must be strictly above lowestScore to count. For example, with lowestScore 10 and
    /// scores {5, 20, 15}, best becomes 20 and GotDefaultScore is false. With only {5}, the score
    /// stays 10 and GotDefaultScore stays true.
    /// </summary>
    public void FindScore()
    {
        int best = lowestScore;
        GotDefaultScore = true;
        GotJackpotScore = false;

        foreach (int score in _scores)
        {
            if(score > best)
            {
                best = score;
                GotDefaultScore = false;
            }
        }

        // The jackpot flag needs an exact match with jackpotScore, not a score at or above it.
        if(best == jackpotScore)
        {
            GotJackpotScore = true;
        }

        gameScore = best;
    }

    private void updateScoreValues()
    {
        ArcadeConfig topConfig = GetComponent<ArcadeConfig>();

        // No config = use defaults
        if(topConfig != null)
        {
            // The alley value becomes the floor score and the bonus building value the jackpot
            // target. Without the component, the Inspector values remain.
            lowestScore = topConfig.GetValue("AlleyValue").value;
            jackpotScore = topConfig.GetValue("BonusBuildingValue").value;
        }
    }
}
