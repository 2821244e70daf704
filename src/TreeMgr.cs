/*
 * Runs the tree-planting level as a chain of stages: seed, water, growth, four collected suns,
 * growth, three pests eaten, final growth. Item scripts send "FinishOne" and "SunDrop" messages,
 * the tree armature sends COMPLETE events, and each handler opens the next stage. Finishing the
 * last growth saves the level and, four seconds later, asks for the game-over animation.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class TreeMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject _dropSeed;
    [SerializeField]
    private GameObject _dropWater;
    [SerializeField]
    private GameObject _waterGo;
    [SerializeField]
    private UnityArmatureComponent _treeBone;
    [SerializeField]
    private GameObject _preSun;
    [SerializeField]
    private GameObject _goInsect;
    [SerializeField]
    private GameObject _goCatchInsect;
    private int _sunCount;
    private bool _isCatchInsect;
    private int _insectCount;

    /// <summary>
    /// Subscribing in Awake puts the listeners in place before any other object's Start runs;
    /// OnDestroy removes the same pair.
    /// </summary>
    private void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
        MessageCenter.AddMsgListener("SunDrop", OnSunDrop);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
        MessageCenter.RemoveMsgListener("SunDrop", OnSunDrop);
    }

    private void Start()
    {
        _treeBone.AddDBEventListener(EventObject.COMPLETE, OnBoneAnimFinish);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(6, () => { VoiceManager.Instance.PlayVoices("播种"); });
    }
    private void Update()
    {
        if (_isCatchInsect)
        {
            // The screen point is turned into a world point and cut to 2D, so OverlapPoint tests
            // the 2D collider under the pointer.
            Vector2 _mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if(Input.GetMouseButtonDown(0))
            {
                Collider2D col =  Physics2D.OverlapPoint(_mousePos);
                if(col == null)
                {
                    return;
                }
                // A hit on the object with exactly this name swaps _goInsect for _goCatchInsect,
                // closes the hint and plays the drag instruction.
                if (col.gameObject.name == "虫子")
                {
                    Debug.Log("开始抓虫子");
                    _goInsect.SetActive(false);
                    _goCatchInsect.SetActive(true);
                    Singleton<AudioManager>.Instance.PlayEffect("小鸟叫", false);
                    if (Singleton<Finger_Tips>.Instance != null)
                    {
                        Singleton<Finger_Tips>.Instance.CloseFinger();
                    }
                    VoiceManager.Instance.PlayVoices("拖动啄木鸟，让啄木鸟吃掉害虫");
                }
            }

        }
    }

    private void OnFinishOne(MessageEntity msgEntity)
    {
        if (msgEntity.Key == "SeedBag")
        {
            _dropSeed.SetActive(false);
            _dropWater.SetActive(true);
            VoiceManager.Instance.PlayVoices("浇水");
        }
        if (msgEntity.Key == "DropWater")
        {
            _waterGo.SetActive(false);
            PlayTreeBoneAnim("Step1ToStep2", 1);
        }
        if (msgEntity.Key == "BirdCtrl")
        {
            // Each bird return adds one. Counts 1 and 2 only wait; at 3, _goCatchInsect is hidden
            // and Step3ToStep4 plays.
            _insectCount++;
            if (_insectCount >= 3)
            {
                Debug.Log("完成抓虫子");
                _goCatchInsect.SetActive(false);
                PlayTreeBoneAnim("Step3ToStep4", 1);
            }
        }
    }

    /// <summary>
    /// Plays a growth animation once after delayTime seconds, with sound and particles. Playing it
    /// once is what makes the armature send the COMPLETE event that OnBoneAnimFinish handles.
    /// Ps_Shiny_Circle must be active, because Find skips inactive objects.
    /// </summary>
    private void PlayTreeBoneAnim(string name, float delayTime)
    {
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(delayTime, () =>
        {
            _treeBone.animation.Play(name, 1);
            Singleton<AudioManager>.Instance.PlayEffect("长大一个级别", false);
            GameObject.Find("Ps_Shiny_Circle").GetComponent<ParticleSystem>().Play();
        });
    }

    /// <summary>
    /// Only the three growth transitions are handled; each one switches to its idle animation and
    /// opens the next stage.
    /// </summary>
    private void OnBoneAnimFinish(string type, EventObject eo)
    {
        if (eo.animationState.name == "Step1ToStep2")
        {
            _treeBone.animation.Play("Step2Idle", -1);
            CreateSun(true);
            VoiceManager.Instance.PlayVoices("点击太阳，把能量收集起来");
        }

        if (eo.animationState.name == "Step2ToStep3")
        {
            _treeBone.animation.Play("Step3Idle", -1);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () =>
            {
                VoiceManager.Instance.PlayVoices("糟糕，有虫子");
                _goInsect.SetActive(true);
                Singleton<Finger_Tips>.Instance.ShowFingerClick(new Vector2(0.4f, -1));
                _isCatchInsect = true;
            });
        }

        if (eo.animationState.name == "Step3ToStep4")
        {
            _treeBone.animation.Play("Step3ToStep4Idle", -1);
            Debug.Log("完成种树关卡");
            VoiceManager.Instance.PlayVoices("太棒了，我们的树长高啦");
            Singleton<AudioManager>.Instance.PlayEffect("闪亮3", false);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4, () => { MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM", null); });

            // Stores 1 under Level5 in PlayerPrefs as soon as the growth finishes, before the
            // delayed game-over message.
            PlayerPrefs.SetInt("Level5",1);
        }
    }

    private void CreateSun(bool isTips = false)
    {
        GameObject sun = GameObject.Instantiate(_preSun);
        // Random.Range with ints excludes the upper bound, so x is a whole number from -6 to 5,
        // and every sun starts at height 8.
        int randomPos = Random.Range(-6, 6);
        sun.transform.position = new Vector3(randomPos, 8f);
        if (isTips)
        {
            sun.GetComponent<SunCtrl>().IsTips = true;
        }
    }

    private void OnSunDrop(MessageEntity msgEntity)
    {
        // The first three collected suns raise _sunCount to 1, 2 and 3, and each spawns
        // another sun. The fourth collected sun starts Step2ToStep3 instead. A miss only spawns a
        // replacement.
        if ((bool)msgEntity.Value[0])
        {
            _sunCount++;

            if (_sunCount <= 3)
            {
                CreateSun();
            }
            else
            {
                PlayTreeBoneAnim("Step2ToStep3", 1);
            }
        }
        else
        {
            CreateSun();
        }
    }

    
}
