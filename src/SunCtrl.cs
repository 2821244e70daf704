/*
 * A falling sun the child taps to collect. A tap flies it to the bottom centre, shrinks it and
 * reports "SunDrop" with true. Reaching the object named "Ground" reports false instead. TreeMgr
 * counts the trues and spawns a replacement for each miss.
 */
using UnityEngine;
using DG.Tweening;

public class SunCtrl : MonoBehaviour
{
    [HideInInspector]
    public bool IsTips;

    private void Start()
    {
        // TreeMgr sets IsTips right after Instantiate and before Start runs, so only the hint sun
        // takes this path. After 1.5 s its fall is slowed to a tenth of normal gravity.
        if (IsTips)
        {
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1.5f, () =>
            {
                // A sun tapped or grounded in the meantime is gone.
                if (this == null) return;
                this.GetComponent<Rigidbody2D>().Sleep();
                this.GetComponent<Rigidbody2D>().gravityScale = 0.1f;
                this.GetComponent<Rigidbody2D>().AddForce(Vector2.down);
            });
        }
    }

    private void Update()
    {
        if (IsTips)
        {
            Singleton<Finger_Tips>.Instance.ShowFingerClick(this.transform.position);
        }
    }

    private void OnMouseDown()
    {
        IsTips = false;
        if (Singleton<Finger_Tips>.Instance != null)
        {
            Singleton<Finger_Tips>.Instance.CloseFinger();
        }
        // Turning off simulation stops the fall and keeps the sun from later hitting Ground and
        // reporting a miss.
        this.GetComponent<Rigidbody2D>().simulated = false;
        transform.DOMove(new Vector3(0f, -2.8f), 0.5f);
        transform.DOScale(0, 1.0f).onComplete = OnSunMoveComplete;

        Singleton<AudioManager>.Instance.PlayEffect("积极1", false);
    }
    private void OnSunMoveComplete()
    {
        GameObject.Find("Ps_Shiny_Sun").GetComponent<ParticleSystem>().Play();
        MessageCenter.DispatchMessage("SunDrop", new MessageEntity(null, true));
        GameObject.Destroy(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name == "Ground")
        {
            if (Singleton<Finger_Tips>.Instance != null)
            {
                Singleton<Finger_Tips>.Instance.CloseFinger();
            }
            MessageCenter.DispatchMessage("SunDrop", new MessageEntity(null, false));
            GameObject.Destroy(this.gameObject);
        }
    }
}
