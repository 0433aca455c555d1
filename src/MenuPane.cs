/*
 * Draws a full-width strip of backgroundColor at the top of the screen and slides its parent
 * between a shown and a hidden position with iTween. Awake builds the texture and both positions.
 * hidden starts false, so Start's Hide(0) snaps the pane away, and the flag makes repeated calls
 * in one direction do nothing.
 */
using UnityEngine;

public class MenuPane : MonoBehaviour {

	private GUITexture menuTexture;

	public float height = 0.2f;

	public Color backgroundColor = Color.white;

	void Awake () {
		Texture2D tex = new Texture2D(1,1);
		tex.SetPixel(0,0,backgroundColor);
		tex.Apply();
		transform.localScale = new Vector3 (0, 0, 1);
		menuTexture = gameObject.AddComponent<GUITexture>();
		// Example: height 0.2 on a 1000-pixel-tall screen gives a 200-pixel strip starting 800
		// pixels up.
		menuTexture.pixelInset = new Rect (0f, (int) (Screen.height * (1f - height)), Screen.width, (int) (Screen.height * height));
		menuTexture.texture = tex;
		menuTexture.enabled = true;
		// With height 0.2, coef is 0.08, so the shown position is 0.08 and the hidden position
		// 0.28 above the parent's starting y.
		float coef = (1f - height) / 10;
		startPosition = transform.parent.position;
		startPosition.y += coef;
		hiddenPosition = transform.parent.position;
		hiddenPosition.y += height + coef;
	}

	private Vector3 startPosition;

	private Vector3 hiddenPosition;

	private bool hidden;

	public void Spring (float speed) {
		if (!hidden) {
			return;
		}
		hidden = false;
		iTween.MoveTo (transform.parent.gameObject, iTween.Hash ("position", startPosition, "time", speed, "easetype", iTween.EaseType.easeOutExpo));
	}

	public void Show (float speed) {
		if (!hidden) {
			return;
		}
		hidden = false;
		iTween.MoveTo (transform.parent.gameObject, iTween.Hash ("position", startPosition, "time", speed, "easetype", iTween.EaseType.easeOutExpo));
	}

	public void Hide (float speed) {
		if (hidden) {
			return;
		}
		hidden = true;
		iTween.MoveTo (transform.parent.gameObject, iTween.Hash ("position", hiddenPosition, "time", speed, "easetype", iTween.EaseType.easeOutExpo ));
	}

	// Use this for initialization
	void Start () {
		Hide (0);
	}
}
