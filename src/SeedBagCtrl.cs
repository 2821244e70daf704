/*
 * Seed bag the child drags onto the soil. On contact it stores the touched armature and plays
 * AnimNames[0] on it after PsDelayTime plus half a second. On finishing it plays AnimNames[1] with
 * the success sound, then reports "SeedBag" so TreeMgr moves on to watering.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class SeedBagCtrl : ItemCtrlBase
{
    /// <summary>
    /// Needs at least two entries: index 0 plays on contact and index 1 on finish.
    /// </summary>
    public string[] AnimNames;
    private UnityArmatureComponent _targetBone;

    protected override void Start()
    {
        base.Start();
        Singleton<Finger_Tips>.Instance.ShowFinger(transform.position, Targets[0].transform.position, 1.5f, true);
    }
    protected override void OnMouseUp()
    {
        base.OnMouseUp();
        // The fail sound plays only while the bag is still movable, so a release after it has been
        // placed stays silent.
        if (!_isCanMove)
        {
            return;
        }

        if (IsFail)
        {
            Debug.Log("种子失败音效");
            Singleton<AudioManager>.Instance.PlayEffect(FailAE, false);
        }
    }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
        _targetBone = collision.GetComponent<UnityArmatureComponent>();

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(PsDelayTime + 0.5f, () => 
        {
            _targetBone.animation.Play(AnimNames[0], 1);             
        });
    }
    protected override void FinishOne()
    {
        base.FinishOne();
        _targetBone.animation.Play(AnimNames[1], 1);
        Debug.Log("种子成功音效");
        Singleton<AudioManager>.Instance.PlayEffect(AudioEffect, false);
    }
    protected override void OnAllFinish()
    {
        base.OnAllFinish();
        MessageCenter.DispatchMessage("FinishOne", new MessageEntity("SeedBag"));
    }

}
