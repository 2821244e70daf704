/*
 * Reports levelName to Umeng GA as started, once, when the object starts.
 */
using UnityEngine;
using Umeng;

public class UI_UmentStartLevel : MonoBehaviour {

    public string levelName;

	void Start () {
        GA.StartLevel(levelName);
    }
	
	void Update () {
		
	}
}
