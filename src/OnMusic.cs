/*
 * Music toggle that forwards each switch state to the block logic's TurnMusic.
 */
using UnityEngine;

public class OnMusic : OnOffSwitcher {

    void Awake()
    {
        KlockiLogic2 logic = GameObject.Find("Klocki").GetComponent<KlockiLogic2>();
        action += (bool x, bool instant) => logic.TurnMusic(x, instant);
    }
}
