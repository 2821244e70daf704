/*
 * Drives a DragonBones-animated character from mouse drags: Start plays an entrance hop and tweens
 * the scale, then Update, while unpaused and still alive, sends input for level index 1 or 2
 * through MouseClick into Move. Move turns each frame's pointer delta into a horizontal target
 * `_point`, scaled by `_speed`, and flips the sprite to face the drag. In level 1 an upward flick
 * starts a physics jump that SetWhereabouts ends 0.4 s later. `_isJump` blocks horizontal tweens
 * and new jumps until a "Wall" collision clears it. An "Enemy" collision plays the death effects,
 * stops input and asks NinjaManager for the retry UI.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

public class NinjaPlayer : MonoBehaviour
{
    [SerializeField]
    private float _speed = 10;
    /// <summary>
    /// Resting local y, captured in Start; it is the baseline for the entrance hop and the y of
    /// every clamped target.
    /// </summary>
    private float _selfY;
    [SerializeField]
    private int _levelindex;
    /// <summary>
    /// Pointer world position from the previous frame; Move subtracts it to get the per-frame delta
    /// and then overwrites it.
    /// </summary>
    private Vector2 _startPos;
    /// <summary>
    /// Target local position; Move computes it, and MouseClick clamps it again on release before
    /// the final tween.
    /// </summary>
    private Vector2 _point;
    /// <summary>
    /// Cleared only by an enemy hit, after which Update never reads mouse input again.
    /// </summary>
    private bool _isStart = true;
    /// <summary>
    /// True while grounded; false from the start of a jump until the next "Wall" collision.
    /// </summary>
    private bool _isJump = true;
    private UnityArmatureComponent _playerDB;
    [SerializeField]
    private GameObject _shadow;
    [SerializeField]
    private AudioSource _runAud;

    void Start()
    {
        if (Singleton<AudioManager>.Instance.IsMuteEffect())
        {
            _runAud.gameObject.SetActive(false);
        }
        _selfY = transform.localPosition.y;
        Singleton<AudioManager>.Instance.PlayEffect("出场", false);
        transform.DOScale(0.5f, 0.5f);
        // Hops 0.5 up over 0.5 s, comes back down to `_selfY` over 0.4 s, then zeroes the body's
        // velocity.
        transform.DOLocalMoveY(_selfY + 0.5f, 0.5f).onComplete = () =>
        {
            transform.DOLocalMoveY(_selfY, 0.4f).onComplete = () =>
            {
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            };
        };
        _playerDB = transform.GetChild(0).GetComponent<UnityArmatureComponent>();
    }

    void Update()
    {
        // A zero timeScale means the game is paused, so input is ignored.
        if (Time.timeScale != 0 && _isStart)
        {
            //PC移动
            if (_levelindex == 1 || _levelindex == 2)
            {
                MouseClick();
            }
        }
        //阴影位置
        _shadow.transform.position = new Vector3(transform.position.x, _shadow.transform.position.y);
    }
    public void StopRunAud()
    {
        _runAud.Stop();
    }
    void MouseClick()
    {
        // On press the run sound and animation start and the delta baseline is reset, so the first
        // Move sees no jump from an old position.
        if (Input.GetMouseButtonDown(0))
        {
            _runAud.Play();
            _playerDB.animation.Play("Run", 0); 
            _startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.GetMouseButton(0))
        {
            Move();
        }
        // On release, a target beyond ±2.5 is pulled to ±2.4, so the character settles just inside
        // the bound; for example a target x of 3.1 becomes 2.4.
        if (Input.GetMouseButtonUp(0))
        {
            _runAud.Stop();
            if (_isJump)
            {
                _playerDB.animation.Play("Idle", 0);
            }
            //移动范围判断
            if (_point.x < -2.5f)
            {
                _point = new Vector3(-2.4f, _selfY);
            }
            if (_point.x > 2.5f)
            {
                _point = new Vector3(2.4f, _selfY);
            }
            transform.DOLocalMoveX(_point.x, 0.5f);
        }
    }
    void Move()
    {
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        //触点偏移量
        Vector2 sub = pos - _startPos;
        // A delta within ±0.04 keeps the current facing. A delta beyond ±0.3 is capped to ±0.2, so
        // 0.25 stays 0.25 but 0.5 becomes 0.2; a positive delta sets x scale -0.5 and a negative
        // one +0.5.
        if (sub.x != 0)
        {
            //动画判断
            if (_playerDB.animation.lastAnimationName == "Idle")
            {
                _runAud.Play();
                _playerDB.animation.Play("Run", 0);
            }
            //翻转判断
            if (sub.x > 0.04f)
            {
                if (sub.x > 0.3f)
                {
                    sub.x = 0.2f;
                }
                transform.localScale = new Vector3(-0.5f, 0.5f, 0.5f);
            }
            else if (sub.x < -0.04f)
            {
                if (sub.x < -0.3f)
                {
                    sub.x = -0.2f;
                }
                transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }
        }
        // Resetting the baseline makes the next frame measure only new pointer motion.
        _startPos = pos;
        //移动坐标计算
        _point = (Vector2)transform.localPosition + sub * _speed;
        switch (_levelindex)
        {
            case 1:
                //跳跃判断
                if (sub.y > 0.1f && _isJump)
                {
                    _runAud.Stop();
                    if (Mathf.Abs(sub.x) > 0.04f)
                    {
                        Singleton<AudioManager>.Instance.PlayEffect("大跳", false);
                    }
                    else
                    {
                        Singleton<AudioManager>.Instance.PlayEffect("小跳", false);
                    }
                    _playerDB.animation.Play("Run", 0);
                    if (sub.x > 0)
                    {
                        transform.DORotate(new Vector3(0, 0, -360), 0.5f, RotateMode.LocalAxisAdd);
                    }
                    if (sub.x < 0)
                    {
                        transform.DORotate(new Vector3(0, 0, 360), 0.5f, RotateMode.LocalAxisAdd);
                    }
                    _isJump = false;
                    GetComponent<Rigidbody2D>().velocity = new Vector2(0, 8);
                    Invoke("SetWhereabouts", 0.4f);
                }
                //移动范围判断
                if (transform.localPosition.x < -2.5f)
                {
                    _point = new Vector3(-2.4f, _selfY);
                }
                if (transform.localPosition.x > 2.5f)
                {
                    _point = new Vector3(2.4f, _selfY);
                }
                break;
            case 2:
                //y轴清空
                _point.y = _selfY;
                //移动范围判断
                if (transform.localPosition.x < -2.5f)
                {
                    _point = new Vector3(-2.4f, _selfY);
                }
                if (transform.localPosition.x > 2.5f)
                {
                    _point = new Vector3(2.4f, _selfY);
                }
                break;
            case 3:
                //y轴清空
                _point.y = _selfY;
                break;
            default:
                break;
        }
        //移动方法
        if (_isJump)
        {
            transform.DOLocalMoveX(_point.x, 0.4f);
        }
    }
    void SetWhereabouts()
    {
        _runAud.Stop();
        _playerDB.animation.Play("Idle", 0);
        // Ends the rise by forcing a downward velocity of 4; the landing itself is detected in
        // OnCollisionEnter2D.
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, -4);
    }
    //碰墙判断
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Landing re-enables jumping and plays the smoke particle found under the shadow.
        if (collision.gameObject.tag == "Wall")
        {
            Singleton<AudioManager>.Instance.PlayEffect("落地", false);
            _isJump = true;
            //粒子播放
            _shadow.transform.Find("烟雾").GetComponent<ParticleSystem>().Play();
        }
        //碰敌人判断
        if(collision.gameObject.tag == "Enemy")
        {
            // The hit sound is chosen by the enemy clone's name. "Die" plays once, the character
            // spins and its armature child grows. Gravity plus a force away from the enemy and
            // upward throws it. Removing the BoxCollider2D stops further contacts, and the camera
            // shake ends by resetting the camera to (0, 0, -10).
            _runAud.Stop();
            //音效
            if (collision.gameObject.name == "寿司(Clone)")
            {
                Singleton<AudioManager>.Instance.PlayEffect("击打1", false);
            }
            if (collision.gameObject.name == "南瓜怪(Clone)")
            {
                Singleton<AudioManager>.Instance.PlayEffect("击打2", false);
            }
            if (collision.gameObject.name == "炮弹(Clone)")
            {
                Singleton<AudioManager>.Instance.PlayEffect("炮弹击中", false);
            }
            _playerDB.animation.Play("Die", 1);
            _shadow.SetActive(false);
            Debug.Log("失败");
            transform.DORotate(new Vector3(0, 0, 2000), 2, RotateMode.LocalAxisAdd);
            //膨胀动画
            transform.GetChild(0).DOScale(2, 2);
            //爆炸效果
            Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
            rigidbody.gravityScale = 1;
            rigidbody.AddForce((transform.position - collision.transform.position).normalized * 200 + Vector3.up * 200);
            Destroy(GetComponent<BoxCollider2D>());
            //屏幕抖动
            Camera.main.transform.DOPunchPosition(new Vector3(0.3f, 0.3f, 0.3f), 0.2f, 10, 1).onComplete = () =>
            {
                Camera.main.transform.position = new Vector3(0, 0, -10);
            };
            _isStart = false;
            NinjaManager.Instance.SetAgainUI();
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
    }
}
