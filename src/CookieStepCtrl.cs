/*
 * A UI button for one cookie-making step: the first click disables it and broadcasts
 * "CookieStepClick" with StepName as the message key.
 */
using UnityEngine;
using UnityEngine.UI;

public class CookieStepCtrl : MonoBehaviour
{

    /// <summary>
    /// Must match a case in MakeCookieMgr and MakeCookieUIMgr, such as "Step1_1"; any other value
    /// only disables the button.
    /// </summary>
    public string StepName;
    #region 参数声明
    Button _btn;
    #endregion

    #region 生命周期
    void Start()
    {
        _btn = GetComponent<Button>();
        _btn.onClick.AddListener(() =>
        {
            _btn.interactable = false;

            MessageCenter.DispatchMessage("CookieStepClick", new MessageEntity(StepName));
        });
    }
    #endregion
}
