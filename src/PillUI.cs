using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 药丸小游戏的界面：星星、距离、道具数量与道具按钮、失败面板和宝箱
/// </summary>
public class PillUI : MonoBehaviour
{
    //星星数量
    [SerializeField] Text _starText;
    //本局距离
    [SerializeField] Text _lengthText;
    //道具按钮：无敌、保护罩、减速，数量显示在子物体"数量"上
    [SerializeField] Button _invincibleBtn;
    [SerializeField] Button _protectionBtn;
    [SerializeField] Button _decelerateBtn;
    //失败面板与其按钮
    [SerializeField] GameObject _failPanel;
    [SerializeField] Button _againBtn;
    [SerializeField] Button _homeBtn;
    //宝箱（PillChest）
    [SerializeField] GameObject _chest;

    //本局距离
    private int _length;

    private void Start()
    {
        _invincibleBtn.onClick.AddListener(() => UseProp("PillInv", () => PillManager.Instance().GetPillPlayer().Invincible()));
        _protectionBtn.onClick.AddListener(() => UseProp("PillPro", () => PillManager.Instance().GetPillPlayer().Protection()));
        _decelerateBtn.onClick.AddListener(() => UseProp("PillDec", () => PillManager.Instance().GetPillPlayer().Decelerate()));
        _againBtn.onClick.AddListener(() => UnityEngine.SceneManagement.SceneManager.LoadScene("药丸小游戏"));
        _homeBtn.onClick.AddListener(() => SceneMgr.Instance.LoadNextScene("游戏入口"));
        SetStar();
        SetPropUICount();
    }

    //使用道具：数量大于0时减一并生效
    private void UseProp(string key, System.Action use)
    {
        if (PlayerPrefs.GetInt(key) <= 0)
        {
            return;
        }
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) - 1);
        SetPropUICount();
        use();
    }

    public void SetStar()
    {
        _starText.text = PlayerPrefs.GetInt("PillStar").ToString();
    }

    public void SetPropUICount()
    {
        _invincibleBtn.transform.Find("数量").GetComponent<Text>().text = PlayerPrefs.GetInt("PillInv").ToString();
        _protectionBtn.transform.Find("数量").GetComponent<Text>().text = PlayerPrefs.GetInt("PillPro").ToString();
        _decelerateBtn.transform.Find("数量").GetComponent<Text>().text = PlayerPrefs.GetInt("PillDec").ToString();
    }

    public void SetLengthTextUI(int length)
    {
        _length = length;
        _lengthText.text = length.ToString();
    }

    //失败：本局距离计入总距离，显示失败面板
    public void SetAgainUI()
    {
        PlayerPrefs.SetInt("PillTotalDis", PlayerPrefs.GetInt("PillTotalDis") + _length);
        _failPanel.SetActive(true);
    }

    //总距离满500时显示宝箱
    public void SetChest()
    {
        if (!_chest.activeSelf && PlayerPrefs.GetInt("PillTotalDis") >= 500)
        {
            _chest.SetActive(true);
        }
    }
}
