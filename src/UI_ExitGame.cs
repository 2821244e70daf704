/*
 * Runs an exit dialog that opens on the Escape key. Awake keeps the first instance across scene
 * loads and destroys duplicates. Show fits the canvas reference resolution to the orientation,
 * loads localized sprites, freezes time, opens the panel and picks a random promoted game from the
 * config list. The Go button opens that game's package through UI_More, and Close sets time scale
 * back to 1 and hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_ExitGame : Singleton<UI_ExitGame>
{
    public GameObject objExitUI;
    [SerializeField]
    Image[] _imgs;
    int _index;
    List<SpreadUINode> _spreadUIList = null;
    public List<SpreadUINode> SpreadUIList
    {
        get
        {
            // The list is fetched from UIMoreGameConfig on first read and cached afterwards.
            if (_spreadUIList == null)
            {
                _spreadUIList = new List<SpreadUINode>();
                _spreadUIList =  Singleton<UIMoreGameConfig>.Instance.SpreadUIList;
            }
            return _spreadUIList;
        }
    }
    [SerializeField]
    Image _gameIcon;
    [SerializeField]
    Button _btnGo;
    UI_More _uiMore;
    void Awake()
    {
        // If the singleton already points at another object, this copy destroys itself.
        if (Singleton<UI_ExitGame>.Instance.gameObject != gameObject)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }
    void Start()
    {
        if (_uiMore == null)
        {
            _uiMore = gameObject.AddComponent<UI_More>();
        }
        _btnGo.onClick.AddListener(() =>
        {
            // _index is set by SetGameIcon during Show, so the button opens the game whose icon is
            // shown.
            _uiMore.GoToApp(SpreadUIList[_index].Packname);
        });
    }

    void SetGameIcon()
    {
        // Integer Random.Range excludes Count, so any entry can be picked.
        _index = Random.Range(0, SpreadUIList.Count);
        // The sprite is loaded from Resources under Sprite/ by the entry's Sprite name.
        _gameIcon.sprite = Resources.Load<Sprite>(@"Sprite/" + SpreadUIList[_index].Sprite);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Show();
        }
    }

    void SetImg()
    {
        for (int i = 0; i < _imgs.Length; i++)
        {
            // Each image's sprite is looked up by its GameObject name, then resized to the
            // sprite's native pixels.
            _imgs[i].sprite = LanguageLocalization.GetImg(_imgs[i].gameObject.name);
            _imgs[i].SetNativeSize();
        }
    }

    public void Show()
    {
        // LandscapeLeft uses 1920x1080; any other orientation, including the portrait one
        // NinjaManager sets, uses 1080x1920.
        if (Screen.orientation == ScreenOrientation.LandscapeLeft)
        {
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        }
        else
        {
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        }
        SetImg();
        // Time stays frozen while the dialog is open; Close resets it to 1.
        Time.timeScale = 0.0f;
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        objExitUI.SetActive(true);
        SetGameIcon();
    }
    public void Close()
    {
        Time.timeScale = 1.0f;
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        objExitUI.SetActive(false);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
