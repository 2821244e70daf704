/*
 * Reports whether both the first and the second touch are over a UI object of the current
 * EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public static class CheckClickUIObj
{
    public static bool CheckIsClickUIObj()
    {
        if (Input.touchCount > 1 && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(1).fingerId)) {
            return true;
        } else {
            return false;
        }
    }
}
