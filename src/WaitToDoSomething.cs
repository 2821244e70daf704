/*
 * Runs a callback after a delay in seconds, on one shared coroutine host created by SingletonMono
 * that survives scene loads; a null callback is skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitToDoSomething:SingletonMono<WaitToDoSomething> {
    public void WaitForTimeToDo(float time, System.Action del)
    {
        StartCoroutine(WaitForTime(time, del));
    }

    IEnumerator WaitForTime(float time, System.Action del)
    {
        Debug.Log("等待"+ time + "秒");
        yield return new WaitForSeconds(time);
        if (del != null)
        {
            del();
        }
    }
}
