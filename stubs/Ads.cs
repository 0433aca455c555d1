// Stand-in for the ad service: prints one line per call.
using System;
using UnityEngine;

public class Ads : MonoBehaviour
{
    public void OnSuccess(int score)
    {
        Console.WriteLine("Ads: a game ended with " + score);
    }

    public void ConsumeAd()
    {
        Console.WriteLine("Ads: a new game consumes an ad");
    }
}
