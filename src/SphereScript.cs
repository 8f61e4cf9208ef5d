/*
 * Sends clicks to BoardManager with this sphere's object and SphereIndex, but only while
 * interactive is set.
 */
using UnityEngine;

public class SphereScript : MonoBehaviour {

	public bool interactive = false;

	public int SphereIndex = -1;
	
	public BoardManagerScript BoardManager;

	public GameObject TheLED;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Lets a child's click pass through the same interactive check as a direct click.
	/// </summary>
	public void ChildTouched()
	{
		OnMouseDown ();
	}

	void OnMouseDown() {
		if (!interactive)
		{
			return;
		}

		Debug.Log("MouseDown on : " + gameObject.name);

		if (BoardManager != null) {
			BoardManager.SphereTouched (gameObject,SphereIndex);
		}
	}
}
