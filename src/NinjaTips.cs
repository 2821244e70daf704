/*
 * Runs a tutorial stage. Start and every AgainTips call replace the spawned TipsLevel instance
 * with a fresh child and disable this object's collider. The collider comes back once a
 * "Tips"-tagged body sits in its trigger. SetTips loops a hint animation forever through chained
 * callbacks. Player contact advances the game through NinjaManager.SetNext and hides this object.
 */
using UnityEngine;
using DG.Tweening;

public class NinjaTips : MonoBehaviour
{
    public static bool TipsBool = true;
    public Transform Tips;
    public GameObject TipsLevel;
    private GameObject _tipsLevel;
    void Start()
    {
        AgainTips(); 
        SetTips();
    }
    public void AgainTips()
    {
        Singleton<AudioManager>.Instance.StopEffect("跑");
        // The collider stays off until OnTriggerStay2D turns it back on.
        GetComponent<CircleCollider2D>().enabled = false;
        Destroy(_tipsLevel);
        _tipsLevel = Instantiate(TipsLevel);
        _tipsLevel.transform.parent = transform;
    }
    void SetTips()
    {
        // Each cycle fades in, resets to (0, -2), scales to 0.8, moves to (1.5, 0), scales to 1
        // and fades out, about 2 s in total, then calls itself again.
        Tips.GetComponent<SpriteRenderer>().DOFade(1,0.2f);
        Tips.transform.position = new Vector3(0, -2);
        Tips.DOScale(0.8f, 0.5f).onComplete = () =>
        {
            Tips.DOMove(new Vector3(1.5f, 0), 0.5f).onComplete = () =>
            {
                Tips.DOScale(1, 0.5f).onComplete = () =>
                {
                    Tips.GetComponent<SpriteRenderer>().DOFade(0,0.5f).onComplete = () =>
                    {
                        SetTips();
                    };
                };
            };
        };
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            NinjaManager.Instance.SetNext();
            collision.gameObject.GetComponent<NinjaPlayer>().StopRunAud();
            gameObject.SetActive(false);
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Tips")
        {
            GetComponent<CircleCollider2D>().enabled = true;
            // Stops the tagged body so it rests inside the trigger.
            collision.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }
}
