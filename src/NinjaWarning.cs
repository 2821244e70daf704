/*
 * A warning marker that blinks by fading its sprite out and in every 0.2 s until it destroys
 * itself after one second.
 */
using UnityEngine;
using DG.Tweening;

public class NinjaWarning : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject, 1);
        SetDoFade();
    }
    private void SetDoFade()
    {
        GetComponent<SpriteRenderer>().DOFade(0, 0.2f).onComplete = () =>
        {
            GetComponent<SpriteRenderer>().DOFade(1, 0.2f).onComplete = () =>
            {
                SetDoFade();
            };
        };

    }
}
