/*
 * Reports whether the touches that are down (the first, and the second when there are two) are over
 * a UI object of the current EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public static class CheckClickUIObj
{
    public static bool CheckIsClickUIObj()
    {
        if (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && (Input.touchCount == 1 || EventSystem.current.IsPointerOverGameObject(Input.GetTouch(1).fingerId))) {
            return true;
        } else {
            return false;
        }
    }
}
