/*
 * Lets the player drag from one garbage item across others of the same GbType, joining them with
 * one shared line. Each matching item under the pointer is disabled, shrunk, sparked and added to
 * the line, while a cloned line follows the pointer. Reaching _itemMaxCount flies the linked items
 * to Target, destroys them and broadcasts "FinishOne" with GbType. Releasing earlier restores
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SelectGarbage : MonoBehaviour {

    public LayerMask GridMask;
    public int GbType;
    [SerializeField]
    private int _itemMaxCount;

    private int _itemCount;
    public Vector3 Target;
    LineRenderer _line;
    LineRenderer _mouseline;
    GameObject _item;
    /// <summary>
    /// Number of points in the shared line; point 0 is the drag start.
    /// </summary>
    int _poscount = 1;
    private List<GameObject> _itemList = new List<GameObject>();

	// Use this for initialization
	void Start ()
    {
        // One scene object named Line is shared by every item.
        _line = GameObject.Find("Line").GetComponent<LineRenderer>();
    }
	
	public int GetGbType ()
    {
		return GbType;
	}

    void OnMouseDown()
    {
        if (CheckClickUIObj.CheckIsClickUIObj())
            return;

        var start = this.transform.position;
        start.z = 0;
        _line.positionCount = 1;
        _line.SetPosition(0, start);
        _line.material.DOFade(0.7f, 0.5f);
        // The clone becomes the pointer segment. Parenting it under Line lets ResetState destroy
        // it along with Line's other children.
        _mouseline = Instantiate(_line);
        _mouseline.transform.parent = _line.transform;
    }
    
    void OnMouseDrag()
    {
        if (CheckClickUIObj.CheckIsClickUIObj())
            return;

        // Once the count is reached, further dragging is ignored until release zeroes _itemCount.
        if (_itemCount >= _itemMaxCount)
            return;

        Vector2 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The pointer segment moves only after one item is linked, since _item starts null.
        if (_item != null)
        {
            _mouseline.SetPosition(1, clickPos);
        }

        Collider2D hit = Physics2D.OverlapPoint(clickPos, GridMask);
        if (hit == null)
            return;

        // Only matching GbType links, and disabling the hit collider stops the same item from
        // linking twice. Example: with _itemMaxCount 3, the third match schedules SelectAllItem
        // 0.15 s later.
        if (GbType == hit.gameObject.GetComponent<SelectGarbage>().GetGbType())
        {           
            _item = hit.gameObject;
            _item.GetComponent<Collider2D>().enabled = false;
            _item.transform.DOScale(0.7f, 0.3f);

            _item.GetComponentInChildren<ParticleSystem>().Play();

            _poscount++;
            _line.positionCount = _poscount;
            var lineTarget = hit.transform.position;
            lineTarget.z = 0;
            _line.SetPosition(_poscount - 1, lineTarget);

            _mouseline.positionCount = 2;
            _mouseline.SetPosition(0, _item.transform.position);
            _mouseline.SetPosition(1, clickPos);

            _itemList.Add(_item);
            
            _itemCount++;
            Singleton<AudioManager>.Instance.PlayEffect("按钮", false);

            if (_itemCount >= _itemMaxCount)
            {
                SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.15f, () =>
                {
                    SelectAllItem();
                });
            }
        }
    }

    void OnMouseUp()
    {
        FingerUp();
    }

    void SelectAllItem()
    {
        Singleton<AudioManager>.Instance.PlayEffect("openChest", false);
        switch (GbType)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
            default:
                break;
        }

        // Items fly to Target in 1 s and shrink over 1.5 s, and their first child is destroyed at
        // once. The items themselves are destroyed after 1 s.
        for (int i = 0; i < _itemList.Count; i++)
        {
            _itemList[i].GetComponent<BoxCollider2D>().enabled = false;
            _itemList[i].transform.DOMove(Target, 1, false);
            _itemList[i].transform.DOScale(0, 1.5f);
            Destroy(_itemList[i].transform.GetChild(0).gameObject);
        }
        ResetState();

        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(1, () =>
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                Destroy(_itemList[i].gameObject);
            }
            _itemList.Clear();
            Debug.Log("完成一类");
        });

        // Sent immediately, before the delayed destroy runs.
        MessageCenter.DispatchMessage("FinishOne", new MessageEntity(null, GbType));
    }

    void FingerUp()
    {
        ResetState();
        // On an early release, linked items get their colliders back, scale back and clear their
        // particles. After a full link the list is kept for SelectAllItem's delayed cleanup, and
        // _itemCount is zeroed either way.
        if (_itemCount < _itemMaxCount)
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                _itemList[i].GetComponent<Collider2D>().enabled = true;
                _itemList[i].transform.DOScale(0.5f, 0.5f);

                _itemList[i].GetComponentInChildren<ParticleSystem>().Clear();
                Debug.Log(_itemList[i].GetComponentInChildren<ParticleSystem>());
            }
            _itemList.Clear();
        }
        _itemCount = 0;
    }

    void ResetState()
    {
        // Destroys every child of Line, including the pointer clones, then fades the line and
        // restarts the point count.
        for (int i = 0; i < _line.transform.childCount; i++)
        {
            Destroy(_line.transform.GetChild(i).gameObject);
        }
        _poscount = 1;
        _line.material.DOFade(0, 0.5f);
        _item = null;
    }
}
