/*
 * Rotates _go about Z as this object is dragged sideways, ten degrees per world unit. _prevZ keeps
 * the total from earlier drags: dragging 1.5 units right turns it to -15 degrees, and the next
 * drag starts from there.
 */
using UnityEngine;
using DG.Tweening;
public class Test1 : MonoBehaviour
{
    [SerializeField]
    private GameObject _go;

    private Vector2 _startPos;
    private Vector2 _dragPos;
    private float _rZ;
    private float _prevZ;

    private void OnMouseDown()
    {
        _startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        _dragPos = _startPos;
    }
    private void OnMouseDrag()
    {
        _dragPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        _rZ = (_dragPos.x - _startPos.x) * 10;
        _go.transform.eulerAngles = new Vector3(0, 0, -_rZ - _prevZ);
    }
    private void OnMouseUp()
    {
        _prevZ += _rZ;
    }
}
