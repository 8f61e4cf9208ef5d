/*
 * Runs a timed round: Start works out how far from centre drops may land, StartGame gives the hat
 * control and sets playing, and each Update while playing counts timeLeft down, drops a random
 * prefab from this object's height every dropInterval seconds and refreshes the timer text.
 */
using UnityEngine;

public class HT_GameController : MonoBehaviour {
	public Camera cam;
	public GameObject[] balls;
	public float timeLeft;
	public float dropInterval;
	public GUIText timerText;
	public GameObject startButton;
	public GameObject restartButton;
	public HT_HatController hatController;
	private float maxWidth;
	private float nextDrop;
	private bool playing;

	void Start() {
		if (cam == null) {
			cam = Camera.main;
		}

		// The screen's top-right pixel, taken into world space, gives the world x of the right
		// edge.
		Vector3 upperCorner = new Vector3 (Screen.width, Screen.height, 0.0f);
		Vector3 targetWidth = cam.ScreenToWorldPoint (upperCorner);
		// The first prefab's half-width serves for every prefab.
		float ballWidth = balls[0].renderer.bounds.extents.x;
		// Drops land fully on screen, between the edges less half a ball.
		maxWidth = targetWidth.x - ballWidth;
		UpdateText ();
	}

	public void StartGame() {
		startButton.SetActive (false);
		hatController.ToggleControl (true);
		playing = true;
	}

	void Update() {
		if (!playing) {
			return;
		}

		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			// Time is up: no more drops, the hat stops and the restart button shows.
			timeLeft = 0;
			playing = false;
			hatController.ToggleControl (false);
			restartButton.SetActive (true);
		} else {
			nextDrop -= Time.deltaTime;
			if (nextDrop <= 0) {
				GameObject ball = balls [Random.Range (0, balls.Length)];
				Vector3 spawnPosition = new Vector3 (Random.Range (-maxWidth, maxWidth), transform.position.y, 0.0f);
				Instantiate (ball, spawnPosition, Quaternion.identity);
				// nextDrop starts at 0, so the first drop comes on the first playing frame.
				nextDrop = dropInterval;
			}
		}
		UpdateText ();
	}

	void UpdateText() {
		timerText.text = "TIME LEFT:\n" + (int) timeLeft;
	}
}
