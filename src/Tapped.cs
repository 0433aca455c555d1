using UnityEngine;

public class Tapped : MonoBehaviour {
    public bool left;

    KlockiLogic2 logic;

    // Use this for initialization
    void Start () {
        logic = GameObject.Find("Klocki").GetComponent<KlockiLogic2>();
    }
	
	// Update is called once per frame
	void Update () {
        // Arrow keys take the same path as a tap, and each instance answers only the arrow for its
        // own side.
        bool turn = (Input.GetKeyDown(KeyCode.LeftArrow) && left) || (Input.GetKeyDown(KeyCode.RightArrow) && !left);

        if (turn)
        {
            OnMouseDown();
        }
    }

    void OnMouseDown()
    {
        logic.Turn(left);
    }
}
