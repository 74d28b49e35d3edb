/*
 * Keeps one persistent sound manager with a growable pool of effect objects and two background
 * sources. Effects take the first idle pooled source, or a new one when all are busy. They are
 * tagged sfx so the effect toggle can mute only sounds still playing, while new ones read the
 * toggle when they start. Background music fades in after PlayBGM and out after StopBGM, and a
 * second clip can repeat at random gaps until StopBGM cancels it by coroutine name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundMgr : MonoBehaviour
{
    /// <summary>
    /// Static singleton that other scripts call through; it is set by the first instance to wake.
    /// </summary>
    public static SoundMgr instance = null;

    public int numSoundEffect = 15;

    public AudioSource bgmSource;
    public AudioSource additionalBGMSource;
    /// <summary>
    /// Cleared by StopBGM so a RandomBGM run already in progress does not schedule another.
    /// </summary>
    bool playRandomBGMAgain = true;

    bool isBGMOn = true;
    public bool IsBGMOn
    {
        get
        {
            return isBGMOn;
        }
        set
        {
            // Both background sources get 0.6 when on and 0 when off; FadeInBgm later lifts an
            // active track to 0.7.
            if (value)
            {
                bgmSource.volume = 0.6f;
                additionalBGMSource.volume = 0.6f;
            }
            else
            {
                bgmSource.volume = 0f;
                additionalBGMSource.volume = 0f;
            }
            isBGMOn = value;
        }
    }
    bool isSoundEffectOn = true;
    public bool IsSoundEffectOn
    {
        get
        {
            return isSoundEffectOn;
        }
        set
        {
            if (value)
            {
                // Only sources tagged sfx change. Idle ones were reset to none by SoundEffect, and
                // later effects read the flag in PlaySoundEffect.
                for (var i = 0; i < (soundEffectPool.Count); i++)
                {
                    if (soundEffectPool[i].GetComponent<SoundEffect>().soundState.Equals(SoundEffect.SoundState.sfx))
                    {
                        soundEffectPool[i].GetComponent<AudioSource>().volume = 1f;
                    }
                }
            }
            else
            {
                for (var i = 0; i < (soundEffectPool.Count); i++)
                {
                    if (soundEffectPool[i].GetComponent<SoundEffect>().soundState.Equals(SoundEffect.SoundState.sfx))
                    {
                        soundEffectPool[i].GetComponent<AudioSource>().volume = 0f;
                    }
                }
            }
            isSoundEffectOn = value;
        }
    }
    public bool isVibrationOn = true;

    public GameObject soundEffectPrefab;
    public List<GameObject> soundEffectPool;


    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
        Debug.Log(instance.name);
        // Kept across scene loads so the pool and playing music survive scene changes.
        DontDestroyOnLoad(this.gameObject);

        soundEffectPool = new List<GameObject>();
        // Pre-builds numSoundEffect pooled objects, 15 by default.
        for (var i = 1; i <= numSoundEffect; i++)
        {
            var soundEffect = Instantiate<GameObject>(soundEffectPrefab);
            soundEffect.transform.parent = this.transform;
            soundEffectPool.Add(soundEffect);
        }

        // The background source is the AudioSource on this object, replacing any value assigned in
        // the Inspector.
        bgmSource = GetComponent<AudioSource>();
    }

    public AudioSource GetUsableSoundEffectFromPool()
    {
        // Takes the first pooled object whose source is not playing; when there is none, the pool
        // grows by one and keeps that object.
        var usableSoundEffect = soundEffectPool.Where((item) =>
            {
                return !item.GetComponent<AudioSource>().isPlaying;
            }).FirstOrDefault();

        if (usableSoundEffect == null)
        {
            usableSoundEffect = Instantiate<GameObject>(soundEffectPrefab);
            usableSoundEffect.transform.parent = this.transform;
            soundEffectPool.Add(usableSoundEffect);
        }

        return usableSoundEffect.GetComponent<AudioSource>();
    }

    /// <summary>
    /// A call with one clip binds here rather than to the params overload, since C# prefers the
    /// normal form. A null clip plays nothing.
    /// </summary>
    public void PlaySoundEffect(float volume, AudioClip clip)
    {
        if (clip != null)
        {
            var audioSource = GetUsableSoundEffectFromPool();
            audioSource.clip = clip;
            if(IsSoundEffectOn==true)
            {
                audioSource.volume = volume;
            }else
            {
                audioSource.volume = 0;
            }
            audioSource.Play();
            // Tagged after Play so the effect toggle can reach it until it finishes.
            audioSource.GetComponent<SoundEffect>().soundState = SoundEffect.SoundState.sfx;
        }
    }

    /// <summary>
    /// Plays one clip chosen at random from clips; an empty array plays nothing.
    /// </summary>
    public void PlaySoundEffect(float volume, params AudioClip[] clips)
    {
        if(clips.Length != 0)
        {
            // clips[0] == null 인데 싸운드 재생이 되서 강제 반환형식
            var index = UnityEngine.Random.Range(0, clips.Length);
            var audioSource = GetUsableSoundEffectFromPool();
            audioSource.clip = clips[index];
            if (IsSoundEffectOn == true)
            {
                audioSource.volume = volume;
            }
            else
            {
                audioSource.volume = 0;
            }
            audioSource.Play();
            audioSource.GetComponent<SoundEffect>().soundState = SoundEffect.SoundState.sfx;
        }
    }

    public void PlayBGM(AudioClip clip)
    {
        // The string form only stops FadeOutBgm runs started by name, which is how StopBGM starts
        // them, so a new track is not faded out.
        StopCoroutine("FadeOutBgm");

        if (clip != null)
        {
            bgmSource.clip = clip;
            if (IsBGMOn==true)
            {
                bgmSource.volume = 0.6f;
            }else {
                bgmSource.volume = 0.0f;
            }
            bgmSource.Play();
            // FadeInBgm raises the volume from 0.6 to 0.7 by 0.01 a frame, taking about 10 frames.
            StartCoroutine(FadeInBgm(bgmSource));
        }
    }

    public void PlayBGM(AudioClip clip, AudioClip additionalClip)
    {
        StopCoroutine("FadeOutBgm");

        if (clip != null)
        {
            bgmSource.clip = clip;
            if (IsBGMOn == true)
            {
                bgmSource.volume = 0.6f;
            }
            else
            {
                bgmSource.volume = 0.0f;
            }
            bgmSource.Play();
            StartCoroutine(FadeInBgm(bgmSource));
            // Started by name so StopBGM can stop it with StopCoroutine("RandomBGM").
            StartCoroutine("RandomBGM", additionalClip);
        }
    }

    public void StopBGM()
    {
        if (bgmSource.isPlaying)
        {
            // Loses 0.01 volume a frame, so from 0.7 it takes about 70 frames before the source
            // stops.
            StartCoroutine("FadeOutBgm", bgmSource);
        }
        StopCoroutine("RandomBGM");
        playRandomBGMAgain = false;
    }
    
    /// <summary>
    /// Waits 5 to 20 seconds and plays the extra clip once. It then starts itself again by name
    /// unless StopBGM cleared the flag in the meantime.
    /// </summary>
    IEnumerator RandomBGM(AudioClip clip)
    {
        playRandomBGMAgain = true;
        additionalBGMSource.clip = clip;
        yield return new WaitForSeconds(UnityEngine.Random.Range(5f, 20f));
        additionalBGMSource.Play();
        if (playRandomBGMAgain)
        {
            StartCoroutine("RandomBGM", clip);
        }
    }

    IEnumerator FadeInBgm(AudioSource audioSource)
    {
        float maxVolume = 0.7f;
        // With music off the target is 0, so the loop is skipped and the volume is set to 0.
        if (!IsBGMOn)
            maxVolume = 0;
        while (audioSource.volume < maxVolume)
        {
            audioSource.volume += 0.01f;
            yield return null;
        }
        audioSource.volume = maxVolume;
    }

    IEnumerator FadeOutBgm(AudioSource audioSource)
    {
        while (audioSource.volume > 0)
        {
            audioSource.volume -= 0.01f;
            yield return null;
        }
        audioSource.Stop();
    }

    /// <summary>
    /// Stops every pooled effect and both background sources at once, without fading.
    /// </summary>
    public void StopAllSound()
    {
        for(int i = 0;i< soundEffectPool.Count; i++)
        {
            soundEffectPool[i].GetComponent<AudioSource>().Stop();
        }
        bgmSource.Stop();
        additionalBGMSource.Stop();
    }

    public void Vibrate()
    {
        // Vibration respects the isVibrationOn setting.
        if (isVibrationOn)
        {
            Handheld.Vibrate();
        }
    }
}
