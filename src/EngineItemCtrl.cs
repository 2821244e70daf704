/*
 * Extends the drag behaviour of MoveToTarget_Base so that the Target's sprite appears as a
 * placement hint while the piece is held. It hides again on release or when the piece enters a
 * trigger.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// /////////////////////////////******************控制引擎菜单*************************
/// </summary>
public class EngineItemCtrl : MoveToTarget_Base
{
    protected override void OnMouseDown()
    {
        base.OnMouseDown();
        // Each override calls base first, so the inherited drag handling runs before the hint is
        // toggled; Target must have a SpriteRenderer.
        Target.GetComponent<SpriteRenderer>().enabled = true;
    }
    protected override void OnMouseUp()
    {
        base.OnMouseUp();
        Target.GetComponent<SpriteRenderer>().enabled = false;
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        
        base.OnTriggerEnter2D(collision);

        Target.GetComponent<SpriteRenderer>().enabled = false;
    }
}
