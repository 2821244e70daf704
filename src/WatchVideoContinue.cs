/*
 * Runs a rewarded-video continue prompt for the mini-games. SetContinueUI shows and animates the
 * prompt. Yes asks the current Android activity to show a video ad; no exits. AfterVideoBasketBall
 * and FailVideoBasketBall are the outcome entry points. Success plays a sprite countdown and then
 * broadcasts a continue message to each mini-game through MessageCenter, while failure, no, and
 * the load-fail button broadcast exit messages. Each outcome path first sets Time.timeScale back
 * to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WatchVideoContinue : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; if another instance wakes later, it overwrites this one.
    /// </summary>
    public static WatchVideoContinue Instance;

    [SerializeField]
    private GameObject _continueUI;

    [SerializeField]
    private Button _continuebtn;

    [SerializeField]
    private Button _exitBtn;

    [SerializeField]
    private Image _textIsChinese;

    /// <summary>
    /// Current Android activity, looked up again in Start and on every WatchVideoBasketBall call.
    /// </summary>
    private AndroidJavaObject ajc;

    [SerializeField]
    private GameObject _showloadfailUI;

    [SerializeField]
    private Button _showloadfailbtn;

    /// <summary>
    /// Stored by SetContinueUI and sent only with the dodge-game continue message.
    /// </summary>
    private int _dgindex;

    [SerializeField]
    private Image _reciprocalUI;

    /// <summary>
    /// Countdown frames, which Reciprocal shows from last to first.
    /// </summary>
    [SerializeField]
    private Sprite[] _reciprocalPres;

    [SerializeField]
    private Image _jingGao;

    [SerializeField]
    private Transform _TV;

    public static bool IsWatchVideo=true;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Lets SetContinueBtnAnim start its endless tweens only once, so showing the prompt again does
    /// not stack them.
    /// </summary>
    private bool _continueBtnAnim;

    public void CloseWatchVideo()
    {
         IsWatchVideo = false;
    }

    /// <summary>
    /// Replaces the prompt with the load-failure panel, whose button leads to exit.
    /// </summary>
    public void ShowLoadFail()
    {
        _showloadfailUI.SetActive(true);
        _continueUI.SetActive(false);
    }

    public void WatchVideoBasketBall()
    {
       var ua = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = ua.GetStatic<AndroidJavaObject>("currentActivity");
        // Invokes the Java method ShowVideoAD; its result is not returned to this call.
        ajc.Call("ShowVideoAD");
        Debug.Log("看广告继续");
    }
    /// <summary>
    /// Success path: hides the prompt and shows the countdown, and the games continue only after it
    /// ends.
    /// </summary>
    public void AfterVideoBasketBall()
    {       
        Time.timeScale = 1;
        _continueUI.SetActive(false);
       _reciprocalUI.gameObject.SetActive(true);
        StartCoroutine(Reciprocal());
    }

    public void FailVideoBasketBall()
    {
        Time.timeScale = 1;
        _continueUI.SetActive(false);
        MiniGameExit();
    }

    void Start()
    {
        var ua = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = ua.GetStatic<AndroidJavaObject>("currentActivity");
        // Ad initialisation is requested once at startup, before the yes button can call
        // ShowVideoAD.
        ajc.Call("InitVideoAds");
        _continuebtn.onClick.AddListener(()=> { WatchVideoBasketBall(); });

        // No button: restores time, hides the prompt and broadcasts exit.
        _exitBtn.onClick.AddListener(()=> {
            Debug.Log("看广告 按否");
            Time.timeScale = 1;
            _continueUI.SetActive(false);
            MiniGameExit();
         });

        _showloadfailbtn.onClick.AddListener(()=> {
            Time.timeScale = 1;
            _showloadfailUI.SetActive(false);
            MiniGameExit();
         });
    }

    /// <summary>
    /// Localised sprites are swapped in, and SetNativeSize resizes each image to its new sprite.
    /// </summary>
    public void SetContinueUI(int dgindex=0,bool b=true)
    {
        _dgindex = dgindex;
        _textIsChinese.sprite = LanguageLocalization.GetSprite("奖励界面UI");
        _textIsChinese.SetNativeSize();

        _continuebtn.GetComponent<Image>().sprite = LanguageLocalization.GetSprite("是");
        _exitBtn.GetComponent<Image>().sprite = LanguageLocalization.GetSprite("否");
        _continuebtn.GetComponent<Image>().SetNativeSize();
        _exitBtn.GetComponent<Image>().SetNativeSize();


        _continueUI.SetActive(true);
        _textIsChinese.DOFade(1,0.5f);
        _textIsChinese.transform.parent.GetComponent<Image>().DOFade(1, 0.5f);
        // The parent slides to local Y 0 with a back-overshoot ease, and the buttons fade in and
        // start pulsing only when that slide completes.
        _textIsChinese.transform.parent.DOLocalMoveY(0, 0.5f).SetEase(Ease.InOutBack).onComplete=()=>
        {
            _continuebtn.GetComponent<Image>().DOFade(1, 0.5f);
            _exitBtn.GetComponent<Image>().DOFade(1, 0.5f);
            SetContinueBtnAnim();
        };
        
    }

    void SetContinueBtnAnim()
    {
        if (_continueBtnAnim)
            return;
        _continueBtnAnim = true;

        _continuebtn.gameObject.SetActive(true);
        _TV.gameObject.SetActive(true);
        // SetLoops(-1) repeats forever. The warning restarts its fade each loop, while the TV
        // shake and the button's scale swing between 1.2 and its original size yoyo.
        _jingGao.DOFade(0, 0.5f).SetLoops(-1);
        _TV.DOPunchRotation(new Vector3(0,0,20), 0.5f, 10, 1).SetLoops(-1, LoopType.Yoyo);
        _continuebtn.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// With three sprites it shows indices 2, 1, 0, one per second. Each pops from scale 2 to 1 and
    /// then fades, and the games continue about three seconds after the start.
    /// </summary>
    System.Collections.IEnumerator Reciprocal()
    {
        for (int i = _reciprocalPres.Length; i > 0; i--)
        {
            _reciprocalUI.DOFade(1, 0.1f);
            _reciprocalUI.transform.localScale = new Vector3(2, 2, 2);
            _reciprocalUI.sprite = _reciprocalPres[i - 1];
            _reciprocalUI.SetNativeSize();
            _reciprocalUI.transform.DOScale(1, 0.3f).SetEase(Ease.OutBounce).onComplete=()=> {
                _reciprocalUI.DOFade(0, 0.5f);
            };
            yield return new WaitForSeconds(1);
        }
        MiniGameContinue();
    }
   
    /// <summary>
    /// Broadcasts a continue message for every mini-game at once; only the dodge game gets
    /// _dgindex, wrapped in a MessageEntity.
    /// </summary>
    void MiniGameContinue()
    {
        MessageCenter.DispatchMessage("WVContinueHighRisers");
        MessageCenter.DispatchMessage("WVContinueDodgeGame", new MessageEntity(null, _dgindex));
        MessageCenter.DispatchMessage("WVContinueShotGame");
        MessageCenter.DispatchMessage("WVContinueHFruit");
        MessageCenter.DispatchMessage("WVContinueAimedShot");
        MessageCenter.DispatchMessage("PillWatchVideoContinue");
        MessageCenter.DispatchMessage("MiniCarContinue");
        MessageCenter.DispatchMessage("MVContinuePFPenguin");
    }

    void MiniGameExit()
    {
        MessageCenter.DispatchMessage("WVExitHighRisers");
        MessageCenter.DispatchMessage("WVExitDodgeGame");
        MessageCenter.DispatchMessage("WVExitShotGame");
        MessageCenter.DispatchMessage("WVExitHFruit");
        MessageCenter.DispatchMessage("WVExitAimedShot");
        MessageCenter.DispatchMessage("PillWatchVideoExit");
        MessageCenter.DispatchMessage("MiniCarExit");
    }


}
