/*
 * Drives one cannon of a level layout. Style 0 first swings to 100 degrees, then every _time
 * seconds turns to a random angle between _minRan and _maxRan. Any other style calls Aim every
 * _time seconds, which picks a target x and schedules Fire half a period later. While _fruit is
 * assigned, Update eases the cannon's right axis toward the point (_ran, -1). Fire spawns and
 * pushes the projectile and destroys it after 0.32 s, and PlayTeXiao, run 0.3 s after firing, puts
 * the particle effect at that projectile and shakes the camera.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class NinjaCannon : MonoBehaviour
{
    [SerializeField]
    float _time = 3.0f;
    [SerializeField]
    int _minRan;
    [SerializeField]
    int _maxRan;
    [SerializeField]
    int _style;
    [SerializeField]
    GameObject _fruit;
    UnityArmatureComponent _cannonDB;
    float _ran;
    bool _isAim;

    void Start()
    {
        _cannonDB = transform.GetChild(0).GetComponent<UnityArmatureComponent>();
    }

    /// <summary>
    /// 执行
    /// </summary>
    /// <param name="time"></param>
    public void PlayCannon(float time)
    {
        _time = time;
        if (_style == 0)
        {
            transform.DORotate(new Vector3(0, 0, 100), 1).OnComplete(() =>
            {
                // The first random turn happens at once after the swing, then every _time seconds.
                InvokeRepeating("Rotate", 0, _time);
            });
        }
        else
        {
            InvokeRepeating("Aim", 0.5f, _time);
        }
    }

    //转圈
    void Rotate()
    {
        transform.DORotate(new Vector3(0, 0, Random.Range(_minRan, _maxRan)), 0.5f);
    }

    void Aim()
    {
        // Target x lies between -2.5 and 2.5; with y fixed at -1 this is the aim point shared by
        // Update and Fire.
        _ran = Random.Range(2.5f, -2.5f);
        // Firing half a period after aiming leaves the barrel time to ease toward the new target
        // first.
        Invoke("Fire", _time / 2);
    }

    [SerializeField]
    ParticleSystem _texiao;

    void Update()
    {
        if (_fruit != null)
        {
            // A lerp factor of 3 * deltaTime closes part of the remaining gap each frame instead
            // of snapping.
            transform.right = Vector3.Lerp(transform.right, new Vector3(_ran, -1) - transform.position, 3 * Time.deltaTime);
        }
    }

    void Fire()
    {
        Singleton<AudioManager>.Instance.PlayEffect("炮弹击打", false);
        _cannonDB.animation.Play("Shoot",1);
        GameObject tempObj = Instantiate(_fruit);
        tempObj.transform.position = transform.position;
        tempObj.transform.rotation = transform.rotation;
        _lastFruit = tempObj;      
        // The force is the cannon-to-target vector times 200, so farther targets get a harder
        // push; cannon at (0, 3) and target (1, -1) gives (200, -800).
        tempObj.GetComponent<Rigidbody2D>().AddForce((new Vector3(_ran, -1) - transform.position) * 200);
        // 0.3 s lands just before the 0.32 s destroy, so _lastFruit still exists when PlayTeXiao
        // reads its position.
        Invoke("PlayTeXiao",0.3f);
        Destroy(tempObj, 0.32f);
    }

    GameObject _lastFruit;
    void PlayTeXiao()
    {
        Singleton<AudioManager>.Instance.PlayEffect("忍者爆炸", false);
        ParticleSystem tempSys = Instantiate(_texiao);
        tempSys.transform.position = _lastFruit.transform.position;
        tempSys.Play();
        Camera.main.transform.DOPunchPosition(new Vector3(0.1f, 0.1f, 0.1f), 0.2f, 10, 1).OnComplete(() =>
        {
            // After the punch the camera is put back at (0, 0, -10).
            Camera.main.transform.position = new Vector3(0, 0, -10);
        });
    }
}
