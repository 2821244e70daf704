/*
 * Loading screen that loads the scene named in SceneMgr.SceneName asynchronously while an armature
 * animation plays. Activation is held back until the load reaches 0.9 and a counter has then
 * climbed to 100.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DragonBones;

public class SceneLoadingCtrl : MonoBehaviour
{
    [SerializeField]
    private UnityArmatureComponent _bone;
    private AsyncOperation _async;
    private int _curProgress;

    private void Start()
    {
        StartCoroutine(LoadingScene());
        _bone.gameObject.SetActive(true);
    }

    private IEnumerator LoadingScene()
    {
        this.transform.SetAsLastSibling();
        string nextScene = SingletonNormal<SceneMgr>.Instance.SceneName;
        if (string.IsNullOrEmpty(nextScene))
        {
            yield break;
        }
        _async = SceneManager.LoadSceneAsync(nextScene);
        // With activation off, Unity holds the reported progress at 0.9, and the yield below does
        // not complete until activation is allowed.
        _async.allowSceneActivation = false;
        _bone.animation.Play("Jump", -1);
        yield return _async;
    }

    private void Update()
    {
        int progress = 0;
        if (_async.progress < 0.9f)
        {
            progress = (int)_async.progress * 100;
        }
        else
        {
            progress = 100;
            // _curProgress rises by one per frame, so the screen stays up for about 100 frames
            // after loading is ready before the switch is allowed.
            if(_curProgress < progress)
            {
                _curProgress++;
            }
            else
            {
                _async.allowSceneActivation = true;
                _bone.gameObject.SetActive(false);
            }
        }
    }
}
