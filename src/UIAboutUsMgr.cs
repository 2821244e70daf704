/*
 * Wires the about and privacy buttons: the about button opens a fixed web address in the browser,
 * the close button hides the scroll view, and, when IsShowXieYi is set, the privacy button shows
 * that scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIAboutUsMgr : MonoBehaviour {

    private Button _btnAboutUs;
    private Button _btnXieYi;

    [SerializeField]
    private Button _btnClose;

    //是否有隐私协议
    public bool IsShowXieYi = false;

    [SerializeField]
    private GameObject _goScroll;

	
	void Start ()
    {

        // GameObject.Find only returns active objects, so the named button must be active when
        // Start runs, or GetComponent is called on null.
        _btnAboutUs = GameObject.Find("关于我们").GetComponent<Button>();
        _btnAboutUs.onClick.AddListener(()=>{
            Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
            Application.OpenURL("http://qinmangames.com/");
        });

        _btnClose.onClick.AddListener(()=>{
            Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
            _goScroll.SetActive(false);
        });

        // IsShowXieYi is read only here in Start, so changing it later neither adds nor removes
        // the privacy listener.
        if (IsShowXieYi)
        {
            _btnXieYi = GameObject.Find("隐私协议").GetComponent<Button>();
            _btnXieYi.onClick.AddListener(() =>
            {
                Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
                _goScroll.SetActive(true);
                
            });
        }
	}

}
