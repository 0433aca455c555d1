/*
 * Base for the social buttons: a subclass sets socialCheck and socialPublish in Awake, before
 * Start needs them. Start blanks the label when the check fails. A tap on a visible, non-pulsing
 * label builds a best-score message and passes it to socialPublish.
 */
using System;
using UnityEngine;

public class OnSocial : MonoBehaviour
{
    public string title = "Timber 2048";
    public string hash = "#Timber2048";
    public string iosLink = "http://goo.gl/ol1p7a";
    public string androidLink = "http://goo.gl/97Cn8V";
    private TextChanger changer;
    private KlockiLogic2 klocki;
    public delegate Boolean HasSocial();
    public delegate void PublishOnSocial(String message);
    protected HasSocial socialCheck;
    protected PublishOnSocial socialPublish;
    protected int bestScore;

    void Start()
    {
        changer = GetComponent<TextChanger>();
        klocki = GameObject.Find("Klocki").GetComponent<KlockiLogic2>();
        // This calls the delegate directly, so a subclass that leaves socialCheck unset fails
        // here.
        if (!socialCheck())
        {
            guiText.text = String.Empty;
        }
    }

    void OnMouseDown()
    {
        if (guiText.material.color.a == 0) return;
        OnTap.consumed = true;
        if (changer.IsPulsing()) return;
        changer.PulseText();
        bestScore = klocki.mostChops;
        String message = "I've scored " + bestScore + " points in " + hash + " iOS " + iosLink + " Android " + androidLink;
        socialPublish(message);
    }
}
