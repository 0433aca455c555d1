/*
 * Leaderboard button: a tap signs the player in if needed, submits any new personal best, then
 * shows the leaderboard. SendScoreToLeaderboard compares the win time with savedFastest4 and the
 * chop count with savedMostChops4 in PlayerPrefs. It writes a saved value only from the success
 * callback, so a failed submission is tried again on a later call.
 */
using UnityEngine;

public class OnStats : MonoBehaviour
{
    private bool authenticating;
    private TextChanger changer;
    private KlockiLogic2 klockiLogic;
    public string androidLeaderId = "YOUR_ANDROID_LEADERBOARD_ID";
    public string iosLeaderId = "YOUR_IOS_LEADERBOARD_ID";
    public string secondaryAndroidLeaderId = "YOUR_SECONDARY_ANDROID_LEADERBOARD_ID";
    public string secondaryIosLeaderId = "YOUR_SECONDARY_IOS_LEADERBOARD_ID";
    public delegate void onScoreSaveSuccess(int value);

    public void SendScoreToLeaderboard()
    {
        bool done = true;
        if (klockiLogic.playerWonTheGame)
        {
            // Converts seconds to truncated milliseconds, so 12.3456 s becomes 12345; lower is
            // better.
            int time = (int)(klockiLogic.fastestTime * 1000);
            // The int.MaxValue default makes any first win time a record.
            int lastSavedTime = PlayerPrefs.GetInt("savedFastest4", int.MaxValue);
            if (lastSavedTime > time)
            {
                // Once a time is submitted, the chop score is skipped, so at most one submission
                // goes out per call.
                done = false;
                SendBestScoreToLeaderboard(androidLeaderId, time, x => PlayerPrefs.SetInt("savedFastest4", time));
            }
        }
        if (done)
        {
            int mostChops = klockiLogic.mostChops;
            // The default of 1 means a chop count of 1 or less is never sent; higher is better.
            int lastSavedMostChops = PlayerPrefs.GetInt("savedMostChops4", 1);
            if (lastSavedMostChops < mostChops)
            {
                SendBestScoreToLeaderboard(secondaryAndroidLeaderId, mostChops, x => PlayerPrefs.SetInt("savedMostChops4", mostChops));
            }
        }
    }

    private void SendBestScoreToLeaderboard(string leaderboadId, int value, onScoreSaveSuccess callback)
    {
        // With no signed-in player nothing is sent and no saved value changes.
        if (AdMobPlugin.IsAuthenticated())
        {
            AdMobPlugin.Score(leaderboadId, value, success =>
            {
                if (success)
                {
                    callback(value);
                }
            });
        }
    }

    private void Start()
    {
        klockiLogic = GameObject.Find("Klocki").GetComponent<KlockiLogic2>();
        AdMobPlugin.SetDefaultLeaderboard(androidLeaderId, false);
        changer = GetComponent<TextChanger>();
    }
    
    private void OnMouseDown()
    {
        if (guiText.material.color.a == 0) return;
        OnTap.consumed = true;
        if (changer.IsPulsing()) return;
        changer.PulseText();
        // Scores are sent only right after a successful sign-in; a tap while already signed in
        // just shows the leaderboard.
        if (!AdMobPlugin.IsAuthenticated())
        {
            AdMobPlugin.Authenticate(success =>
            {
                if (success)
                {
                    SendScoreToLeaderboard();
                    AdMobPlugin.ShowLeaderboard();
                }
            });
        }
        else
        {
            AdMobPlugin.ShowLeaderboard();
        }
    }
}
