/*
 * Tapping this object calls Reset on the block logic under Klocki.
 */
using UnityEngine;

public class PlayAgain : MonoBehaviour
{
    private KlockiLogic2 logic;

    private void Start()
    {
        logic = GameObject.Find("Klocki").GetComponent<KlockiLogic2>();
    }

    private void OnMouseDown()
    {
        logic.Reset();
    }
}
