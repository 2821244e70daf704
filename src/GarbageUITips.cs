/*
 * Shows the garbage-category tips, either from the tips button or once automatically on
 * "ShowGarbageTips". Panels slide in one by one, and each arrival bumps _count so its three items
 * pop in; during the automatic run, a voice line also plays. CloseTips slides the panels out in
 * reverse, hides the items and resets _count. After an automatic run, it also plays the follow-up
 * voice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GarbageUITips : MonoBehaviour
{
    [SerializeField]
    private GameObject _goMask;
    [SerializeField]
    private Button _btnTips;
    [SerializeField]
    private GameObject[] _tipsUI;
    [SerializeField]
    private GameObject[] _items;
    [SerializeField]
    private Text[] _txtTitles;

    private int _count;
    private bool _isPlayVoice;
    /// <summary>
    /// Static, so once the automatic tips have run they stay skipped for other instances while the
    /// app runs.
    /// </summary>
    private static bool _isFirstShowTips;

    private void Awake()
    {
        MessageCenter.AddMsgListener("ShowGarbageTips", OnShowGarbageTips);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("ShowGarbageTips", OnShowGarbageTips);
    }

    void OnShowGarbageTips(MessageEntity msgEntity)
    {
        if (_isFirstShowTips)
            return;
        // The automatic run starts after 1 s, spaces panels 4 s apart and closes 13 s later, and
        // only then sets the mask button interactable.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
        {
            _isPlayVoice = true;
            StartCoroutine(ShowTipsUI(4));

            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(13, () =>
            {
                StartCoroutine(CloseTips());
                _goMask.GetComponent<Button>().interactable = true;
                _isFirstShowTips = true;
            });
        });
    }

    // Use this for initialization
    void Start ()
    {
        _btnTips.onClick.AddListener(() =>
        {
            StartCoroutine(ShowTipsUI());
        });

        _goMask.GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(CloseTips());
        });
    }

    IEnumerator ShowTipsUI(float delayTime  = 0.5f)
    {
        _goMask.SetActive(true);
        SetTitles();
        for (int i = 0; i < _tipsUI.Length; i++)
        {
            // Each panel tweens to y 0 over one second, and OnTipsUIMove runs as each tween
            // completes.
            _tipsUI[i].GetComponent<RectTransform>().DOAnchorPosY(0, 1).SetEase(Ease.OutBack).OnComplete(OnTipsUIMove);
            yield return new WaitForSeconds(delayTime);
        }
    }

    /// <summary>
    /// 设置文字显示
    /// </summary>
    void SetTitles()
    {
        for (int i = 0; i < _txtTitles.Length; i++)
        {
            _txtTitles[i].text = LanguageLocalization.GetLanguage(_txtTitles[i].gameObject.name);
        }
    }

    /// <summary>
    /// Maps arrivals to item ranges with an exclusive end: the first shows items 0–2, the second
    /// 3–5 and the third 6–8. This relies on CloseTips resetting _count.
    /// </summary>
    void OnTipsUIMove()
    {
        _count++;
        if (_count == 1)
        {
            StartShowItem(0, 3);
            if (_isPlayVoice)
            {
                VoiceManager.Instance.PlayVoices("果皮、鸡蛋属于餐厨垃圾");
            }
        }
        if (_count == 2)
        {
            StartShowItem(3, 6);
            if (_isPlayVoice)
            {
                VoiceManager.Instance.PlayVoices("瓶子、玻璃、陶瓷属于可回收垃圾");
            }
        }
        if (_count == 3)
        {
            StartShowItem(6, 9);
            if (_isPlayVoice)
            {
                VoiceManager.Instance.PlayVoices("油漆、灯泡、电池属于有害垃圾");
            }
        }
    }

    void StartShowItem(int start, int end)
    {
        StartCoroutine(ShowItem(start, end));
    }

    /// <summary>
    /// 显示垃圾分类引导图片
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowItem(int start, int end)
    {
        // Items appear 0.2 s apart with a scale punch.
        for (int i = start; i < end; i++)
        {
            _items[i].SetActive(true);
            _items[i].transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f, 10, 1);
            yield return new WaitForSeconds(0.2f);
        }
    }

    IEnumerator CloseTips()
    {
        // Panels leave in reverse order, 0.5 s apart. Items and mask are hidden only after the
        // last one starts moving.
        for (int i = _tipsUI.Length - 1; i >= 0; i--)
        {
            _tipsUI[i].GetComponent<RectTransform>().DOAnchorPosY(1200, 1);
            yield return new WaitForSeconds(0.5f);
        }

        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].SetActive(false);
        }
        _goMask.SetActive(false);
        _count = 0;
        // _isPlayVoice is true only during the automatic run, so this voice follows only that run.
        if (_isPlayVoice)
            VoiceManager.Instance.PlayVoices("把同类型的垃圾连接起来吧");
        _isPlayVoice = false;
    }
}
