/*
 * Runs one level layout after NinjaManager instantiates it. SetStartLevel chooses by _levelIndex.
 * Layout 1 repeatedly spawns a warning marker and a fruit pushed in from a random side. Layout 2
 * slides _bulletBed into place, then repeatedly shakes it and spawns a fruit at x = ±6 until
 * _maxEnemy have been made. Layout 3 passes the period to every child NinjaCannon. Spawned fruits
 * are kept in _fruits, so EndLevel can place an effect at each one still alive before destroying
 * the level.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class NinjaLevel : MonoBehaviour
{
    [SerializeField]
    Sprite[] _fruitSprite;
    [SerializeField]
    GameObject _fruit;
    [SerializeField]
    List<GameObject> _fruits = new List<GameObject>();
    [SerializeField]
    int _levelIndex;
    [SerializeField]
    GameObject _bulletBed;
    [SerializeField]
    GameObject _warning;
    int _maxEnemy;
    int _count;
    [SerializeField]
    ParticleSystem _texiao;


    void Start()
    {

    }

    public void SetStartLevel(float time, int maxEnemy)
    {
        _maxEnemy = maxEnemy;
        switch (_levelIndex)
        {
            case 1:
                // The first spawn comes after time seconds, then one every time seconds; this
                // layout does not check _maxEnemy.
                InvokeRepeating("CreateLevel1Fruit", time, time);
                break;
            case 2:
                Debug.Log(_bulletBed);
                _bulletBed.transform.DOLocalMoveY(-4.8f, 0.3f).OnComplete(() =>
                {
                    // The first spawn comes 2 s earlier than the period; with time 3, that is 1 s
                    // after the slide, then one every 3 s.
                    InvokeRepeating("CreateLevel2Fruit", time - 2, time);
                });
                break;
            case 3:
                NinjaCannon[] cannons = transform.GetComponentsInChildren<NinjaCannon>();
                foreach (NinjaCannon cannon in cannons)
                {
                    cannon.PlayCannon(time);
                }
                break;
            default:
                break;

        }
    }

    void CreateLevel1Fruit()
    {
        // Integer Random.Range excludes the maximum, so this is 0 or 1, remapped to -1 or 1.
        int dir = Random.Range(0, 2);
        if (dir == 0)
        {
            dir = -1;
        }
        GameObject warningObj = Instantiate(_warning);
        // The warning has no parent, so this is a world position on the spawn side; a scale x of
        // -dir mirrors it.
        warningObj.transform.localPosition = new Vector3(2 * dir, -0.5f);
        warningObj.transform.localScale = new Vector3(-dir, 1, 1);

        GameObject fruitObj = Instantiate(_fruit);
        // Integer Random.Range(0, 2) only picks entries 0 or 1 of _fruitSprite.
        fruitObj.GetComponent<SpriteRenderer>().sprite = _fruitSprite[Random.Range(0,2)];
        fruitObj.transform.parent = transform;
        fruitObj.transform.localPosition = new Vector3(5 * dir, 1);
        // A force of 150–199 opposite to dir sends the fruit from x = ±5 toward the centre.
        fruitObj.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(150, 200) * -dir, 0));
        _fruits.Add(fruitObj);
    }

    void CreateLevel2Fruit()
    {
        _bulletBed.transform.DOShakePosition(1, 0.1f, 10, 90);
        _count++;
        // _count keeps rising past the limit, so later calls still shake the bed but spawn
        // nothing; with maxEnemy 2, calls from the third on only shake.
        if (_count > _maxEnemy)
        {
            return;
        }
        GameObject tempObj = Instantiate(_fruit);
        tempObj.transform.parent = transform;
        int dir = Random.Range(0, 2);
        if (dir == 0)
        {
            dir = -1;
        }
        tempObj.transform.localPosition = new Vector3(6 * dir, 0);
        _fruits.Add(tempObj);
    }

    public void EndLevel()
    {
        Singleton<AudioManager>.Instance.PlayEffect("炮弹打中", false);
        for (int i = 0; i < _fruits.Count; i++)
        {
            // Destroyed fruits compare equal to null in Unity, so only live ones get an effect.
            if (_fruits[i] != null)
            {
                ParticleSystem tempObj = Instantiate(_texiao);
                tempObj.transform.position = _fruits[i].transform.position;
                // Effects have no parent, so they outlive the level destroyed below, and each is
                // removed after 2 s.
                Destroy(tempObj.gameObject, 2);
            }
        }
        Destroy(gameObject);
    }
}
