/*
 * Intro variant of GameOverAnim: a voiced first step with a mask blink, then the inherited panel
 * chain, ending by hiding GoAnim and dispatching "ShowMoreGameItem" instead of loading a scene.
 */
using UnityEngine;
using DG.Tweening;

public class GameStartAnim : GameOverAnim
{
    public string FirstVoice;
    public GameObject GoAnim;
    /// <summary>
    /// Replaces the base Start without calling it, so no listener is added to the skip button here.
    /// </summary>
    protected override void Start()
    {
        FirstStep();
    }

    void FirstStep()
    {
        _ac = VoiceManager.Instance.PlayVoices(FirstVoice);
        if (!LanguageLocalization.IsChinese)
        {
            string subtitle = LanguageLocalization.GetSubtitle("入口漫画1");
            _txtSubtitle.DOText(subtitle, 3);
        }

        WaitToDoSomething.Instance.WaitForTimeToDo(_ac.length, () =>
        {
            FadeOut1();
            // Runs one second after FadeOut1 starts, when the mask is fully opaque, so the first
            // panel appears under cover.
            WaitToDoSomething.Instance.WaitForTimeToDo(1, () =>
            {
                PlayBoneAnim(FadeOut);
            });
        });
    }

    private void FadeOut1()
    {
        CleanSubtitle();
        _mask.DOFade(1, 1).SetEase(Ease.Linear).onComplete = () =>
        {
            _mask.DOFade(0, 1);
        };
    }

    protected override void FinishGameOverAnim()
    {
        GoAnim.SetActive(false);
        MessageCenter.DispatchMessage("ShowMoreGameItem", null);
    }
}
