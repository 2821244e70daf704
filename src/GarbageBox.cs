/*
 * Animates a bin on "FinishOne": when the message's first value equals Type, it plays Open once
 * and returns to Idle after one second.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class GarbageBox : MonoBehaviour
{
    public int Type;

    private UnityArmatureComponent _bone;

    void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
    }

    void Start ()
    {
        _bone = GetComponent<UnityArmatureComponent>();
    }

    void OnFinishOne(MessageEntity me)
    {
        // SelectGarbage puts its GbType in this first value.
        if ((int)me.Value[0] == Type)
        {
            _bone.animation.Play("Open", 1);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
            {
                _bone.animation.Play("Idle");
            });
        }
    }
}
