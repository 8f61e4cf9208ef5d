/*
 * Destroys any object whose collider enters this trigger.
 */
using UnityEngine;

public class HT_DestroyOnContact : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D other){	
		Destroy (other.gameObject);
	}
}
