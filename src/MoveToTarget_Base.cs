/*
 * Drag-and-drop piece with one Target. A finger hint guides the drag; a miss tweens the piece
 * home, and a hit parents it to the Target, plays AudioEffect, bumps its scale and dispatches
 * "FinishOne". While dragged, its sprite draws 10 sorting orders higher; the raise is undone on
 * release or, after a hit, in OnDoScaleComplete. _isFail marks a last contact with something other
 * than the Target.
 */
using UnityEngine;
using DG.Tweening;

public class MoveToTarget_Base : MonoBehaviour
{
    public GameObject Target;
    public string AudioEffect;
    public string FailAE;
    public Vector3 Offset;
    public bool IsHideTips;
    protected Vector3 _originPos;
    protected Vector3 _originScale;
    protected bool _isCanMove;
    protected SpriteRenderer _curSp;
    protected bool _isFail;

    protected virtual void Start ()
    {
        _originPos = transform.localPosition;
        _originScale = transform.localScale;
        _isCanMove = true;
        // Short scale shake when the piece appears.
        transform.DOShakeScale(0.5f, 0.8f, 10, 90, true);
    }

    protected virtual void OnMouseDown()
    {
        if(!IsHideTips)
        {
            // The hint runs from the piece to 0.5 units below the Target over 1.5 seconds, and it
            // is shown even when the piece is already locked.
            Finger_Tips.Instance.ShowFinger(transform.position, Target.transform.position + new Vector3(0, -0.5f, 0), 1.5f);
        }
        if (!_isCanMove)
            return;
        _curSp = transform.GetComponent<SpriteRenderer>();
        if (_curSp != null)
        {
            _curSp.sortingOrder += 10;
        }
    }

    protected virtual void OnMouseDrag()
    {
        if (_isCanMove)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(pos.x, pos.y, 0);
            // The hint closes once the piece is more than 2 units from _originPos.
            if (!IsHideTips && Vector3.Distance(transform.position, _originPos) > 2)
            {
                Finger_Tips.Instance.CloseFinger();
            }
        }
    }

    protected virtual void OnMouseUp()
    {
        // After a hit, _isCanMove is false, so release does nothing here and the sorting raise is
        // undone in OnDoScaleComplete instead.
        if(!_isCanMove)return;

        if (_isCanMove)
        {
            transform.DOLocalMove(_originPos, 0.3f).onComplete = OnMoveOriginPosComplete;
            // The collider is off during the 0.3 second return so the piece cannot hit the Target
            // on the way back.
            transform.GetComponent<Collider2D>().enabled = false;
            if(!IsHideTips)
            {
                Finger_Tips.Instance.CloseFinger();
            }
        }


        if (_curSp != null)
        {
            _curSp.sortingOrder -= 10;
        }
    }

    protected virtual void OnMoveOriginPosComplete()
    {
        transform.GetComponent<Collider2D>().enabled = true;
        //防止在播错误音效的过程中播了正确的音效
        _isFail = false;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == Target)
        {
            Debug.Log("MoveToTarget_Base派生类音效");
            AudioManager.Instance.PlayEffect(AudioEffect);
            transform.SetParent(Target.transform);
            // Scale goes to the original plus 0.2 on each axis over 0.2 seconds, then
            // OnDoScaleComplete shrinks it back.
            transform.DOScale(_originScale+new Vector3(0.2f, 0.2f, 0.2f), 0.2f).onComplete = OnDoScaleComplete;
            // After reparenting, local zero is the Target's origin, so Offset positions the piece
            // relative to the Target.
            transform.DOLocalMove(Vector3.zero + Offset, 0.2f);
            _isCanMove = false;

            if (Finger_Tips.Instance != null)
            {
                Finger_Tips.Instance.CloseFinger();
            }
            //防止在播错误音效的过程中播了正确的音效
            _isFail = false;
        }
        else
            _isFail = true;
    }

    protected virtual void OnDoScaleComplete()
    {
        if (_curSp != null)
        {
            _curSp.sortingOrder -= 10;
        }

        transform.DOScale(_originScale, 0.2f);
        MessageCenter.DispatchMessage("FinishOne", new MessageEntity());
    }
}
