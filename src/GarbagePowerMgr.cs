/*
 * Controls the garbage-power level. After 12 s it spawns a random power item every 0.8 s at a
 * matching point. It adds up the "ChangeCount" messages (+1 per collection, -1 per miss). When the
 * count reaches 17 it stops spawning, disables the buttons, saves completion and plays the
 * game-over animation.
 */
using UnityEngine;

/// <summary>
/// 垃圾发电机控制器
/// </summary>
public class GarbagePowerMgr : MonoBehaviour
{
    #region 参数声明

    [SerializeField]
    GameObject[] _powers;
    [SerializeField]
    GameObject[] _points;

    [SerializeField]
    GameObject[] _btnArr;
    /// <summary>
    /// Net count of collected items, kept at zero or above.
    /// </summary>
    int _count;
    #endregion
    #region 生命周期
    // Use this for initialization
    void Awake()
    {
        MessageCenter.AddMsgListener("ChangeCount", OnChangeCount);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("ChangeCount", OnChangeCount);
    }

    void Start()
    {
        // The first item appears 12 s after Start, and the voice hint plays at 6 s.
        InvokeRepeating("CreatePowerItem", 12, 0.8f);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(6, () =>
         {
             VoiceManager.Instance.PlayVoices("在电能经过收集面板时，点击按钮收集电能");
         });
    }

    #endregion
    #region 自定义方法
    void OnChangeCount(MessageEntity msgEntity)
    {
        _count += (int)msgEntity.Value[0];

        // The value is floored at zero. For example, a count of 0 after a miss becomes -1 and is
        // reset to 0, so misses early on cannot build a debt.
        _count = _count > 0 ? _count : 0;

        // Changes arrive as +1 or -1, so the count passes through 17 exactly once on its way up.
        // Further collections that push it to 18 and back down again could trigger the finish once
        // more.
        if (_count == 17)
        {
            Finish();

            MessageCenter.DispatchMessage("GarbagePowerFinish", null);
        }
    }


    void Finish()
    {
        Debug.Log("完成垃圾发电");

        CancelInvoke("CreatePowerItem");

        CloseAllBtn();

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () =>
        {
            MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM", null);
        });

        PlayerPrefs.SetInt("Level3", 1);
    }

    void CloseAllBtn()
    {
        // Only the colliders are disabled, so ButtonClickCtrl's point test no longer finds any
        // button.
        for (int i = 0; i < _btnArr.Length; i++)
        {
            _btnArr[i].GetComponent<Collider2D>().enabled = false;
        }
    }

    void CreatePowerItem()
    {
        // The index picks both the prefab and its spawn point, so prefab i spawns at _points[i]
        // for i from 0 to 3.
        int ran = Random.Range(0, _powers.Length);
        GameObject itemGo = Instantiate(_powers[ran]);

        switch (ran)
        {
            case 0:
                itemGo.transform.position = _points[0].transform.position;
                break;
            case 1:
                itemGo.transform.position = _points[1].transform.position;
                break;
            case 2:
                itemGo.transform.position = _points[2].transform.position;
                break;
            case 3:
                itemGo.transform.position = _points[3].transform.position;
                break;
            default:
                break;

        }
    }

    #endregion
}
