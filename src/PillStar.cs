/*
 * Handles a collectible star. Once SetSuck gives it a target, it moves toward that transform with
 * rising speed and, within 0.1 units, counts itself through PillManager.AddStar. SetDes clears the
 * target and removes the collider, so the star cannot be counted twice. It then fades the star
 * while moving it to local (7.3, 6, 0) and destroys it after 0.5 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class PillStar : MonoBehaviour
{
    Transform _player;
    float _speed = 1;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (_player != null)
        {
            float distance = Vector2.Distance(_player.position, transform.position);
            if (distance > 0.1f)
            {
                // Speed grows by 1 each frame, so the pull speeds up faster at higher frame rates.
                _speed += 1;
                Vector3 pos = _player.position - transform.position;
                transform.position += pos.normalized * _speed * Time.deltaTime;
            }
            else
            {
                //收集到了星星
                Singleton<AudioManager>.Instance.PlayEffect("触发", false);
                PillManager.Instance().AddStar();
                SetDes();
                transform.parent = GameObject.Find("Main Camera").transform;
            }
        }
    }

    public void SetDes()
    {
        _player = null;
        Destroy(GetComponent<CircleCollider2D>());
        GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        transform.DOLocalMove(new Vector3(7.3f, 6, 0), 0.5f).onComplete = () =>
        {
            Destroy(gameObject);
        };
    }

    public void SetSuck(Transform player)
    {
        _player = player;
    }
}
