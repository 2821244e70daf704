using UnityEngine;

/// <summary>
/// 药丸小游戏的提示手：球停在提示点时显示并播放动画，玩家下一次点击屏幕时隐藏
/// </summary>
public class PromptingHand : MonoBehaviour
{
    public static PromptingHand Instance;
    //提示手
    [SerializeField]
    private GameObject _hand;

    private void Awake()
    {
        Instance = this;
    }

    public void OnTipsPlay()
    {
        _hand.SetActive(true);
        _hand.GetComponent<Animation>().Play();
    }

    private void Update()
    {
        //与球相同的点击判断：这次点击让球继续前进
        if (_hand.activeSelf && Input.GetMouseButtonDown(0) && !CheckClickUIObj.CheckIsClickUIObj())
        {
            _hand.GetComponent<Animation>().Stop();
            _hand.SetActive(false);
        }
    }
}
