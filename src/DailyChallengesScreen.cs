/*
 * While enabled, a coroutine refreshes the screen every quarter second. It updates the countdown
 * to the next challenge set and the name, description and progress of the easy, medium and hard
 * challenges. Disabling stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DailyChallengesScreen : MonoBehaviour 
{
    public Text countDown;
    public Text[] challengeNames;
    public Text[] challengeDescriptions;
    public Text[] challengeProgress;
    private Coroutine _updateTimer;

    void OnEnable()
    {
        _updateTimer = StartCoroutine(UpdateTimer());
    }

    void OnDisable()
    {
        StopCoroutine(_updateTimer);
    }

    IEnumerator UpdateTimer()
    {
        while (true)
        {
            System.TimeSpan timeLeft = ChallengeStorage.Instance.GetTimeUntilNewChallenges();
            // Casting TotalHours to int keeps hours beyond 24, e.g. 26 h 5 min 9 s shows
            // "26:05:09".
            countDown.text = ((int)timeLeft.TotalHours).ToString("D2") + ':'
                             + timeLeft.Minutes.ToString("D2") + ':'
                             + timeLeft.Seconds.ToString("D2");

            // This order fixes the text slot each challenge fills (0 easy, 1 medium, 2 hard), so
            // each of the three Text arrays needs at least three entries.
            ChallengeStorage.ChallengeData[] challenges = {
                ChallengeStorage.Instance.GetEasyChallenge(),
                ChallengeStorage.Instance.GetMediumChallenge(),
                ChallengeStorage.Instance.GetHardChallenge()
            };
            for (int i = 0; i < challenges.Length; i++)
            {
                challengeNames[i].text = challenges[i].name;
                challengeDescriptions[i].text = challenges[i].description;
                // Shows progress as finished over required, e.g. "2/5".
                challengeProgress[i].text = MobileGame.Instance.playerInventory.GetAmountFinished(challenges[i]) + "/" + challenges[i].count;
            }

            yield return new WaitForSeconds(0.25f);
        }
    }
}
