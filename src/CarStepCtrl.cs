/*
 * A clickable step button: on Start it shakes in and plays its optional voice, and on click it
 * punches its scale and broadcasts "StepClick" with StepName. IsHide disables the collider so it
 * fires once.
 */
using DG.Tweening;
using UnityEngine;

public class CarStepCtrl : MonoBehaviour
{
    public string StepName;
    public string Voice;
    public bool IsHide;

    void Start()
    {
        transform.DOShakeScale(0.5f, 0.5f);

        if (!string.IsNullOrEmpty(Voice))
        {
            VoiceManager.Instance.PlayVoices(Voice);
        }
    }

    private void OnMouseDown()
    {
        transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f, 10, 1);
        if (IsHide)
            GetComponent<Collider2D>().enabled = false;
        Singleton<AudioManager>.Instance.PlayEffect("按钮2", false);
        MessageCenter.DispatchMessage("StepClick", new MessageEntity(StepName));
    }
}
