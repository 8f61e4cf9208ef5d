using UnityEngine;

public class TouchMeBitch : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}


	void OnMouseDown() {
		// Passes the click to the parent, which must exist and handle ChildTouched.
		gameObject.transform.parent.SendMessage("ChildTouched");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
