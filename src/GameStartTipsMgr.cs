/*
 * Shows the level's intro card. The background slides in under a mask, the items pop in one by
 * one, then each score ring fills. Six seconds after Start, the card slides away to y 1200 and the
 * optional Message is dispatched. Voice, if set, plays at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameStartTipsMgr : MonoBehaviour
{
    public string Message;
    [SerializeField]
    private GameObject _mask;
    [SerializeField]
    private GameObject _goBg;
    [SerializeField]
    private Text _txtTitle;
    [SerializeField]
    private GameObject[] _items;
    [SerializeField]
    private Text[] _txtScores;
    [SerializeField]
    private Text[] _txtSkill;
    public int[] Scores;
    public string Title;
    public string Voice;
    private int _index;

    private void Start()
    {
        SetTips(true);

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(6, () => 
        {
            SetTips(false,1200);
            if (!string.IsNullOrEmpty(Message))
            {
                MessageCenter.DispatchMessage(Message, null);
            }
        });

        if (!string.IsNullOrEmpty(Voice))
        {
            VoiceManager.Instance.PlayVoices(Voice);
        }
    }

    private void SetTips(bool isMask = true, int posY = 0)
    {
        _mask.SetActive(isMask);
        // Every call, including the closing one, ends in OnBgMove and so runs the item reveal
        // again.
        _goBg.GetComponent<RectTransform>().DOAnchorPosY(posY, 1).onComplete = OnBgMove;
        _txtTitle.text = LanguageLocalization.GetLanguage(Title);
        SetSkillText();
    }

    private void SetSkillText()
    {
        for(int i =0;i < _txtSkill.Length;i++)
        {
            // Each skill text's own GameObject name is its localisation key.
            _txtSkill[i].text = LanguageLocalization.GetLanguage(_txtSkill[i].gameObject.name);
        }
    }

    private void OnBgMove()
    {
        StartCoroutine(ShowItem());
    }

    private IEnumerator ShowItem()
    {
        for (int i = 0; i < _items.Length; i++)
        {
            _items[i].SetActive(true);
            _items[i].transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f, 10, 1).onComplete = OnItemShow;
            yield return new WaitForSeconds(0.2f);
        }
    }

    private void OnItemShow()
    {
        _index++;
        // The score fill starts once, when the last item's punch ends.
        if (_index == _items.Length)
        {
            StartCoroutine(SetScoreCircle());
        }
    }

    private IEnumerator SetScoreCircle()
    {
        for (int i = 0; i < _items.Length; i++)
        {
            _txtScores[i].text = Scores[i].ToString();
            yield return new WaitForSeconds(0.3f);
            // The float cast keeps the fraction: a score of 75 fills 0.75 of the ring over one
            // second. _txtScores and Scores need at least as many entries as _items.
            _items[i].transform.Find("圆").GetComponent<Image>().DOFillAmount((float)Scores[i] / 100, 1);
        }
    }

}
