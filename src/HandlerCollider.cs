/*
 * Eraser-style step: each object tagged "ItemCol" that this collider touches is hidden and counted
 * down from stainCount; at zero the sprite fades in and the step-finish messages are sent.
 */
using UnityEngine;

public class HandlerCollider : MonoBehaviour
{

    //污渍数量
    public int stainCount = 0;
    public SpriteRenderer sr;
    public bool DestroyOnOver;
    public GameObject DestroyObj;
    public string AudioEffect;
    public string postFinished = string.Empty;
    public ParticleSystem TargetPs;

    private bool brushOver = false;
    void Start()
    {
        // Starts fully transparent; Update later raises the alpha to 1.
        sr.material.color = new Color(1, 1, 1, 0);
    }

    void Update()
    {
        if (brushOver)
        {
            var color = sr.material.color;
            // Alpha grows by frame time, so the fade from 0 to 1 takes about one second.
            color.a += Time.deltaTime;
            sr.material.color = color;
            if (color.a >= 1)
            {
                brushOver = false;
                if(DestroyOnOver) Destroy(DestroyObj, 1);
                MessageCenter.DispatchMessage("FINISH_STEP", null);
                // DispatchMessage ignores an empty key, so leaving postFinished empty sends only
                // FINISH_STEP.
                MessageCenter.DispatchMessage(postFinished, null);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "ItemCol")
        {
            stainCount--;
            collision.gameObject.SetActive(false);
            
            // Example: with stainCount 3, the third hit reaches 0 and starts the fade; a starting
            // value of 0 finishes on the first hit.
            if (stainCount <= 0)
            {
                brushOver = true;
                Debug.Log("完成橡皮擦功能");
                if (Finger_Tips.Instance != null)
                {
                    Finger_Tips.Instance.CloseFinger();
                }
            }
            if (!string.IsNullOrEmpty(AudioEffect))
            {
                Debug.Log("橡皮擦功能对应音效");
                AudioManager.Instance.PlayEffect(AudioEffect);
            }
            if (TargetPs != null)
            {
                TargetPs.Play();
            }
        }
    }
}
