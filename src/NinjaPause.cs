/*
 * Drives the pause panel with chained DOTween moves. OnPause shows the DragonBones pause figure,
 * moves this panel to y 370, fades _images[0] to 0.7 alpha and slides _images[1] in. Only after
 * that does it set timeScale to 0, unless SetTimeScaleBool(false) was called. While paused, Update
 * advances the figure's Idle animation using unscaled time. OnContinue restores time and slides
 * the parts out. OnReturn restores time, plays the exit moves, stops WaitToDoSomething coroutines,
 * switches to landscape and loads the entry scene.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public class NinjaPause : MonoBehaviour
{
    [SerializeField]
    Button _pausebtn;
    [SerializeField]
    Image[] _images;
    [SerializeField]
    Button _continuebtn;
    [SerializeField]
    Button _returnbtn;
    [SerializeField]
    UnityArmatureComponent _pauseDB;
    float _time;
    bool _timescale = true;

    void Start()
    {
        _pausebtn.onClick.AddListener(OnPause);
        _continuebtn.onClick.AddListener(OnContinue);
        _returnbtn.onClick.AddListener(OnReturn);
    }

    void Update()
    {
        if (Time.timeScale == 0)
        {
            // _time grows only while paused, and Idle is re-seeked to it each frame because scaled
            // time has stopped.
            _time += Time.unscaledDeltaTime;
            _pauseDB.animation.GotoAndPlayByTime("Idle", _time, -1);
        }
    }

    void OnReturn()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮1", false);
        // Time is restored first so the following tweens, which run on scaled time, can play.
        Time.timeScale = 1;
        _images[1].transform.DOLocalMoveX(-1500, 0.2f).OnComplete(() =>
        {
            _images[0].DOFade(0, 0.2f);
            transform.DOLocalMoveY(0, 0.2f).OnComplete(() =>
            {
                _images[0].gameObject.SetActive(false);
                // This stops pending delayed calls, such as SetNext's one-second win callback, so
                // they do not fire after the scene change.
                SingletonMono<WaitToDoSomething>.Instance.StopAllCoroutines();
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
            });
        });
    }

    void OnContinue()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮1", false);
        Time.timeScale = 1;
        _images[0].gameObject.SetActive(false);
        _continuebtn.transform.parent.DOLocalMoveY(-1500, 0.5f);
        _images[1].transform.DOLocalMoveX(-1500, 0.2f).OnComplete(() =>
        {
            transform.DOLocalMoveY(0, 0.2f).OnComplete(() =>
            {
                _images[0].DOFade(0, 0.2f);
                _pauseDB.gameObject.SetActive(false);
            });
        });
    }

    void OnPause()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮1", false);
        _pauseDB.gameObject.SetActive(true);
        transform.DOLocalMoveY(370, 0.2f).OnComplete(() =>
        {

            _continuebtn.transform.parent.DOLocalMoveY(-100, 0.5f);
            _images[0].gameObject.SetActive(true);
            _images[0].DOFade(0.7f, 0.2f);
            _images[1].transform.DOLocalMoveX(0, 0.2f).OnComplete(() =>
            {
                // The flag is read only at the end of the chain, so a change made during the open
                // animation still applies.
                if (!_timescale)
                {
                    return;
                }
                // Setting timeScale last lets the open tweens, which run on scaled time, finish
                // before the game freezes.
                Time.timeScale = 0;
            });
        });
    }

    public void SetTimeScaleBool(bool b)
    {
        _timescale = b;
    }
}
