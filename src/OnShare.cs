/*
 * Shares the best chop score through the share sheet when the visible label is tapped, with the
 * same hidden-label and pulse guards as the other buttons.
 */
using UnityEngine;

public class OnShare : MonoBehaviour
{
    private KlockiLogic2 klocki;
    private TextChanger changer;
    public string title = "Go Gacek, Go!";
    public string iosLink = "http://goo.gl/jitKj9";
    public string androidLink = "http://goo.gl/G1zHfL";
    public string wpLink = "http://goo.gl/5SUuHJ";

    void Start()
    {
        klocki = GameObject.Find("Klocki").GetComponent<KlockiLogic2>();
        changer = GetComponent<TextChanger>();
    }

    void OnMouseDown()
    {
        if (guiText.material.color.a == 0) return;
        OnTap.consumed = true;
        if (changer.IsPulsing()) return;
        changer.PulseText();
        // Reads the current mostChops at tap time, not a value cached in Start.
        int bestScore = klocki.mostChops;
        AdMobPlugin.Share("Share the score via", "OMG! I've scored " + bestScore + " points in " + title + " - " + androidLink);
    }
}
