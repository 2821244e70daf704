/*
 * Turns on the named child object when "ShowGameOverPs" is dispatched, and unsubscribes in
 * OnDestroy so the static MessageCenter drops the handler.
 */
using UnityEngine;

public class GameOverPsMgr : MonoBehaviour
{
    private void Awake()
    {
        MessageCenter.AddMsgListener("ShowGameOverPs", OnShowGameOverPs);
    }

    private void OnShowGameOverPs(MessageEntity msgEntity)
    {
        transform.Find("彩带").gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("ShowGameOverPs", OnShowGameOverPs);
    }
}
