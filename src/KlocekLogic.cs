using UnityEngine;

public class KlocekLogic : MonoBehaviour {


	// Wartość klocka
	public int value = 0;

	public SpriteRenderer spriteRenderer;

	public Quaternion defaultRotation;

	public Vector3 defaultScale;

	public int GetValue () {
		return value; 
	}

	public void SetValue (int value) {
		this.value = value;
	}

	// Use this for initialization
	void Awake () {
		// Rotation and scale are captured before any tween runs, so the pool can restore them when
		// the block is reused.
		spriteRenderer = GetComponent <SpriteRenderer> ();
		defaultRotation = transform.rotation;
		defaultScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
