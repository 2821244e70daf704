/*
 * Keeps one object alive across scene loads and forwards the app's pause, resume and quit events
 * to Umeng.Analytics.
 */
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour {

	private void Awake () {	
		DontDestroyOnLoad (gameObject);
	}

	private void OnApplicationPause (bool isPause) {
		if (isPause) {
			Umeng.Analytics.onPause ();
		} else {
			Umeng.Analytics.onResume ();
		}
	}

	private void OnApplicationQuit () {
		Umeng.Analytics.onKillProcess ();
	}	
}
