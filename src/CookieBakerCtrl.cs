/*
 * Runs the cookie baking step, which needs one click on the oven button. Update waits for the
 * first click on an object named "Col" and then plays the armature's "Idle" animation once. When
 * that animation completes, the listener saves level completion and, 2 s later, broadcasts the
 * game-over animation.
 */
using UnityEngine;
using DragonBones;

public class CookieBakerCtrl : MonoBehaviour
{

    #region 参数声明
    UnityArmatureComponent _bone;

    bool _isClick;
    #endregion
    #region 生命周期
    // Use this for initialization
    void Start()
    {
        Singleton<Finger_Tips>.Instance.ShowFingerClick(new Vector2(7.5f, 3));

        _bone = GetComponentInChildren<UnityArmatureComponent>();
        // The completion listener must be registered before the click can start "Idle", or the
        // finish step would never run.
        _bone.AddDBEventListener(EventObject.COMPLETE, OnBoneAnimFinish);


        VoiceManager.Instance.PlayVoices("点击按钮开始烘焙");
    }

    private void Update()
    {
        // Once the button has been pressed, clicks are no longer checked.
        if (_isClick)
        {
            return;
        }

        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            // No layer mask is given, so this returns one collider at the point; it has to be the
            // one named "Col".
            Collider2D hit = Physics2D.OverlapPoint(mousePos);

            if (hit != null && hit.gameObject.name == "Col")
            {
                _isClick = true;
                _bone.animation.Play("Idle", 1);
                Singleton<AudioManager>.Instance.PlayEffect("Click");
                Singleton<AudioManager>.Instance.PlayEffect("机械1");

                if (Singleton<Finger_Tips>.Instance != null)
                {
                    Singleton<Finger_Tips>.Instance.CloseFinger();
                }
            }
        }
    }
    #endregion

    #region 自定义方法

    void OnBoneAnimFinish(string type, EventObject eo)
    {
        // Other animations that complete on this armature are ignored; only "Idle" finishes the
        // level.
        if (eo.animationState.name == "Idle")
        {
            Singleton<AudioManager>.Instance.PlayEffect("时间到");
            Singleton<AudioManager>.Instance.StopEffect("机械1");

            Debug.Log("完成饼干关卡");

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2.0f, () =>
            {

                MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM", null);
            });

            PlayerPrefs.SetInt("Level4", 1);
        }
    }
    #endregion
}
