/*
 * Controls the pause panel. Pausing hides the player object, which stops its movement, and chains
 * tweens that move the panel, fade in the backdrop and slide the tip image in. Continue and return
 * slide the tip out and move the panel back to local y 0. Continue then reactivates the player,
 * while return loads the entry scene through SceneMgr. The shop button hides the map point and
 * opens the shop, whose exit shows the point again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PillPause : MonoBehaviour
{
    //暂停按钮
    [SerializeField] Button _pausebtn;
    [SerializeField] Image[] _images;
    //继续按钮
    [SerializeField] Button _continuebtn;
    //返回按钮
    [SerializeField] Button _returnbtn;

    [SerializeField]
    Button _mallBtn;
    [SerializeField]
    GameObject _mall;


    //时间暂停
    bool _timescale = true;

    [SerializeField]
    GameObject _player;

    [SerializeField]
    GameObject _mapPoint;

    // Start is called before the first frame update
    void Start()
    {
        _mallBtn.onClick.AddListener(OnMall);
        _pausebtn.onClick.AddListener(OnPause);
        _continuebtn.onClick.AddListener(OnContinue);
        _returnbtn.onClick.AddListener(OnReturn);
    }

    void OnMall()
    {
        Singleton<AudioManager>.Instance.PlayEffect("到达", false);
        _mapPoint.SetActive(false);
        _mall.SetActive(true);
    }

    //点击返回
    void OnReturn()
    {
        Singleton<AudioManager>.Instance.PlayEffect("error", false);
        // Resets the time scale to 1 before the tweens start, since DOTween tweens scale with it
        // by default.
        Time.timeScale = 1;
        _images[1].transform.DOLocalMoveX(-1500, 0.2f).onComplete = () =>
        {
            _images[0].DOFade(0, 0.2f);
            transform.DOLocalMoveY(0, 0.2f).onComplete = () =>
            {
                _images[0].gameObject.SetActive(false);
                SceneMgr.Instance.LoadNextScene("游戏入口");
            };
           
        };
    }
    //点击继续
    void OnContinue()
    {

        //ui飘出来
        Singleton<AudioManager>.Instance.PlayEffect("error", false);
        Time.timeScale = 1;
        _mapPoint.SetActive(false);
        // The backdrop is hidden at once here, so the fade at the end of the chain only changes an
        // inactive image.
        _images[0].gameObject.SetActive(false);
        _images[1].transform.DOLocalMoveX(-1500, 0.2f).onComplete = () =>
        {
            transform.DOLocalMoveY(0, 0.2f).onComplete = () =>
            {

                _images[0].DOFade(0, 0.2f);
                _player.SetActive(true);
                
            };
        };

    }

    //点击暂停
    private void OnPause()
    {
        Singleton<AudioManager>.Instance.StopEffect("雷电1");
        Singleton<AudioManager>.Instance.PlayEffect("error", false);
        _player.SetActive(false);
        //tips飘入
        transform.DOLocalMoveY(370, 0.2f).onComplete = () =>
        {
            _images[0].gameObject.SetActive(true);
            _images[0].DOFade(0.7f, 0.2f);

            _images[1].transform.DOLocalMoveX(0, 0.2f).onComplete = () =>
            {
                // When SetTimeScaleBool has set this false, the sequence stops after the tip
                // slides in, without showing the map point or sending PillTrajectory.
                if (!_timescale)
                {
                   
                    return;
                }
                _mapPoint.SetActive(true);
                // The saved distance is sent as a float in the message data.
                MessageCenter.DispatchMessage("PillTrajectory", new MessageEntity(null, (float)PlayerPrefs.GetInt("PillTotalDis")));
            };
        };
    }

    public void SetTimeScaleBool(bool b)
    {
        _timescale = b;
    }
}
