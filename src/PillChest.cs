/*
 * Plays a chest-opening reveal and lets the player tap the revealed pill to start the pill
 * mini-game. On Start the chest button slides to the centre and grows. If the saved PillSuck count
 * is at least one, the pill button's sprite is swapped. Opening the chest hides its button, shows
 * the chest, starts an endless light wobble and bounces the pill in.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PillChest : MonoBehaviour
{

    [SerializeField] Button _chestBtn;

    [SerializeField] GameObject _chest;

    [SerializeField] GameObject _light;

    [SerializeField] Button _plyaer2;
    [SerializeField] Sprite _player3;

    [SerializeField] GameObject _mask;

    // Start is called before the first frame update
    void Start()
    {
        //开宝箱按钮移动到指定位置并放大
        _chestBtn.transform.DOLocalMove(Vector3.zero, 0.5f);
        _chestBtn.transform.DOScale(1.5f, 0.5f);
        _mask.SetActive(true);

        if (PlayerPrefs.GetInt("PillSuck") >= 1)
        {
            _plyaer2.GetComponent<Image>().sprite = _player3;
        }

        _chestBtn.onClick.AddListener(OnChestBtn);
        _plyaer2.onClick.AddListener(OnSuck);


    }

    private void OnSuck()
    {
        Singleton<AudioManager>.Instance.PlayEffect("点击音效3", false);


        Debug.Log(PlayerPrefs.GetInt("PillSuck"));
        // PillPlayer reads this counter at start: 0 and 1 each pick their own ball sprite, and 2
        // or more also turns on star attraction; the saved distance is zeroed for the new run.
        PlayerPrefs.SetInt("PillSuck", PlayerPrefs.GetInt("PillSuck") + 1);
        PlayerPrefs.SetInt("PillTotalDis", 0);

        SceneManager.LoadScene("药丸小游戏");
    }

    private void OnChestBtn()
    {
        Singleton<AudioManager>.Instance.PlayEffect("触发", false);
        //隐藏按钮
        _chestBtn.gameObject.SetActive(false);
        //宝箱动画
        _chest.SetActive(true);
        OnLight();
        _plyaer2.transform.DOLocalMoveY(100, 0.3f).onComplete = () => {
            _plyaer2.transform.DOLocalMoveY(0f, 0.7f);
        };
        _plyaer2.transform.DOScale(1f, 1f);
        //药丸移出
        //药丸缩放

    }

    void OnLight()
    {
        // Each half-swing's completion starts the next, so the light keeps rocking between +10 and
        // -10 degrees with no end condition.
        _light.transform.DORotate(new Vector3(0, 0, 10), 0.05f).onComplete = () =>
           {
               _light.transform.DORotate(new Vector3(0, 0, -10), 0.05f).onComplete = () =>
             {
                 OnLight();
             };
           };
    }
    // Update is called once per frame
    void Update()
    {

    }
}
