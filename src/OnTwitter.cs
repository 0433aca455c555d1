/*
 * Twitter social button, posting the full built message.
 */
using UnityEngine;

public class OnTwitter : OnSocial
{
    private void Awake()
    {
        socialCheck = AdMobPlugin.HasTwitter;
        socialPublish = AdMobPlugin.PostOnTwitter;
    }
}
