/*
 * Runs the prop shop, where saved stars buy invincibility, shield and slow-down items, each
 * counted under its own PlayerPrefs key. Enabling the shop refreshes the star total and the three
 * counts without effects. A purchase checks the price against PillStar, moves the amounts, jiggles
 * the button and shows a floating star text. Exiting shows the map point again and asks the parent
 * PillUI to refresh its own star and prop displays before the shop hides itself.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class PillMall : MonoBehaviour
{
    [SerializeField]
    Button _invincibleBtn;
    [SerializeField, Tooltip("购买无敌道具所需要的星星")]
    int _invStar;
    [SerializeField]
    Button _protectionBtn;
    [SerializeField, Tooltip("购买保护罩道具所需要的星星")]
    int _proStar;
    [SerializeField]
    Button _decelerateBtn;
    [SerializeField, Tooltip("购买减速道具所需要的星星")]
    int _decStar;

    [SerializeField]
    Text _star;

    [SerializeField]
    Button _exit;


    [SerializeField]
    GameObject _mapPoint;

    [SerializeField]
    Text _teXiao;

    // Start is called before the first frame update
    void Start()
    {
        _invincibleBtn.onClick.AddListener(InvincibleBtn);
        _protectionBtn.onClick.AddListener(ProtectionBtn);
        _decelerateBtn.onClick.AddListener(DecelerateBtn);
        _exit.onClick.AddListener(OnExit);
    }

    void OnExit()
    {
        Singleton<AudioManager>.Instance.PlayEffect("到达", false);
        _mapPoint.SetActive(true);
        // Needs a PillUI on the parent object; refreshing it here makes the in-game display match
        // what was bought in the shop.
        transform.parent.GetComponent<PillUI>().SetStar();
        transform.parent.GetComponent<PillUI>().SetPropUICount();
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Passing true updates the text only; the floating effect is kept for purchases.
        SetStar(true);
        SetPropUICount();
    }


    //设置UI的数量
    private void SetPropUICount()
    {
        // Each button needs a child with the name given to Find and a Text component; a key never
        // saved reads as 0.
        _decelerateBtn.transform.Find("数量").GetComponent<Text>().text = PlayerPrefs.GetInt("PillDec").ToString();
        _protectionBtn.transform.Find("数量").GetComponent<Text>().text = PlayerPrefs.GetInt("PillPro").ToString();
        _invincibleBtn.transform.Find("数量").GetComponent<Text>().text = PlayerPrefs.GetInt("PillInv").ToString();
    }

    void SetStar(bool b)
    {
        _star.text = PlayerPrefs.GetInt("PillStar").ToString();
        if (!b)
        {
            // The clone starts at local (200, 70), rises to y 110 while fading out, and is
            // destroyed after the same 0.5 seconds.
            var star = Instantiate(_teXiao);
            star.gameObject.SetActive(true);

            star.transform.SetParent(this.transform);
            star.transform.localPosition = new Vector3(200, 70, 0);
            star.transform.localScale = new Vector3(1, 1, 1);

            star.DOFade(0, 0.5f);
            star.transform.DOLocalMoveY(110, 0.5f);
            Destroy(star.gameObject, 0.5f);
        }
    }

    void InvincibleBtn()
    {
        // With too few stars nothing happens, not even a sound. Example: with 5 stars and _invStar
        // 3, PillInv goes up by one and PillStar drops to 2.
        if (PlayerPrefs.GetInt("PillStar") >= _invStar)
        {
            Singleton<AudioManager>.Instance.PlayEffect("点击音效3", false);
            PlayerPrefs.SetInt("PillInv", PlayerPrefs.GetInt("PillInv") + 1);
            PlayerPrefs.SetInt("PillStar", PlayerPrefs.GetInt("PillStar") - _invStar);
            // The integer overload of Random.Range excludes its upper bound, so the punch offset
            // is -30 to 29.
            int a = Random.Range(-30, 30);
            _invincibleBtn.transform.DOPunchPosition(new Vector3(0, a, 0), 0.2f);
            SetStar(false);
            SetPropUICount();

        }
    }

    void ProtectionBtn()
    {
        if (PlayerPrefs.GetInt("PillStar") >= _proStar)
        {
            Singleton<AudioManager>.Instance.PlayEffect("点击音效3", false);
            PlayerPrefs.SetInt("PillPro", PlayerPrefs.GetInt("PillPro") + 1);
            PlayerPrefs.SetInt("PillStar", PlayerPrefs.GetInt("PillStar") - _proStar);
            int a = Random.Range(-30, 30);
            _protectionBtn.transform.DOPunchPosition(new Vector3(0, a, 0), 0.2f);
            SetStar(false);
            SetPropUICount();
        }
    }

    void DecelerateBtn()
    {
        if (PlayerPrefs.GetInt("PillStar") >= _decStar)
        {
            Singleton<AudioManager>.Instance.PlayEffect("点击音效3", false);
            PlayerPrefs.SetInt("PillDec", PlayerPrefs.GetInt("PillDec") + 1);
            PlayerPrefs.SetInt("PillStar", PlayerPrefs.GetInt("PillStar") - _decStar);
            int a = Random.Range(-30, 30);
            _decelerateBtn.transform.DOPunchPosition(new Vector3(0, a, 0), 0.2f);
            SetStar(false);
            SetPropUICount();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
