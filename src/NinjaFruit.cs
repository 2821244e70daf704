/*
 * Moves an enemy sprite. It first slides toward the centre at 2 units per second from its spawn
 * side. Once |x| is under 2.5 it bounces inside the box x in [-2.5, 2.5], y in [-2, 0.5]. Each
 * wall hit flips that axis's speed, nudges the object back inside, and turns or mirrors the child
 * sprite. Scale shrinks while moving up and grows while moving down, clamped to 0.25–0.4.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NinjaFruit : MonoBehaviour
{
    int _ySpeed = 1;
    float _xSpeed = 0.5f;
    bool _start;
    float scale;
    void Start()
    {
        // The child faces by spawn side: the right side keeps x scale 1, the left side mirrors it
        // with -1.
        if (transform.position.x > 0)
        {
            transform.GetChild(0).transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            transform.GetChild(0).transform.localScale = new Vector3(-1, 1, 1);
        }
        // The scale value starts from the object's z scale.
        scale = transform.localScale.z;
    }

    void Update()
    {
        if (_start)
        {
            // A fresh random factor of 0.5–2 each frame makes the speed jitter.
            transform.position += new Vector3(_xSpeed, _ySpeed)* Time.deltaTime * Random.Range(0.5f,2);
            if(transform.position.y>0.5f||transform.position.y<-2)
            {
                _ySpeed *= -1;
                // A 0.1 nudge in the new direction moves it back past the limit, so the same check
                // does not flip it again next frame.
                transform.position += new Vector3(0, 0.1f) * _ySpeed;
                transform.GetChild(0).transform.DORotate(new Vector3(0, 0, _ySpeed*160* _xSpeed), 0.1f);
            }
            if (transform.position.x > 2.5f|| transform.position.x < -2.5f)
            {
                _xSpeed *= -1;
                transform.position += new Vector3(0.2f, 0) * _xSpeed;
                transform.GetChild(0).transform.DORotate(new Vector3(0, 0, -transform.GetChild(0).transform.rotation.eulerAngles.z), 0.1f);
                // With _xSpeed at ±0.5, -2 * _xSpeed gives ±1: moving right (0.5) mirrors to -1,
                // and moving left gives 1.
                transform.GetChild(0).transform.localScale = new Vector3(_xSpeed*-2,1,1);
            }
            // Moving up (_ySpeed 1) shrinks scale by 0.08 per second; moving down grows it.
            scale += Time.deltaTime * -_ySpeed *0.08f;
            scale = scale > 0.4f ? 0.4f : scale;
            scale = scale < 0.25f ? 0.25f : scale;
            transform.localScale = new Vector3(scale, scale);
        }
        else
        {
            if (transform.position.x>0)
            {
                transform.position += new Vector3(-2, 0) * Time.deltaTime;
            }
            else
            {
                transform.position += new Vector3(2, 0) * Time.deltaTime;
            }

            if (Mathf.Abs(transform.position.x)<2.5f)
            {
                _start = true;
            }
        }
    }
}
