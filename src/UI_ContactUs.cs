/*
 * Contact page for Android. Start fetches the current activity through UnityPlayer, and the send
 * buttons call Java methods on it by name with a fixed argument. Every button also sets
 * Time.timeScale back to 1.
 */
using UnityEngine;
/// <summary>
/// 联系我们界面逻辑
/// </summary>
public class UI_ContactUs : MonoBehaviour
{
    AndroidJavaObject ajc;
    private void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");

    }

    private void Update()
    {
    }

    //发送邮件给我们
    public void SendEmail()
    {
        ajc.Call("SendEmail", "contact@mail.example");
        Time.timeScale = 1;
    }
    //退出界面
    public void Back()
    {
        Time.timeScale = 1;
    }
    //发送QQ信息给我们
    public void SendQQ()
    {
        ajc.Call("SendQQMsg", "100000000");
        Time.timeScale = 1;
    }
}
