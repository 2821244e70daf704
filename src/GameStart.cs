/*
 * Title screen: plays BGM_1, pulses the start button, and on click loads the next scene and plays
 * the click effect.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameStart : MonoBehaviour {

    public GameObject GoAnim;
    /// <summary>
    /// Static, so it survives scene reloads; GoAnim is switched on only the first time this scene
    /// loads in a run.
    /// </summary>
    private static bool _isPlayAnim;
    Button _btnStart;
    void Awake()
    {
        if(!_isPlayAnim)
        {
            GoAnim.SetActive(true);
            _isPlayAnim = true;
        }
    }
	// Use this for initialization
	void Start () {
        AudioManager.Instance.PlayBGM("BGM_1");
        _btnStart = GetComponentInChildren<Button>();
        _btnStart.gameObject.transform.DOScale(0.9f, 1.0f).SetLoops(-1, LoopType.Yoyo);//无限循环
        _btnStart.onClick.AddListener(()=> {
            SceneMgr.Instance.LoadNextScene("关卡选择");
            AudioManager.Instance.PlayEffect("Click");
        });
    }

    void OnDestroy()
    {

    }


	// Update is called once per frame
	void Update () {
		
	}
}
