/*
 * Persistent singleton that starts Umeng analytics in Start with the app key and channel set in
 * the inspector, logging only in debug builds; duplicates destroy themselves in Awake.
 */
using UnityEngine;

public class UI_Umeng : Singleton<UI_Umeng>
{
    public string umengId;
    public string channelName;
    void Awake()
    {
        if (this.gameObject != Instance.gameObject)
        {

            DestroyObject(gameObject);

            return;
        }
        DontDestroyOnLoad(gameObject);

    }

	public void Start ()
	{
	    Debug.Log("UI_Umeng");
        Umeng.Analytics.StartWithAppKeyAndChannelId(umengId, channelName);

	    Umeng.Analytics.SetLogEnabled(Debug.isDebugBuild);   
	}
	
	void Update () {
		
	}
}
