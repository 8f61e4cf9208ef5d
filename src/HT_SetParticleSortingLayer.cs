/*
 * At Start, applies the inspector sorting layer and order to this particle system's renderer.
 */
using UnityEngine;

public class HT_SetParticleSortingLayer : MonoBehaviour {
	public string sortingLayerName;
	public int sortingOrder;
	
	void Start() {
		particleSystem.renderer.sortingLayerName = sortingLayerName;
		particleSystem.renderer.sortingOrder = sortingOrder;
	}
}
