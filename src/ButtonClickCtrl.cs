/*
 * Handles left clicks on power buttons in the garbage-power level. Each frame it skips input when
 * CheckClickUIObj.CheckIsClickUIObj() reports true, then tests the pointer against colliders on
 * CurLayer. On a "PowerButton" whose ButtonCol currently overlaps an item, it collects that item.
 * Otherwise it plays the button's empty-click feedback.
 */
using UnityEngine;

public class ButtonClickCtrl : MonoBehaviour
{
    /// <summary>
    /// Only colliders on these layers are tested by the click check; set it in the Inspector.
    /// </summary>
    public LayerMask CurLayer;

    #region 生命周期
    // Use this for initialization
    void Start()
    {

    }
    #endregion

    #region 自定义方法
    // Update is called once per frame
    void Update()
    {
        // The pointer is converted to world space before the UI check, so the conversion runs
        // every frame, click or not.
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (CheckClickUIObj.CheckIsClickUIObj())
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            Collider2D hit = Physics2D.OverlapPoint(mousePos, CurLayer);

            // A hit on any collider not tagged exactly "PowerButton" is ignored, as is a miss.
            if (hit == null || hit.gameObject.tag != "PowerButton")
            {
                return;
            }

            ButtonCol buttonCol = hit.gameObject.GetComponent<ButtonCol>();
            // IsCol is true only while an item is inside the button's trigger, so clicking early
            // or late falls through to EmptyClick.
            if (buttonCol.IsCol)
            {

                buttonCol.ChangeColor();

                
                // This message is sent before Destroy so that GarbagePowerItem clears its miss
                // flag first, and its trigger-exit handler then skips the miss penalty for this
                // collected item.
                MessageCenter.DispatchMessage("IsStopFailAE", new MessageEntity(null, buttonCol.Item));
                Destroy(buttonCol.Item);

                // Progress moves up by one per collected item; GarbagePowerItem lowers it by one
                // for each missed item.
                MainCommonProgress.Instance.SetProgress(MainCommonProgress.Instance._curProgress + 1);
            }
            else
            {
                buttonCol.EmptyClick();
            }
        }
    }
    #endregion
}
