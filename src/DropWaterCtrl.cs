/*
 * Watering can that plays its water sound PsDelayTime seconds after any trigger entry. When
 * finished, it sends the "DropWater" message that makes TreeMgr start the first growth step.
 */
using UnityEngine;

public class DropWaterCtrl : ItemCtrlBase
{
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(PsDelayTime, () => { Debug.Log("浇水音效"); Singleton<AudioManager>.Instance.PlayEffect(AudioEffect, false); });
    }
    protected override void OnAllFinish()
    {
        base.OnAllFinish();
        MessageCenter.DispatchMessage("FinishOne", new MessageEntity("DropWater"));
    }
}
