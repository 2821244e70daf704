/*
 * Runs a click-through tutorial. An arrow bobs, and after four seconds the first tip gives way to
 * a second one. The next left click reveals further tips. SetTips3, called from elsewhere,
 * switches to the last tip and plays two voice lines.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MiniStopCarTips : MonoBehaviour
{
    /// <summary>
    /// 红的图片
    /// </summary>
    [SerializeField] private GameObject _arrow;
    [SerializeField] private Button _jumpOver;
    [SerializeField] private GameObject[] _tips;
    [SerializeField] private SpriteRenderer _light;
    [SerializeField] private SpriteRenderer _lightTips;
    /// <summary>
    ///为了控制鼠标点击
    /// </summary>
    private bool _isMouse;



    // Use this for initialization
    void Start()
    {
        // Invoke finds SetTips by its name string, so renaming the method stops this call.
        Invoke("SetTips", 4);
        VoiceManager.Instance.PlayVoices("注意这边的来车");
        SetArrow();
    }
    /// <summary>
    /// 设置箭头动画
    /// </summary>
    private void SetArrow()
    {
        
        // Moves to local X 870 in 0.4 s and back to 850 in 0.5 s, then restarts from the last
        // tween's completion.
        _arrow.transform.DOLocalMoveX(870, 0.4f).onComplete = delegate ()
        {
            _arrow.transform.DOLocalMoveX(850, 0.5f).onComplete = delegate ()
            {
                SetArrow();
            };
        };
    }
    private void SetTips()
    {
        VoiceManager.Instance.PlayVoices("点击按钮可以切换红绿灯");
        _tips[0].SetActive(false);
        _tips[1].SetActive(true);
        // Click handling in Update stays off until this point, so clicks during the first four
        // seconds are ignored.
        _isMouse = true;
    }
    /// <summary>
    /// 鼠标点击提示
    /// </summary>
    private void Update()
    {
        if (_isMouse)
        {
            if (Input.GetMouseButtonDown(0))
            {
                VoiceManager.Instance.PlayVoices("点击按钮让车辆通过");
                _isMouse = false;
                _lightTips.gameObject.SetActive(true);
                _tips[1].SetActive(false);
                _tips[2].SetActive(true);
                _tips[4].SetActive(true);
                // _tips must hold at least five entries; index 3 is used only by SetTips3.
                transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }
    public void SetTips3()
    {

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.3f, delegate ()
        {
            VoiceManager.Instance.PlayVoices("这里显示通关所需的车辆数", "这里显示最大等待的车辆数");
        });
        transform.GetChild(0).gameObject.SetActive(true);
        _tips[2].SetActive(false);
        _tips[4].SetActive(false);
        _tips[3].SetActive(true);
    }
}
