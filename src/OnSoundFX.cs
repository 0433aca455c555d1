/*
 * Sound-effects toggle that forwards each switch state to the block logic's TurnSoundFX.
 */
using UnityEngine;

public class OnSoundFX : OnOffSwitcher {

    void Awake()
    {
        KlockiLogic2 logic = GameObject.Find("Klocki").GetComponent<KlockiLogic2>();
        action += (bool x, bool instant) => logic.TurnSoundFX(x, instant);
    }
}
