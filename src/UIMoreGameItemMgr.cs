/*
 * Fills a fixed set of promotion slots with randomly chosen games from the shared config list.
 * When the ShowMoreGameItem message arrives, it shows them with a delayed rise, and tapping a slot
 * opens that game's store page. The listener added in Awake is removed in OnDestroy, so no handler
 * outlives the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMoreGameItemMgr : MonoBehaviour
{
    private List<SpreadUINode> _spreadUIList;
    [SerializeField]
    private GameObject[] _items;
    [SerializeField]
    private UI_More _uiMore;
    [SerializeField]
    private Button _btnMorePanel;
    [SerializeField]
    private GameObject _moreGamePanel;
    private void Awake()
    {
        MessageCenter.AddMsgListener("ShowMoreGameItem", OnShowMoreGameItem);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("ShowMoreGameItem", OnShowMoreGameItem);
    }

    private void Start()
    {
        _spreadUIList = new List<SpreadUINode>();
        _spreadUIList = UIMoreGameConfig.Instance.SpreadUIList;

        InitItem();

        _btnMorePanel.onClick.AddListener(()=>
        {
            Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
            _moreGamePanel.SetActive(true);
        });
    }

    private void OnShowMoreGameItem(MessageEntity msgEntity)
    {
        ShowItem();
    }

    private void InitItem()
    {
        // With fewer config entries than slots nothing is assigned, and ShowItem returns on the
        // same test, so the slots are never filled or activated.
        if (_spreadUIList.Count < _items.Length)
        {
            return;
        }

        int[] result = RandomTheNum(_spreadUIList.Count);

        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/" + _spreadUIList[result[i]].Sprite);
            // The slot takes the entry's Name so that OnBtnClick can find the entry again from the
            // tapped object.
            _items[i].name = _spreadUIList[result[i]].Name;
            EventTriggerListener.Get(_items[i]).onClick = OnBtnClick;
        }
    }

    private void OnBtnClick(GameObject go)
    {
        for (int i = 0; i < _spreadUIList.Count; i++)
        {
            // Every entry with a matching Name triggers the store call and the particle play, so
            // duplicate names open more than one page.
            if (_spreadUIList[i].Name == go.name)
            {
                Debug.Log("name=====" + _spreadUIList[i].Name);
                Debug.Log("packageName=====" + _spreadUIList[i].Packname);
                _uiMore.GoToApp(_spreadUIList[i].Packname);
                go.GetComponentInChildren<ParticleSystem>().Play();
            }
        }
    }

    private void ShowItem()
    {
        if (_spreadUIList.Count < _items.Length)
        {
            return;
        }

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () => {
            for (int i = 0; i < _items.Length; i++)
            {

                _items[i].SetActive(true);
                // Slot i rises to y = 140·(i+1), so slots stack at 140, 280 and 420, each rising
                // over 1.2 s after a 0.5 s delay.
                _items[i].GetComponent<RectTransform>().DOAnchorPosY(140 * (i + 1), 1.2f).SetEase(Ease.OutBack);
            }
        });
    }

    private int[] RandomTheNum(int length)
    {
        int[] result = new int[length];

        for (int i = 0; i < length; i++)
        {
            result[i] = i;
        }
        int index;
        int temp;
        // Fisher–Yates shuffle: for length 3, [0,1,2] first swaps position 2 with a random index
        // from 0 to 2, then position 1 with one from 0 to 1. This gives an unbiased order whose
        // first entries choose the slots.
        for (int i = result.Length-1; i >0; i--)
        {
            index = Random.Range(0, i+1);//随机生成0-i的随机数，作为下标值
            temp = result[i];  //保存最后一个值
            result[i] = result[index];//随机生成的位置的值给  从后往前的值
            result[index] = temp;
        }
        return result;
    }
}
