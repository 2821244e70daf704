/*
 * Shows either the Chinese or the English set of entrance objects according to
 * LanguageLocalization.IsChinese, and mutes voice for English. It reads the flag in Start, after
 * every Awake in the scene, so a LanguageMgr in the same scene has already set it.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class EntranceItemLangMgr : MonoBehaviour
{
    public GameObject[] CNItems;
    public GameObject[] ENGItems;

    private void Awake()
    {

    }

    private void OnDestroy()
    {
        
    }

    private void Start()
    {
        if (LanguageLocalization.IsChinese)
        {
            SetCNItemsState(true);
            SetENGItemsState(false);
            VoiceManager.Instance.ChangeVoiceMuteState(false);
        }
        else
        {
            SetENGItemsState(true);
            SetCNItemsState(false);
            VoiceManager.Instance.ChangeVoiceMuteState(true);
        }
    }

    private void SetCNItemsState(bool state)
    {
        for(int i = 0; i < CNItems.Length; i++)
        {
            CNItems[i].SetActive(state);
        }
    }

    private void SetENGItemsState(bool state)
    {
        for (int i = 0; i < ENGItems.Length; i++)
        {
            ENGItems[i].SetActive(state);
        }
    }
}
