/*
 * Shows a one-off power tip animation. On "ShowPowerTips" it activates _goAll and plays the child
 * armature's "Idle" once, and when that animation completes it hides _goAll again.
 */
using DragonBones;
using UnityEngine;

/// <summary>
/// 垃圾发电机提示
/// </summary>
public class GarbagePowerTips : MonoBehaviour
{
    #region 参数声明
    [SerializeField]
    GameObject _goAll;

    UnityArmatureComponent _bone;
    #endregion

    #region 生命周期
    // Use this for initialization
    void Awake()
    {
        MessageCenter.AddMsgListener("ShowPowerTips", OnShowPowerTips);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("ShowPowerTips", OnShowPowerTips);
    }
    #endregion

    #region 自定义方法
    private void OnShowPowerTips(MessageEntity msgEntity)
    {
        _goAll.SetActive(true);
        // The armature is looked up only after _goAll is active, since GetComponentInChildren
        // skips inactive children by default.
        _bone = GetComponentInChildren<UnityArmatureComponent>();
        _bone.AddDBEventListener(EventObject.COMPLETE, OnBoneAnimFinish);
        _bone.animation.Play("Idle", 1);
    }

    void OnBoneAnimFinish(string type, EventObject eventObject)
    {
        _goAll.SetActive(false);
    }
    #endregion
}
