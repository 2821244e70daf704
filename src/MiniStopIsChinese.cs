/*
 * Localizes the mini-game's static UI once, at Start. Three images get language-specific sprites
 * and are resized to native size, and each text's string is looked up by its GameObject's name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 小游戏
/// </summary>
public class MiniStopIsChinese : MonoBehaviour
{
    public Text[] texts;
    public Image images1;
    public Image images2;
    public Image images3;
    // Use this for initialization
    void Awake()
    {
    }
    void Start()
    {
        images1.sprite = LanguageLocalization.GetSprite("SC暂停");
        images2.sprite = LanguageLocalization.GetSprite("SC游戏结束");
        images3.sprite = LanguageLocalization.GetSprite("SC过关");
        images1.SetNativeSize();
        images2.SetNativeSize();
        images3.SetNativeSize();
        for (int i = 0; i < texts.Length; ++i)
        {
            // Renaming a text's GameObject changes which localized string it receives.
            texts[i].text = LanguageLocalization.GetLanguage(texts[i].gameObject.name);
        }
    }
    void Update()
    {

    }
}
