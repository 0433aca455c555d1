/*
 * Clicking this object restarts the game run by the object named Klocki.
 */
using UnityEngine;

public class MenuLogic : MonoBehaviour {

	private KlockiLogic2 logic;

	// Use this for initialization
	void Start () {
		logic = GameObject . Find ("Klocki").GetComponent <KlockiLogic2>(); 
	}
	
	void OnMouseDown () {
		logic.Reset ();
	}
}
