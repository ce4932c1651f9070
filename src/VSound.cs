/*
 * Plays sounds loaded from Resources/Sounds. Each clip gets its own GameObject with an AudioSource
 * and a VSound, which registers itself in two static lookups, one by clip and one by clip name.
 * Static Play and Tap find or create that object, then start a coroutine that plays the clip and
 * holds a voice until the clip's length has passed. Mute and volume are stored in PlayerPrefs and
 * pushed to every registered source when set, and new sources read them in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VSound : MonoBehaviour {
    private const string RESOURCES_SOUND_PATH = "Sounds";
    private const string PREFS_NAME_MUTE = "soundmute";
    private const string PREFS_NAME_VOLUME = "soundvolume";
    private const string TAP_CLIP_NAME = "Button";
    /// <summary>
    /// Counts the voices playing across all instances; overlapping one-shots are refused once it
    /// reaches 10.
    /// </summary>
    private static int voices = 0;
    /// <summary>
    /// This instance's share of voices, which OnDestroy subtracts because the instance's coroutines
    /// stop with it.
    /// </summary>
    private int ownVoices;

    //свойства скрипта
    private AudioSource source;

    private static Dictionary<AudioClip, VSound> clips = new Dictionary<AudioClip, VSound>();
    private static Dictionary<string, VSound> clipsName = new Dictionary<string, VSound>();

    public static void Tap() {
        Play(TAP_CLIP_NAME);
    }

    public static bool mute {
        // An unset key reads as 0, so sound starts unmuted; volume likewise defaults to 1.
        get { return PlayerPrefs.GetInt(PREFS_NAME_MUTE) == 1 ? true : false; }
        set {
            foreach(KeyValuePair<AudioClip, VSound> pair in clips) {
                pair.Value.source.mute = value;
            }
            PlayerPrefs.SetInt(PREFS_NAME_MUTE, value?1:0);
        }
    }

    public static float volume {
        get { return PlayerPrefs.GetFloat(PREFS_NAME_VOLUME, 1f); }
        set {
            foreach (KeyValuePair<AudioClip, VSound> pair in clips) {
                pair.Value.source.volume = value;
            }
            PlayerPrefs.SetFloat(PREFS_NAME_VOLUME, value);
        }
    }

    public static VSound[] NewRandom(string clipName) {
        AudioClip clip;
        List<VSound> _temp = new List<VSound>();
        int i = 1;
        // Loads clipName1, clipName2 and so on until the first gap. Example: with Roar1, Roar2 and
        // Roar present, the result holds those three with the numbered ones first. The array is
        // empty if no clip exists.
        do {
            clip = Resources.Load<AudioClip>(RESOURCES_SOUND_PATH + "/" + clipName+i);
            if (clip != null) {
                _temp.Add(New(clip));
                i++;
            }
            else {
                break;
            }
        } while (clip != null);
        // The unnumbered clip is loaded from the Sounds folder too.
        clip = Resources.Load<AudioClip>(RESOURCES_SOUND_PATH + "/" + clipName);
        if (clip != null) {
            _temp.Add(New(clip));
        }
        return _temp.ToArray();
    }

    public static void PlayRandom(VSound[] vsounds) {
        // The max is exclusive, so every index drawn is valid, but the array must not be empty.
        int i = UnityEngine.Random.Range(0, vsounds.Length);
        vsounds[i].play();
    }

    private static VSound New(string clipName) {
        AudioClip clip = Resources.Load<AudioClip>(RESOURCES_SOUND_PATH + "/" + clipName);
        return New(clip);
    }
    private static VSound New(AudioClip clip) {
        if (clips.ContainsKey(clip)) {
            return clips[clip];
        }
        GameObject newOb = new GameObject();
        // The AudioSource is added before the VSound because adding the VSound runs its Awake at
        // once, and Awake reads the source's clip to register the new object.
        newOb.AddComponent<AudioSource>().clip = clip;
        newOb.GetComponent<AudioSource>().playOnAwake=false;
        newOb.name = clip.name;
        return newOb.AddComponent<VSound>();
    }

    private void Awake() {
        source = GetComponent<AudioSource>();
        // Dictionary.Add throws if the clip or its name is already registered, and New checks only
        // the clip key.
        clips.Add(source.clip, GetComponent<VSound>());

        source.volume = volume;
        source.mute = mute;

        clipsName.Add(source.clip.name, this);
    }

    private void OnDestroy() {
        // Voices still playing when the object goes (a scene load) are given back.
        voices -= ownVoices;
        clips.Remove(source.clip);
        clipsName.Remove(source.clip.name);
    }

    public static void Play(string clipName) {
        if (clipsName.ContainsKey(clipName)){
            clipsName[clipName].play();
        } else {
            VSound s = VSound.New(clipName);
            s.play();
        }
    }

    public Coroutine play() {
        return StartCoroutine(PlayRoutine());
    }

    public void stop() {
        source.Stop();
    }

    IEnumerator PlayRoutine() {
        if (source.isPlaying) {
            // If the clip is already playing, a one-shot is layered over it only while fewer than
            // 10 voices are counted; otherwise the request is dropped. A stopped source always
            // starts, regardless of the cap.
            if (voices < 10) {
                source.PlayOneShot(source.clip);
                voices++;
            }
            else {
                yield break;
            }            
        }
        else {
            source.Play();
            voices++;
        }
        ownVoices++;
        // The voice stays counted for the clip's full length before it is released.
        yield return new WaitForSeconds(source.clip.length);
        voices--;
        ownVoices--;
    }
}
