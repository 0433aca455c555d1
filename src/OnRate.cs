/*
 * Uses the same tap guard as the other menu buttons, then opens store rating for androidRateId.
 */
using UnityEngine;

public class OnRate : MonoBehaviour
{
    private TextChanger changer;
    public string iosRateId = "YOUR_IOS_APP_ID";
    public string androidRateId = "YOUR_ANDROID_PACKAGE_ID";

    void Start()
    {
        changer = GetComponent<TextChanger>();
    }

    void OnMouseDown()
    {
        if (guiText.material.color.a == 0) return;
        OnTap.consumed = true;
        // A tap during a pulse is still consumed but does nothing.
        if (changer.IsPulsing()) return;
        changer.PulseText();
        AdMobPlugin.Rate(androidRateId);
    }
}
