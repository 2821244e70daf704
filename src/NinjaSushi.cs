/*
 * Gives a falling object a detached shadow pinned at y -1.6 under its x, and destroys both once
 * the object drops below y -10. With `Tips` set, Start pushes it left. Touching the player makes
 * the NinjaTips two levels up restart its level.
 */
using UnityEngine;
using DG.Tweening;

public class NinjaSushi : MonoBehaviour
{
    private GameObject _shadow;
    public bool Tips = false;
    void Start()
    {
        _shadow = transform.GetChild(0).gameObject;
        // Reparenting to a sibling stops the shadow from inheriting this object's motion.
        _shadow.transform.parent = transform.parent;
        if (Tips)
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(-150, 0));
        }
    }

    void Update()
    {
        //阴影位置处理
        _shadow.transform.position = new Vector3(transform.position.x, -1.6f);
        //掉落销毁
        if (transform.position.y < -10)
        {
            Destroy(_shadow);
            Destroy(gameObject);
        }
    }
    //碰墙判断
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Wall")
        {
            Singleton<AudioManager>.Instance.PlayEffect("落地", false);
        }
        if (collision.gameObject.tag == "Player")
        {
            // This requires the grandparent to carry a NinjaTips component.
            transform.parent.parent.GetComponent<NinjaTips>().AgainTips();
        }
    }
}
