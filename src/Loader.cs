/*
 * Switches to the MainMenu scene as soon as this component starts.
 */
using UnityEngine;

public class Loader : MonoBehaviour {
	void Start() {
		Application.LoadLevel("MainMenu");
	}
}
