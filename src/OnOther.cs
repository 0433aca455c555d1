/*
 * Opens the publisher listing in the store when the visible label is tapped, pulsing the text and
 * marking the tap consumed.
 */
using UnityEngine;

public class OnOther : MonoBehaviour
{
    private TextChanger changer;
    public string iosOthers = "itms-apps://itunes.apple.com/artist/example-games/id000000000";
    public string androidOthers = "market://search?q=pub:Example+Games";
    public string wp8Others = "http://www.windowsphone.com/en-US/store/publishers?publisherId=Example%2BGames";

    void Start()
    {
        changer = GetComponent<TextChanger>();
    }

    void OnMouseDown()
    {
        // A fully transparent label counts as hidden, so the tap is not consumed and passes
        // through.
        if (guiText.material.color.a == 0) return;
        OnTap.consumed = true;
        if (changer.IsPulsing()) return;
        changer.PulseText();
        AdMobPlugin.OpenURL(androidOthers);
    }
}
