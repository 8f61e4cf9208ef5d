/*
 * Keeps a score shown on a GUIText. Any trigger entry adds ballValue, and a collision with an
 * object tagged "Bomb" subtracts twice that.
 */
using UnityEngine;

public class HT_Score : MonoBehaviour {
	public GUIText scoreText;

	public int ballValue;
	int score;
	
	void Start() {
		score = 0;
		
		UpdateScore ();
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		score += ballValue;
		UpdateScore ();
	}

	void OnCollisionEnter2D(Collision2D collision) {
		if(collision.gameObject.tag == "Bomb"){
			score -= ballValue * 2;
			UpdateScore();
		}
	}

	void UpdateScore() {
		scoreText.text = "SCORE:\n" + score;
	}
}
