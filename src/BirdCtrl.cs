/*
 * Drives the draggable bird that eats pests. When it touches one of its Targets, it snaps onto
 * that target, plays the eat and hit animations and removes the pest, then after DelayTime it
 * flies back to its start. Each return sends a "FinishOne" message keyed "BirdCtrl", and TreeMgr
 * counts these until it has three.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class BirdCtrl : ItemCtrlBase
{
    private UnityArmatureComponent _bone;

    /// <summary>
    /// Replaces the base Start without calling it, so the origin position and move flag are set
    /// here. Targets needs at least one entry for the finger hint.
    /// </summary>
    protected override void Start()
    {
        _originPos = transform.localPosition;

        _isCanMove = true;
        _bone = GetComponentInChildren<UnityArmatureComponent>();
        Singleton<Finger_Tips>.Instance.ShowFinger(transform.position, Targets[0].transform.position, 1.5f, true);
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        for (int i = 0; i < Targets.Length; i++)
        {
            if (collision.gameObject == Targets[i])
            {
                GameObject target = Targets[i].gameObject;
                // Disabling both colliders keeps the same contact from firing again while the eat
                // sequence runs.
                target.GetComponent<Collider2D>().enabled = false;
                this.GetComponent<Collider2D>().enabled = false;
                _isCanMove = false;
                transform.position = collision.transform.position + Offset;
                // At half speed, the once-played eat animation lasts twice its authored length.
                _bone.animation.timeScale = 0.5f;
                _bone.animation.Play("Eat", 1);

                Singleton<AudioManager>.Instance.PlayEffect("点击音效2",false);

                target.GetComponent<UnityArmatureComponent>().animation.Play("Hit", 1);


                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () => { GameObject.Destroy(target); });
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(DelayTime, () => { FinishOne(); });

                if (Singleton<Finger_Tips>.Instance != null)
                {
                    Singleton<Finger_Tips>.Instance.CloseFinger();
                }
            }
        }
    }
    protected override void FinishOne()
    {
        transform.DOLocalMove(_originPos, 0.5f).onComplete = OnAllFinish;
        _isCanMove = true;
        _bone.animation.timeScale = 1;
        _bone.animation.Play("Idle2", -1);
    }

    protected override void OnAllFinish()
    {
        base.OnAllFinish();
        MessageCenter.DispatchMessage("FinishOne", new MessageEntity("BirdCtrl"));
    }
}
