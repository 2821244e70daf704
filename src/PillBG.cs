/*
 * Scrolls a repeating background and lays map tiles one after another as the jump game asks for
 * them. After the first couple of tiles, each new tile removes the oldest child, places a random
 * obstacle above or below, and may drop a coin ahead of it.
 */
using UnityEngine;
using DG.Tweening;

public class PillBG : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _obstacle;
    [SerializeField]
    private GameObject _mapPrefab;
    private float _mapLength = 2;
    [SerializeField]
    private GameObject _bg;
    /// <summary>
    /// Tile slot counter. Each CreateMap adds 2, so tile k sits at x = mapLength/2 * (2 + 2k).
    /// </summary>
    int _num;
    [SerializeField]
    private GameObject _star;
    // Start is called before the first frame update
    void Start()
    {
        _num = 2;
    }

    // Update is called once per frame
    void Update()
    {
        BgMove();
    }


    void BgMove()
    {
        // Wraps the background back to x=0 after it has drifted 31 units left at 1 unit per
        // second.
        if (_bg.transform.localPosition.x <= -31)
        {
            _bg.transform.localPosition = new Vector3(0, 0, 10);
        }
        _bg.transform.position -= new Vector3(1, 0, 0) * Time.deltaTime;
    }


    /// <summary>
    /// 创建地图
    /// </summary>
    public void CreateMap(float mapLength)
    {
        _mapLength = mapLength;
        GameObject map = Instantiate(_mapPrefab);
        _num += 2;
        map.transform.parent = transform;
        // For example, with mapLength 2 the calls place tiles at x=4, 6, 8, so each tile is one
        // map length apart.
        map.transform.position = new Vector2(_mapLength / 2 * _num, 0);
        DesBG();
    }
    private void DesBG()
    {
        if (_num >= 6)
        {
            // Destroy takes effect at the end of the frame, so GetChild(3) below still counts the
            // child being removed.
            Destroy(transform.GetChild(0).gameObject);
            int num = Random.Range(0, _obstacle.Length);
            GameObject obstacle = Instantiate(_obstacle[num]);
            obstacle.transform.parent = transform.GetChild(3);

            // Random.Range(0,2) returns 0 or 1, so this is a 50% choice. Obstacles placed below
            // are flipped vertically to face the other way.
            if (Random.Range(0, 2) <= 0)
            {
                obstacle.transform.localPosition = new Vector3(0, 1.8f, 0);
            }
            else
            {
                obstacle.transform.localPosition = new Vector3(0, -1.8f, 0);
                Vector3 dir = obstacle.transform.localScale;
                dir.y *= -1;
                obstacle.transform.localScale = dir;
            }
            //生成金币
            if (Random.Range(0, 2) == 0)
            {
                GameObject star = Instantiate(_star);
                star.transform.position = obstacle.transform.position + new Vector3(8, 0, 0);
            }
        }
    }
}
