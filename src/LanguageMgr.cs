/*
 * Sets the game language once per run from this component's CurrentLanguage, and later instances
 * in later scenes skip it. Only English also loads the subtitle table.
 */
using UnityEngine;

public class LanguageMgr : MonoBehaviour
{
    public enum Language
    {
        Chinese,
        English,
    }
    public Language CurrentLanguage;
    /// <summary>
    /// Static, so it stays false after the first Awake for the rest of the run.
    /// </summary>
    private static bool _isFirstTimeSetLanguage = true;

    private void Awake()
    {
        if (_isFirstTimeSetLanguage)
        {
            switch (CurrentLanguage)
            {
                case LanguageMgr.Language.Chinese:
                    LanguageLocalization.SetLanguage("Chinese");
                    break;
                case LanguageMgr.Language.English:
                    LanguageLocalization.SetLanguage("English", true);
                    break;
                default:
                    break;
            }
            _isFirstTimeSetLanguage = false;
        }

    }

    private void OnDestroy()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
