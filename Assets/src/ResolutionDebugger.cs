/*
 * Shows the window size and the screen's current resolution in the attached Text, refreshed every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResolutionDebugger : MonoBehaviour {
	Text text;
	void Start () {
		text = GetComponent<Text>();
	}
	
	void Update () {
		text.text = "Resolution: " + Screen.width + "x" + Screen.height + " (Current Res:" + Screen.currentResolution + ")";
	}
}
