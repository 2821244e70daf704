/*
 * Moves a guide finger that points players at actions. It can slide toward a target with a DOTween
 * move, optionally looping forever. It can also sit beside a point and play its Animation as a tap
 * hint, or circle a point each frame. ShowRotateFinger sets the flag that Update reads to orbit
 * the object around the stored centre while spinning the child "Finger" back, and CloseFinger
 * kills the tween, stops the animation, hides the object and clears that flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 手引导
/// </summary>
public class Finger_Tips : Singleton<Finger_Tips>
{
    Vector2 _originPos;
    Tweener _tweener;
    /// <summary>
    /// 是否旋转
    /// </summary>
    bool _isRotate;
    /// <summary>
    /// 子物体坐标
    /// </summary>
    Transform _childTrans;
    /// <summary>
    /// 旋转中心点
    /// </summary>
    Vector2 _tempPos;

    void Start()
    {
        _originPos = transform.position;
        _childTrans = transform.Find("Finger").GetComponent<Transform>();
    }

    void Update()
    {
        if (_isRotate)
        {
            // Orbits 3 degrees clockwise per frame around _tempPos, so orbit speed follows frame
            // rate.
            transform.RotateAround(_tempPos, Vector3.forward, -3);

            // Rotating the child 3 degrees the other way cancels the orbit's spin, so the hand
            // keeps its facing.
            _childTrans.Rotate(Vector3.forward, 3);
        }
    }

    public void ShowFinger(Vector2 endPos, float time, bool loop = true)
    {
        gameObject.SetActive(true);
        if (loop)
        {
            // SetLoops(-1) repeats forever; each loop restarts from the position the tween began
            // at.
            _tweener = transform.DOMove(endPos, time).SetLoops(-1);
        }
        else
        {
            _tweener = transform.DOMove(endPos, time);
        }
    }

    public void ShowFinger(Vector2 startPos, Vector2 endPos, float time, bool loop = true)
    {
        gameObject.SetActive(true);
        transform.position = startPos;
        if (loop)
        {
            _tweener = transform.DOMove(endPos, time).SetLoops(-1);
        }
        else
        {
            _tweener = transform.DOMove(endPos, time);
        }
    }

    public void ShowFingerClick(Vector2 pos)
    {
        gameObject.SetActive(true);
        // The (0.5, -0.5) offset puts the hand down and to the right of pos.
        transform.position = pos + new Vector2(0.5f, -0.5f);
        GetComponent<Animation>().Play();
    }

    /// <summary>
    /// 旋转
    /// </summary>
    /// <param name="pos"></param>
    public void ShowRotateFinger(Vector2 pos)
    {
        gameObject.SetActive(true);
        _tempPos = pos;
        // Starting one unit up and right of the centre gives an orbit radius of about 1.41 (square
        // root of 2).
        transform.position = pos + new Vector2(1, 1);
        _isRotate = true;
    }

    /// <summary>
    /// 关闭手指
    /// </summary>
    public void CloseFinger()
    {
        _tweener.Kill();
        GetComponent<Animation>().Stop();
        gameObject.SetActive(false);
        _isRotate = false;
    }
}
