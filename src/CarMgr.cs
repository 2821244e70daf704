/*
 * Runs the car-assembly level: CarStepCtrl buttons broadcast "StepClick" with a key, and
 * OnStepClick routes that key to mounting parts, repainting the roof or swapping the car image.
 * The step-1 keys mount the engine, body and panel in turn, each one unlocking the next button,
 * and the last one swaps the first step group for the second. Steps 2 and 3 choose a variant and
 * raise the confirm button. The first Confirm moves on to the third group; the second ends the
 * level, stores Level2 as 1 and requests the game-over animation four seconds later.
 */
using DG.Tweening;
using UnityEngine;

public class CarMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject _goStep;
    [SerializeField]
    private GameObject[] _carTop;
    [SerializeField]
    private GameObject[] _carImg;
    [SerializeField]
    private GameObject _engine;
    [SerializeField]
    private GameObject _carPanel;
    [SerializeField]
    private GameObject _enginePos;
    [SerializeField]
    private GameObject _carTopPos;
    [SerializeField]
    private GameObject _carPanelPos;
    [SerializeField]
    private GameObject[] _stepArr;
    [SerializeField]
    private GameObject[] _step1Arr;
    [SerializeField]
    private GameObject[] _goPsArr;   //喷漆
    [SerializeField]
    private GameObject _goConfirm;

    private bool _isConfirm;    //确定按钮是否可用
    private int _confirmCount;  //确定次数

    /// <summary>
    /// True while a paint spray plays, so ChangeCarTop ignores clicks until its 1.5 s callback
    /// clears it.
    /// </summary>
    private bool _isFreezing;

    private void Awake()
    {
        // Added in Awake and removed in OnDestroy so the handler does not outlive this object.
        MessageCenter.AddMsgListener("StepClick", OnStepClick);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("StepClick", OnStepClick);
    }

    void Start()
    {
        _goStep.transform.DOMoveY(0, 1).SetEase(Ease.OutBack);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
        {
            Singleton<Finger_Tips>.Instance.ShowFingerClick(new Vector2(7.5f, 1.5f));
            VoiceManager.Instance.PlayVoices("点击发动机，把它安装到车架上");
        });
    }

    void OnStepClick(MessageEntity me)
    {
        if (Singleton<Finger_Tips>.Instance != null)
        {
            Singleton<Finger_Tips>.Instance.CloseFinger();
        }

        // Every click hides the finger hint first; unknown keys hit default and do nothing else.
        switch (me.Key)
        {
            case "Step1_1":
                CarItemMoveToPos(_engine, _enginePos, "金属碰撞");
                // Unlocking only the next step-1 item enforces the order engine, body, panel.
                SetStep1ItemState(_step1Arr[1]);
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.8f, () =>
                {
                    VoiceManager.Instance.PlayVoices("安装车身");
                });
                break;
            case "Step1_2":
                CarItemMoveToPos(_carTop[0], _carTopPos, "落下1");
                SetStep1ItemState(_step1Arr[2]);
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.8f, () =>
                {
                    VoiceManager.Instance.PlayVoices("安装太阳能面板");
                });
                break;
            case "Step1_3":
                CarItemMoveToPos(_carPanel, _carPanelPos, "放置2");
                SetStepState(_stepArr[0], _stepArr[1]);
                PlayShinyPs();
                break;
            case "Step2_1":
                ChangeCarTop(_carTop[1], 0);
                break;
            case "Step2_2":
                ChangeCarTop(_carTop[2], 1);
                break;
            case "Step2_3":
                ChangeCarTop(_carTop[3], 2);
                break;
            case "Step3_1":
                ChangeCarImage(_carImg[0]);
                break;
            case "Step3_2":
                ChangeCarImage(_carImg[1]);
                break;
            case "Step3_3":
                ChangeCarImage(_carImg[2]);
                break;
            case "Confirm":
                Confirm();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reparents the part under the anchor and tweens its local position to zero, so it lands
    /// exactly on the anchor. The sound is delayed 0.5 s to match the end of the 0.5 s tween.
    /// </summary>
    void CarItemMoveToPos(GameObject item, GameObject posGo, string ae)
    {
        item.transform.SetParent(posGo.transform);
        item.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.Linear);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () =>
        {
            Singleton<AudioManager>.Instance.PlayEffect(ae, false);
        });
    }

    /// <summary>
    /// Unlocks a step item by restoring full color and enabling its collider.
    /// </summary>
    void SetStep1ItemState(GameObject go)
    {
        go.GetComponent<SpriteRenderer>().color = Color.white;
        go.GetComponent<Collider2D>().enabled = true;
    }

    void SetStepState(GameObject prevGo, GameObject curGo)
    {
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () =>
        {
            prevGo.SetActive(false);
            curGo.SetActive(true);
        });
    }

    /// <summary>
    /// The spray for index is shown and moves along X for 1.5 s. When it ends, the spray is hidden
    /// and put back, every roof from index 1 up is hidden, and only the chosen roof is shown, so
    /// _carTop[0] is untouched. Example: Step2_2 passes _carTop[2] with spray 1.
    /// </summary>
    void ChangeCarTop(GameObject go, int index)
    {
        if (_isConfirm)
            return;

        if (_isFreezing)
            return;
        _isFreezing = true;
        ShowConfirm();

        Singleton<AudioManager>.Instance.PlayEffect("喷漆", false);
        _goPsArr[index].SetActive(true);
        _goPsArr[index].transform.DOMoveX(5.3f, 1.5f);
        _goPsArr[index].GetComponentInChildren<ParticleSystem>().Play();
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1.5f, () =>
        {
            _goPsArr[index].SetActive(false);
            _goPsArr[index].transform.position = new Vector3(-3, -1.6f, 0);

            for (int i = 1; i < _carTop.Length; i++)
            {
                _carTop[i].SetActive(false);
            }
            go.SetActive(true);
            _isFreezing = false;
        });
    }

    /// <summary>
    /// Hides every car image and then shows the chosen one. There is no freeze flag, so quick
    /// clicks switch immediately.
    /// </summary>
    void ChangeCarImage(GameObject go)
    {
        if (_isConfirm)
            return;

        for (int i = 0; i < _carImg.Length; i++)
        {
            _carImg[i].SetActive(false);
        }
        go.SetActive(true);
        ShowConfirm();
        Singleton<AudioManager>.Instance.PlayEffect("切换", false);

    }

    /// <summary>
    /// Slides the confirm button into view; Confirm moves it back out after 0.5 s.
    /// </summary>
    void ShowConfirm()
    {
        _goConfirm.transform.DOMoveY(4, 1).SetEase(Ease.OutBack);
    }

    void PlayShinyPs()
    {
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
        {
            // The particle object is looked up by name one second after each call.
            GameObject.Find("Ps_Shiny_Follow").GetComponent<ParticleSystem>().Play();
        });
    }

    /// <summary>
    /// _isConfirm blocks ChangeCarTop and ChangeCarImage until the button leaves 0.5 s later.
    /// _confirmCount picks the branch: 0 advances from the step-2 group to step 3, and any higher
    /// count finishes the level.
    /// </summary>
    void Confirm()
    {
        PlayShinyPs();
        _isConfirm = true;
        if (_confirmCount == 0)
        {
            SetStepState(_stepArr[1], _stepArr[2]);
        }
        else
        {
            Debug.Log("完成汽车拼装");
            _goStep.transform.DOMoveY(12, 1);
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(4, () =>
            {
                MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM", null);
            });
            PlayerPrefs.SetInt("Level2", 1);
        }
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () =>
        {
            _goConfirm.transform.DOMoveY(8, 0.5f);
            _isConfirm = false;
        });
        // Incremented after the branch, so the first call sees 0.
        _confirmCount++;
    }
}
