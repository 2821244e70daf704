/*
 * Drives one car along its own up direction and reacts to what it touches. Triggers stop it at a
 * red light or behind a car ahead, and resume it on exit. Cars with the second BoxCollider2D
 * enabled report to the manager: passed cars on reaching a wall, waiting cars at the first stop
 * and their release at EndWaitCar. A solid collision with another car throws both apart and, once
 * the brake animation ends, reports failure. Child 0 holds the DragonBones armature, child 1 the
 * impatience effect and child 2 the explosion particles.
 */
using UnityEngine;
using DragonBones;
using System;

public class MiniStopCarTargetCar : MonoBehaviour
{
    private bool _ismove = true;      //汽车是否移动
    private float _speed = 4.0f;      //汽车速度
    /// <summary>
    /// Cleared by Impact so the brake plays once per stop; SetMoveBool sets it again.
    /// </summary>
    private bool _impactbool =        //刹车状态
        true;
    private float _time;
    private GameObject _child;        //模型
    private bool _fail;               //撞车判定
    private ParticleSystem _boom;     //爆炸特效
    /// <summary>
    /// Cleared at the first stop so a car adds to the waiting count at most once in its life.
    /// </summary>
    private bool _isBrake = true;     //刹车状态
    private int _car = 1;             //车的数量
    /// <summary>
    /// Counts exits through EndWaitCar, used to release a waiting car only on every second exit.
    /// </summary>
    private int _count;              //等待车辆判定

    private void Start()
    {
        _child = transform.GetChild(0).gameObject;
        _boom = transform.GetChild(2).
            GetComponent<ParticleSystem>();
    }

    public void SetFanNao()
    {
        transform.GetChild(1).gameObject.SetActive(true);   //扇脑开启
    }

    public void SetSpeed(float speed)  //设置汽车速度
    {
        _speed = speed;
    }

    public void SetMove()    //汽车恢复移动
    {
        SetMoveBool();
    }

    /// <summary>
    /// 汽车移动方法
    /// </summary>
    private void SetMoveBool()  //汽车移动方法
    {
        _ismove = true;
        _impactbool = true;   //冲撞状态为true
        _time = 0;            //时间为0
        transform.GetChild(1).gameObject.SetActive(false);   //扇脑关闭
        _child.GetComponent<UnityArmatureComponent>().animation.Play("Move",0);  //播放移动动画
    }

    private void Update()
    {
        // A paused game (timeScale 0) also freezes the cars.
        if (Time.timeScale != 0 && _ismove)  //当游戏开始的时候和判定移动时候
        {
            //沿车头方向移动
            transform.position += transform.up * Time.deltaTime * _speed;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        
        if (collision.tag == "Wall")   //到边界作用
        {
            // Only counted cars add to the passed total; every car that reaches a wall is removed.
            if (GetComponents<BoxCollider2D>()[1].enabled)  //小游戏关
            {
                MiniStopCarManager.Instance.AddCar(1,transform.position); //过关点击
            }
            Destroy(this.gameObject);   //车辆销毁
        }

        if (collision.tag == "TrafficLight") //红绿灯监测
        {
            _ismove = false;
            if (GetComponents<BoxCollider2D>()[1].enabled && _isBrake)
            {
                _isBrake = false;
                MiniStopCarManager.Instance.AddWaitCar(true);  //判定关卡等待车辆数量+1
            }
            Impact();                   //刹车
        }


        if (collision.tag == "Car")     //车辆监测
        {
            if (collision.GetComponents<BoxCollider2D>()[1].enabled && 
                GetComponents<BoxCollider2D>()[1].enabled)   //车距开启
            {
                //localPosition.x 的绝对值大，则该车在前方  在后车不运行
                float otherX = Math.Abs(collision.transform.localPosition.x);      //该车localPosition.x 
                float selfX = Math.Abs(transform.localPosition.x);    //被监测的车辆localPosition.x

                // The car farther from the road's zero point along local x is ahead, so only the
                // car behind stops.
                if (otherX  > selfX)
                {
                    _ismove = false;
                    if (GetComponents<BoxCollider2D>()[1].enabled && _isBrake)
                    {
                        _isBrake = false;
                        MiniStopCarManager.Instance.AddWaitCar(true); //判定关卡等待车辆数量+1
                    }
                    Impact();                   //刹车
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)     //离开触发器的车辆监测
    {
        if (collision.tag == "TrafficLight" || 
            collision.tag == "Car")            //离开红绿灯 / 前方车辆
        {
            SetMove();                //汽车恢复移动
        }

        if (collision.name == "EndWaitCar" && GetComponents<BoxCollider2D>()[1].enabled)  //最右侧等待路口
        {
            _count++;
            // E.g. exits 1 and 3 do nothing and exits 2 and 4 each take one from the waiting
            // count, and only if the car had been counted as waiting.
            if (_count % 2 == 0 && !_isBrake)
            {
                MiniStopCarManager.Instance.AddWaitCar(false);  //判定关卡等待车辆数量-1
            }
        }


    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "TrafficLight" || 
            collision.gameObject.tag == "Car")
        {
            SetMove();                //汽车恢复移动
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Wall")          //撞车边界销毁
        {
            Destroy(this.gameObject);
        }

        if (collision.gameObject.tag == "Car")
        {
            Impact();
            // Marks the crash so OnMove reports failure once the brake animation ends.
            _fail = true;

            MiniStopCarManager.Instance.SetCamera();                    //炸飞车
            Singleton<AudioManager>.Instance.PlayEffect("爆炸");         //爆炸音效

            // The int overload is used, so each force part is a whole number from 500 to 769; the
            // two cars get opposite pushes.
            float a = UnityEngine.Random.Range(500, 770);               //爆炸力度范围
            float b = UnityEngine.Random.Range(500, 770);
            collision.transform.GetComponent<Rigidbody2D>().AddForce(new Vector2(a, b));
            GetComponent<Rigidbody2D>().AddForce(new Vector2(-a, -b));

            _boom.Play();                                                //爆炸特效

            // Removing this component stops the car's own movement and trigger logic after the
            // crash.
            Destroy(GetComponent<MiniStopCarTargetCar>());               //销毁爆炸车的控制脚本
            Debug.Log("音效--------撞车---------");
        }           //撞车判定

        if (collision.gameObject.tag == "Player")   //撞人
        {
            Impact();
            Debug.Log("音效--------撞人---------");
        }
    }


    /// <summary>
    /// Stops the car, plays the Brake animation once and waits for it to finish before OnMove runs.
    /// </summary>
    private void Impact()          //刹车
    {
        if (_impactbool)
        {
            Debug.Log("音效--------刹车---------");
            _impactbool = false;   //冲撞状态false
            _ismove = false;       //汽车不移动
            _child.GetComponent<UnityArmatureComponent>().animation.Play("Brake"
                , 1);              //刹车动画播放

            _child.GetComponent<UnityArmatureComponent>().AddDBEventListener(
           EventObject.COMPLETE,
           OnMove); //刹车动画完成监听
            Singleton<AudioManager>.Instance.PlayEffect("刹车");           //刹车音效
        }
    }

    private void OnMove(String type, EventObject eventObject)      //车辆移动
    {
        // Removing the listener keeps later brake animations from calling this twice.
        _child.GetComponent<UnityArmatureComponent>().
            RemoveDBEventListener(EventObject.COMPLETE, OnMove);    //去掉监听
        if (_fail)
        {
            MiniStopCarManager.Instance.Fail();     //失败判定
        }
    }
}
