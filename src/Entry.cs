/*
 * Draws three immediate-mode GUI buttons on every GUI event, each loading its demo scene by name
 * when clicked; the rectangles are in fixed screen pixels.
 */
using UnityEngine;

public class Entry : MonoBehaviour {    
    private void OnGUI() {
	    if (GUI.Button(new Rect(150, 100, 500, 100), "AnalyticsEntry")) {
		    Application.LoadLevel("AnalyticsEntry");
	    }
	    if (GUI.Button(new Rect(150, 300, 500, 100), "Push")) {
		    Application.LoadLevel("PushDemo");
	    }
	    if (GUI.Button(new Rect(150, 500, 500, 100), "Social")) {
		    Application.LoadLevel("SocialDemo");
	    }
    }
}
