/*
 * Quits the application when the button receives a click.
 */
using UnityEngine;

public class MainMenuQuitButton : MonoBehaviour {



	void Start () {
	
	}
	
	void OnClick () {
		Application.Quit();	
	}
}
