using UnityEngine;

/// <summary>
/// GameManagerScript's AdManager field holds this; it shows no ads.
/// </summary>
public class AdManagerScript : MonoBehaviour {
}
