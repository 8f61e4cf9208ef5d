/*
 * On a collision with an object tagged "Hat", it spawns an explosion and detaches its particle
 * effects so they can fade out for one second.
 */
using UnityEngine;

public class HT_Explode : MonoBehaviour {
	public GameObject explosion;
	public ParticleSystem[] effects;

	void OnCollisionEnter2D(Collision2D collision) {
		if (collision.gameObject.tag == "Hat"){
			Instantiate(explosion, transform.position, transform.rotation);
			foreach (ParticleSystem effect in effects)
			{
				effect.transform.parent = null;
				effect.Stop();
				Destroy(effect.gameObject, 1.0F);
			}
			Destroy(gameObject);
		}
	}
}
