/*
 * Drives the ninja mini-game's menus and the start of each round. It picks the Chinese or English
 * UI objects, wires the level and result buttons, and plays an unlock effect on levels newly
 * marked in PlayerPrefs. A level click runs this chain: optional tips panel, then the VS
 * animation, then the ReadyGo animation, then NinjaManager.CreateLevel and the countdown.
 * DragonBones COMPLETE events link the animation steps. When the countdown reaches zero it calls
 * NinjaManager.SetNext, and the manager calls back SetNextUI or SetAgainUI to show the win or lose
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DragonBones;
using DG.Tweening;
using UnityEngine.SceneManagement;
using EltaRio;

public class NinjaUI : MonoBehaviour
{
    /// <summary>
    /// 中文UI
    /// </summary>
    public bool IsChinese;
    public GameObject[] Chinese;
    public GameObject[] English;
    private UnityArmatureComponent _readyGoDB;
    [SerializeField]
    private Button[] _levelBtns;
    [SerializeField]
    private Button _againBtn;
    [SerializeField]
    private Button _exitBtn;
    [SerializeField]
    private Button _nextBtn;
    [SerializeField]
    private Button _exitBtn1;
    [SerializeField]
    private Text _timeUI;
    /// <summary>
    /// Seconds left in the round; each level click overwrites it with 10, 15 or 20.
    /// </summary>
    private float _time = 10;
    //计时开始标志
    private bool _isStart;
    /// <summary>
    /// Level currently chosen; also decides which tips and which VS animation are used and which
    /// later level a win unlocks.
    /// </summary>
    private int _index;
    [SerializeField]
    private Transform _scrollRect;
    /// <summary>
    /// 完成第一关教程
    /// </summary>
    public static bool Tips1 = true;
    /// <summary>
    /// Tips1 and Tips2 are static, so once a tips panel has been shown it is not shown again after
    /// this scene reloads, until the app restarts.
    /// </summary>
    public static bool Tips2 = true;
    [SerializeField]
    private Text[] tipsText;
    [SerializeField]
    private ParticleSystem _texiao;
    [SerializeField]
    private Button _tips;
    /// <summary>
    /// 点击操作标志
    /// Set false by the first level click so further clicks are ignored; only the tutorial path in
    /// OnClickNext sets it back, otherwise the next scene load restores it.
    /// </summary>
    private bool _isOnClick = true;
    [SerializeField]
    private UnityArmatureComponent _VsDB;
    [SerializeField]
    private GameObject _mask;
    private void Start()
    {
        IsChinese = LanguageLocalization.IsChinese;
        if (IsChinese)
        {
            // The loop stops one short of Chinese.Length, so the last pair is not switched here;
            // index 3 must hold the ReadyGo armature for each language.
            for (int i = 0; i < Chinese.Length - 1; i++)
            {
                Chinese[i].SetActive(true);
                English[i].SetActive(false);
            }
            _readyGoDB = Chinese[3].GetComponent<UnityArmatureComponent>();
        }
        else
        {
            for (int i = 0; i < Chinese.Length - 1; i++)
            {
                Chinese[i].SetActive(false);
                English[i].SetActive(true);
            }
            _readyGoDB = English[3].GetComponent<UnityArmatureComponent>();
        }
        // These two listeners chain the animations: the VS clip ending starts ReadyGo, and ReadyGo
        // ending starts the round.
        _VsDB.AddDBEventListener(EventObject.COMPLETE, OnStartReadyGo);
        _readyGoDB.AddDBEventListener(EventObject.COMPLETE, OnStartGame);
        // Timers come in rows of three: levels 0-2 get 10 s, 3-5 get 15 s, 6-8 get 20 s.
        _levelBtns[0].onClick.AddListener(() => { OnClickCreateLevel(0, 10); });
        _levelBtns[1].onClick.AddListener(() => { OnClickCreateLevel(1, 10); });
        _levelBtns[2].onClick.AddListener(() => { OnClickCreateLevel(2, 10); });
        _levelBtns[3].onClick.AddListener(() => { OnClickCreateLevel(3, 15); });
        _levelBtns[4].onClick.AddListener(() => { OnClickCreateLevel(4, 15); });
        _levelBtns[5].onClick.AddListener(() => { OnClickCreateLevel(5, 15); });
        _levelBtns[6].onClick.AddListener(() => { OnClickCreateLevel(6, 20); });
        _levelBtns[7].onClick.AddListener(() => { OnClickCreateLevel(7, 20); });
        _levelBtns[8].onClick.AddListener(() => { OnClickCreateLevel(8, 20); });
        _againBtn.onClick.AddListener(OnClickAgain);
        _exitBtn.onClick.AddListener(OnClickExit);
        _nextBtn.onClick.AddListener(OnClickNext);
        _exitBtn1.onClick.AddListener(OnClickExit);

        // Closing the tips panel resumes the flow that OnClickCreateLevel paused; level 0 creates
        // the level directly and skips the VS sequence.
        _tips.onClick.AddListener(() =>
        {
            _tips.transform.parent.gameObject.SetActive(false);
            AudioManager.Instance.PlayEffect("按钮2");
            switch (_index)
            {
                case 0:
                    NinjaManager.Instance.CreateLevel(_index);
                    break;
                case 1:
                    StartVS("NinjiaVsCatBomb");
                    break;
                case 2:
                    StartVS("NinjiaVsCannon");
                    break;
                default:
                    break;
            }
        });
        //更改ui显示
        //第一次解锁关卡
        for (int i = 0; i < _levelBtns.Length; i++)
        {
            // PlayerPrefs key NinjaLevel{i}: 2 means unlocked but not yet announced, 3 means
            // unlocked and seen.
            if (PlayerPrefs.GetInt("NinjaLevel" + i) == 2)
            {
                Debug.Log("第一次解锁关卡" + (i + 1));
                // Copied into a local because the lambda below runs later, after the loop has
                // moved i on; each iteration's closure keeps its own button and particle.
                Button levelbtn = _levelBtns[i];
                // Set to 3 before the animation so the unlock effect plays only once.
                PlayerPrefs.SetInt("NinjaLevel" + i, 3);
                _scrollRect.GetComponent<NinjaScrollRect>().SetPos(i);
                ParticleSystem texiao = Instantiate(_texiao);
                texiao.transform.parent = _levelBtns[i].transform;
                texiao.transform.localPosition = Vector3.zero;
                // The unlock punch, enabling of the button and particle burst happen only after
                // the scroll tween ends.
                _scrollRect.DOMoveX(_levelBtns[0].GetComponent<RectTransform>().position.x, 0.5f).onComplete = () =>
                {
                    AudioManager.Instance.PlayEffect("解锁瞬间");
                    levelbtn.transform.DOPunchRotation(new Vector3(0, 0, 10), 0.5f, 10, 1);
                    levelbtn.interactable = true;
                    texiao.Play();
                    Destroy(texiao.gameObject, 1);
                };
            }
            else if (PlayerPrefs.GetInt("NinjaLevel" + i) == 3)
            {
                _levelBtns[i].interactable = true;
            }
        }
    }

    /// <summary>
    /// 设置完成ui
    /// </summary>
    public void SetNextUI()
    {
        // A win on level index N unlocks index N+3 (level 0 unlocks 3) unless it is already at 3.
        // The tutorial run of level 0 unlocks nothing.
        if (NinjaTips.TipsBool && _index == 0)
        {
            Debug.Log("完成教程");
        }
        else if (PlayerPrefs.GetInt("NinjaLevel" + (_index + 3)) != 3)
        {
            PlayerPrefs.SetInt("NinjaLevel" + (_index + 3), 2);
            Debug.Log("解锁NinjaLevel" + (_index + 3 + 1));
        }
        Transform uiPanel = _nextBtn.transform.parent;
        uiPanel.parent.gameObject.SetActive(true);
        uiPanel.parent.Find("过关遮罩").DOLocalMoveX(0, 0.5f);
        uiPanel.DOLocalMoveY(-220, 0.5f);
    }
    /// <summary>
    /// 设置再次ui
    /// </summary>
    public void SetAgainUI()
    {
        _isStart = false;
        // Stops the countdown at once, but the fail panel appears only after a 2 second delay.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2f, () =>
        {
            Transform uiPanel = _againBtn.transform.parent;
            uiPanel.parent.gameObject.SetActive(true);
            uiPanel.parent.Find("失败遮罩").DOLocalMoveX(0, 0.5f);
            uiPanel.DOLocalMoveY(-220, 0.5f);
        });

    }
    private void OnClickExit()
    {
        AudioManager.Instance.PlayEffect("按钮1");
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口");
    }
    private void OnClickNext()
    {
        AudioManager.Instance.PlayEffect("按钮1");
        // After the tutorial round, Next restarts level 0 in the same scene with tips turned off.
        // Every other case reloads the whole scene.
        if (NinjaTips.TipsBool && _index == 0)
        {
            NinjaTips.TipsBool = false;
            _isOnClick = true;
            _nextBtn.transform.parent.parent.gameObject.SetActive(false);
            OnClickCreateLevel(0, 10);
        }
        else
        {
            SceneManager.LoadSceneAsync("忍者小游戏");
        }
    }
    private void OnClickAgain()
    {
        AudioManager.Instance.PlayEffect("按钮1");
        SceneManager.LoadSceneAsync("忍者小游戏");
    }
    private void Tips()
    {
        _tips.transform.parent.gameObject.SetActive(true);
    }
    /// <summary>
    /// 开始游戏
    /// </summary>
    private void OnClickCreateLevel(int index, float time)
    {
        if (!_isOnClick)
        {
            return;
        }
        _isOnClick = false;
        AudioManager.Instance.PlayEffect("按钮2");
        // The level only starts when the button's punch tween completes, so the click sound and
        // wobble finish first.
        _levelBtns[index].transform.DOPunchRotation(new Vector3(0, 0, 10), 0.5f, 10, 1).onComplete = () =>
        {
            _time = time;
            _timeUI.transform.parent.gameObject.SetActive(true);
            // Hides the level-select panel three parents above the first button.
            _levelBtns[0].transform.parent.parent.parent.gameObject.SetActive(false);
            _index = index;
            Debug.Log(_index);
            // Opponents repeat by column: indices 0,3,6 use Sushi, 1,4,7 use CatBomb, 2,5,8 use
            // Cannon. Indices 0-2 may first show tips, and the tips button then continues the
            // flow.
            if (_index == 0)
            {
                if (NinjaTips.TipsBool)
                {
                    _mask.SetActive(false);
                    if (IsChinese)
                    {
                        tipsText[0].text = "拖动手指移动忍者，避开攻击";
                        tipsText[1].text = "往指定方向滑动进行跳跃";
                        tipsText[2].text = "撑到指定时间就算赢";
                    }
                    else
                    {
                        tipsText[0].text = "Drag to move ninja,avoid attack";
                        tipsText[1].text = "slide to jump";
                        tipsText[2].text = "win when time run out";
                    }
                    Tips();
                }
                else
                {
                    StartVS("NinjiaVsSushi");
                }

            }
            if (_index == 1)
            {
                if (Tips1)
                {
                    TextTips();
                    Tips();
                    Tips1 = false;
                }
                else
                {
                    StartVS("NinjiaVsCatBomb");
                }
            }
            if (_index == 2)
            {
                if (Tips2)
                {
                    TextTips();
                    Tips();
                    Tips2 = false;
                }
                else
                {
                    StartVS("NinjiaVsCannon");
                }
            }
            if (_index == 5 || _index == 8)
            {
                StartVS("NinjiaVsCannon");
            }
            if (_index == 4 || _index == 7)
            {
                StartVS("NinjiaVsCatBomb");
            }
            if (_index == 3 || _index == 6)
            {
                StartVS("NinjiaVsSushi");
            }
        };
    }
    private void TextTips()
    {
        if (IsChinese)
        {
            tipsText[0].text = "拖动手指移动忍者，避开攻击";
            tipsText[1].text = "撑到指定时间就算赢";
            // This variant has only two tips, so the third text is hidden.
            tipsText[2].gameObject.SetActive(false);
        }
        else
        {
            tipsText[0].text = "Drag to move ninja,avoid attack";
            tipsText[1].text = "win when time run out";
            tipsText[2].gameObject.SetActive(false);
        }
    }
    private void StartVS(string name)
    {
        AudioManager.Instance.PlayEffect("vs");
        _VsDB.gameObject.SetActive(true);
        // Played once so the COMPLETE event fires and OnStartReadyGo follows.
        _VsDB.animation.Play(name, 1);
    }

    private void OnStartReadyGo(string type, EventObject eventObject)
    {
        _VsDB.gameObject.SetActive(false);
        _readyGoDB.gameObject.SetActive(true);
        _readyGoDB.animation.Play("ReadyGo", 1);
        // At 0.77 s into ReadyGo the armature jumps to scale 150 and shrinks to 100 in 0.1 s as a
        // stamp effect. A 2 s camera shake follows, then the camera returns to (0,0,-10).
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.77f, () => {
            _readyGoDB.transform.localScale = new Vector3(150, 150, 150);
            _readyGoDB.transform.DOScale(100, 0.1f).onComplete = () =>
            {
                AudioManager.Instance.PlayEffect("解锁瞬间");
                Camera.main.DOShakePosition(2, 0.2f, 10, 90, true).onComplete = () => {
                    Camera.main.transform.DOMove(new Vector3(0, 0, -10), 0.5f);
                };
            };
        });
    }
    private void OnStartGame(string type, EventObject eventObject)
    {
        NinjaManager.Instance.CreateLevel(_index);
        _mask.SetActive(false);
        _readyGoDB.gameObject.SetActive(false);
        _isStart = true;
    }
    private void Update()
    {
        if (_isStart)
        {
            _time -= Time.deltaTime;
            // Adds a leading zero below ten seconds. {0:F} uses the culture's default decimals, so
            // 9.5 typically shows as 09.50.
            if (_time < 10)
            {
                _timeUI.text = "0" + string.Format("{0:F}", _time);
            }
            else
            {
                _timeUI.text = string.Format("{0:F}", _time);
            }
            // Checked after formatting, so a slightly negative time is immediately replaced by 0.0
            // in the same frame.
            if (_time <= 0)
            {
                _isStart = false;
                _timeUI.text = "0.0";
                NinjaManager.Instance.SetNext();
                Debug.Log("时间到了");
            }
        }
    }
}
