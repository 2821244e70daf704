/*
 * Handles the cookie-making UI. Step-1 buttons are unlocked one at a time, in child order, and the
 * step panels slide in and out in response to "CookieStepClick" and "CookieStep2". It receives the
 * same click messages as MakeCookieMgr, which plays the animations while this class handles the
 * panels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MakeCookieUIMgr : MonoBehaviour
{
    #region 参数声明
    [SerializeField]
    GameObject _goStep1;
    [SerializeField]
    GameObject _goStep2;

    Button[] _step1Btns;
    #endregion

    #region 生命周期
    // Use this for initialization
    void Awake()
    {
        MessageCenter.AddMsgListener("CookieStepClick", OnCookieStepClick);
        MessageCenter.AddMsgListener("CookieStep2", OnCookieStep2);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("CookieStepClick", OnCookieStepClick);
        MessageCenter.RemoveMsgListener("CookieStep2", OnCookieStep2);
    }
    void Start()
    {
        // Buttons are taken in hierarchy order, so the flour, corn and water buttons must be
        // children in that order.
        _step1Btns = _goStep1.GetComponentsInChildren<Button>();

        // Only the first button starts interactable.
        SetStep1BtnState(0);

        Step1Move(100);
    }
    #endregion
    #region 自定义方法
    /// <summary>
    /// 设置步骤1按钮状态
    /// </summary>
    void SetStep1BtnState(int index, float delayTime = 0)
    {
        // The whole loop runs after the delay, so all buttons keep their current state until then.
        // The clicked button has already disabled itself through CookieStepCtrl.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(delayTime, () =>
        {
            for (int i = 0; i < _step1Btns.Length; i++)
            {
                if (i == index)
                {
                    _step1Btns[i].interactable = true;

                    // Only the enabled button is tinted white; the others keep their current
                    // colour.
                    _step1Btns[i].gameObject.GetComponent<Image>().color = Color.white;
                }
                else
                {
                    _step1Btns[i].interactable = false;
                }
            }
        });
    }

	// 面板1的点击移动
	void Step1Move(float posY){
		// Panel 1 starts moving 1 s after the call and takes 1.5 s with overshoot. A Y of 100
		// brings it in, and 1000 moves it away.
		SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo (1f, () => {_goStep1.GetComponent<RectTransform>().DOAnchorPosY(posY,1.5f).SetEase(Ease.OutBack);});
	}

	// 面板2的点击移动
	void Step2Move(float posY){
			_goStep2.GetComponent<RectTransform> ().DOAnchorPosY (posY, 1.5f).SetEase (Ease.OutBack);	
	}

    void OnCookieStep2(MessageEntity msgEntity)
    {
        Step2Move(100);
    }


    //制作饼干按钮点击
    void OnCookieStepClick(MessageEntity me)
    {
        switch (me.Key)
        {
            //面粉
            case "Step1_1":
                // Clicking flour unlocks corn 4 s later, and clicking corn unlocks water in the
                // same way.
                SetStep1BtnState(1, 4f);
                break;
            //玉米
            case "Step1_2":
                SetStep1BtnState(2, 4f);
                break;
            //水
            case "Step1_3":
                // The water step is the last one in step 1, so the panel slides out instead of
                // unlocking another button.
                Step1Move(1000);
                break;
            //开始搅拌
            case "Step2_1":
                Step2Move(1000);
                break;
            default:
                break;
        }
    }

    #endregion
}
