/*
 * Opens another game's store page by passing its package name to a method on the current Android
 * activity, fetched once in Start, and resets the time scale to 1 on both opening and going back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_More : MonoBehaviour {

    private AndroidJavaObject ajc;

    // Use this for initialization
    void Start () {

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }
    
    // Update is called once per frame
    void Update () {
		
	}

    public void GoToApp(string packageName)
    {
        ajc.Call("RateUs", "", packageName);
        Time.timeScale = 1;
    }

    public void Back()
    {
        Time.timeScale = 1;
    }

}
