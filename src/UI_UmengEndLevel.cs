/*
 * Reports levelName to Umeng GA as finished, once, when the object starts.
 */
using UnityEngine;
using Umeng;

public class UI_UmengEndLevel : MonoBehaviour {

    public string levelName;


	void Start () {

        GA.FinishLevel(levelName);
    }
	
	void Update () {
		
	}
}
