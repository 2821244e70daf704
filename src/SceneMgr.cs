/*
 * Remembers the target scene name and opens the loading scene, which reads SceneName and loads the
 * target asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class SceneMgr : SingletonNormal<SceneMgr>
{
    public string SceneName;

    public void LoadNextScene(string sceneName)
    {
        SceneName = sceneName;
        SceneManager.LoadScene("SceneLoading");

        SingletonMono<WaitToDoSomething>.Instance.StopAllCoroutines();
    }
}
