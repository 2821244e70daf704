/*
 * Spawns cars for one road of the map at random spawn points and intervals until the manager stops
 * it. Its own children, gathered in Start, are the spawn points, and each spawned car is parented
 * under it too. In the mini-game it gives each car a speed and turns the car's second
 * BoxCollider2D on or off, which decides whether that car counts toward the manager's totals. When
 * that collider is off, a warning marker is placed 8 units from the spawn point, on the side that
 * depends on the road direction.
 */
using UnityEngine;

public class MiniStopCarPlaceOfBirth : MonoBehaviour
{
    public bool WhetherLevel;
    [SerializeField]private float _timemax;                    //汽车生成的最大时间
    [SerializeField]private GameObject[] _cars;                //汽车数据库
    private GameObject[] _points;                              //生成点
    private float _time;                                       //生成实际时间
    [SerializeField]private int _dir;                          //创建车方向
    [SerializeField]private float _carspeed;                   //汽车移动速度
    [SerializeField] private bool _cardistancebool; //前方车辆监测开关
    [SerializeField]private GameObject _warning;               //车距警告
    [SerializeField] private Sprite[] _sprites;                //车距警告贴图
    private bool _createCar = true;

    public void SetCreateCar()
    {
        _createCar = false;            //不生成汽车
    }

    private void Start()
    {
        // Gathered before the first car is parented here, so spawned cars never become spawn
        // points.
        _points = new GameObject[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            _points[i] = transform.GetChild(i).gameObject;   //记录出生点
        }
        
        CreateCar();                             //创建车
    }

    public void SetTimeMax(float time)           //创建车时间最大值
    {
        _timemax = time;
        // Keeps the spawn interval from going below one unit, e.g. 10 / 20 in integer division
        // gives 0, which becomes 1.
        if (_timemax < 1.0f)
        {
            _timemax = 1.0f;
        }
    }

    private void CreateCar()                   //随机创建车
    {
        // The timer counts down at double speed in Update, so with _timemax 10 a car comes every
        // 2.5 to 5 seconds.
        _time = Random.Range(5f, _timemax);

        int carIndex = Random.Range(0, _cars.Length);     //车实例化范围

        GameObject gm = Instantiate(_cars[carIndex]);
        gm.transform.parent = transform;

        if (WhetherLevel)   //关卡时间距离为15秒
        {
            // In the tutorial the timer is fixed at 15, one car every 7.5 seconds.
            _time = 15;
        }
        else
        {
            // The prefab needs at least two BoxCollider2D components; the second one marks a car
            // that is counted.
            gm.GetComponents<BoxCollider2D>()[1].enabled = _cardistancebool;   //创建车时开启车距监测
            gm.GetComponent<MiniStopCarTargetCar>().SetSpeed(_carspeed);       //设置车速
        }

        gm.transform.rotation = Quaternion.Euler(0, 0, _dir);         //车转向
        //创建车辆出生点随机
        gm.transform.position =                       //设置车的出生点               
            _points[Random.Range(0, _points.Length)].transform.position;

        if (!_cardistancebool && !WhetherLevel)   //车距检测开关
        {
            if (_dir == 180)                      //正面车距提示
            {
                GameObject gms = Instantiate(_warning);
                gms.transform.position = gm.transform.position - new Vector3(0, 8, 0);
                gms.transform.localScale = new Vector3(1, -1, 1);
                // _sprites is indexed like _cars, so the two arrays must line up one to one.
                gms.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = _sprites[carIndex];
                
            }
            else                                   //后方车距提示
            {
                GameObject gms = Instantiate(_warning);
                gms.transform.position = gm.transform.position + new Vector3(0, 8, 0);
                gms.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = _sprites[carIndex];
            }
        }
    }

    private void Update()
    {
        if (_createCar)                     //生成车
        {
            // Doubling deltaTime halves every interval set in CreateCar.
            _time -= Time.deltaTime * 2;    //创建车时间

            if (_time <= 0)                 //逢0创建车
            {
                CreateCar();
            }
        }
    }

}
