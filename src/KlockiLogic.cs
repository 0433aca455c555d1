/*
 * Declares an empty component that adds no behaviour where it is attached.
 */
using UnityEngine;

public class KlockiLogic : MonoBehaviour {
}
