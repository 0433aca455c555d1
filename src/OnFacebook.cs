/*
 * Facebook social button; posts the Android link, ignoring the built message.
 */
using UnityEngine;

public class OnFacebook : OnSocial
{
    private void Awake()
    {
        socialCheck = AdMobPlugin.HasFacebook;
        socialPublish = x => AdMobPlugin.PostOnFacebook(androidLink);
    }
}
