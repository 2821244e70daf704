/*
 * Draws a progress bar by cutting a new sprite from the bar's texture for each progress value. UI
 * mode crops an Image in width and fills up to the saved PillTotalDis. Sprite mode crops a
 * SpriteRenderer in height from the bottom, moves a marker up, and removes its grandparent object
 * when full. The "PillTrajectory" message can also set the progress directly.
 */
using UnityEngine;
using UnityEngine.UI;


public class CommonProgress1 : MonoBehaviour
{
    /// <summary>
    /// Awake overwrites this static field, so it points to the most recently awakened bar.
    /// </summary>
    public static CommonProgress1 Instance;
    public bool IsUI;
    [SerializeField]
    private Image _img;
    [SerializeField]
    private SpriteRenderer _sr;
    public float MaxProgress;
    private float _targetProgress;
    private float _curProgress;
    [SerializeField]
    private GameObject _pos;
    [SerializeField]
    private Transform _dir;

    public float Speed = 5;
    /// <summary>
    /// The last sprite this bar cut, destroyed when the next one replaces it; the first sprite is
    /// an asset and stays.
    /// </summary>
    private Sprite _madeSprite;
    private void Awake()
    {
        Instance = this;
        MessageCenter.AddMsgListener("PillTrajectory", PillTrajectoryLength);
    }
    private void PillTrajectoryLength(MessageEntity msgEntity)
    {
        // Distance is scaled by 500: a value of 250 gives progress 0.5.
        _curProgress = (float)msgEntity.Value[0] / 500;
        SetUITexture();
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("PillTrajectory", PillTrajectoryLength);
    }
    // Start is called before the first frame update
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
        SetProgress(1f);
    }

    // Update is called once per frame
    void Update()
    {
        if (IsUI)
        {
            
            // Fills at Speed per second toward PillTotalDis/500, capped at 1. Once there, it calls
            // PillUI.SetChest every frame.
            if (_curProgress < PlayerPrefs.GetInt("PillTotalDis") / 500f && _curProgress < 1)
            {
                _curProgress += Time.deltaTime * Speed;
                SetUITexture();
            }
            else
            {
                GameObject.Find("Canvas").GetComponent<PillUI>().SetChest();
            }
        }
        else
        {
            // _targetProgress is set to 1 in Start, so sprite mode grows until progress reaches 1.
            if (_curProgress < _targetProgress)
            {
                _pos.transform.localPosition += new Vector3(0, Time.deltaTime * Speed, 0);
                _curProgress += Time.deltaTime * Speed;
                SetSpriteTexture();
            }
            else
            {
                Destroy(transform.parent.parent.gameObject);
            }
        }
    }

    void SetUITexture()
    {
        // The new sprite still refers to the full texture, so every crop starts at the texture's
        // left edge, not from the previous crop.
        Texture2D sprite = _img.sprite.texture;
        // For example, a 200 px wide texture with MaxProgress 1 and progress 0.25 gives a 50 px
        // wide rect. The width is kept between 1 px and the full width.
        float width = sprite.width * _curProgress / MaxProgress;
        float height = sprite.height;
        width = width <= 0 ? 1 : width;
        width = width >= sprite.width ? sprite.width : width;
        Sprite sp = Sprite.Create(sprite, new Rect(0, 0, width, height), new Vector2(0.5F, 0.5F));
        if (_madeSprite != null) Destroy(_madeSprite);
        _madeSprite = sp;
        _img.sprite = sp;
        _img.SetNativeSize();
    }
    void SetSpriteTexture()
    {
        Texture2D sprite = _sr.sprite.texture;
        float width = sprite.width;
        float height = (sprite.height) * _curProgress / MaxProgress;
        height = height <= 0 ? 1 : height;
        height = height >= sprite.height ? sprite.height : height;
        // The pivot is at the bottom centre, so the bar grows upward from a fixed base.
        Sprite sp = Sprite.Create(sprite, new Rect(0, 0, width, height), new Vector2(0.5F, 0));
        if (_madeSprite != null) Destroy(_madeSprite);
        _madeSprite = sp;
        _sr.sprite = sp;

    }
    public void SetProgress(float progress)
    {
        _targetProgress = progress;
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
