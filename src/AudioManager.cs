/*
 * Plays music, sound effects and voice clips by name, loading each clip from Resources on first
 * use and caching it, with three mute switches saved as volumes in PlayerPrefs. One persistent
 * GameObject carries the music. Effects and voices each use a pool of persistent AudioSource
 * objects, where an inactive object counts as free. Play calls start at the saved volume, and mute
 * and recover also rewrite the volume of live sources. Only the first manager survives Awake, and
 * it is kept across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Single music carrier, created on the first successful PlayBGM and reused after that; it
    /// stays null until then, which is why the mute and recover methods check it.
    /// </summary>
    private GameObject objBGM;

    private bool muteBGM = false;
    private bool muteEffect = false;
    private bool muteVoice = false;
    /// <summary>
    /// When set, voice is muted in Awake, and every voice toggle ends muted again.
    /// </summary>
    public bool muteVoiceForever = false;

    /// <summary>
    /// Cache of loaded clips keyed by the bare name given to the play methods and shared by all
    /// three folders, so a name first loaded as music is reused as that same clip by PlayEffect or
    /// PlayVoice.
    /// </summary>
    private Dictionary<string, AudioClip> dicAudio = new Dictionary<string, AudioClip>();
    /// <summary>
    /// An entry whose GameObject is inactive is free for the next play call.
    /// </summary>
    private List<AudioData> listEffectPool = new List<AudioData>();
    private List<AudioData> listVoicePool = new List<AudioData>();
    /// <summary>
    /// The free timer last started for each pooled source; a stop ends it, so that it can't free
    /// the source after a later play has taken it.
    /// </summary>
    private Dictionary<GameObject, Coroutine> dicTimer = new Dictionary<GameObject, Coroutine>();

    private float defaultBGMVolume = 0.4f;
    private float defaultEffectVolume = 1.0f;
    private float defaultVoiceVolume = 1.0f;


    private void Awake()
    {
        // Keeps only the singleton's own object; a second manager placed in a later scene destroys
        // itself here.
        if (Instance.gameObject != this.gameObject)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);

        if(!PlayerPrefs.HasKey("BGMVolume")) {
            PlayerPrefs.SetFloat("BGMVolume", defaultBGMVolume);
        }
        // Mute state comes from the saved volume: only a value equal to the default reads as
        // unmuted, so a saved 0, or any other value, reads as muted.
        this.muteBGM = PlayerPrefs.GetFloat("BGMVolume") == defaultBGMVolume ? false : true;
        if(!PlayerPrefs.HasKey("EffectVolume")) {
            PlayerPrefs.SetFloat("EffectVolume", defaultEffectVolume);
        }
        this.muteEffect = PlayerPrefs.GetFloat("EffectVolume") == defaultEffectVolume ? false : true;
        if(!PlayerPrefs.HasKey("VoiceVolume")) {
            PlayerPrefs.SetFloat("VoiceVolume", defaultVoiceVolume);
        }
        this.muteVoice = PlayerPrefs.GetFloat("VoiceVolume") == defaultVoiceVolume ? false : true;
        if(muteVoiceForever) MuteVoice();
    }

    public bool IsMuteBGM()
    {
        return muteBGM;
    }
    public bool IsMuteEffect()
    {
        return muteEffect;
    }
    public bool IsMuteVoice()
    {
        return muteVoice;
    }

    public void OnClickBGM() {
        if(muteBGM) {
            RecoverBGM();
        } else {
            MuteBGM();
        }
    }
    public void OnClickEffect() {
        if(muteEffect) {
            RecoverEffect();
        } else {
            MuteEffect();
        }
    }
    public void OnClickVoice() {
        if(muteVoice) {
            RecoverVoice();
        } else {
            MuteVoice();
        }
        if(muteVoiceForever) MuteVoice();
    }

    public void MuteBGM()
    {
        if(muteBGM) return;
        muteBGM = true;
        if (objBGM != null) {
            objBGM.GetComponent<AudioSource>().volume = 0;
        }
        // Awake reads this saved 0 back as muted on the next launch, and later play calls start at
        // it.
        PlayerPrefs.SetFloat("BGMVolume", 0);
    }
    public void MuteEffect()
    {
        if(muteEffect) return;
        muteEffect = true;
        // Covers sounds already playing; later plays read the saved 0 from PlayerPrefs.
        foreach(AudioData data in listEffectPool) {
            data.audio.volume = 0;
        }
        PlayerPrefs.SetFloat("EffectVolume", 0);
    }
    public void MuteVoice()
    {
        if(muteVoice) return;
        muteVoice = true;
        foreach(AudioData data in listVoicePool) {
            data.audio.volume = 0;
        }
        PlayerPrefs.SetFloat("VoiceVolume", 0);
    }
    public void RecoverBGM()
    {
        muteBGM = false;
        if (objBGM != null) {
            objBGM.GetComponent<AudioSource>().volume = defaultBGMVolume;
        }
        PlayerPrefs.SetFloat("BGMVolume", defaultBGMVolume);
    }
    public void RecoverEffect()
    {
        muteEffect = false;
        foreach(AudioData data in listEffectPool) {
            data.audio.volume = defaultEffectVolume;
        }
        PlayerPrefs.SetFloat("EffectVolume", defaultEffectVolume);
    }
    public void RecoverVoice()
    {
        muteVoice = false;
        foreach(AudioData data in listVoicePool) {
            data.audio.volume = defaultVoiceVolume;
        }
        PlayerPrefs.SetFloat("VoiceVolume", defaultVoiceVolume);
    }

    /// <summary>
    /// Swaps the clip on the one carrier, loops it and starts at the saved BGM volume. On a cache
    /// miss the clip is loaded from Audio/BGM, and the method calls itself once, which now hits the
    /// cache. It returns null and logs when the clip is missing.
    /// </summary>
    public AudioSource PlayBGM(string bgmName)
    {
        AudioClip ac;
        if (dicAudio.TryGetValue(bgmName,out ac))
        {
            //得到BGM对象（如果没有加载的话，就加载）
            if (objBGM==null)
            {
                objBGM = new GameObject();
                objBGM.AddComponent<AudioSource>();
            }
            objBGM.name = bgmName;
            AudioSource audioS = objBGM.GetComponent<AudioSource>();
            //设置内容
            audioS.clip = ac;
            audioS.loop = true;
            audioS.playOnAwake = false;
            audioS.volume = PlayerPrefs.GetFloat("BGMVolume");
            audioS.Play();
            DontDestroyOnLoad(objBGM);
            Debug.Log(ac.name);
            return audioS;
        }
        else
        {
            //在缓存中没有找到这个AudioClip
            ac = Resources.Load<AudioClip>("Audio/BGM/" + bgmName);
            if (ac!=null)
            {
                dicAudio.Add(bgmName,ac);
                return PlayBGM(bgmName);//j取出来能用了，就在递归一次
            }
            else
            {
                Debug.Log("找不到音频文件" + bgmName);
            }
        }
        return null;
    }

    /// <summary>
    /// Matches by GameObject name, which the play methods set to the clip's asset name rather than
    /// the requested key, and stops only the first match. Deactivating returns the source to the
    /// pool.
    /// </summary>
    public bool StopEffect(string effectName)
    {
        foreach(AudioData data in listEffectPool) {
            if(data.obj.name == effectName) {
                data.audio.Stop();
                Coroutine timer;
                if(dicTimer.TryGetValue(data.obj, out timer)) StopCoroutine(timer);
                data.obj.SetActive(false);
                return true;
            }
        }
        return false;
    }

    public void StopAllEffectAndVoice() {
        int i = listEffectPool.Count;
        // Walks both pools backwards and deactivates every entry, playing or not, so all sources
        // become free and no timer is left to free them again.
        StopAllCoroutines();
        while(--i >= 0) {
            listEffectPool[i].audio.Stop();
            listEffectPool[i].obj.SetActive(false);
        }
        i = listVoicePool.Count;
        while(--i >= 0) {
            listVoicePool[i].audio.Stop();
            listVoicePool[i].obj.SetActive(false);
        }
    }

    /// <summary>
    /// PlayEffect
    /// </summary>
    public AudioSource PlayEffect(string effectName, bool loop = false)
    {
        // A cached clip goes to the first free pooled source, or else to a new persistent source
        // added to the pool. For example, with two effects still sounding and none free, a third
        // call grows the pool to three.
        if(string.IsNullOrEmpty(effectName)) {
            return null;
        }
        AudioClip ac;
        //找到并加载资源
        if (dicAudio.TryGetValue(effectName, out ac))
        {
            bool played = false;
            //在AudioSource池中找一个没有使用的AudioSource
            foreach(AudioData data in listEffectPool) {
                // AudioData is a struct, so data is a copy, but its fields point to the pooled
                // GameObject and AudioSource, so these changes reach the entry.
                if(!data.obj.activeSelf) {
                    data.obj.SetActive(true);
                    data.obj.name = ac.name;
                    data.audio.clip = ac;
                    data.audio.playOnAwake = false;
                    data.audio.volume = PlayerPrefs.GetFloat("EffectVolume");
                    data.audio.loop = loop;
                    data.audio.Play();
                    // Non-looping sounds free themselves after the clip's length; looping ones
                    // stay active until StopEffect or StopAllEffectAndVoice.
                    if(!loop) {
                        dicTimer[data.obj] = StartCoroutine(InitEffectAudio(ac.length, data));
                    }
                    played = true;
                    return data.audio;
                }
            }
            if(!played) {
                //如果AudioSource池中没有空余，则加入一个新的
                AudioData data = new AudioData();
                data.obj = new GameObject(ac.name);
                data.audio = data.obj.AddComponent<AudioSource>();
                data.audio.clip = ac;
                data.audio.playOnAwake = false;
                data.audio.loop = loop;
                data.audio.volume = PlayerPrefs.GetFloat("EffectVolume");
                data.audio.Play();
                listEffectPool.Add(data);
                if(!loop) {
                    dicTimer[data.obj] = StartCoroutine(InitEffectAudio(ac.length, data));
                }
                played = true;
                DontDestroyOnLoad(data.obj);
                return data.audio;
            }
        }
        else
        {
            // On a cache miss the clip is loaded from Audio/Effect, then the call retries once
            // with the same loop flag.
            ac = Resources.Load<AudioClip>("Audio/Effect/" + effectName);
            if (ac!=null)
            {
                dicAudio.Add(effectName, ac);
                return PlayEffect(effectName, loop);
            }
            else
            {
                Debug.Log("找不到音频文件" + effectName);
            }
        }
        return null;
    }

    /// <summary>
    /// PlayVoice
    /// </summary>
    public AudioSource PlayVoice(string voiceName)
    {
        // Same pooling as PlayEffect but on the voice pool and never looping, so every voice
        // source frees itself after its clip; cache misses load from Audio/Voice.
        AudioClip ac;
        //找到并加载资源
        if (dicAudio.TryGetValue(voiceName, out ac))
        {
            bool playAc = false;
            Debug.Log(ac.name);
            //在AudioSource池中找一个没有使用的AudioSource
            foreach(AudioData data in listVoicePool) {
                if(!data.obj.activeSelf) {
                    data.obj.SetActive(true);
                    data.obj.name = ac.name;
                    data.audio.clip = ac;
                    data.audio.playOnAwake = false;
                    data.audio.volume = PlayerPrefs.GetFloat("VoiceVolume");
                    data.audio.loop = false;
                    data.audio.Play();
                    dicTimer[data.obj] = StartCoroutine(InitEffectAudio(ac.length, data));
                    playAc = true;
                    return data.audio;
                }
            }
            if(!playAc) {
                //如果AudioSource池中没有空余，则加入一个新的
                AudioData data = new AudioData();
                data.obj = new GameObject(ac.name);
                data.audio = data.obj.AddComponent<AudioSource>();
                data.audio.clip = ac;
                data.audio.playOnAwake = false;
                data.audio.loop = false;
                data.audio.volume = PlayerPrefs.GetFloat("VoiceVolume");
                data.audio.Play();
                listVoicePool.Add(data);
                dicTimer[data.obj] = StartCoroutine(InitEffectAudio(ac.length, data));
                playAc = true;
                DontDestroyOnLoad(data.obj);
                return data.audio;
            }
        }
        else
        {
            ac = Resources.Load<AudioClip>("Audio/Voice/" + voiceName);
            if (ac!=null)
            {
                dicAudio.Add(voiceName, ac);
                return PlayVoice(voiceName);
            }
            else
            {
                Debug.Log("找不到音频文件" + voiceName);
            }
        }
        return null;
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so a time scale of 0 delays freeing the source;
    /// deactivation is what marks the entry reusable.
    /// </summary>
    private IEnumerator InitEffectAudio(float seconds, AudioData effectAudio)
    {
        yield return new WaitForSeconds(seconds);
        effectAudio.obj.SetActive(false);
    }

    public struct AudioData {
        public GameObject obj;
        public AudioSource audio;
    }
}
