/*
 * Forwards a click on this object to gameController.StartGame.
 */
using UnityEngine;

public class HT_StartGame : MonoBehaviour {
	public HT_GameController gameController;

	void OnMouseDown() {
		gameController.StartGame ();
	}
}
