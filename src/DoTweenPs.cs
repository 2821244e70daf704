/*
 * Moves a decoration one of three ways: a spin of 2 degrees each frame, an endless yo-yo move by
 * _pos over _time seconds, or an x sway with a yo-yo tilt to 30 degrees. Once below y = -9, it is
 * put back at its start and its Rigidbody2D velocity is cleared.
 */
using UnityEngine;
using DG.Tweening;

public class DoTweenPs : MonoBehaviour {

    [SerializeField] private bool rotatebool;
    [SerializeField] private bool ribbon;

    [SerializeField] private Vector3 _pos;
    [SerializeField] private float _time;
    private Vector3 _mypos;
    private int _rotZ;

    void Start() {
        _mypos = this.transform.position;
        if (!rotatebool) {
            if (ribbon) {
                this.transform.DORotate(new Vector3(0, 0, 30), _time, RotateMode.Fast).SetLoops(-1, LoopType.Yoyo);
                this.transform.DOMoveX(this.transform.position.x + _pos.x, _time).SetLoops(-1, LoopType.Yoyo);
            } else {
                this.transform.DOMove(this.transform.position + _pos, _time).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }
   
    void Update () {
        if (rotatebool) {
            _rotZ += 2;
            this.transform.rotation = Quaternion.Euler(0, 0, _rotZ);
        }

        ///如果泡泡撞到桶下面 下坠 ，就让它回去
        if (this.transform.position.y < -9f) {
            this.transform.position = _mypos;
            this.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        }
    }
}
