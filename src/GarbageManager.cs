/*
 * Counts "FinishOne" messages for the sorting level, each counted two seconds after it arrives.
 * Counts 3 and 6 swap to the next level group. Count 9 stores Level1 as 1 and requests the
 * game-over animation two seconds later.
 */
using UnityEngine;

public class GarbageManager : MonoBehaviour
{

    [SerializeField]
    private GameObject[] _levels;

    private int _count;

    void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
    }

    void OnFinishOne(MessageEntity msgEntity)
    {
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () =>
        {
            _count++;
            // Counts other than 3, 6 and 9 change nothing.
            if (_count == 3)
            {
                _levels[0].SetActive(false);
                _levels[1].SetActive(true);
            }
            else if (_count == 6)
            {
                _levels[1].SetActive(false);
                _levels[2].SetActive(true);
            }
            else if (_count == 9)
            {
                Debug.Log("完成垃圾分类");
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, () =>
                {
                    MessageCenter.DispatchMessage("PLAY_GAMEOVER_ANIM", null);
                });
                PlayerPrefs.SetInt("Level1", 1);
            }
        });
    }
}
