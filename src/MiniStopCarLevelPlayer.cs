using UnityEngine;

/// <summary>
/// 停车小游戏第一关的行人：沿自身上方向行走，走到红绿灯处停下，红灯时继续过马路
/// </summary>
public class MiniStopCarLevelPlayer : MonoBehaviour
{
    [SerializeField] private float _speed = 1;   //行走速度
    private bool _isMove = true;                 //是否行走

    public void SetMove(bool move)
    {
        _isMove = move;
    }

    private void Update()
    {
        if (_isMove)
        {
            transform.position += transform.up * _speed * Time.deltaTime;
        }
    }
}
