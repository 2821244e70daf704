/*
 * Turns a screw into place. ScrewRotate tweens the object's local Y to TargetY over 3 s, while
 * Update spins _screwUp at 250 degrees per second. StopScrewRotate pauses the tween and the spin.
 * When the tween completes, _isFinish is set and the spin stops for good.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 拧上螺丝
/// </summary>
public class ScrewCtrl : MonoBehaviour
{
    #region 参数声明
    public float TargetY = 0f;
    [SerializeField]
    GameObject _screwUp;
    /// <summary>
    /// The angle accumulates across calls, so a paused screw resumes from where it stopped instead
    /// of snapping back.
    /// </summary>
    Vector3 _angle;
    bool _isRotate;
    bool _isFinish;
    #endregion

    #region 生命周期
    // Use this for initialization
    void Start()
    {

    }
    #endregion

    #region 自定义方法
    /// <summary>
    /// 螺丝开始旋转
    /// </summary>
    public void ScrewRotate()
    {
        // Each call starts a new tween from the current position. Over a full 3 s run the head
        // spins about 750 degrees (3 × 250), a little over two turns.
        transform.DOLocalMoveY(TargetY, 3f).SetEase(Ease.Linear).onComplete +=
            () => {
                _isRotate = false;
                _isFinish = true;
            };

        _isRotate = true;
    }

    public void StopScrewRotate()
    {
        // Pauses every DOTween tween on this transform, not only the one started by ScrewRotate.
        transform.DOPause();
        _isRotate = false;
    }
    #endregion
    #region 自定义方法

    private void Update()
    {
        if (_isRotate && !_isFinish)
        {
            // The angle is decreased, so the head turns clockwise as seen in the 2D view.
            _angle.z -= Time.deltaTime * 250;
            _screwUp.transform.localEulerAngles = _angle;
        }

    }
    #endregion
}
