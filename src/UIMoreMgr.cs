/*
 * Animates an expanding menu. The button on this object toggles a set of items between hidden, at
 * the local origin with zero scale, and shown, at the positions of matching target transforms. An
 * optional mini-game panel slides to a fixed x when shown and back when hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/******************************************************************
** 功能描述：物品的动效
******************************************************************/
public class UIMoreMgr : MonoBehaviour {
    [SerializeField]
    private Transform[] _trans;
    [SerializeField]
    private Transform[] _Items;
    [SerializeField]
    private GameObject _goMiniGame;
     private Button _btn;
     private bool _isShow = false;

    private float _miniGamePosX = 0f;

	// Use this for initialization
	void Start () {
        if(_goMiniGame != null)
        {
            // The panel's starting x is captured before any tween runs, so hiding can return it
            // exactly there.
            _miniGamePosX = _goMiniGame.GetComponent<RectTransform>().anchoredPosition.x;
        }

        _btn = GetComponent<Button>();

        for (int i = 0; i < _Items.Length; i++)
        {
            // Items start at zero scale, so the first click, which flips the flag to true, is
            // always a show.
            _Items[i].localScale = Vector3.zero;
        }
        _btn.onClick.AddListener(() => {
            Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
            _isShow = !_isShow;
            for (int i = 0; i < _Items.Length; i++)
            {
                // A quick second tap ends the running tweens, so the newer ones alone set the items.
                _Items[i].DOKill();
            }
            if (_isShow)
            {
                for (int i = 0; i < _Items.Length; i++)
                {
                    // _trans needs at least as many entries as _Items, since item i flies to
                    // _trans[i]'s local position; the move takes 0.2 s and the growth 0.5 s.
                    _Items[i].DOLocalMove(_trans[i].localPosition, 0.2f);
                    _Items[i].DOScale(Vector3.one, 0.5f);
                }
            }
            else
            {
                for (int i = 0; i < _Items.Length; i++)
                {
                    _Items[i].DOLocalMove(Vector3.zero, 0.2f);
                    _Items[i].DOScale(Vector3.zero, 0.3f);
                }
            }

            if (_goMiniGame != null)
            {
                if (_isShow)
                {
                    // -460 is an anchored x in the parent's space; hiding tweens back to the x
                    // stored in Start.
                    _goMiniGame.GetComponent<RectTransform>().DOAnchorPosX(-460, 0.2f);
                }
                else
                {
                    _goMiniGame.GetComponent<RectTransform>().DOAnchorPosX(_miniGamePosX, 0.2f);
                }
            }

        });
	}
}
