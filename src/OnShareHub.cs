/*
 * Generic share-sheet social button, always shown, passing the full message.
 */
using UnityEngine;

public class OnShareHub : OnSocial
{
    private void Awake()
    {
        socialCheck = () => true;
        socialPublish = msg => AdMobPlugin.Share("Share your score using", msg);
    }
}
