/*
 * A pull handle the player swipes downward. Start shows a finger hint moving from 1 unit above the
 * handle to 3 below it. A press followed by a release lower on screen broadcasts "MachineTouch"
 * and closes the hint.
 */
using UnityEngine;

/// <summary>
/// 手动按钮
/// </summary>
public class MachineTouchCtrl : MonoBehaviour
{
    #region 参数声明
    Vector2 _startPos;
    Vector2 _endPos;
    #endregion
    #region 生命周期
    void Start()
    {
        Singleton<Finger_Tips>.Instance.ShowFinger( transform.position+Vector3.up, transform.position+new Vector3(0,-3,0), 1.5f, true);
    }

    private void OnMouseDown()
    {
        _startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    private void OnMouseUp()
    {
        _endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Any downward movement counts, however small; for example, a press at Y 2.0 and release
        // at 1.9 fires. A release at or above the start is ignored.
        if (_startPos.y > _endPos.y)
        {
            MessageCenter.DispatchMessage("MachineTouch", null);

            if (Singleton<Finger_Tips>.Instance != null)
            {
                Singleton<Finger_Tips>.Instance.CloseFinger();
            }
        }
    }
	#endregion
}
