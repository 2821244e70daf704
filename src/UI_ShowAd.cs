/*
 * Drives native ads in the Android host activity through JNI calls. LoadNShow loads an ad, then a
 * zero-delay Invoke runs ShowNativeInterval, which allows at most one show per 60 seconds and,
 * when asked to delay, none before the fixed time in strDateTime. Only one copy lives across
 * scenes; any other copy destroys itself in Awake.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UI_ShowAd : Singleton<UI_ShowAd>
{

    public bool isVideoAd = false;
    public bool isShowNative = true;
    public bool isShowInterstitial = true;
    string strDateTime = "2019-10-16 18:00:00";//此日期后显示原生

    AndroidJavaObject ajc;

    DateTime lastTimeInterval;

    public bool NextAdDelay;

    void Awake()
    {
        // Instance returns the first UI_ShowAd found, so a later duplicate sees a different
        // GameObject and removes itself.
        if (this.gameObject != Instance.gameObject)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    /// <summary>
    /// 隐藏原生
    /// </summary>
    public void HideNative()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ajc.Call("HideAllAds");
    }

    /// <summary>
    /// 加载原生
    /// </summary>
    void LoadNative()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ajc.Call("LoadMyNativeAd");
    }

    /// <summary>
    /// 展示原生
    /// </summary>
    void ShowNative()
    {
        if (!isShowNative)
        {
            Debug.Log("已禁止广告");
            return;
        }

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ajc.Call("ShowMyNativeAd");
    }

    /// <summary>
    /// 弹广告 间隔几秒
    /// </summary>
    /// <param name="seconds">秒</param>
    void ShowNativeInterval(bool isDelay, float seconds)
    {
        if (!isShowNative)
        {
            Debug.Log("已禁止广告");
            return;
        }

        //已经弹过了
        if (lastTimeInterval != DateTime.MinValue)
        {
            //还没到间隔的时间
            if ((DateTime.Now - lastTimeInterval).TotalSeconds <= seconds)
            {
                // Example: with seconds at 60 and the last show 30 seconds ago, the call returns
                // without showing. lastTimeInterval starts at DateTime.MinValue, so this check is
                // skipped before the first show.
                return;
            }

        }
        Debug.Log("这里弹出广告");

        if (isDelay)
        {
            // Convert.ToDateTime parses the string with the current culture.
            DateTime dt = Convert.ToDateTime(strDateTime);
            int resultCompare = System.DateTime.Compare(dt, System.DateTime.Now);
            if (resultCompare > 0)//当前时间小于指定的时间
            {
                // Before the fixed time, the call returns without showing an ad and without
                // updating lastTimeInterval.
                return;
            }
        }
        Debug.Log("弹插屏");
        ShowNative();
        // Stamped only after a show is requested, so the 60 second window starts here.
        lastTimeInterval = System.DateTime.Now;
    }


    /// <summary>
    /// 加载插屏展示插屏
    /// 用了間隔判断所以不可连续调用
    /// </summary>
    /// <param name="_nextAdDelay">是否在设定时间后展开</param>
    public void LoadNShow(bool _nextAdDelay = false)
    {
        NextAdDelay = _nextAdDelay;
        LoadNative();
        // The show goes through Unity's Invoke rather than being called directly.
        Invoke("Invoke_ShowNativeAd", 0.0f);
    }

    public void Invoke_ShowNativeAd()
    {
        ShowNativeInterval(NextAdDelay, 60f);
    }
}
