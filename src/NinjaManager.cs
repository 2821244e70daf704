/*
 * Coordinates a round. It exposes itself through the static Instance and sets portrait
 * orientation, the UI and looping clouds. CreateLevel maps level numbers 0–8 to one of the prefabs
 * in _levels with a spawn period and enemy cap, instantiates it and finds its player child. While
 * a level runs, Update lets the mouse drag an instance of _drag. SetNext freezes the player;
 * except on the tip-guided first level, it ends the level and shows the next-level UI one second
 * later. SetAgainUI shows an ad and the retry UI.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class NinjaManager : MonoBehaviour
{
    public static NinjaManager Instance;
    [SerializeField]
    GameObject[] _levels;
    NinjaUI _ui;
    GameObject _player;
    [SerializeField]
    Transform _drag;
    Transform _dragInstance;
    bool _isDrag;
    GameObject _level;
    int _index;
    [SerializeField]
    Transform[] _clound;
    public GameObject Tips;
    void Awake()
    {
        // Set in Awake so other scripts can reach the manager from their Start; OnDestroy clears
        // it again.
        Instance = this;
    }

    void Start()
    {
        Screen.orientation = ScreenOrientation.PortraitUpsideDown;
        _ui = GameObject.Find("Canvas").GetComponent<NinjaUI>();
        CloudMove();
        Singleton<AudioManager>.Instance.PlayBGM("BGM");
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Update()
    {
        if (!_isDrag)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            _dragInstance = Instantiate(_drag);
            // Adding 10 on z moves the converted point off the camera's plane, 10 units along
            // world z.
            _dragInstance.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0, 0, 10);
        }
        if (Input.GetMouseButton(0))
        {
            _dragInstance.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0, 0, 10);
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (_dragInstance != null)
            {
                Destroy(_dragInstance.gameObject);
            }
        }
    }

    public void SetAgainUI()
    {
        Singleton<UI_ShowAd>.Instance.LoadNShow(false);
        Singleton<AudioManager>.Instance.StopEffect("跑");
        Singleton<AudioManager>.Instance.PlayEffect(string.Empty, false);
        _ui.SetAgainUI();
    }

    public void SetNext()
    {
        Singleton<UI_ShowAd>.Instance.HideNative();
        if (_player != null)
        {
            // Parenting the player to the manager keeps it alive when EndLevel destroys the level
            // object, and a static body stops physics from moving it.
            _player.transform.parent = transform;
            _player.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            _player.GetComponent<NinjaPlayer>().StopRunAud();
        }
        // In tip mode, level 0 returns from CreateLevel before any level is instantiated, so the
        // manager only shows the next-level UI.
        if (NinjaTips.TipsBool && _index == 0)
        {
            _ui.SetNextUI();
            return;
        }
        Debug.Log(_level);
        _level.GetComponent<NinjaLevel>().EndLevel();
        // Removing the NinjaPlayer component leaves the player object in place without that
        // behaviour.
        Destroy(_player.GetComponent<NinjaPlayer>());
        // The one-second wait lets the level's end effects play before the win sound and UI.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
        {
            Singleton<AudioManager>.Instance.PlayEffect("赢", false);
            _ui.SetNextUI();
        });
    }

    public void CreateLevel(int index)
    {
        Singleton<AudioManager>.Instance.PlayBGM("背景");
        _isDrag = true;
        Debug.Log(index);
        _index = index;
        float time = 0;
        int maxEnemy = 0;
        switch (index)
        {
            case 0:
                if (NinjaTips.TipsBool)
                {
                    Tips.SetActive(true);
                    return;
                }
                time = 3;
                break;
            case 1:
                time = 3;
                maxEnemy = 2;
                break;
            case 2:
                time = 3;
                break;
            case 3:
                // Levels 3–8 reuse prefabs 0–2 with other periods or caps; for example, level 7
                // uses prefab 1 with a 2 s period and maxEnemy 3.
                index = 0;
                time = 3;
                break;
            case 4:
                maxEnemy = 2;
                index = 1;
                time = 2;
                break;
            case 5:
                index = 2;
                time = 3;
                break;
            case 6:
                index = 0;
                time = 2.5f;
                break;
            case 7:
                maxEnemy = 3;
                index = 1;
                time = 2;
                break;
            case 8:
                index = 2;
                time = 3;
                break;
            default:
                break;
        }
        _level = Instantiate(_levels[index]);
        _level.GetComponent<NinjaLevel>().SetStartLevel(time, maxEnemy);
        // Transform.Find looks up the player by its child name in the level prefab.
        _player = _level.transform.Find("玩家").gameObject;

    }

    //移动云朵
    void CloudMove()
    {
        // Both clouds share one random duration of 15–19 seconds, because the integer range
        // excludes 20.
        int dir = Random.Range(15, 20);
        _clound[0].transform.DOMoveX(5, dir).SetLoops(-1);
        _clound[1].transform.DOMoveX(-5, dir).SetLoops(-1);
    }
}
