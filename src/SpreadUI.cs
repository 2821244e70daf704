/*
 * Settings panel whose three toggles mirror the AudioManager's mute states. Show and Close slide a
 * given panel in and out over a shared mask, with a button sound.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpreadUI : MonoBehaviour
{
    public Toggle togBGM;
    public Toggle togEffect;
    public Toggle togVoice;
    [SerializeField]
    private GameObject _goMask;

    private void Start()
    {
        InitTog();
    }
    private void InitTog()
    {
        // When a toggle's isOn equals the manager's mute flag, its click handler is called and the
        // toggle is set off. For example, a toggle that is on while muted calls OnClickBGM and is
        // cleared.
        if (togBGM.isOn == Singleton<AudioManager>.Instance.IsMuteBGM())
        {
            Singleton<AudioManager>.Instance.OnClickBGM();
            togBGM.isOn = false;
        }

        if (togEffect.isOn == Singleton<AudioManager>.Instance.IsMuteEffect())
        {
            Singleton<AudioManager>.Instance.OnClickEffect();
            togEffect.isOn = false;
        }

        if (togVoice.isOn == Singleton<AudioManager>.Instance.IsMuteVoice())
        {
            Singleton<AudioManager>.Instance.OnClickVoice();
            togVoice.isOn = false;
        }
    }
    private void Update()
    {
    }
    public void Show(GameObject obj)
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        obj.SetActive(true);
        // OutBack overshoots slightly past 0 before settling.
        obj.GetComponent<RectTransform>().DOLocalMoveY(0, 0.5f).SetEase(Ease.OutBack);
        _goMask.SetActive(true);
    }

    public void Close(GameObject obj)
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        obj.GetComponent<RectTransform>().DOLocalMoveY(1300, 0.5f);
        // The 0.5 s wait matches the slide-out tween, so the panel and mask are deactivated only
        // once the panel has reached y 1300.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () =>
        {
            obj.SetActive(false);
            _goMask.SetActive(false);
        });

    }

    public void OnClickBGM()
    {
        Singleton<AudioManager>.Instance.OnClickBGM();
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
    }
    public void OnClickEffect()
    {
        Singleton<AudioManager>.Instance.OnClickEffect();
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
    }
    public void OnClickVoice()
    {
        Singleton<AudioManager>.Instance.OnClickVoice();
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
    }
}
