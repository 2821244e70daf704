/*
 * Drives the laser carving gun, which the player drags vertically to carve three moulds. Pressing
 * zooms the camera in and plays the work animation, and releasing zooms it back out. Dragging
 * moves the gun within a clamped Y range. Touching the object named "Col" completes one carving.
 * ResetGun then lifts the gun and steps it 1.7 units left for the next mould. After the third
 * carving it loads the next scene.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;

/// <summary>
/// 雕刻枪器控制
/// </summary>
public class CarvingGunCtrl : MonoBehaviour
{
    #region 参数声明
    /// <summary>
    /// _isFinishOne blocks pressing and dragging from the moment a carving completes until
    /// ResetGun's timed chain clears it.
    /// </summary>
    UnityArmatureComponent _bone;
    //是否完成一个模具的雕刻
    bool _isFinishOne;
    //完成雕刻的次数
    int _count;
    #endregion
    #region 生命周期
    // Use this for initialization
    void Start()
    {
        _bone = GetComponentInChildren<UnityArmatureComponent>();

        // Shows the drag hint at scene start; the voice prompt follows 6 seconds later.
        Singleton<Finger_Tips>.Instance.ShowFinger(new Vector2(2.4f, 2.4f), new Vector2(2.4f, -3.5f), 1.5f, true);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(6, () =>
        {
            VoiceManager.Instance.PlayVoices("拖动激光雕刻勺子模具");
        });
    }

    private void OnMouseDown()
    {
        if (_isFinishOne)
        {
            return;
        }
        Camera.main.DOOrthoSize(4.3f, 0.6f);
        _bone.animation.Play("Work", -1);
        Singleton<AudioManager>.Instance.PlayEffect("Buffing");
    }

    private void OnMouseUp()
    {
        Camera.main.DOOrthoSize(5.2f, 0.6f);
        _bone.animation.Play("Static", 1);
        Singleton<AudioManager>.Instance.StopEffect("Buffing");
    }

    private void OnMouseDrag()
    {
        if (_isFinishOne)
        {
            return;
        }

        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The pointer Y is clamped to 0.5–3.5 and then offset by 0.5, so the gun stays between Y
        // 1.0 and 4.0. For example, a pointer at Y 5 becomes 3.5 and places the gun at 4.0.
        pos.y = pos.y > 3.5f ? 3.5f : pos.y;
        pos.y = pos.y < 0.5f ? 0.5f : pos.y;

        // Only Y follows the pointer; X is changed solely by ResetGun's leftward step.
        transform.position = new Vector3(transform.position.x, pos.y + 0.5f, 0);
    }
    #endregion

    #region 自定义方法


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name== "Col")
        {
            _isFinishOne = true;
            _count++;
            // The first two carvings (_count 1 and 2) reset for another mould. The third goes to
            // the finish branch, and the gun is not shifted left again.
            if (_count < 3)
            {
                ResetGun();
            }
            else
            {
                ResetGun(true);
              
                Debug.Log("完成雕刻模具");

                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () =>
                {
                    SingletonNormal<SceneMgr>.Instance.LoadNextScene("制作饼干");
                });
            }
        }
    }

    /// <summary>
    /// Timed sequence from the call: at once it plays Static; after 1 s it tweens to Y 3.8 over 1.5
    /// s and zooms out. If not finished, after a further 1.5 s it moves 1.7 left over 1 s, and 1 s
    /// later re-enables input, about 4.5 s in total.
    /// </summary>
    void ResetGun(bool isFinish=false)
    {
        _bone.animation.Play("Static", 1);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
        {
            transform.DOMoveY(3.8f, 1.5f);

            Camera.main.DOOrthoSize(5.2f, 0.6f);

            // On the final carving the chain stops here, so _isFinishOne stays true and the gun
            // can no longer be dragged.
            if (isFinish)
            {
                return;
            }

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1.5f, () =>
             {
                 transform.DOMoveX(transform.position.x - 1.7f, 1);

                 SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
                  {
                      _isFinishOne = false;
                  });
             });
        });
    }
    #endregion
}
