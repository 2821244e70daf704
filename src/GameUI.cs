/*
 * Drives the in-game pause menu: Pause freezes Time.timeScale, shows objUI and hides the pause
 * button, Continue reverses both, and Replay and Return reset the time scale before loading a
 * scene. Start first makes sure button clicks can be received.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

//提供游戏所需的UI方法：暂停；继续；重玩；返回主页面
public class GameUI : Singleton<GameUI>
{
    public GameObject objUI, objPauseButton;
    [SerializeField] private Image _img;
    private void Start()
    {
        // Without an EventSystem, UI buttons get no clicks, so one is built with a standalone
        // input module.
        if (EventSystem.current == null)
        {
            GameObject obj = new GameObject("EventSystem");
            obj.AddComponent<EventSystem>();
            obj.AddComponent<StandaloneInputModule>();
        }
        SetImg();//设置本地化_img
    }

    //设置本地化_img
    void SetImg()
    {
        // The sprite is looked up by the image object's name.
        _img.sprite = LanguageLocalization.GetImg(_img.gameObject.name);
        _img.SetNativeSize();//保持图片原尺寸大小
    }

    public void Pause()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        Time.timeScale = 0;
        objUI.SetActive(true);
        objPauseButton.SetActive(false);
    }
    public void Continue()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        Time.timeScale = 1;
        objUI.SetActive(false);
        objPauseButton.SetActive(true);
    }
    public void Replay()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        // Time.timeScale is global and survives scene loads, so it is reset to 1 first or the
        // loaded scene would start frozen.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        objUI.SetActive(false);
        //停止所有等待中的协程
        SingletonMono<WaitToDoSomething>.Instance.StopAllCoroutines();
    }
    public void Return(string sceneName)
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        Time.timeScale = 1;
        SingletonNormal<SceneMgr>.Instance.LoadNextScene(sceneName);
        objUI.SetActive(false);
    }
}
