/*
 * Builds the full cross-promotion panel once from the shared config list. Each game gets one item
 * with its icon and a name in the current language, placed in a group whose outer container widens
 * as items are added, and tapping an item opens that game's store page. The back button only hides
 * the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMoreGamePanelMgr : MonoBehaviour
{
    private List<SpreadUINode> SpreadUIList;
    [SerializeField]
    private GameObject _container;
    [SerializeField]
    private GameObject _groupContainer;
    [SerializeField]
    private GameObject _preItem;
    [SerializeField]
    private UI_More _uiMore;
    [SerializeField]
    private Button _btnBack;
    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    private void Start()
    {
        Init();
        ShowItem();

        _btnBack.onClick.AddListener(()=>
        {
            Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
            gameObject.SetActive(false);
        });
    }

    private void Init()
    {
        SpreadUIList = UIMoreGameConfig.Instance.SpreadUIList;
    }

    private void ShowItem()
    {
        // Any children already in the group stop the build entirely, so items placed there
        // beforehand are not doubled.
        if (_groupContainer.transform.childCount > 0)
        {
            return;
        }

        for (int i = 0; i < SpreadUIList.Count; i++)
        {
            GameObject go = Instantiate(_preItem);
            Text goName = go.transform.Find("Name").GetComponent<Text>();
            go.transform.Find("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/" + SpreadUIList[i].Sprite);
            if (LanguageLocalization.IsChinese)
            {
                goName.text = SpreadUIList[i].Name;
            }
            else
            {
                goName.text = SpreadUIList[i].GlobalName;
            }
            go.transform.SetParent(_groupContainer.transform);
            go.transform.localScale = Vector3.one;
            // The object name is always the Name field, even when the English text is shown,
            // because OnBtnClick matches taps against Name.
            go.name = SpreadUIList[i].Name;
            EventTriggerListener.Get(go).onClick = OnBtnClick;
            // Widening starts with the third item: for 5 games the container grows by 450 three
            // times, 1350 in total, so the starting width covers the first two.
            if(i>1)
                SetContainerSize();
        }
    }

    private void OnBtnClick(GameObject go)
    {
        for (int i = 0; i < SpreadUIList.Count; i++)
        {
            if (SpreadUIList[i].Name == go.name)
            {
                Debug.Log("name=====" + SpreadUIList[i].Name);
                Debug.Log("packageName=====" + SpreadUIList[i].Packname);
                _uiMore.GoToApp(SpreadUIList[i].Packname);
            }
        }
    }

    private void SetContainerSize()
    {
        Vector2 containerSize = _container.GetComponent<RectTransform>().sizeDelta;
        containerSize.x += 450;
        _container.GetComponent<RectTransform>().sizeDelta = containerSize;
    }
}
