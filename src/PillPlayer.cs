/*
 * Drives the rolling pill. Each frame it speeds up slightly, spins and moves right, asks for new
 * map chunks, keeps the camera beside it and reports distance to PillManager. A tap that is not on
 * UI flips it between heights 2 and -2, and also restarts it after a tip stop. Three props change
 * the run: invincibility makes the body static for a timed spell, slow-down cuts speed and later
 * sets it to 20, and a shield absorbs one obstacle hit. Trigger contacts handle stars, tips,
 * obstacles and a record marker, and a death hands control to PillManager.SetAgainUI.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class PillPlayer : MonoBehaviour
{
    //地图长度
    [SerializeField] float _mapLength;
    /// <summary>
    /// Next x position at which a new map chunk is requested; it starts at half a chunk. Example:
    /// with _mapLength 40, requests come at x 20, then 60, then 100.
    /// </summary>
    float _value;
    //玩家移动速度
    [SerializeField] float _playerSpeed;
    //旋转速度
    float _rotSpeed;
    //上下
    int _selfY = 2;
    //球颜色
    [SerializeField] Sprite[] _players;

    //减速相关
    bool _decelerateBool;
    ParticleSystem _decelerateTexiao;

    //保护罩相关
    bool _protectionBool;
    [SerializeField]
    UnityArmatureComponent _protectionDB;

    //无敌相关
    bool _invincibleBool;
    ParticleSystem _invincibleTexiao;
    /// <summary>
    /// Remaining invincibility seconds; the countdown in Update ends at 0.1, so a spell lasts about
    /// 4.9 seconds.
    /// </summary>
    float _invincibleTime = 5f;
    /// <summary>
    /// Cleared by a Tips trigger and set again by the next tap; while false the ball neither moves,
    /// spins nor speeds up.
    /// </summary>
    bool _isMove = true;
    bool _isAudio=true;
    bool _isTips = true;
    //死亡相关   细菌 夹子 风车 摆锤
    [SerializeField]
    ParticleSystem[] _dieTexiaos;

    // Start is called before the first frame update
    void Start()
    {
        // The sprite follows the saved PillSuck count: 0 and 1 have their own, and 2 and above
        // share the third. This needs child 0 with a SpriteRenderer and three sprites.
        switch (PlayerPrefs.GetInt("PillSuck"))
        {
            case 0:
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = _players[0];
                break;
            case 1:
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = _players[1];
                break;
            default:
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = _players[2];
                break;
        }




        MessageCenter.AddMsgListener("PillWatchVideoContinue", PillWatchVideoContinue);
        _value = _mapLength / 2;

        _invincibleTexiao = transform.Find("无敌").GetComponent<ParticleSystem>();

        _decelerateTexiao = transform.Find("减速").GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        // Speed grows by 0.1 per second of play, so 10 becomes 11 after ten seconds.
        if (_isMove)
        _playerSpeed += Time.deltaTime * 0.1f;
        OnSuck();
        OnMove();
        CreateBG();
        SetCamera();
        SetLengthText();
        OnMouse();

        if (_invincibleBool)
        {
           

            _invincibleTime -= Time.deltaTime * 1;
            if (_invincibleTime <= 0.1f)
            {

                // Returns the body to Dynamic, undoing the Static set in Invincible.
                _invincibleBool = false;
                Singleton<AudioManager>.Instance.StopEffect("雷电1");
                _invincibleTexiao.Stop();
                GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            }

        }

        if (_decelerateBool)
        {
            
            // Slow-down takes 1 off the speed every frame, not every second, until it is below 10;
            // for example, 15 reaches 9 in six frames. Three seconds later speed is set to 20
            // whatever its value, unless the effect object is gone.
            if (_playerSpeed >= 10)
            {
                _playerSpeed--;
            }
            else
            {
                
               
                _decelerateBool = false;
                WaitToDoSomething.Instance.WaitForTimeToDo(3, () => {
                    if(_decelerateTexiao != null)
                {
                    _playerSpeed = 20;
                    _decelerateTexiao.Stop();
                    
                    }
                });

                
            }
        }
    }


    //无敌道具
    public void Invincible()
    {
        Singleton<AudioManager>.Instance.StopEffect("雷电1");
        Singleton<AudioManager>.Instance.PlayEffect("雷电1", true);

        // A Static body is not moved by physics, but Translate in OnMove still moves it. Each use
        // resets the timer to 5 seconds and adds 3 to speed.
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        _invincibleTime = 5f;
        _invincibleBool = true;
        _invincibleTexiao.Play();
        _playerSpeed += 3;
    }


    //减速道具
    public void Decelerate()
    {
        Singleton<AudioManager>.Instance.PlayEffect("结冰1", false);
        _decelerateBool = true;
        _decelerateTexiao.Play();
    }

    //保护罩道具
    public void Protection()
    {
        Singleton<AudioManager>.Instance.PlayEffect("点击音效3", false);
        _protectionBool = true;
        _protectionDB.gameObject.SetActive(true);
        // Plays the hit clip once; OnIdle then switches to the looping Static clip when it
        // completes.
        _protectionDB.animation.Play("Hit", 1);
        _protectionDB.AddDBEventListener(EventObject.COMPLETE, OnIdle);
    }



    //播放防炸动画完成
    void OnIdle(string type, EventObject eventObject)
    {
        _protectionDB.RemoveDBEventListener(EventObject.COMPLETE, OnIdle);
        _protectionDB.animation.Play("Static", 0);
    }





    //设置长度文本
    void SetLengthText()
    {
        if(transform.position.x>=0)
        {
            // The distance shown is x divided by 10, and 0 left of the origin; for example, x 125
            // gives 12.5, which PillManager rounds up to 13.
            float y = transform.position.x/10;
            PillManager.Instance().SetLengthTextUI(y);
        }
        else
        {
            PillManager.Instance().SetLengthTextUI(0);
        }

    }



    //设置摄像机
    void SetCamera()
    {
        // The camera stays 7 units ahead of the ball on x, fixed at y 0 and z -10.
        float x = transform.position.x + 7f;
        Camera.main.transform.position = new Vector3(x, 0f, -10f);

    }


    //小球移动
    void OnMove()
    {
        if (_isMove)
        {
            // The spin rate is speed × 50 × _selfY / 2 degrees per second, so at speed 10 it is
            // 500 degrees per second, and its sign flips with _selfY.
            _rotSpeed -= Time.deltaTime * _playerSpeed * 50 * _selfY / 2;
            transform.GetChild(0).rotation = Quaternion.Euler(0, 0, _rotSpeed);
            transform.Translate(Vector3.right * Time.deltaTime * _playerSpeed);
        }
       
    }

    //鼠标控制
    void OnMouse()
    {

        // Clicks on UI are ignored, so the pause and prop buttons don't also flip the ball.
        if (Input.GetMouseButtonDown(0)&&!CheckClickUIObj.CheckIsClickUIObj())
        {
            Singleton<AudioManager>.Instance.PlayEffect("通用动作1", false);
            if (!_isMove)
            {
                _isMove = true;
            }
            // Flips between 2 and -2 and tweens to that height in 0.2 seconds.
            _selfY *= -1;
            transform.DOMoveY(_selfY, 0.2f);
        }

    }

    //创建地图
    void CreateBG()
    {
        if (transform.position.x >= _value)
        {
            _value += _mapLength;
            PillManager.Instance().CreateBG(_mapLength);
        }
    }



    //吸星星
    void OnSuck()
    {
        if (PlayerPrefs.GetInt("PillSuck")>=2)
        {
            // A cast with zero direction returns everything overlapping a 5-unit circle around the
            // ball; only objects tagged Star are pulled, and each needs a PillStar component.
            RaycastHit2D[] hit2Ds = Physics2D.CircleCastAll(transform.position, 5f, Vector2.zero);
            if (hit2Ds.Length == 0)
            {
                return;
            }
            for (int i = 0; i < hit2Ds.Length; i++)
            {
                if (hit2Ds[i].transform.tag == "Star")
                {
                    hit2Ds[i].transform.GetComponent<PillStar>().SetSuck(transform);
                }
            }
        }
        
    }

    void PillWatchVideoContinue(MessageEntity msgEntity)
    {
        // Reactivated after a death and given invincibility, so the run resumes with the ball
        // static for the spell.
        gameObject.SetActive(true);
        Invincible();
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("PillWatchVideoContinue", PillWatchVideoContinue);
    }

    void OnParticleTrigger()
    {
        Debug.Log(22222);
    }

    /// <summary>
    /// _isAudio limits the record sound to once per player instance.
    /// </summary>
    void RecordBreaking()
    {
        if(_isAudio)
        {
            _isAudio = false;
            Debug.Log("冲破记录");
            Singleton<AudioManager>.Instance.PlayEffect("PM时间到", false);
        }
    }

    //和星星碰撞
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Star")
        {
            Singleton<AudioManager>.Instance.PlayEffect("触发", false);
            // The first star ever collected, tracked by a PlayerPrefs flag, also plays a voice
            // tip.
            if (PlayerPrefs.GetInt("PillTips2") <= 0)
            {
                PlayerPrefs.SetInt("PillTips2", 1);
                VoiceManager.Instance.PlayVoices("收集金币可以购买道具哦");
            }
            PillManager.Instance().AddStar();
            // Parented to the camera so that the local move in PillStar.SetDes sends it to a fixed
            // screen spot.
            collision.transform.parent = GameObject.Find("Main Camera").transform;
            collision.GetComponent<PillStar>().SetDes();
        }
        if (collision.name=="突破记录音效")
        {
            RecordBreaking();
            
        }
        //和障碍物碰撞
        if (collision.gameObject.tag == "Obstacle")
        {
           
            if (_protectionBool)
            {
                Singleton<AudioManager>.Instance.PlayEffect("反弹1", false);
                Singleton<AudioManager>.Instance.PlayEffect("win", false);
                // Drops the pending OnIdle so that the completion of Die does not switch the
                // shield back to Static.
                _protectionDB.RemoveDBEventListener(EventObject.COMPLETE, OnIdle);
                _protectionBool = false;
                _protectionDB.animation.Play("Die", 1);

            }
            else
            {
                

                // The thunder sound is stopped one second later.
                WaitToDoSomething.Instance.WaitForTimeToDo(1, () => {
                    Singleton<AudioManager>.Instance.StopEffect("雷电1");
                   
                });

                Debug.Log("死亡");
                PillManager.Instance().SetAgainUI();

                ParticleSystem parts = null;

                // The death effect and sound are chosen by the obstacle's clone name; each case
                // needs the matching _dieTexiaos entry.
                switch (collision.gameObject.name)
                {
                    case "细菌(Clone)":
                        parts = Instantiate(_dieTexiaos[0]);
                        Singleton<AudioManager>.Instance.PlayEffect("晕倒", false);
                        break;
                    case "夹子(Clone)":
                        parts = Instantiate(_dieTexiaos[1]);
                        Singleton<AudioManager>.Instance.PlayEffect("打中地鼠", false);
                        break;
                    case "风车(Clone)":
                        parts = Instantiate(_dieTexiaos[2]);
                        Singleton<AudioManager>.Instance.PlayEffect("金属碰撞", false);
                        break;
                    case "摆锤(Clone)":
                        parts = Instantiate(_dieTexiaos[3]);
                        Singleton<AudioManager>.Instance.PlayEffect("墙破碎", false);
                        break;
                    default:
                        break;
                }

                parts.transform.position = transform.position;
                parts.Play();

                // Deactivation stops Update and freezes the ball until a continue reactivates it.
                gameObject.SetActive(false);
            }

            
        }



        if (collision.tag == "Tips")
        {
            // A tip stops the ball until the next tap.
            _isMove = false;
            PromptingHand.Instance.OnTipsPlay();
            if (PlayerPrefs.GetInt("PillTips1") <= 0)
            {
                PlayerPrefs.SetInt("PillTips1", 1);
                VoiceManager.Instance.PlayVoices("点击屏幕改变球的位置，避开障碍物");
            }
        }

      
    }
}
