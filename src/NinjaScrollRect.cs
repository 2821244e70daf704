/*
 * Shows a three-page horizontal level-select strip: page index `Pages` 0, 1 or 2 maps to local x
 * 750, 0 and -750 (posX = 750 - 750 * Pages). `CurrentPos` and `Pages` are static, and Update
 * keeps `CurrentPos` current, so a later instance reopens where the last one stood. The arrow
 * buttons and horizontal drags each step one page through LeftMove or RightMove. SetPages then
 * toggles the arrows and enlarges the current page marker.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class NinjaScrollRect : MonoBehaviour,IBeginDragHandler,IDragHandler
{
    /// <summary>
    /// Static, so the value outlives this component and is restored in Start.
    /// </summary>
    public static Vector3 CurrentPos = new Vector3(3.9f, 0.5f, 90);
    public static int Pages = 0;
    private ScrollRect _scrollRect;
    [SerializeField]
    private Button _rightBtn, _leftBtn;
    [SerializeField]
    private Transform[] _pagesPos;
    private Vector2 _startPos;
    private float posX;
    /// <summary>
    /// Each flag locks its direction while that direction's tween runs; the tween's onComplete
    /// releases it.
    /// </summary>
    private bool _isLeft = true, _isRight = true;

    void Start()
    {
        _scrollRect = GetComponent<ScrollRect>();
        transform.position = CurrentPos;
        posX = transform.localPosition.x;
        _leftBtn.onClick.AddListener(LeftMove);
        _rightBtn.onClick.AddListener(RightMove);
        SetPages();
    }

    void Update()
    {
        CurrentPos = transform.position;
    }

    public void SetPos(int index)
    {
        // After a 1 s delay, level indices up to 5 select page 1 and higher ones page 2; for
        // example index 7 gives Pages 2 and posX -750.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
       {
           if (index <= 5)
           {
               Pages = 1;
           }
           else
           {
               Pages = 2;
           }
           transform.position = CurrentPos;
           posX = 750 - 750 * Pages;
           transform.DOLocalMoveX(posX, 0.4f);
           SetPages();
       });
    }
    /// <summary>
    /// 左移
    /// </summary>
    void LeftMove()
    {
        if (!_isLeft)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlayEffect("按钮1", false);
        _isLeft = false;
        // Moving content left shows a higher page. From page 2, posX would reach -1500 and is
        // clamped back to -750 with Pages kept at 2.
        Pages++;
        posX -= 750;
        if (posX < -750)
        {
            Pages = 2;
            posX = -750;
        }
        transform.DOLocalMoveX(posX, 0.4f).onComplete = () =>
        {
            _isLeft = true;
        };
        SetPages();
    }
    /// <summary>
    /// 右移
    /// </summary>
    void RightMove()
    {
        if (!_isRight)
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlayEffect("按钮1", false);
        _isRight = false;
        // Mirrors LeftMove: from page 0, posX would reach 1500 and is clamped to 750 with Pages
        // kept at 0.
        Pages--;
        posX += 750;
        if(posX > 750)
        {
            Pages = 0;
            posX = 750;
        }
        transform.DOLocalMoveX(posX, 0.4f).onComplete = () =>
        {
            _isRight = true;
        };
        SetPages();
    }
    void SetPages()
    {
        //左右按钮
        switch (Pages)
        {
            // Page 0 only hides the right button and page 2 only hides the left one; the other
            // button keeps whatever state page 1 set.
            case 0:
                _rightBtn.gameObject.SetActive(false);
                break;
            case 1:
                _leftBtn.gameObject.SetActive(true);
                _rightBtn.gameObject.SetActive(true);
                break;
            case 2:
                _leftBtn.gameObject.SetActive(false);
                break;
            default:
                break;
        }
        //页面标示
        for (int i = 0; i < _pagesPos.Length; i++)
        {
            _pagesPos[i].DOScale(1, 0.5f);
        }
        _pagesPos[Pages].transform.DOScale(1.5f, 0.5f);
    }
    /// <summary>
    /// 拖曳开始
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stores the drag origin and the current position, which OnDrag keeps tweening back to.
        _startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        posX = transform.localPosition.x;
    }
    /// <summary>
    /// 拖曳中
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 sub = pos - _startPos;
        // A drag of more than 1 world unit steps one page and resets the origin, so a long drag
        // can step several pages.
        if (sub.x > 1)
        {
            RightMove();
            _startPos = pos;
        }
        if(sub.x < -1)
        {
            LeftMove();
            _startPos = pos;
        }
        transform.DOLocalMoveX(posX, 0.4f);
    }
}
