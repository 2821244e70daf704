/*
 * Runs the engine-repair level using two broadcast messages. "StartEngine" plays the instruction
 * voice. Each "FinishOne" reveals the next engine part in _engineItems; when all are placed it
 * plays the belt and engine animations and then slides in the top frame and the driver. Two
 * "FinishOne" messages keyed "BoltDriver" finish the level and load the next scene.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 维修引擎引擎控制
/// </summary>
public class EngineMgr : MonoBehaviour
{
    #region 参数声明
    [SerializeField]
    GameObject[] _engineItems;
    [SerializeField]
    GameObject _belt1;
    [SerializeField]
    GameObject _belt2;
    [SerializeField]
    GameObject _engineBone;
    [SerializeField]
    GameObject _engineUp;
    [SerializeField]
    GameObject _driver;
    /// <summary>
    /// _count counts every "FinishOne" message; _driverCount counts only the "BoltDriver" ones
    /// among them.
    /// </summary>
    int _count;
    int _driverCount;
    #endregion
    #region 生命周期
    // Use this for initialization
    void Awake()
    {
        // Listeners are added in Awake and removed in OnDestroy, so messages sent during other
        // objects' Start are already received.
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
        MessageCenter.AddMsgListener("StartEngine", OnStartEngine);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
        MessageCenter.RemoveMsgListener("StartEngine", OnStartEngine);
    }
    #endregion
    #region 自定义方法
    void OnStartEngine(MessageEntity msgEntity)
    {
        VoiceManager.Instance.PlayVoices("拖动齿轮到发动机里面");
    }
    void OnFinishOne(MessageEntity msgEntity)
    {

        _count++;

        // With 3 items, the first two messages activate items 1 and 2, and the third (_count 3)
        // runs the engine sequence. The <= test lets that happen only once; later messages,
        // including the bolt ones, skip both branches.
        if (_count < _engineItems.Length)
        {
            _engineItems[_count].SetActive(true);
        }
        else if (_count <= _engineItems.Length)
        {
            EngineBone();
            EngineUpMove();
        }

        //如果是螺栓
        if (!string.IsNullOrEmpty(msgEntity.Key) && msgEntity.Key == "BoltDriver")
        {
            _driverCount++;
            // The level ends on the second bolt message; any further bolt messages would start the
            // scene load again.
            if (_driverCount >= 2)
            {
                Debug.Log("完成引擎拼装");

                GameObject.Find("Ps_Shiny_Follow").GetComponent<ParticleSystem>().Play();
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(3f, () =>
                {
                    SingletonNormal<SceneMgr>.Instance.LoadNextScene("拼装汽车");
                });
            }
        }

    }

    /// <summary>
    /// 引擎的摆正和播放动画
    /// </summary>
    void EngineBone()
    {
        _belt1.SetActive(true);
        _belt2.SetActive(true);
        // Both belts shake in scale for 0.5 s, and the engine armature appears as the shake ends.
        _belt1.transform.DOShakeScale(0.5f, 0.5f, 10, 90, true);
        _belt2.transform.DOShakeScale(0.5f, 0.5f, 10, 90, true);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f,()=>
         {
             _engineBone.SetActive(true);
             _engineBone.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("Idle2", -1);
             Singleton<AudioManager>.Instance.PlayEffect("车启动");
         });
    }

    /// <summary>
    /// 让底框往右侧移动
    /// </summary>
    void EngineUpMove()
    {
        // Timeline from the call: at 2 s the top frame appears and slides to X -3.6 over 1 s. At 3
        // s the placement sound plays, and at 4 s the driver is shown with its voice prompt.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () =>
        {
            _engineUp.SetActive(true);
            _engineUp.transform.DOMoveX(-3.6f, 1);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
            {
                Singleton<AudioManager>.Instance.PlayEffect("放置2");
            });
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () =>
            {
                _driver.SetActive(true);
                VoiceManager.Instance.PlayVoices("拖动机器拧上螺丝");
            });
        });
    }


    #endregion
}
