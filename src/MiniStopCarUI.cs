/*
 * Drives the mini-game's overlay UI: the pause, restart, next-level and return buttons, the car
 * counters, the level intro mask, and the win and fail panels. Panels slide in to local Y 255
 * while their two buttons move to X ±133. They slide out to Y 800 while the buttons are pushed to
 * 1376 and -1420. Four flags coordinate these parts: one blocks pause clicks during a pause tween,
 * one tracks whether the pause panel is open, one lets the win panel open once per level, and one
 * stops the fail panel after a win. Level changes go through MiniStopCarManager.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MiniStopCarUI : MonoBehaviour
{
    /// <summary>
    /// 通关显示车辆数UI
    /// </summary>
    [SerializeField] private Text _carcount;
    /// <summary>
    /// 下一关UI
    /// </summary>
    [SerializeField] private Button[] _nextBtn;
    [SerializeField] private GameObject _nextUI;
    /// <summary>
    /// 重来一次UI
    /// </summary>
    [SerializeField] private Button[] _againBtn;
    [SerializeField] private GameObject _againUI;
    /// <summary>
    /// 暂停界面UI
    /// </summary>
    [SerializeField] private Button[] _pauseBtn;
    [SerializeField] private GameObject _pauseUI;
    [SerializeField] private GameObject _tips;
    private bool _isNextBool = false;
    [SerializeField]
    private Text _waitCarUI;
    //遮罩,目的用来过场的
    [SerializeField]
    private GameObject _mask;
    [SerializeField]
    private Text _level;
    /// <summary>
    /// 进入下一关的特效
    /// </summary>
    [SerializeField]
    private GameObject _nextTexiao;
    private bool _isPauseBtn = true;
    private bool _isPauseUIHidden = true;
    private bool _nextbtnbool = true;
    void Start()
    {
        _pauseBtn[0].onClick.AddListener(delegate
        {
            Debug.Log("点击暂停");
            Singleton<AudioManager>.Instance.PlayEffect("点击音效1", false);
            // Clicks are ignored until the previous open or close tween has completed and set the
            // flag back.
            if (_isPauseBtn)
            {
                _isPauseBtn = false;
                if (_isPauseUIHidden)
                {
                    _pauseBtn[1].transform.parent.GetChild(0).gameObject.SetActive(true);
                    _pauseUI.transform.parent.gameObject.SetActive(true);
                    _isPauseUIHidden = !_isPauseUIHidden;
                    _pauseUI.transform.DOLocalMoveY(255, 0.1f);
                    _pauseBtn[1].transform.DOLocalMoveX(133, 0.1f).SetEase(Ease.OutBack);
                    _pauseBtn[2].transform.DOLocalMoveX(-133, 0.1f).SetEase(Ease.OutBack).onComplete = delegate ()
                    {
                        _isPauseBtn = true;
                         // The game freezes only after the panel finishes sliding in. These tweens
                         // follow the time scale, so freezing earlier would stall them.
                         Time.timeScale = 0;
                    };
                }
                else
                {
                    _pauseBtn[1].transform.parent.GetChild(0).gameObject.SetActive(false);
                    _isPauseBtn = false;
                    _isPauseUIHidden = !_isPauseUIHidden;
                    // The time scale goes back to 1 before the closing tweens start, so they can
                    // run.
                    Time.timeScale = 1;
                    _pauseUI.transform.DOLocalMoveY(800, 0.2f);
                    _pauseBtn[1].transform.DOLocalMoveX(1376, 0.2f).SetEase(Ease.OutBack);
                    _pauseBtn[2].transform.DOLocalMoveX(-1420, 0.2f).SetEase(Ease.OutBack).onComplete = delegate ()
                    {
                        _isPauseBtn = true;
                        _pauseUI.transform.parent.gameObject.SetActive(false);
                    };
                }
            }
        });
        //重来一次
        _pauseBtn[1].onClick.AddListener(delegate
        {
            Singleton<AudioManager>.Instance.PlayEffect("openChest", false);
            // Flips the open state back to hidden, so the next pause click opens the panel again.
            _isPauseUIHidden = !_isPauseUIHidden;
            Debug.Log("点击重来");
            // Unfreezes before restarting and before the slide-out tweens, which would not advance
            // at time scale 0.
            Time.timeScale = 1;
            MiniStopCarManager.Instance.AgainLevel();              
            _pauseUI.transform.DOLocalMoveY(800, 0.2f);
            _pauseBtn[1].transform.DOLocalMoveX(1376, 0.2f).SetEase(Ease.OutBack);
            _pauseBtn[2].transform.DOLocalMoveX(-1420, 0.2f).SetEase(Ease.OutBack).onComplete = delegate ()
                {
                     _pauseBtn[1].transform.parent.GetChild(0).gameObject.SetActive(false);
                };
            });
        _nextBtn[0].onClick.AddListener(delegate
        {
            Singleton<AudioManager>.Instance.PlayEffect("openChest", false);
            Time.timeScale = 1;
            // Re-arms SetNextUI for the coming level. Clearing _isNextBool lets SetAgainUI show
            // the fail panel again.
            _nextbtnbool = true;
            if(_tips != null)
            {
                _tips.SetActive(false);
            }
            if (_nextTexiao != null)
            {
                _nextTexiao.SetActive(false);
            }
            _isNextBool = false;
            MiniStopCarManager.Instance.NextLevel();
            _nextBtn[0].transform.parent.GetChild(0).gameObject.SetActive(false);
            _nextUI.transform.DOLocalMoveY(800, 0.2f);
            _nextBtn[0].transform.DOLocalMoveX(1376, 0.2f).SetEase(Ease.OutBack);
            _nextBtn[1].transform.DOLocalMoveX(-1420, 0.2f).SetEase(Ease.OutBack).onComplete = delegate ()
            {
                _nextBtn[1].transform.parent.gameObject.SetActive(false);
            };
        });
        //返回游戏主界面
        _nextBtn[1].onClick.AddListener(delegate
        {
            Singleton<AudioManager>.Instance.PlayEffect("openChest", false);
            // The time scale is global and persists across scene loads, so it is reset to 1 first;
            // otherwise the entry scene could start paused.
            Time.timeScale = 1;
            SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
        });
        //返回游戏主界面
        _againBtn[1].onClick.AddListener(delegate
        {
            Singleton<AudioManager>.Instance.PlayEffect("openChest", false);
            // Same time scale reset as the other return buttons.
            Time.timeScale = 1;
            SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
        });
        //返回游戏主界面
        _pauseBtn[2].onClick.AddListener(delegate
        {
            Singleton<AudioManager>.Instance.PlayEffect("openChest", false);
            Time.timeScale = 1;
            SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
        });
        _againBtn[0].onClick.AddListener(delegate
        {
            Singleton<AudioManager>.Instance.PlayEffect("openChest", false);
            // Restarts the level and slides the fail panel and its buttons out. The panel's parent
            // is deactivated when the last tween completes.
            MiniStopCarManager.Instance.AgainLevel();
            Time.timeScale = 1;
            _againUI.transform.DOLocalMoveY(800, 0.2f);
            _againBtn[0].transform.DOLocalMoveX(1376, 0.2f).SetEase(Ease.OutBack);
            _againBtn[1].transform.DOLocalMoveX(-1420, 0.2f).SetEase(Ease.OutBack).onComplete = delegate ()
            {
                _againBtn[1].transform.parent.gameObject.SetActive(false);
            };
        });

    }

    void Update()
    {

    }

    /// <summary>
    /// 设置显示等待车辆的UI
    /// </summary>
    /// <param name="waitCar">当前的车辆数</param>
    /// <param name="maxWaitCar">最大等待的车辆数</param>
    public void SetWaitCarUI(float waitCar,int maxWaitCar)
    {
        // Shows the whole-number part of waitCar over the limit stored in PlayerPrefs under
        // "StopWaitCar". For example, 2.7 becomes "2/5" when the stored limit is 5; maxWaitCar
        // does not enter the text.
        _waitCarUI.text = ((int)waitCar).ToString()+"/"+PlayerPrefs.GetInt("StopWaitCar");
        _waitCarUI.transform.parent.DOPunchRotation(new Vector3(0f, 0f, 10f), 0.3f).onComplete = delegate()
        {
            // Clears any rotation left by the punch by setting the parent back to world identity.
            _waitCarUI.transform.parent.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }; 
    }
    /// <summary>
    /// 进来以后的遮罩显示当前关卡车辆保存限制和游戏进度
    /// </summary>
    public void SetMask(int max)
    {
        _mask.SetActive(true);
        // Transform.Find returns null when a child is missing, so children named maxcar, level and
        // waitcar must all exist.
        _mask.transform.Find("maxcar").GetComponent<Text>().text = max.ToString();
        _mask.transform.Find("level").GetComponent<Text>().text = PlayerPrefs.GetInt("StopCarLevel").ToString();
        _mask.transform.Find("waitcar").GetComponent<Text>().text = PlayerPrefs.GetInt("StopWaitCar").ToString();
        _level.text = PlayerPrefs.GetInt("StopCarLevel").ToString();
      // Collects every Text under the mask, including the three just filled, so they all fade
      // together.
      Text []  _texts = _mask.transform.GetComponentsInChildren<Text>();
        for (int i  =0;i < _texts.Length;i++)
        {
            _texts[i].DOFade(1, 1);
        }
        // Texts fade in over 1 s while the mask darkens to 0.8 alpha over 2 s. After that, the
        // texts and mask fade out over 1 s and the mask is deactivated.
        _mask.GetComponent<Image>().DOFade(0.8f, 2).onComplete = delegate () 
        {
            for (int i = 0; i < _texts.Length; i++)
             {
                _texts[i].DOFade(0, 1);
             }
            _mask.GetComponent<Image>().DOFade(0f, 1).onComplete = delegate ()
            {
                _mask.SetActive(false);
            };
            // InsLevel runs as soon as the darkening finishes, so the level is set up while the
            // mask is still fading out.
            MiniStopCarManager.Instance.InsLevel();            
        };
    }
    /// <summary>
    /// 上方车辆显示UI
    /// </summary>
    /// <param name="count">当前车辆数</param>
    /// <param name="max">最大车辆数</param>
    public void SetCarCountUI(int count, int max)
    {

        // The punch adds up to 0.5 to each scale axis over 0.5 s, then a 0.4 s tween returns the
        // scale to 1.
        _carcount.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).onComplete = delegate ()
        {
            _carcount.transform.DOScale(1, 0.4f);
        };
        _carcount.text = count.ToString() +"/"+ max.ToString();
        _level.text = PlayerPrefs.GetInt("StopCarLevel").ToString();
    }
    /// <summary>
    /// 过关以后设置下一关的按钮
    /// </summary>
    public void SetNextUI()
    {
        // Only the first call per level does anything; the next-level button re-arms the flag.
        if (_nextbtnbool)
        {
            //点击下一关显示下一关特效
            if(_nextTexiao != null)
            {
                _nextTexiao.SetActive(true);
                Singleton<AudioManager>.Instance.PlayEffect("Thanks", false);
            }
            if (_tips != null)
            {
                // Hides the child named 提示 under this object rather than _tips itself. The _tips
                // null check only decides whether this happens.
                transform.Find("提示").gameObject.SetActive(false);
            }
            // Marks the level as won, so a later SetAgainUI call does not open the fail panel.
            _isNextBool = true;
            _nextbtnbool = false;
            _nextBtn[0].transform.parent.gameObject.SetActive(true);
            _nextBtn[0].transform.parent.GetChild(0).gameObject.SetActive(true);
            // The panel slides down first, and the buttons move in only after it arrives.
            _nextUI.transform.DOLocalMoveY(255, 0.5f).onComplete = delegate ()
            {
                _nextBtn[0].transform.DOLocalMoveX(133, 0.2f).SetEase(Ease.OutBack);
                _nextBtn[1].transform.DOLocalMoveX(-133, 0.2f).SetEase(Ease.OutBack).onComplete = delegate ()
                {
                };
            };
        }
    }
    public void SetAgainUI()
    {
        // The won flag is checked when this method is called, not when AgainUI runs one second
        // later.
        if (!_isNextBool) 
        {
            // Invoke looks up AgainUI by its name string, so the method must keep that name.
            Invoke("AgainUI",1);
        }
    }
    private void AgainUI()
    {
        // Plays the failure sound and opens the retry panel with the same slide-in as the win
        // panel.
        Singleton<AudioManager>.Instance.PlayEffect("失败", false);
        _againBtn[0].transform.parent.gameObject.SetActive(true);
        _againUI.transform.DOLocalMoveY(255, 0.5f).onComplete = delegate ()
        {
            _againBtn[0].transform.DOLocalMoveX(133, 0.2f).SetEase(Ease.OutBack);
            _againBtn[1].transform.DOLocalMoveX(-133, 0.2f).SetEase(Ease.OutBack).onComplete = delegate ()
            {
            };
        };
    }
   
}
