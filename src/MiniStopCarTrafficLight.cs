/*
 * Turns a tap on the traffic light into a switch between red and green. Red stops cars: while red,
 * every collider entering its trigger except the player is recorded, and a player is told to walk.
 * Switching to green releases every recorded car and clears the list. The tutorial moves a barrier
 * and swaps one sprite, while the mini-game shows and hides child lights, plays particles and
 * sounds. Children 0 to 5 are used by index, so the prefab's child order must match.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class MiniStopCarTrafficLight : MonoBehaviour
{
    public bool WhetherLevel;       //是否是第一关
    public LayerMask Mask;                                //射线检测层数

    private int _carcount;                               //检测车数
    private DragonBones.UnityArmatureComponent _trafficlightDB; //点击手势指引
    private GameObject _player;                       //玩家
    /// <summary>
    /// Holds up to ten cars between resets, and is reset each time the light turns green.
    /// </summary>
    private GameObject[] _cars = new GameObject[10];  //车辆数估算
    /// <summary>
    /// True means red; each tap flips it.
    /// </summary>
    [SerializeField] private bool _childbool = true;  //点击红绿灯
    [SerializeField] private Sprite[] _sprites;       //红绿灯图片
    [SerializeField] private MiniStopCarTips _tips;   //Tips提示
    [SerializeField] private bool _tipsBool;          //大于警告
    private void Start()
    {
    }

    private bool CheckIsClickUIObj()
    {
        // True when the first touch is over UI and either it is the only touch or the second is
        // also over UI.
        if (Input.touchCount > 0 && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)
               && (Input.touchCount == 1 || UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(1).fingerId)))//触摸状态下点击UI
        {
            return true;
        }
        return false;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && Time.timeScale != 0 && !CheckIsClickUIObj())
        {
            Vector2 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Only colliders on the Mask layers count, so taps elsewhere on the screen are
            // ignored.
            Collider2D hit = Physics2D.OverlapPoint(clickPos, Mask);

            if (hit!=null)
            {
                MouseDown();                                     //点击次数
            }
        }
    }
    /// <summary>
    /// 点击红绿灯
    /// </summary>
    private void MouseDown()
    {
        if (Time.timeScale != 0)
        {
            // The first tap on the light removes the tips prompt.
            MiniStopCarManager.Instance.Tips(false);        //Tips删除
            _childbool = !_childbool;                       //点击开关

            transform.GetChild(0).gameObject.
                SetActive(_childbool);                      //点击红绿灯状态

            if (_childbool)          //显示红灯
            {
                if (WhetherLevel)
                {
                    Debug.Log("音效----点击关卡的按钮----");
                    transform.GetChild(1).DOLocalMoveY(-1.2f, 0.5f);    //小游戏红灯向下
                    transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = _sprites[0]; //红灯

                }
                else
                {
                    Debug.Log("音效----点击小游戏的红绿灯----");
                    transform.GetChild(2).gameObject.SetActive(true);            //红灯
                    transform.GetChild(3).gameObject.SetActive(false);           //绿灯
                    transform.GetChild(5).GetComponent<ParticleSystem>().Play(); //红灯爆炸

                    VoiceManager.Instance.PlayVoices("红灯");   //红灯语音
                    Singleton<AudioManager>.Instance.PlayEffect("Hit"); //红灯音效
                }
                            
                if (_player != null)
                {
                    // Red for cars lets the player walk, and OnTriggerEnter2D stops the player
                    // again.
                    _player.GetComponent<MiniStopCarLevelPlayer>().SetMove(true);
                }
                
            }

            // Uses the value just flipped, so a tap runs only one of the two branches.
            if (!_childbool && _cars != null)      //显示绿灯
            {
                DesCar();                          //车辆监测

                if (WhetherLevel)
                {
                    transform.GetChild(1).DOLocalMoveY(3, 0.5f);     //小游戏绿灯向上
                    transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = _sprites[1]; //绿灯
                }
                else
                {
                    transform.GetChild(3).gameObject.SetActive(true);//绿灯
                    transform.GetChild(2).gameObject.SetActive(false);//红灯
                    transform.GetChild(4).GetComponent<ParticleSystem>().Play(); //绿灯爆炸
                    if (_tipsBool)
                    {
                        _tips.SetTips3();
                    }

                    VoiceManager.Instance.PlayVoices("绿灯");   //绿灯语音
                    Singleton<AudioManager>.Instance.PlayEffect("Fix"); //绿灯音效
                }
            }


        }
    }

    /// <summary>
    /// 车辆监测
    /// </summary>
    private void DesCar()
    {
        for (int i = 0; i < _cars.Length; i++)
        {
            // Cars that were destroyed or lost their car script after a crash are skipped.
            if (_cars[i] != null && _cars[i].GetComponent<MiniStopCarTargetCar>() != null)
            {
                _cars[i].GetComponent<MiniStopCarTargetCar>().
                SetMove();     //车辆恢复移动
            }        }
        _cars = new GameObject[10];   //检测车辆数量
        _carcount = 0;                  //检测车辆赋值为0
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The player is saved so the next red light can set it walking, and is not added to the
        // car list.
        if (collision.tag == "Player")
        {
            _player = collision.gameObject;
            _player.GetComponent<MiniStopCarLevelPlayer>().SetMove(false);
            return;
        }   //玩家
        // Only colliders that arrive while the light is red are recorded, and the index comes from
        // the running count.
        if (_childbool)
        {
            _carcount++;
            _cars[_carcount - 1] = collision.gameObject;
        }    //车辆
    }


}
