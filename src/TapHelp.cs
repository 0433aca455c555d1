/*
 * Shows the "HelpBg" menu pane and pulses the "LeftTap" and "RightTap" objects one after the other
 * until StopHelp is called, then fades both out. Start looks up all three objects, so StartHelp
 * and StopHelp must not run before it. The started flag is the only state shared between the
 * public calls and the pulse coroutine.
 */
using UnityEngine;
using System.Collections;

public class TapHelp : MonoBehaviour {

    GameObject left;
    GameObject right;
    MenuPane helpInfo;

    private bool started = false;

    /// <summary>
    /// Size of the punch added to each tap object on every pulse.
    /// </summary>
    private Vector3 scale = new Vector3(0.25f, 0.25f, 0.25f);
    /// <summary>
    /// How far each tap object shakes on every pulse.
    /// </summary>
    private Vector3 shake = new Vector3(0.15f, 0.15f, 0.15f);
    private float speed = 0.55f;

    // Use this for initialization
    void Start () {

        left = GameObject.Find("LeftTap");
        right = GameObject.Find("RightTap");

        helpInfo = GameObject.Find("HelpBg").GetComponent<MenuPane>();
	}

    public bool IsHelping() {
        return started;
    }

    /// <summary>
    /// The guard keeps repeated calls from starting a second pulse loop, and a loop left over
    /// from a StopHelp that hasn't yet ended is stopped before the new one starts.
    /// </summary>
    public void StartHelp() {
        if (started)
        {
            return;
        }

        started = true;

        helpInfo.Show(1f);

        StopAllCoroutines();
        StartCoroutine(StartHelpRoutine());
    }

    IEnumerator StartHelpRoutine() {
        iTween.FadeTo(left, iTween.Hash("alpha", 1f, "time", 0.1f));
        iTween.FadeTo(right, iTween.Hash("alpha", 1f, "time", 0.1f));

        // With speed 0.55 one pass waits 0.275 + 0.55 + 0.275 + 0.55 = 1.65 s. The left object
        // always moves half a pulse ahead of the right one.
        while (started) {
            iTween.FadeTo(left, iTween.Hash("alpha", 0.7f, "time", speed));
            iTween.PunchScale(left, iTween.Hash("amount", scale, "time", speed));
            iTween.ShakePosition(left, iTween.Hash("amount", shake, "time", speed));

            yield return new WaitForSeconds(speed / 2);

            iTween.FadeTo(right, iTween.Hash("alpha", 0.7f, "time", speed));
            iTween.PunchScale(right, iTween.Hash("amount", scale, "time", speed));
            iTween.ShakePosition(right, iTween.Hash("amount", shake, "time", speed));

            yield return new WaitForSeconds(speed);

            // StopHelp only clears the flag, so the loop checks it here and at the while
            // condition. A stop can therefore take up to about 0.8 s to reach the fade-out below.
            if (!started)
            {
                break;
            }

            iTween.FadeTo(left, iTween.Hash("alpha", 0.1f, "time", speed * 2));

            yield return new WaitForSeconds(speed/2);

            iTween.FadeTo(right, iTween.Hash("alpha", 0.1f, "time", speed * 2));

            yield return new WaitForSeconds(speed);
        }

        // Runs once the loop has seen started go false and hides both tap objects completely.
        iTween.FadeTo(left, iTween.Hash("alpha", 0f, "time", 0.5f));
        iTween.FadeTo(right, iTween.Hash("alpha", 0f, "time", 0.5f));
    }

    public void StopHelp() {
        if (!started)
        {
            return;
        }

        helpInfo.Hide(0.5f);

        // The running coroutine sees this flag at its next check and then fades both tap objects
        // out. The pane starts hiding at once.
        started = false;
    }
}
