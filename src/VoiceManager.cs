/*
 * Persistent voice player: it loads every AudioClip under Resources/Audio/Voices into a name-keyed
 * dictionary, then plays them on one AudioSource, either one clip at a time or as a timed
 * sequence. Only the first instance survives; later ones destroy themselves in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class VoiceManager : MonoBehaviour {

    public static VoiceManager Instance;
    [HideInInspector]
    public bool IsFinishEffect;
    //音效字典 
    private Dictionary<string, AudioClip> _voiceDictionary;
    //用来播放声音的组件 
    private AudioSource _voiceSource;
    private int _index;

    /// <summary> 
    /// 在精灵未唤醒前进行Loading 
    /// </summary> 
    void Awake()
    {
        // Only the first instance loads clips; the check below then removes any other copy.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            _voiceSource = GetComponent<AudioSource>();
            LoadVoice();
        }

        if (Instance != this)
        {
            Destroy(gameObject);
        }
    }



    private void Start()
    {
        this._voiceSource.playOnAwake = false;
        this._voiceSource.loop = false;
    }

    /// <summary> 
    /// Loading所有音效文件 
    /// </summary> 
    void LoadVoice()
    {
        _voiceDictionary = new Dictionary<string, AudioClip>();
        //读取位于项目Resources/Audio/Voices/文件夹下的音效文件 
        AudioClip[] clips = Resources.LoadAll<AudioClip>("Audio/Voices");
        // Clip names become keys, so two clips with the same name make Add throw.
        foreach (AudioClip c in clips)
        {
            //将其以Key-Value形势进行存储,键为音效名 
            _voiceDictionary.Add(c.name, c);
        }
    }

    /// <summary> 
    /// 播放音效
    /// </summary> 
    /// <param name="voiceName">音效名</param> 
    public AudioClip PlayVoices(string voiceName)
    {
        // Returns the clip so callers can time follow-up work by its length, or null when the name
        // is unknown.
        if (_voiceDictionary.ContainsKey(voiceName))
        {
            this._voiceSource.clip = this._voiceDictionary[voiceName];
            this._voiceSource.Play();
            return this._voiceSource.clip;
        }
        return null;
    }

    public void ChangeVoiceMuteState(bool state)
    {
        this._voiceSource.mute = state;
    }

    /// <summary>
    /// Unlike StopDelayCallVoices, this leaves any running sequence coroutine alive.
    /// </summary>
    public void StopVoice()
    {
        this._voiceSource.Stop();
        this._voiceSource.clip = null;
    }

    /// <summary>
    /// A call with a single string resolves to the other overload, so this one needs two or more
    /// names or an array. Example ["a","b"]: it plays a; after a.length, _index becomes 1 and b
    /// plays; after that, _index 2 ends the run, sets IsFinishEffect and resets through
    /// StopDelayCallVoices. Unknown names are skipped at once.
    /// </summary>
    public void PlayVoices(params string[] voiceNames)
    {
        if(voiceNames == null || voiceNames.Length <= 0)return;

        //刷新等待重复播
        if(_index == 1000){ _index = 0;}

        // _index is shared across calls, so a new call made while a sequence runs continues from
        // the current position.
        if(_index >= voiceNames.Length)
        {
            IsFinishEffect = true;
            StopDelayCallVoices();
            return;
        }

        if (_voiceDictionary.ContainsKey(voiceNames[_index]))
        {
            this._voiceSource.clip = this._voiceDictionary[voiceNames[_index]];
            this._voiceSource.Play();
            IsFinishEffect = false;
            StartCoroutine(DelayCallBack1(this._voiceSource.clip.length , voiceNames));
        }
        else
        {
            //没有这个音效就跳过，让序列照常播完
            _index++;
            PlayVoices(voiceNames);
        }
    }

    IEnumerator DelayCallBack1(float time, string[] voiceNames)
    {
            yield return new WaitForSeconds(time);
            _index++;
            PlayVoices(voiceNames);
    }

    public void StopDelayCallVoices()
    {
        this._voiceSource.Stop();
        this._voiceSource.clip = null;
        // 1000 marks a stopped sequence; the next PlayVoices call resets it to 0 and starts over.
        _index = 1000;
        StopAllCoroutines();
    }

}
