/*
 * Changes a GUIText with fades. Each SetText or FlashText call fades the text out, waits, swaps in
 * the new string and fades it back in. Each call except PulseText bumps effectCounter. A Change
 * coroutine that wakes and finds the counter has moved skips its swap, so only the latest request
 * takes effect. PulseText blinks the alpha a set number of times and records an end time in
 * started for IsPulsing.
 */
using UnityEngine;
using System.Collections;

public class TextChanger : MonoBehaviour {

    public struct TextParam{
        public string text;
        public float speed;
        public float delay;
    };

    public struct PulseParam {
        public int times;
        public float speed;
    };

    GUIText field;

    public bool startClear = false;

    public float speed = 0.15f;
    /// <summary>
    /// Bumped by every text, hide and show request. Change compares it with its own snapshot to
    /// learn whether it has been replaced.
    /// </summary>
    private int effectCounter = 0;

    /// <summary>
    /// Time in seconds when the current pulse should end, or -1 when none is running.
    /// </summary>
    public float started = -1;
	
	void Awake () {
        field = transform.guiText;

        if (startClear) {
            field.text = string.Empty;
        }
	}
	
	// Use this for initialization
	void Start () {
	}

    void Update() {
    }
	
	public void SetText(string text)
    {
        effectCounter++;

        TextParam param;

        param.text = text;
        // A speed of -1 tells Change to leave the new text showing rather than hide it again.
        param.speed = -1;
        param.delay = 0;

        StartCoroutine("Change", param);
    }

    public void SetText(string text, float delay, float speed)
    {
        effectCounter++;

        TextParam param;

        param.text = text;
        param.speed = speed;
        param.delay = delay;

        StartCoroutine("Change", param);
    }

    public void SetText(string text, float delay)
    {
        effectCounter++;

        TextParam param;

        param.text = text;
        param.speed = -1;
        param.delay = delay;

        StartCoroutine("Change", param);
    }

    public void FlashText(string text, float speed)
    {
        effectCounter++;

        TextParam param;

        param.text = text;
        param.speed = speed;
        param.delay = 0;

        StartCoroutine("Change", param);
    }

    public void HideText(float delay, float speed) {
        effectCounter++;

        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", speed, "delay", delay));
    }

    public void HideText(float delay)
    {
        effectCounter++;

        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", speed, "delay", delay));
    }

    public void ShowText(float delay)
    {
        effectCounter++;

        iTween.FadeTo(gameObject, iTween.Hash("alpha", 1f, "time", speed, "delay", delay));
    }

    public void PulseText()
    {
        PulseText(0.75f, 4);
    } 

    public void PulseText(float speed, int times)
    {
        PulseParam param;

        param.speed = speed;
        param.times = times;

        // With the defaults 0.75 and 4, this is Time.time + 6, which matches the two waits of
        // speed per blink.
        started = Time.time + (times * speed * 2);

        // Only one pulse runs at a time. The stopped coroutine never resets started, but the line
        // above has already overwritten it.
        StopCoroutine("Pulse");
        StartCoroutine("Pulse", param);
    }

    public bool IsPulsing() {
        return started > Time.time;
    }

    IEnumerator Pulse(PulseParam param) {
        for (int i = 0; i < param.times; i++) {
            iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", param.speed));

            yield return new WaitForSeconds(param.speed);

            iTween.FadeTo(gameObject, iTween.Hash("alpha", 1f, "time", param.speed));

            yield return new WaitForSeconds(param.speed);
        }

        started = -1;
    }

    IEnumerator Change(TextParam p)
    {
        // Snapshot of the counter, checked after the wait to see whether a newer request came in.
        int effect = effectCounter;

        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", speed));

        // The fade-out already started, so a replaced call still dims the text. Only the swap and
        // fade-in below are skipped.
        yield return new WaitForSeconds(speed + p.delay);

        if (effect == effectCounter)
        {

            // A null text keeps the current string and only fades it back in.
            if (p.text != null)
            {
                field.text = p.text;
            }

            iTween.FadeTo(gameObject, iTween.Hash("alpha", 1f, "time", speed, "delay", p.delay));

            // Here p.speed serves as the delay before HideText, which fades out over the field
            // speed. FlashText(text, 2) shows the text and hides it 2 s later. HideText also bumps
            // the counter, so any Change still waiting then drops its swap.
            if (p.speed != -1)
            {
                HideText(p.speed);
            }
        }
    }
}
