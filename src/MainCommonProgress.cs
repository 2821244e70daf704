/*
 * Draws a progress bar by cropping a sprite's texture and easing the shown value toward the target
 * from SetProgress each frame. UI mode crops the width of an Image; sprite mode crops the height
 * of a SpriteRenderer, growing up from the bottom.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainCommonProgress : MonoBehaviour
{
    /// <summary>
    /// Holds the last instance to run Awake.
    /// </summary>
    public static MainCommonProgress Instance;
    public bool IsUI;
    public float MaxProgress;
    [SerializeField] private Image _img;
    [SerializeField] private SpriteRenderer _sr;
    private float _targetProgress;
    public float _curProgress;
    public float Speed = 5.0f;
    /// <summary>
    /// The last sprite this bar cut, destroyed when the next one replaces it; the first sprite is
    /// an asset and stays.
    /// </summary>
    private Sprite _madeSprite;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (IsUI)
        {
            SetUITexture();
        }
        else
        {
            SetSpriteTexture();
        }
    }

    void Update()
    {
        if (IsUI)
        {
            // UI mode only moves upward; a lower target leaves the bar as it is until
            // ResetProgress.
            if (_curProgress < _targetProgress)
            {
                // Steps by Speed per second and can pass the target by one frame's step; for
                // example, Speed 5 at 0.02 s per frame adds 0.1.
                _curProgress += Time.deltaTime * Speed;
                SetUITexture();
            }
        }
        else
        {
            // Sprite mode moves both ways, so near the target it keeps stepping back and forth by
            // one frame's step.
            if (_curProgress <= _targetProgress)
            {
                _curProgress += Time.deltaTime * Speed;
                SetSpriteTexture();
            }
            else if (_curProgress > _targetProgress)
            {
                _curProgress -= Time.deltaTime * Speed;
                SetSpriteTexture();
            }
        }
        
    }

    //设置UI图片的宽度
    private void SetUITexture()
    {
        Texture2D texture = _img.sprite.texture;
        
        // Takes the same share of the texture width as progress is of MaxProgress, held to 1 up to
        // the full width; for example, a 200-pixel texture at 3 of 10 gives 60.
        float xPos = texture.width * _curProgress / MaxProgress;
        float yPos = texture.height;
        
        xPos = xPos <= 0 ? 1 : xPos;
        xPos = xPos >= texture.width ? texture.width : xPos;

        Sprite newSprite = Sprite.Create(texture, new Rect(0,0,xPos,yPos), new Vector2(0.5f,0.5f));
        if (_madeSprite != null) Destroy(_madeSprite);
        _madeSprite = newSprite;
        _img.sprite = newSprite;
        
        _img.SetNativeSize();
    }

    //设置精灵线条的长度
    private void SetSpriteTexture()
    {
        Texture2D texture = _sr.sprite.texture;

        float xPos = texture.width;
        float yPos = texture.height * _curProgress / MaxProgress;
        
        yPos = yPos <= 0 ? 1 : yPos;
        yPos = yPos >= texture.height ? texture.height : yPos;

        // A bottom-centre pivot keeps the base still while the height changes.
        Sprite newSprite = Sprite.Create(texture, new Rect(0,0,xPos,yPos), new Vector2(0.5f,0f));
        if (_madeSprite != null) Destroy(_madeSprite);
        _madeSprite = newSprite;
        _sr.sprite = newSprite;
    }

    /// <summary>
    /// 设置进度值
    /// </summary>
    public void SetProgress(float progress)
    {
        _targetProgress = progress;
        _targetProgress = _targetProgress > 0 ? _targetProgress : 0;
    }

    public void ResetProgress()
    {
        _curProgress = 0;
        _targetProgress = 0;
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
