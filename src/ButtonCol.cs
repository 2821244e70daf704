/*
 * Tracks whether a power item is overlapping this button and plays the button's feedback. Trigger
 * enter and exit set IsCol and Item, which ButtonClickCtrl reads on click. It then calls
 * ChangeColor on a hit or EmptyClick on a miss. ChangeColor also sends "ChangeCount" +1, which
 * GarbagePowerMgr counts toward finishing the level.
 */
using UnityEngine;

public class ButtonCol : MonoBehaviour
{
    //碰撞信息
    [HideInInspector]
    public bool IsCol;
    [SerializeField]
    ParticleSystem _ps;
    [SerializeField]
    ParticleSystem _emptyPs;

    //当前碰撞物体
    [HideInInspector]
    public GameObject Item;

    /// <summary>
    /// Captured in Start so that the white flash in ChangeColor can restore it; ChangeColor must
    /// not run before Start.
    /// </summary>
    Color _originColor;

    #region 生命周期
    // Use this for initialization
    void Start()
    {
        _originColor = GetComponent<SpriteRenderer>().color;
    }
    #endregion

    #region 自定义方法


    public void ChangeColor()
    {
        // The sprite shows white for 0.5 s, then the delayed callback puts back the colour saved
        // in Start.
        GetComponent<SpriteRenderer>().color = Color.white;
        _ps.Play();

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () =>
        {
            GetComponent<SpriteRenderer>().color = _originColor;
        });


        Singleton<AudioManager>.Instance.PlayEffect("razar");

        // The lightning effect is looked up by object name on every hit, so that object must exist
        // and be active in the scene.
        GameObject.Find("闪电").GetComponent<ParticleSystem>().Play();
        MessageCenter.DispatchMessage("ChangeCount", new MessageEntity(null, 1));
    }

    public void EmptyClick()
    {
        _emptyPs.Play();
        Singleton<AudioManager>.Instance.PlayEffect("失败");
    }


    private void OnTriggerEnter2D(Collider2D col)
    {

        IsCol = true;
        // Item keeps the most recent entering object and is not cleared on exit; only IsCol tells
        // whether it is still inside.
        Item = col.gameObject;
    }


    private void OnTriggerExit2D(Collider2D col)
    {
        IsCol = false;
    }
    #endregion
}
