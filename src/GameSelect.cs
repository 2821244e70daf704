/*
 * Level-select screen with an endlessly spinning earth and swaying cloud. On start, a coroutine
 * reads each level's PlayerPrefs value to unlock or mark finished levels, then sets the earth
 * animation from the finished count. Clicking a collider tagged SelectLevel picks a target angle
 * and scene by object name, stops the spin and rotates the earth there. The camera then zooms, and
 * the scene loads two seconds later. _isSelect blocks any further click once a level is chosen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DragonBones;

public class GameSelect : MonoBehaviour
{
    [SerializeField]
    private GameObject _goEarth;
    [SerializeField]
    private GameObject _goCloud;
    [SerializeField]
    private UnityArmatureComponent _earthDB;
    [SerializeField]
    private UnityArmatureComponent[] _levels;

    private float _targetZ;
    private bool _isSelect;
    private string _sceneName;
    private int _finishLevel;

    private void Start()
    {
        EarthRotate();
        CloudRotate();
        StartCoroutine(SetLevelState(0.5f));
    }

    private void Update()
    {
        if (_isSelect)
        {
            return;
        }

        Vector2 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Clicks over UI are dropped so they do not also select a level behind it.
        if (CheckClickUIObj.CheckIsClickUIObj())
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            Collider2D hit = Physics2D.OverlapPoint(clickPos);
            if (hit == null)
                return;

            if (hit.gameObject.tag == "SelectLevel")    ////通过判断点击到的物体是什么可以在此完成业务
            {
                LevelItemClick(hit.gameObject.name);
            }
        }
    }

    /// <summary>
    /// 设置关卡显示状态
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    IEnumerator SetLevelState(float time)
    {
        // PlayerPrefs keys are one-based (Level1 upward) while _levels is zero-based. Value 1
        // marks a newly completed level: it plays the unlock effect, waits time, then stores 2 so
        // the effect shows only once. The value-2 check runs in the same pass, so a just-unlocked
        // level is also counted.
        for (int i = 1; i <= _levels.Length; i++)
        {
            if (PlayerPrefs.GetInt("Level" + i) == 1)
            {
                Singleton<AudioManager>.Instance.PlayEffect("积极1", false);
                _levels[i - 1].animation.Play("Unlock", 1);
                GameObject go = GameObject.Find("Ps_Fog");
                go.transform.position = _levels[i - 1].transform.position;
                go.GetComponent<ParticleSystem>().Play();
                yield return new WaitForSeconds(time);
                _levels[i - 1].animation.Play("Step2");
                PlayerPrefs.SetInt("Level" + i, 2);
            }

            if (PlayerPrefs.GetInt("Level" + i) == 2)
            {
                _levels[i - 1].animation.Play("Step2");
                _finishLevel++;
                yield return null;
            }
        }

        SetEarthState();
    }

    /// <summary>
    /// 设置地球状态
    /// </summary>
    private void SetEarthState()
    {
        // A finished count of 0 or above 5 leaves the earth animation unchanged.
        switch (_finishLevel)
        {
            case 1:
                _earthDB.animation.Play("Change80");
                break;
            case 2:
                _earthDB.animation.Play("Change60");
                break;
            case 3:
                _earthDB.animation.Play("Change40");
                break;
            case 4:
                _earthDB.animation.Play("Change20");
                break;
            case 5:
                _earthDB.animation.Play("Change_After");
                break;
            default:
                break;
        }
    }

    private void EarthRotate()
    {
        // FastBeyond360 with incremental loops keeps turning past 360 instead of snapping back
        // each loop.
        _goEarth.transform.DORotate(new Vector3(0, 0, 360), 50, RotateMode.FastBeyond360)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Incremental);
    }

    private void CloudRotate()
    {
        _goCloud.transform.DOLocalRotate(new Vector3(0, 0, 10), 10)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// 关卡点击
    /// </summary>
    private void LevelItemClick(string name)
    {
        Singleton<AudioManager>.Instance.PlayEffect("点击关卡", false);
        _isSelect = true;
        // Kills the endless spin so it does not fight the rotation to the target.
        _goEarth.transform.DOKill();
        // An unmatched name keeps the previous _targetZ and _sceneName.
        switch (name)
        {
            case "垃圾发电":
                _targetZ = -26.8f;
                _sceneName = "垃圾发电";
                break;
            case "垃圾分类":
                _targetZ = 40.8f;
                _sceneName = "垃圾分类";
                break;
            case "制作饼干":
                _targetZ = 91.5f;
                _sceneName = "雕刻模具";
                break;
            case "种树":
                _targetZ = 217;
                _sceneName = "种树";
                break;
            case "太阳能汽车":
                _targetZ = 264;
                _sceneName = "拼装引擎";
                break;
            default:
                break;
        }


        // Rotation time grows with angular distance. Example: z 10 and target 40.8 give 30.8,
        // which falls between 30 and 90, so 0.8 s.
        float num = Mathf.Abs(_goEarth.transform.localEulerAngles.z - _targetZ);
        float time = 0;

        if (num < 30)
        {
            time = 0.5f;
        }
        else if (num > 30 && num < 90)
        {
            time = 0.8f;
        }
        else
        {
            time = 1.5f;
        }

        _goEarth.transform.DORotate(new Vector3(0, 0, _targetZ), time).OnComplete(() =>
        {
            OnEarthRotate();
        });
    }

    private void OnEarthRotate()
    {
        CameraMove();
        // The scene loads two seconds after the rotation ends, after the one-second camera zoom.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () =>
        {
            LoadToScene();
        });
    }

    /// <summary>
    /// 摄像机镜头拉伸
    /// </summary>
    private void CameraMove()
    {
        Camera.main.DOOrthoSize(3, 1);
        Camera.main.transform.DOMoveY(2.3f, 1);
    }

    /// <summary>
    /// 加载到下一个场景
    /// </summary>
    private void LoadToScene()
    {
        SingletonNormal<SceneMgr>.Instance.LoadNextScene(_sceneName);
    }
}
