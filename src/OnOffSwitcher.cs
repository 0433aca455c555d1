/*
 * Keeps a two-state toggle whose state is saved in PlayerPrefs under the concrete class name and
 * defaults to on. Start calls action directly with instant set, so a subclass has to add to action
 * in Awake. Each tap flips the label, saves the state and calls action with instant cleared.
 */
using UnityEngine;

public class OnOffSwitcher : MonoBehaviour
{
    public string OnState;
    public string OffState;
    public delegate void OnSwitch(bool state, bool instant);
    public bool isOn;
    protected OnSwitch action;

    void Start()
    {
        isOn = PlayerPrefs.GetInt(GetType().Name, 1) == 1;
        guiText.text = isOn ? OnState : OffState;
        action(isOn, true);
    }

    protected void OnMouseDown()
    {
        guiText.text = (isOn = !isOn) ? OnState : OffState;
        PlayerPrefs.SetInt(GetType().Name, isOn ? 1 : 0);
        action(isOn, false);
    }

    public bool IsTurnedOn()
    {
        return isOn;
    }
}
