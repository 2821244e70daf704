/*
 * Runs a bolt-driver item. When its trigger touches one of the Targets, it snaps onto that screw,
 * plays the work animation and spins the screw. After DelayTime, FinishOne sends it back home,
 * stops the same screw and broadcasts "FinishOne" tagged "BoltDriver".
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;

public class BoltDriverCtrl : ItemCtrlBase
{
    private UnityArmatureComponent _bone;
    private ScrewCtrl _curScrewCtrl;

    protected override void Start()
    {
        // Cached so FinishOne can tween back to the starting local position.
        _originPos = transform.localPosition;
        _isCanMove = true;
        _bone = GetComponentInChildren<UnityArmatureComponent>();
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // IsFail ends false if any target matches (the loop breaks there) and true otherwise. Both
        // colliders are disabled on a match so the contact cannot fire again.
        for (int i = 0; i < Targets.Length; i++)
        {
            if (collision.gameObject == Targets[i])
            {
                Targets[i].GetComponent<Collider2D>().enabled = false;
                GetComponent<Collider2D>().enabled = false;
                Singleton<AudioManager>.Instance.PlayEffect(AudioEffect, false);

                _bone.animation.Play("Work", -1);
                // Stored because FinishOne must stop this same screw later.
                _curScrewCtrl = collision.gameObject.GetComponent<ScrewCtrl>();
                _curScrewCtrl.ScrewRotate();

                _isCanMove = false;
                transform.position = collision.transform.position + Offset;
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(DelayTime, () =>
                {
                    FinishOne();
                });
                if (Singleton<Finger_Tips>.Instance != null)
                {
                    Singleton<Finger_Tips>.Instance.CloseFinger();
                }
                IsFail = false;
                break;
            }
            else
            {
                IsFail = true;
            }
        }
    }

    protected override void FinishOne()
    {
        Singleton<AudioManager>.Instance.StopEffect(AudioEffect);
        transform.DOLocalMove(_originPos, 0.5f).OnComplete(OnMoveOriginPosComplete);
        // Movement is re-enabled at once, before the half-second return tween finishes.
        _isCanMove = true;

        _curScrewCtrl.StopScrewRotate();

        _bone.animation.Play("Static", 1);

        MessageCenter.DispatchMessage("FinishOne", new MessageEntity("BoltDriver"));
    }
}
