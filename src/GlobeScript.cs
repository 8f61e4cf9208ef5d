/*
 * Each globe polls input itself, and a tap or click on its own 2D collider is reported to the
 * scene's GameManagerScript.
 */
using UnityEngine;

public class GlobeScript : MonoBehaviour {

	public GameObject MyGameObject;

	public int GlobeType = 1;

	private GameManagerScript _myGameManager;

	private RuntimePlatform _platform;

	// Use this for initialization
	void Start () {

		_myGameManager = GameObject.FindObjectOfType<GameManagerScript>();

		_platform = Application.platform;
		Debug.Log("Platform = " + _platform);
	}

	void Update()
	{
		// Phones use only the first touch at its Began phase, the editors use the left mouse
		// button, and other platforms get no input.
		if(_platform == RuntimePlatform.IPhonePlayer
			|| _platform == RuntimePlatform.Android )
		{
			if(Input.touchCount > 0)
			{
				var touch = Input.GetTouch(0);
				
				if (touch.phase == TouchPhase.Began)
				{
					checkTouch(touch.position);
				}
			}
		}
		else if ( _platform == RuntimePlatform.OSXEditor || 
				 _platform == RuntimePlatform.WindowsEditor)
		{
			if(Input.GetMouseButtonDown(0)) 
			{ 
				checkTouch(Input.mousePosition);
			}
		}
	}

	void checkTouch(Vector3 pos)
	{
		Debug.Log("checktouch: " + pos);

		Vector3 wp = Camera.main.ScreenToWorldPoint(pos);
		Vector2 touchPoint = new Vector2(wp.x,wp.y);

		var hit = Physics2D.OverlapPoint (touchPoint);

		// OverlapPoint gives a single collider, so only the globe that owns it reacts.
		if(hit && hit.gameObject == gameObject)
		{
			Debug.Log("Hit GlobeType = " + GlobeType);
			if(_myGameManager)
			{
				_myGameManager.globeHit(this);
			}
		}
	}
}
