/*
 * Wires three buttons in Start so that each one plays the button sound and then asks the scene
 * manager to load its own mini-game scene by name.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMiniGameMgr : MonoBehaviour {
    [SerializeField]
    private Button _btnGame1;
    [SerializeField]
    private Button _btnGame2;
    [SerializeField]
    private Button _btnGame3;

	// Use this for initialization
	void Start () {
        // Each listener is added once in Start and never removed, so disabling and re-enabling the
        // object still leaves one listener per button.
        _btnGame1.onClick.AddListener (() => {
            Singleton<AudioManager>.Instance.PlayEffect ("按钮", false);
            SingletonNormal<SceneMgr>.Instance.LoadNextScene ("忍者小游戏");
        });

        _btnGame2.onClick.AddListener (() => {
            Singleton<AudioManager>.Instance.PlayEffect ("按钮", false);
            SingletonNormal<SceneMgr>.Instance.LoadNextScene ("药丸小游戏");
        });

        _btnGame3.onClick.AddListener (() => {
            Singleton<AudioManager>.Instance.PlayEffect ("按钮", false);
            SingletonNormal<SceneMgr>.Instance.LoadNextScene ("miniStopCarSmallGame");
        });
    }
}
