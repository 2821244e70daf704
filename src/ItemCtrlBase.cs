/*
 * Draggable item that acts on any of its Targets. Dropped elsewhere, it tweens home; touching a
 * target locks it there and plays StartAnimName, then after PsDelayTime it plays particles and
 * sound, and after DelayTime FinishOne sends it home and plays EndAnimName. Each matched target's
 * collider is disabled, so a target accepts the item only once. IsFail records whether the last
 * contact missed every target.
 */
using UnityEngine;
using DG.Tweening;

public class ItemCtrlBase : MonoBehaviour
{
    public GameObject[] Targets;
    public float DelayTime;
    public float PsDelayTime;
    public string AudioEffect;
    public string FailAE;
    public Vector3 Offset;
    public string StartAnimName = "倒东西";
    public string EndAnimName = "倒东西还原";
    protected Vector3 _originPos;
    protected bool _isCanMove;
    protected Animation _anim;
    protected ParticleSystem _ps;
    protected bool IsFail;

    protected virtual void Start ()
    {
        _originPos = transform.localPosition;
        _isCanMove = true;
        _anim = GetComponent<Animation>();
        _ps = GetComponentInChildren<ParticleSystem>();
    }
	
    protected virtual void OnMouseDrag()
    {
        // Dragging is ignored while CheckClickUIObj reports the pointer over UI.
        if (CheckClickUIObj.CheckIsClickUIObj())
            return;

        if(!_isCanMove)return;

        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(pos.x, pos.y, 0);
    }

    protected virtual void OnMouseUp()
    {
        if(!_isCanMove)return;

        transform.DOLocalMove(_originPos, 0.3f).onComplete = OnMoveOriginPosComplete;
        // The item's own collider stays off during the 0.3 second return so it cannot hit a target
        // while flying back; OnMoveOriginPosComplete turns it back on.
        transform.GetComponent<Collider2D>().enabled = false;
    }

    protected void OnMoveOriginPosComplete()
    {
        transform.GetComponent<Collider2D>().enabled = true;
        //防止在播错误音效的过程中播了正确的音效
        IsFail = false;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // IsFail is set for each non-matching entry until a match is found; an empty Targets array
        // leaves it unchanged.
        for (int i = 0; i < Targets.Length; i++)
        {
            if (collision.gameObject == Targets[i])
            {
                Targets[i].GetComponent<Collider2D>().enabled = false;
                GetComponent<Collider2D>().enabled = false;
                _anim.Play(StartAnimName);

                WaitToDoSomething.Instance.WaitForTimeToDo(PsDelayTime, () =>
                {
                    _ps.Play();
                    Debug.Log("ItemCtrlBase派生类音效");
                    AudioManager.Instance.PlayEffect(AudioEffect);
                });

                // Locking movement also makes OnMouseUp return early, so the item is not sent home
                // until FinishOne runs.
                _isCanMove = false;
                transform.position = (collision.transform.position) + Offset;

                WaitToDoSomething.Instance.WaitForTimeToDo(DelayTime, () =>
                {
                    FinishOne();
                });
                
                if (Finger_Tips.Instance != null)
                {
                    Finger_Tips.Instance.CloseFinger();
                }
                //防止在播错误音效的过程中播了正确的音效
                IsFail = false;
                break;
            }
            else
                IsFail = true;
        }
    }

    protected virtual void FinishOne()
    {
        transform.DOLocalMove(_originPos, 0.5f).onComplete = OnAllFinish;
        // Dragging is allowed again at once, but the collider comes back only in OnAllFinish,
        // after the 0.5 second tween.
        _isCanMove = true;
        _anim.Play(EndAnimName);
    }

    protected virtual void OnAllFinish()
    {
        transform.GetComponent<Collider2D>().enabled = true; 
        //防止在播错误音效的过程中播了正确的音效
        IsFail = false;
    }
}
