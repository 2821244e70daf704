/*
 * Plays a chain of DragonBones comic panels, each with its own voice clip and, when the language
 * is not Chinese, a subtitle typed out over 3 seconds. PlayBoneAnim shows panel _index and
 * schedules FadeOut after the voice length; FadeOut hides the panel behind _mask, advances _index,
 * and either starts the next panel or calls FinishGameOverAnim. _boneArr, Voices and _subtitleKey
 * are all read with the same _index, so each needs at least as many entries as _boneArr.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;
using UnityEngine.UI;

public class GameOverAnim : MonoBehaviour
{
    [SerializeField]
    private Button _btnSkip;
    [SerializeField]
    protected Image _mask;
    [SerializeField]
    protected Text _txtSubtitle;
    [SerializeField]
    protected string[] _subtitleKey;
    [SerializeField]
    protected UnityArmatureComponent[] _boneArr;
    public string[] Voices;

    protected int _index;
    /// <summary>
    /// Clip returned by VoiceManager for the current panel; its length sets how long the panel
    /// stays up.
    /// </summary>
    protected AudioClip _ac;

    protected virtual void Start()
    {
        PlayBoneAnim(FadeOut);
        _btnSkip.onClick.AddListener(OnBtnSkipClick);
    }

    public void SetBtnColor(Color color)
    {
        _btnSkip.GetComponent<Image>().color = color;
        _btnSkip.GetComponent<Image>().sprite = LanguageLocalization.GetSprite("跳过");
    }

    protected virtual void OnBtnSkipClick()
    {
        VoiceManager.Instance.StopVoice();
        SceneMgr.Instance.LoadNextScene("关卡选择");
    }

    protected virtual void PlayBoneAnim(System.Action finishDel)
    {
        _boneArr[_index].gameObject.SetActive(true);
        _boneArr[_index].animation.Play("Step");
        _ac = VoiceManager.Instance.PlayVoices(Voices[_index]);
        WaitToDoSomething.Instance.WaitForTimeToDo(_ac.length, () =>
        {
            finishDel();
        });

        if (!LanguageLocalization.IsChinese)
        {
            PlaySubtitle();
        }
    }

    protected virtual void PlaySubtitle()
    {
        string subtitle = LanguageLocalization.GetSubtitle(_subtitleKey[_index]);
        _txtSubtitle.DOText(subtitle, 3);
    }

    protected virtual void CleanSubtitle()
    {
        _txtSubtitle.text = string.Empty;
    }

    protected virtual void FadeOut()
    {
        CleanSubtitle();
        // The mask goes opaque over 1 second first, so the panel swap happens while the screen is
        // covered; the mask then fades back to 0 over 1 second while the next panel plays.
        _mask.DOFade(1, 1).SetEase(Ease.Linear).onComplete = () =>
        {
            _boneArr[_index].gameObject.SetActive(false);
            _index++;
            if (_index < _boneArr.Length)
            {
                _mask.DOFade(0, 1);
                PlayBoneAnim(FadeOut);
            }
            else
                FinishGameOverAnim();
        };
    }

    protected virtual void FinishGameOverAnim()
    {
        Debug.Log("完成小漫画");

        SceneMgr.Instance.LoadNextScene("关卡选择");
    }
}
