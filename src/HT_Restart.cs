/*
 * Clicking this object reloads the scene that is currently loaded.
 */
using UnityEngine;

public class HT_Restart : MonoBehaviour {
	public void OnMouseDown() {
		Application.LoadLevel(Application.loadedLevel);
	}
}
