/*
 * Moves a hat sideways with the mouse during physics steps once ToggleControl enables it, keeping
 * the hat fully on screen.
 */
using UnityEngine;

public class HT_HatController : MonoBehaviour {
	public Camera cam;
	private float maxWidth;
	private bool canControl;

	void Start() {
		if (cam == null) {
			cam = Camera.main;
		}
		
		Vector3 upperCorner = new Vector3 (Screen.width, Screen.height, 0.0f);
		Vector3 targetWidth = cam.ScreenToWorldPoint (upperCorner);
		float hatWidth = renderer.bounds.extents.x;
		// The right screen edge in world units minus half the hat's width; x is clamped to
		// ±maxWidth, so the range is symmetric about world x = 0.
		maxWidth = targetWidth.x - hatWidth;
		
		canControl = false;
	}

	void FixedUpdate () {
		if (canControl) {
			Vector3 rawPosition = cam.ScreenToWorldPoint (Input.mousePosition);
			Vector3 newPosition = new Vector3 (rawPosition.x, 0.0f, 0.0f);
			float paddlePosition = Mathf.Clamp (newPosition.x, -maxWidth, maxWidth);
			newPosition = new Vector3 (paddlePosition, newPosition.y, newPosition.z);
			rigidbody2D.MovePosition (newPosition);
		}
	}

	public void ToggleControl(bool toggle) {
		canControl = toggle;
	}
}
