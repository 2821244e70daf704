/*
 * A falling power item that costs the player when it leaves the collection area uncollected.
 * ButtonClickCtrl sends "IsStopFailAE" naming this object before destroying it, which turns off
 * the penalty. Any trigger exit still destroys the item, with or without the penalty.
 */
using UnityEngine;

/// <summary>
/// 垃圾发电机
/// </summary>
public class GarbagePowerItem : MonoBehaviour
{

    /// <summary>
    /// Starts true, so an item is treated as missed unless it was collected first.
    /// </summary>
    bool _isPlayFailAE = true;

    #region 生命周期
    // Use this for initialization
    void Awake()
    {
        MessageCenter.AddMsgListener("IsStopFailAE", OnIsStopFailAE);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("IsStopFailAE", OnIsStopFailAE);
    }
    #endregion

    #region 自定义方法
    void OnIsStopFailAE(MessageEntity msgEntity)
    {
        // Every item receives the broadcast, and only the one whose GameObject matches Value[0]
        // clears its flag.
        if ((GameObject)msgEntity.Value[0] == gameObject)
        {
            _isPlayFailAE = false;
        }
    }


    void Start () {
		
	}
	
	
	void Update () {
		
	}

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (_isPlayFailAE)
        {
            Singleton<AudioManager>.Instance.PlayEffect("win");
            // The miss effects are found by name and moved to the item, so "Ps_Miss" and the
            // lightning object must exist in the scene.
            GameObject ps = GameObject.Find("Ps_Miss");
            ps.transform.position = collision.transform.position;
            ps.GetComponent<ParticleSystem>().Play();
            GameObject.Find("Miss闪电").GetComponent<ParticleSystem>().Play();

            MainCommonProgress.Instance.SetProgress(MainCommonProgress.Instance._curProgress - 1);

            // Sends -1 to GarbagePowerMgr, which keeps its count at zero or above.
            MessageCenter.DispatchMessage("ChangeCount", new MessageEntity(null, -1));
        }

        Destroy(gameObject);
    }
    #endregion
}
