/*
 * Holds the per-scene state of the pill run, which other scripts reach through the static
 * Instance(). Awake records this object and looks up the background, canvas and player by object
 * name, so those objects must exist when it wakes. It turns the player's distance into the
 * displayed length and tracks the best length for a one-time record effect. On each death it
 * decides between offering a video continue and showing the retry UI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PillManager : MonoBehaviour
{
    //单利
    private static PillManager _instance;
    //背景
    private PillBG _bg;
    //球
    private PillPlayer _player;
    //UI
    private PillUI _ui;
    //星星记录
    private int _star;
    //继续记录
    public bool _watchVideoContinue;
    //看视频继续记录
    private int _watchVideoCount;
    //是否失败
    private bool _isFail = true;

    [Tooltip("历史最高突破特效")]
    [SerializeField] ParticleSystem _texiao;

    //是否是历史最高
    private bool _isTexiao = true;

    //最长的长度
    private int _length;

    //获取单利
    public static PillManager Instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
        
        _bg = GameObject.Find("BG").GetComponent<PillBG>();

        _ui = GameObject.Find("Canvas").GetComponent<PillUI>();

        _star = PlayerPrefs.GetInt("PillStar");

        _player = GameObject.Find("Player").GetComponent<PillPlayer>();

        MessageCenter.AddMsgListener("PillWatchVideoExit", SetAgainUIWatchVideo);
        MessageCenter.AddMsgListener("CloseWatchVideo", CloseWatchVideo);
    }

    void CloseWatchVideo(MessageEntity msgEntity)
    {
        _watchVideoContinue = false;
    }

    private void Start()
    {
        // A stored best of 0 means there is no earlier record, so no record-break effect is shown
        // this run.
        if (PlayerPrefs.GetInt("PillMaxLenth") == 0)
        {
            _isTexiao = false;
        }
        _length = PlayerPrefs.GetInt("PillMaxLenth");
    }

    void SetAgainUIWatchVideo(MessageEntity msgEntity)
    {
        // The listener is removed on first use, so only one exit message is handled per manager.
        MessageCenter.RemoveMsgListener("PillWatchVideoExit", SetAgainUIWatchVideo);
        _ui = GameObject.Find("Canvas").GetComponent<PillUI>();
        SetAgainUI();
    }

    //增加星星
    public void AddStar()
    {
        PlayerPrefs.SetInt("PillStar", PlayerPrefs.GetInt("PillStar") + 1);
        _ui.SetStar();
    }

    //再来一局
    public void SetAgainUI()
    {
        // The best length is saved on every call, before the continue decision.
        PlayerPrefs.SetInt("PillMaxLenth", _length);

        // The count rises by 1 while a continue is allowed and by 2 otherwise, so only a first
        // death with _watchVideoContinue true reaches exactly 1 and gets the continue offer.
        // Example: true gives 1 and the offer; the next call gives 2 or more and falls through to
        // the retry UI.
        if (_watchVideoContinue)
        {
            _watchVideoCount++;
        }
        else
        {
            _watchVideoCount += 2;
        }
        if (_watchVideoCount == 1)
        {
            WatchVideoContinue.Instance.SetContinueUI(0, true);
        }
        else if (_isFail)
        {
            // Cleared here so the retry UI opens at most once.
            _isFail = false;
            _ui.SetAgainUI();
        }
    }

    //设置长度
    public void SetLengthTextUI(float l)
    {
        // Example: 12.3 becomes 13. With a best of 12, the best becomes 13 and, if the effect is
        // still armed, it plays once at the player's position plus 30 on x and is destroyed after
        // 20 seconds.
        int a = Mathf.CeilToInt(l);

        _ui.SetLengthTextUI(a);

        if (_length < a)
        {
            if (_isTexiao)
            {
                Debug.Log("突破历史最高");
                _isTexiao = false;
                var p = Instantiate(_texiao);
                p.Play();
                p.transform.position = _player.transform.position+new Vector3(30,0,0);

                Destroy(p.gameObject, 20);
            }
            _length = a;
        }
    }

    //创建新的地图背景
    public void CreateBG(float mapLength)
    {
        _bg.CreateMap(mapLength);
    }

    //获取玩家
    public PillPlayer GetPillPlayer()
    {
        return _player;
    }

    private void OnDestroy()
    {
        Debug.Log("删除单利");
        MessageCenter.RemoveMsgListener("PillWatchVideoExit", SetAgainUIWatchVideo);
        MessageCenter.RemoveMsgListener("CloseWatchVideo", CloseWatchVideo);
    }
}
