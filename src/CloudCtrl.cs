/*
 * Drifts a cloud sideways forever: after a random whole-second delay of 0 or 1, it yoyos its local
 * X 0.4 units right and back over 2 to 3 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class CloudCtrl : MonoBehaviour {
    private Vector2 _originPos;
    // Use this for initialization
    void Start () {
        _originPos = transform.localPosition;
       SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(Random.Range(0, 2), () =>
         {
             transform.DOLocalMoveX(_originPos.x+0.4f, Random.Range(2.0f, 3.0f)).SetLoops(-1, LoopType.Yoyo);
         });
    }
}
