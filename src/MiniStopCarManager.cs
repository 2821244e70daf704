/*
 * Runs the traffic-light mini-game round by round: it loads one of three map prefabs under itself,
 * counts cars that get through and cars left waiting, and decides success or failure. Cars and
 * spawners call back into the static Instance through AddCar, AddWaitCar, Fail and SetCamera, so
 * Awake must run before they do. Progress is kept in PlayerPrefs: StopCarLevel, StopCarMaxCar and
 * StopWaitCar are read in Start and written in NextLevel, and later maps are built from them. The
 * _fail flag is true while a round is still being played, and both success and failure clear it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using DragonBones;

public class MiniStopCarManager : MonoBehaviour
{
    /// <summary>
    /// When true the scene is the scripted tutorial: no progress is read, and the menu listeners
    /// are never added.
    /// </summary>
    public bool WhetherLevel;                         //是否是关卡
    public static MiniStopCarManager Instance;        //单例
    public Transform TeXiaos;                         //纸屑

    [SerializeField] private GameObject[] _levels;    //游戏地图
    [SerializeField] private GameObject _level;       //游戏地图
    [SerializeField] private GameObject _tips;         //游戏TIPS
    /// <summary>
    /// The tutorial uses two entries, shown by OnStart and destroyed by NextLevel.
    /// </summary>
    [SerializeField] private GameObject[] _points;   //引导点击游戏

    /// <summary>
    /// The number of cars that must pass to win the round; it grows by 5 per level.
    /// </summary>
    [SerializeField] private int _maxcar;            //最大车辆数
    private int _levelindex;                         //游戏关卡
    private int _car;                                //引导车数
    private float _waitCar;                          //等待车辆
    private int _maxWaitCar = 8;                     //最大等待车辆
    private GameObject UI;                           //UI界面
    [SerializeField] private ParticleSystem _uiTexiao;  //加车特效
    [SerializeField] private ParticleSystem _texiao;    //加车特效

    private bool _fail = true;                          //关卡失败
    public  bool _watchVideoContinue;                   //广告冲撞继续
    /// <summary>
    /// Static, so the count of failures survives a scene reload; NextLevel and MiniCarExit set it
    /// back to 0.
    /// </summary>
    private static int _watchVideoCount;                //广告继续
    private int _carboom;                               //爆炸总数

    [SerializeField] private UnityArmatureComponent _tipsDB;//Tips帮助

    private void Awake()
    {
        // Set before any Start runs, so spawners and cars can reach the manager through it.
        Instance = this;
    }

    private void Start()
    {
        UI = GameObject.Find("Canvas");      //查找界面UI
 
        Tips(true);                          //开始引导帮助

        if (WhetherLevel)                    //是否是第一关
        {
            //语音
            MessageCenter.DispatchMessage("ShowRoleTip", new MessageEntity("Sad2"));  
            Debug.Log("语音----街口的红绿灯坏了，帮帮忙疏导交通吧---------");//语音
            Invoke("SetPoints", 3f);                                             //开始教学step路牌出来
        }
        else
        {
            MessageCenter.AddMsgListener("MiniCarContinue", MiniCarContinue);  //小游戏车辆冲撞关卡数据
            MessageCenter.AddMsgListener("MiniCarExit", MiniCarExit);          //小游戏车辆冲撞退出该游戏数据

            // A stored level of 0, or none stored, gives -1 here, which the next branch treats as
            // a fresh start.
            _levelindex = PlayerPrefs.GetInt("StopCarLevel") - 1;              //获取当前车辆关卡
            _maxcar = PlayerPrefs.GetInt("StopCarMaxCar");                     //最大车辆数据

            if (_levelindex < 0)             //如果是第一关
            {
                _levelindex = 0;
                _maxcar = 5;
                PlayerPrefs.SetInt("StopWaitCar", _maxWaitCar);
            }

            // At index 0 no map is created here, so the _level assigned in the scene is used as it
            // is.
            if (_levelindex != 0)
            {
                GameObject[] tips = GameObject.FindGameObjectsWithTag("Tips");   //删除页面tips
                for (int i = 0; i < tips.Length; i++)
                {
                    Destroy(tips[i].gameObject);
                }
         
                // Only three map prefabs are used in turn, e.g. saved level 5 gives index 4, and 4
                // % 3 = 1.
                _levelindex = _levelindex % 3;      //获取关卡
                InsLevel();                         //生成游戏地图
            }
        }

    }

    private void OnDestroy()
    {
        // Runs in both modes even though the listeners are only added outside the tutorial.
        MessageCenter.RemoveMsgListener("MiniCarContinue", MiniCarContinue);  //销毁移除小游戏车辆冲撞关卡数据
        MessageCenter.RemoveMsgListener("MiniCarExit", MiniCarExit);          //销毁移除小游戏车辆冲撞退出该游戏数据
    }

    /// <summary>
    /// 小游戏退出
    /// </summary>
    private void MiniCarExit(MessageEntity msgEntity)
    {
        // Resetting the crash count and setting _fail lets Fail go through its full failure path
        // once more.
        _carboom = 0;
        _fail = true;
        Fail();                   //失败判定
        _watchVideoCount = 0;  //播放次数设置为0
    }

    /// <summary>
    /// 小游戏继续
    /// </summary>
    /// <param name="msgEntity"></param>
    private void MiniCarContinue(MessageEntity msgEntity)
    {
        Singleton<UI_ShowAd>.Instance.HideNative();       //广告隐藏
        // Passing false removes the map but keeps the passed-car count and target, so the player
        // goes on with the same score.
        DesChild(false);                                  //删除实例化对象
        _waitCar = 0;                                     //等待车辆设置为0
        _fail = true;                                     
        _level = Instantiate(_levels[_levelindex]);
        _level.transform.parent = transform;
        // Integer division, e.g. level 3 gives 10 / 3 = 3; Mathf.Max keeps level 0 from dividing
        // by zero, and SetTimeMax raises the result to at least 1.
        _level.transform.Find("车流出生点").
            GetComponent<MiniStopCarPlaceOfBirth>().SetTimeMax(10 / Mathf.Max(1, PlayerPrefs.GetInt("StopCarLevel")));     //生成车的间隔时间
    }

    /// <summary>
    /// 添加等待车数
    /// </summary>
    /// <param name="b"></param>
    public void AddWaitCar(bool b)
    {
        if (b)
        {
            _waitCar++;
        }
        else
        {
            _waitCar--;
            // Keeps the count from going below zero when a car is released more times than it was
            // counted.
            _waitCar = _waitCar < 0 ? 0 : _waitCar;           //减到0没了
        }

        // Only the exact value 7 shows the impatience effect and voice, so they fire each time the
        // count climbs to 7.
        if (_waitCar == 7)
        {
            MiniStopCarTargetCar[] cars =                      //扇脑出现
                _level.transform.GetComponentsInChildren<MiniStopCarTargetCar>();

            for (int i = 0; i < cars.Length; i++)
            {
                cars[i].SetFanNao();                           //扇脑出现
            }
            VoiceManager.Instance.PlayVoices("等待的车辆太多了");             //语音
        }

        // The limit comes from StopWaitCar, falling back to 8 if it was never saved; the UI is
        // still given _maxWaitCar.
        if (_waitCar > PlayerPrefs.GetInt("StopWaitCar", _maxWaitCar))     //判定并且失败
        {
            Fail();                                          //失败判定
        }
        UI.GetComponent<MiniStopCarUI>().SetWaitCarUI(_waitCar, _maxWaitCar);    //UI设定
    }

    /// <summary>
    /// 显示Tips提示
    /// </summary>
    public void Tips(bool b)                                                   //显示Tips提示
    {
        if (_tips != null)
        {
            if (!b)
            {
                // Passing false removes the tips object; passing true starts a pulse that scales
                // to 0.9 and back to 1.0 over a second, then calls itself again.
                Destroy(_tips);
            }

            _tips.transform.DOScale(0.9f, 0.5f).onComplete = () =>
            {
                _tips.transform.DOScale(1.0f, 0.5f).onComplete = () =>
                {
                    Tips(true);

                };
            };
        }
    }

    /// <summary>
    /// 添加车数
    /// </summary>
    /// <param name="car"></param>
    public void AddCar(int car, Vector3 pos)
    {
        // Cars that arrive after the round is won or lost are not counted.
        if (_fail)
        {            
            if (_texiao != null)
            {
                Singleton<AudioManager>.Instance.PlayEffect("通过");  //通过音效
                GameObject tx1 = Instantiate(_uiTexiao).gameObject;    //UI特效
                Destroy(tx1, 2);
                // Each effect is destroyed after 1 or 2 seconds, so TeXiaos only holds short-lived
                // instances.
                tx1.transform.parent = TeXiaos.transform;

                GameObject tx = Instantiate(_texiao).gameObject;  //特效
                Destroy(tx, 1);
                tx.transform.position = pos;
                tx.transform.parent = TeXiaos.transform;
            }

            _car += car;                                                          //引导一车+1
            UI.GetComponent<MiniStopCarUI>().SetCarCountUI(_car, _maxcar);        //UI设定
         
            // E.g. with _maxcar 10 the tenth car to pass wins the round, and since _fail is
            // cleared, later cars change nothing.
            if (_car >= _maxcar)                                                  //成功通关
            {
                _fail = false;

                if (!WhetherLevel)
                {
                    for (int i = 0; i < TeXiaos.childCount; i++)                //删除预制体实例化对象
                    {
                        Destroy(TeXiaos.GetChild(i).gameObject);
                    }
                }
               
                //成功后停止创建车辆
                MiniStopCarPlaceOfBirth[] cars =
                _level.transform.GetComponentsInChildren<MiniStopCarPlaceOfBirth>();

                for (int i = 0; i < cars.Length; i++)
                {
                    // Spawning stops for good: no call in these files turns it back on, and the
                    // next round gets fresh spawners from a new map.
                    cars[i].SetCreateCar();                           
                }

                Debug.Log("----------------车祸小游戏成功加广告-----------");
                UI.GetComponent<MiniStopCarUI>().SetNextUI();                      //成功后续界面UI
            }
        }
    }

    /// <summary>
    /// 设置摄像头
    /// </summary>
    public void SetCamera()
    {
        Camera.main.DOShakePosition(0.5f, new Vector3(0.2f, 0.2f, 0.2f), 10, 90, true).onComplete = () =>
        {
            // Puts the camera back at the origin, since the shake can leave it off its start
            // position.
            Camera.main.transform.position = new Vector3(0, 0, -10);
        };
    }

    /// <summary>
    /// 失败判定
    /// </summary>
    public void Fail()
    {
        _carboom++;
        // After any crash, no new cars are spawned on the current map.
        if (_carboom >= 1)
        {
            //撞车后停止创建车辆
            MiniStopCarPlaceOfBirth[] cars =
            _level.transform.GetComponentsInChildren<MiniStopCarPlaceOfBirth>();

            for (int i = 0; i < cars.Length; i++)
            {
                cars[i].SetCreateCar();
            }
        }

        // Only the first call in a round takes action, so many crashes from one round give one
        // result.
        if (_fail)
        {
            _fail = false;
            if (_watchVideoContinue)  //广告播放状态 只能播放一次广告
            {
                _watchVideoCount++;
            }
            else
            {
                // A failure when a continue may be offered adds 1 and any other adds 2, so the
                // continue screen appears only when the count is exactly 1, e.g. the first failure
                // with _watchVideoContinue set.
                _watchVideoCount += 2;
            }

            if (_watchVideoCount == 1)      //一次广告
            {
                WatchVideoContinue.Instance.SetContinueUI(0, true);   //拉起广告复活UI
            }
            else
            {
                Debug.Log("----------------车祸小游戏失败加广告-----------");
                Singleton<UI_ShowAd>.Instance.LoadNShow(false);         //拉起失败广告
                VoiceManager.Instance.PlayVoices("糟糕撞车了");              //意外失败语音
                UI.GetComponent<MiniStopCarUI>().SetAgainUI();          //拉起重新UI
            }
        }
    }

    /// <summary>
    /// 下一个关卡
    /// </summary>
    public void NextLevel()
    {
        if (WhetherLevel)
        {
            Debug.Log("-----------下一个关卡-------------------");
            Debug.Log("语音---------谢谢你的热心帮助----------------");
            MessageCenter.DispatchMessage("ShowRoleTip", new MessageEntity("HappyFinish1"));  //语音
            Destroy(_points[0]);                                      //删除手指点击教程
            Destroy(_points[1]);                                      //删除手指点击教程
        }
        else
        {
            _watchVideoCount = 0;   //播放广告次数设置为0
            _fail = true;              //失败判定设置为true
            // After level 9, progress is cleared and the scene is reloaded, so play starts again
            // at level 1.
            if (PlayerPrefs.GetInt("StopCarLevel") >= 9)     //游戏是否结束
            {
                PlayerPrefs.SetInt("StopCarLevel", 0);       //所有数据设置为0
                PlayerPrefs.SetInt("StopCarMaxCar", 0);
                SceneManager.LoadScene("miniStopCarSmallGame");   //重新加载场景
            }
            else
            {
                _waitCar = 0;
                _levelindex++;       //下一关
                _maxcar += 5;       //最大车辆增加5

                // Saved progress only moves forward: the level becomes _maxcar / 5, e.g. _maxcar
                // 15 stores level 3.
                if (PlayerPrefs.GetInt("StopCarMaxCar") <= _maxcar)  //当前车辆等级
                {
                    PlayerPrefs.SetInt("StopCarMaxCar", _maxcar);
                    PlayerPrefs.SetInt("StopCarLevel", _maxcar / 5);
                }

                UI.GetComponent<MiniStopCarUI>().SetCarCountUI(_car, _maxcar);         //UI设定

                // After every three maps the index wraps to 0 and the allowed number of waiting
                // cars drops by one.
                if (_levelindex >= 3)
                {
                    _maxWaitCar--;
                    PlayerPrefs.SetInt("StopWaitCar", _maxWaitCar);  //最大等待数量减少1辆 游戏难度增加
                    _levelindex = 0;
                }

                UI.GetComponent<MiniStopCarUI>().SetMask(_maxcar);
                UI.GetComponent<MiniStopCarUI>().SetWaitCarUI(_waitCar, _maxWaitCar);    //UI设定

            }     
        }
    }

    /// <summary>
    /// 生成地图
    /// </summary>
    public void InsLevel()
    {
        DesChild(true);   //删除实例化对象
        _level = Instantiate(_levels[_levelindex]);
        _level.transform.parent = transform;

        _level.transform.Find("车流出生点").
            GetComponent<MiniStopCarPlaceOfBirth>().SetTimeMax(10 / PlayerPrefs.GetInt("StopCarLevel"));   //创建车的间隔时间
    }

    /// <summary>
    /// 重新开始游戏
    /// </summary>
    public void AgainLevel()
    {
        if (WhetherLevel)
        {
            // LoadScene takes effect after the current frame, so the code below still runs in the
            // old scene.
            SceneManager.LoadScene("StopCar");            //加载第一关场景
        }
        else
        {
            if (_levelindex == 0)
            {
                SceneManager.LoadScene("miniStopCarSmallGame");    //小游戏创建第一关游戏地图
            }
        }
        _waitCar = 0;
        UI.GetComponent<MiniStopCarUI>().SetWaitCarUI(_waitCar, _maxWaitCar);   //UI设定

        DesChild(true);   //删除实例化对象

        _level = Instantiate(_levels[_levelindex]);
        _level.transform.parent = transform;
    }

    /// <summary>
    /// 删除实例化对象
    /// </summary>
    private void DesChild(bool b)
    {
        if (b)
        {
            // Passing true starts the round from scratch: playing again, no crashes, no cars
            // passed.
            _fail = true;    //失败状态
            _carboom = 0;    //撞车次数
            _car = 0;        //车的数量
            UI.GetComponent<MiniStopCarUI>().SetCarCountUI(_car, _maxcar);   //UI设定

        }
     
        // Destroy is deferred to the end of the frame, so the child count does not shrink while
        // the loop runs.
        for (int i = 0; i < transform.childCount; i++)            //删除实例化对象
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }


    /// <summary>
    /// 步骤点击教程
    /// </summary>
    private void SetPoints()                    //第一关关卡引导
    {
        // Called by Invoke three seconds after Start in the tutorial; it plays the step animation
        // once, and OnStart runs when it finishes.
        _tipsDB.transform.parent.gameObject.SetActive(true);   //开关打开
        _tipsDB.animation.Play("step", 1);
        _tipsDB.AddDBEventListener(EventObject.COMPLETE, OnStart);
        Debug.Log("语音---------点击按钮停住车辆，等行人通行后恢复交通，注意不能让汽车等太久哦；-----------");
        Debug.Log("语音---------重新点击按钮让车辆恢复通行吧-----------");
    }

    private void OnStart(string type, EventObject eventObject)  //关卡引导完成事件
    {
        // The listener is removed first so the handler runs once.
        _tipsDB.RemoveDBEventListener(EventObject.COMPLETE, OnStart);
        _tipsDB.transform.parent.gameObject.SetActive(false);  //开关隐藏
        _points[0].SetActive(true);                            //关卡引导点击显隐
        _points[1].SetActive(true);
    }

}
