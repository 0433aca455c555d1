using UnityEngine;

public class MenuFollower : MonoBehaviour {

	public MenuPane toFollow;

	private float diff;

	private Vector3 startPos;

	// Use this for initialization
	void Start () {
		startPos = transform.position;
		Vector3 upper = Camera.main.ScreenToWorldPoint(new Vector3(0,0,0));
		Vector3 lower = Camera.main.ScreenToWorldPoint(new Vector3(0,Screen.height,0));
		// Screen y 0 is the bottom edge, so diff is bottom minus top in world units.
		diff = upper.y - lower.y;
		Vector3 pos = startPos;
		pos.y = startPos.y + diff;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
