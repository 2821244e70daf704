/*
 * Shows and switches the game's language. On start it swaps each listed image for the current
 * language's sprite and ticks the matching toggle; the two public setters store a new language and
 * reload the active scene so every script rebuilds with it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_LanguageMgr : MonoBehaviour {

    [SerializeField]
    private Image[] _imgs;

    [SerializeField]
    private Toggle _togCN, _togENG;

    void Awake()
    {

    }

    void OnDestroy()
    {

    }

	// Use this for initialization
	void Start () {

        SetImg();

        if (LanguageLocalization.IsChinese)
        {
            _togCN.isOn = true;
        }
        else
        {
            _togENG.isOn = true;
        }


    }

    /// <summary>
    /// 设置图片
    /// </summary>
    private void SetImg()
    {
        // Each sprite is looked up by its GameObject's name, and SetNativeSize then resizes the
        // image to that sprite's pixel size.
        for (int i = 0; i < _imgs.Length; i++)
        {
            _imgs[i].sprite = LanguageLocalization.GetImg(_imgs[i].gameObject.name);
            _imgs[i].SetNativeSize();
        }
    }

    /// <summary>
    /// 设置中文
    /// </summary>
    public void SetChinese()
    {
        // Returning early when this language is already active means a toggle event for the
        // current language never reloads the scene.
        if (LanguageLocalization.IsChinese)
        {
            return;
        }
        LanguageLocalization.SetLanguage("Chinese", false);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// 设置英文
    /// </summary>
    public void SetEnglish()
    {
        if (!LanguageLocalization.IsChinese)
        {
            return;
        }
        LanguageLocalization.SetLanguage("English", true);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
