/*
 * While alive, listens for PLAY_GAMEOVER_ANIM. Then it calls LoadNShow on UI_ShowAd and places the
 * first animation prefab under this transform, tinted with a random colour from BtnColors.
 */
using UnityEngine;
using DG.Tweening;

public class GameEnd : MonoBehaviour
{
    public Color[] BtnColors;
    public GameObject[] prefAnimations;
    private GameObject _obj;

    private void Awake()
    {
        MessageCenter.AddMsgListener("PLAY_GAMEOVER_ANIM",OnPlayGameOverAnim);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("PLAY_GAMEOVER_ANIM", OnPlayGameOverAnim);
    }

    private void OnPlayGameOverAnim(MessageEntity me)
    {
        Singleton<UI_ShowAd>.Instance.LoadNShow(false);
        _obj = Instantiate(prefAnimations[0]);
        _obj.transform.SetParent(transform, false);

        // The integer Random.Range excludes its maximum, so idx is a valid index whenever the
        // array is not empty.
        int idx = Random.Range(0, BtnColors.Length);
        if (BtnColors.Length != 0)
        {
            _obj.GetComponent<GameOverAnim>().SetBtnColor(BtnColors[idx]);   
        }
        
    }
}
