/*
 * Blinks this object's sprite by fading its alpha to 0 and back in 0.3 s steps, restarting from
 * each fade-in's completion until the object is destroyed 1.5 s after Start.
 */
using UnityEngine;
using DG.Tweening;
public class MiniStopCarDes : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        SetColor();
        Destroy(gameObject, 1.5f);
    }
    private void SetColor()
    {
         gameObject.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).onComplete = delegate ()
         {
             gameObject.GetComponent<SpriteRenderer>().DOFade(1, 0.3f).onComplete = delegate ()
             {
                 SetColor();
             };
         };
    }
}
