/*
 * Changes Unity's quality level at runtime based on frame times. Each frame adds Time.deltaTime to
 * a cumulative moving average. When enough consecutive frames show an average at or above the
 * floor, the quality level drops. When enough show it at or below the ceiling, it rises. After
 * either change the streaks and the average are reset, so the new level is measured from scratch.
 * The on/off flag is kept in PlayerPrefs and is on by default.
 */
using UnityEngine;

public class AutoQualityAdjust : MonoBehaviour
{
    static AutoQualityAdjust _instance = null;

    public static AutoQualityAdjust Instance
    {
        get { return _instance; }
    }

    int _floorStreak = 0;   // determines when low frame rate is consistant
    int _cielStreak = 0;    // determines when frame rate is consistently acceptable to upgrade to next detail level
    Utils.CumulativeMovingAverage _spf = new Utils.CumulativeMovingAverage();
    bool _isRunning;
    string _isRunningKey = "IS_AUTO_ADJUST_RUNNING";

    public int minFramesFloorSample = 10;
    public float frameTimeFloorMS = 600;
    public int minFramesCielSample = 20;
    public float frameTimeCielMS = 16;

    void OnEnable()
    {
        if(_instance != null && _instance != this)
        {
            Debug.LogWarning("Attempting to create a second AutoQualityAdjust, destroying new one.");
            Destroy(this);
            return;
        }

        _instance = this;
        _floorStreak = 0;
        _isRunning = (PlayerPrefs.GetInt(_isRunningKey, 1) == 1);
    }

    void OnDisable()
    {
        if(_instance != this)
        {
            return;
        }

        _instance = null;
    }

    public bool IsRunning
    {
        get { return _isRunning; }
        set
        {
            _isRunning = value;
            PlayerPrefs.SetInt(_isRunningKey, value ? 1 : 0);
            // Clearing the streaks here means samples from before the toggle cannot cause a change
            // right after it.
            ResetCheckValues();
        }
    }

    public void ResetCheckValues()
    {
        _floorStreak = 0;
        _cielStreak = 0;
        _spf.Reset();
    }

    // Update is called once per frame
    void Update()
    {
        if(!_isRunning)
        {
            return;
        }

        // The average covers every frame since the last reset, not only the streak, so one slow
        // frame moves it only slightly after a long run.
        _spf.AddValue(Time.deltaTime);

        // Avg averages Time.deltaTime values in seconds; the thresholds are in milliseconds. Any
        // frame that misses the threshold breaks the streak.
        if(_spf.Avg * 1000f >= frameTimeFloorMS)
        {
            ++_floorStreak;

            if(_floorStreak >= minFramesFloorSample)
            {
                // With the defaults, the average must stay at 600 ms or more for 10 frames in a
                // row. The false argument skips expensive changes such as anti-aliasing.
                QualitySettings.DecreaseLevel(false);
                ResetCheckValues();
                // Returning keeps the ceiling check from running against the average that was just
                // reset.
                return;
            }
        }
        else
        {
            _floorStreak = 0;
        }

        if(_spf.Avg * 1000f <= frameTimeCielMS)
        {
            ++_cielStreak;

            if(_cielStreak >= minFramesCielSample)
            {
                QualitySettings.IncreaseLevel(false);
                ResetCheckValues();
            }
        }
        else
        {
            _cielStreak = 0;
        }
    }
}
