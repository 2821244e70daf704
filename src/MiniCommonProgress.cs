/*
 * Draws a progress bar by cropping its source texture and animates the crop from the current value
 * toward a target. In UI mode it crops an Image in width, and in sprite mode it crops a
 * SpriteRenderer in height. Awake stores the component in the static Instance, so the most
 * recently awakened one wins. Start draws the starting state and sets the target to 1. Update then
 * raises the current value by Speed per second and re-crops each frame. In sprite mode _pos also
 * rises with the fill, and the grandparent object is destroyed once the current value reaches the
 * target.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniCommonProgress : MonoBehaviour
{
    public static MiniCommonProgress Instance = null;
    //使用UI还是贴图
    /// <summary>
    /// 使用的UGUId图片
    /// </summary>
    [SerializeField] private Image _img;
    /// <summary>
    /// 使用的图片
    /// </summary>
    [SerializeField] private SpriteRenderer _sr;
    /// <summary>
    /// 目标进度
    /// </summary>
    private float _targetProgress;
    /// <summary>
    /// 当前进度
    /// </summary>
    private float _curProgress;
    [SerializeField] private GameObject _pos;
    [SerializeField] private Transform _dir;
    public float Speed = 5f;
    public bool IsUI;
    public float MaxProgress;
    /// <summary>
    /// 上一次裁出的图片，换下时销毁；最初的图片是资源，不销毁
    /// </summary>
    private Sprite _madeSprite;
    // Use this for initialization
    void Awake()
    {
        Instance = this;

    }
    void Start()
    {
        if (IsUI)
        {
            SetUITexture();
        }
        else
        {
            SetSpriteTexture();
        }
        SetProgress(1);
    }

    // Update is called once per frame
    void Update()
    {
        if (IsUI)
        {
            if (_curProgress < _targetProgress)
            {
                // The value can overshoot the target by one frame's step, and the crop clamps
                // absorb that. With Speed 5 and a target of 1, filling from 0 takes about 0.2 s.
                _curProgress += Time.deltaTime * Speed;
                SetUITexture();
            }
        }
        else
        {
            if (_curProgress < _targetProgress)
            {
                _pos.transform.localPosition += new Vector3(0,Time.deltaTime * Speed,0);
                _curProgress += Time.deltaTime * Speed;
                SetSpriteTexture();
            }
            else 
            {
                // This branch runs whenever the current value is not below the target. After
                // ResetProgress in sprite mode it is taken on the next frame unless SetProgress
                // has raised the target first.
                Destroy(transform.parent.parent.gameObject);
            }
        }
     
    }
    private void SetUITexture()
    {
        //获取到当前的图片
        Texture2D texture = _img.sprite.texture;
        //计算宽度
        float tempWidth = texture.width * _curProgress / MaxProgress;
        float tempHeight = texture.height;
        // The width is clamped to between 1 px and the full texture width.
        tempWidth = tempWidth <= 0 ? 1 : tempWidth;
        tempWidth = tempWidth >= texture.width ? texture.width : tempWidth;
        Sprite tempSprite = Sprite.Create(texture, new Rect(0f, 0f, tempWidth, tempHeight), new Vector2(0.5f, 0.5f));
        if (_madeSprite != null) Destroy(_madeSprite);
        _madeSprite = tempSprite;
        _img.sprite = tempSprite;
        // Resizes the Image to the cropped sprite, so the bar visibly shortens instead of
        // stretching.
        _img.SetNativeSize();
    }
    private void SetSpriteTexture()
    {
        //获取到当前的图片
        Texture2D texture = _sr.sprite.texture;
        //计算高度
        float tempWidth = texture.width;
        float tempHeight = texture.height * _curProgress / MaxProgress;
        tempHeight = tempHeight <= 0 ? 1 : tempHeight;
        tempHeight = tempHeight >= texture.height ? texture.height : tempHeight;
        // The bottom-centre pivot keeps the base fixed, so the bar grows upward.
        Sprite tempSprite = Sprite.Create(texture, new Rect(0f, 0f, tempWidth, tempHeight), new Vector2(0.5f, 0f));
        if (_madeSprite != null) Destroy(_madeSprite);
        _madeSprite = tempSprite;
        _sr.sprite = tempSprite;
    }

    public void SetProgress(float progress)
    {
        _targetProgress = progress;
    }

    public void ResetProgress()
    {
        _curProgress = 0f;
        _targetProgress = 0f;
        if (IsUI)
        {
            SetUITexture();
        }
        else
        {
            SetSpriteTexture();
        }
    }
}
