/*
 * Handles the two answers to a rating prompt: liking calls a rating method on the current Android
 * activity, fetched in Start, and both answers set the time scale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LikeUs : MonoBehaviour {

    private AndroidJavaObject ajc;
    

    // Use this for initialization
    void Start () {

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void LikeUs()
    {
        ajc.Call("RateMe", "");
        Time.timeScale = 1;
    }

    public void DontLikeUs()
    {
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update () {
		
	}
}
