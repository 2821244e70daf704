/*
 * Sequences the cookie-making armature through steps 1 to 11. Step buttons send "CookieStepClick"
 * to play the ingredient and blend animations. The armature's completion events drive what
 * follows: the conveyor moves, the blender enters and leaves, and the filling machine enters.
 * Three downward swipes on the handle, sent as "MachineTouch", play the three spoon animations.
 * After the last spoon animation the next scene loads.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class MakeCookieMgr : MonoBehaviour
{
    #region 参数声明
    /// <summary>
    /// The platform slides to X 20 and later to X 40, so its X position must be below those values
    /// at the start.
    /// </summary>
    [SerializeField]
    GameObject _moveItem;
    [SerializeField]
    UnityArmatureComponent _bone;
    /// <summary>
    /// Indexed 0 to 2 for flour, corn flour and water, so it needs at least three entries.
    /// </summary>
    [SerializeField]
    ParticleSystem[] _psArr;
    /// <summary>
    /// Kept inactive until Step8_MachineEnter finishes, so the handle swipe is only possible at
    /// that point.
    /// </summary>
    [SerializeField]
    GameObject _goTouch;
    //触摸次数
    int _touchCount;
    //正在播放动画
    bool _isPlaying;
    #endregion

    #region 生命周期
    // Use this for initialization
    void Awake()
    {
        MessageCenter.AddMsgListener("CookieStepClick", OnCookieStepClick);
        MessageCenter.AddMsgListener("MachineTouch", OnMachineTouch);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("CookieStepClick", OnCookieStepClick);
        MessageCenter.RemoveMsgListener("MachineTouch", OnMachineTouch);
    }
    void Start()
    {
        // The listener is added before the first Play, so the completion of the first animation is
        // delivered too.
        _bone.AddDBEventListener(EventObject.COMPLETE, OnBoneAnimFinish);
        _bone.animation.Play("Step1_BlenderEnter", 1);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1.5f, () => { VoiceManager.Instance.PlayVoices("点击按钮加入食材"); });
    }

    #endregion

    #region 自定义方法
    /// <summary>
    /// 制作步骤点击调用
    /// </summary>
    void OnCookieStepClick(MessageEntity me)
    {

        //UI按键点击关卡事件
        switch (me.Key)
        {
            //面粉
            case "Step1_1":
                _bone.animation.Play("Step2_AddFlour", 1);
                // The particles run for 3 s, and the sound starts 1.2 s in.
                PlayPs(_psArr[0], 3, "加粉末");
                VoiceManager.Instance.PlayVoices("面粉");

                break;
            //玉米粉
            case "Step1_2":
                _bone.animation.Play("Step3_AddCorn", 1);
                PlayPs(_psArr[1], 3, "加粉末");
                VoiceManager.Instance.PlayVoices("玉米粉");

                break;
            //水
            case "Step1_3":
                _bone.animation.Play("Step4_AddWater", 1);
                PlayPs(_psArr[2], 3f, "加液体");
                VoiceManager.Instance.PlayVoices("水");

                break;
            //开始搅拌
            case "Step2_1":
                _bone.animation.Play("Step6_Blend", 1);
                Singleton<AudioManager>.Instance.PlayEffect("搅拌器2");

                break;
            default:
                break;
        }
    }

    void OnMachineTouch(MessageEntity msgEntity)
    {

        // Extra swipes after the third one, or during an animation, change nothing.
        if (_isPlaying || _touchCount >= 3)
        {
            return;
        }

        _touchCount++;

        //播放
        if (_touchCount == 1)
        {
            _bone.animation.Play("Step9_SpoonRight", 1);
        }
        else if (_touchCount == 2)
        {
            _bone.animation.Play("Step10_SpoonMiddle", 1);
        }
        else
        {
            _bone.animation.Play("Step11_SpoonLeft", 1);
        }

        _isPlaying = true;

        Singleton<AudioManager>.Instance.PlayEffect("door");
    }

    void OnBoneAnimFinish(string type, EventObject eo)
    {

        switch (eo.animationState.name)
        {
            // The first three completions need no action; the next ingredient waits for its
            // button.
            case "Step1_BlenderEnter":
                break;
            case "Step2_AddFlour":
                break;
            case "Step3_AddCorn":
                break;
            // Only the water step moves things on. The platform moves 7 s at linear speed, and the
            // 7 s wait matches that duration, so the blender enters as the move ends.
            case "Step4_AddWater":
                //移动该平台
                _moveItem.transform.DOMoveX(20, 7).SetEase(Ease.Linear);

                //播放机器转动的声音
                Singleton<AudioManager>.Instance.PlayEffect("机械1");

                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(7f, () =>
                {
                    _bone.animation.Play("Step5_BlenderEnter", 1);

                    Singleton<AudioManager>.Instance.StopEffect("机械1");
                    //播放第二步
                    MessageCenter.DispatchMessage("CookieStep2", null);
                });

                break;
            case "Step5_BlenderEnter":
                VoiceManager.Instance.PlayVoices("点击按钮搅拌均匀");

                break;
            case "Step6_Blend":
                //停止播放左右摇摆的声音
                Singleton<AudioManager>.Instance.StopEffect("搅拌器2");

                // Blending chains straight into the blender leaving, without further input.
                _bone.animation.Play("Step7_BlenderLeave", 1);
                break;
            case "Step7_BlenderLeave":
                //移动该平台
                _moveItem.transform.DOMoveX(40, 7).SetEase(Ease.Linear);

                //播放机器转动的声音
                Singleton<AudioManager>.Instance.PlayEffect("机械1");

                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(7f, () =>
                {
                    //播放机器推动的动画
                    _bone.animation.Play("Step8_MachineEnter", 1);

                    Singleton<AudioManager>.Instance.StopEffect("机械1");
                });

                break;
            case "Step8_MachineEnter":

                //开启按钮
                _goTouch.SetActive(true);

                VoiceManager.Instance.PlayVoices("拉动把手注入面酱");

                break;
            // Clearing _isPlaying on each spoon completion is what lets the next swipe through.
            case "Step9_SpoonRight":
                _isPlaying = false;
                break;
            case "Step10_SpoonMiddle":
                _isPlaying = false;
                break;
            case "Step11_SpoonLeft":
                _isPlaying = false;

                Debug.Log("完成饼干制作");

                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2.0f, () =>
                {
                    SingletonNormal<SceneMgr>.Instance.LoadNextScene("烘烤饼干");
                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts the particles at once, plays sound effect ae after 1.2 s and stops the particles
    /// after delayTime seconds; delayTime should be larger than 1.2 for the sound to start while
    /// the particles still play.
    /// </summary>
    void PlayPs(ParticleSystem ps, float delayTime, string ae)
    {
        ps.Play();
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1.2f, () =>
        {
            Singleton<AudioManager>.Instance.PlayEffect(ae);
        });
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(delayTime, () =>
        {
            ps.Stop();
        });
    }
    #endregion
}
