/*
 * Plays music, ambient sound and one-shot effects on three AudioSources and survives scene loads.
 * On each scene load it maps the build index to a SceneType and fades each looping source over to
 * that scene's clip; ChangeMusic and ChangeEnvironment do the same for an EventType such as a boss
 * fight. Every fade runs through Switch, which keeps at most one fade per source. Effects go to
 * the separate SFX source through PlayOneShot, so they overlap each other and never interrupt the
 * music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ManagerSound : MonoBehaviour
{
    [Header("References - AudioSources")]
    public AudioSource audioSourceMusic;
    public AudioSource audioSourceEnviorment;
    public AudioSource audioSourceSFX;

    [Header("References - AudioClips")]
    public AudioClip defaultMusicClip;
    public AudioClip defaultEnviormentClip;
    public AudioClip[] clipMusic;
    public AudioClip[] clipEnviorment;
    [SerializeField] private AudioClip clipClick;
    [SerializeField] private AudioClip clipDodge;

    private Dictionary<SceneType, AudioClip> musicClips;
    private Dictionary<SceneType, AudioClip> environmentClips;

    private Dictionary<EventType, AudioClip> eventMusicClips;
    private Dictionary<EventType, AudioClip> eventEnvironmentClips;
    private readonly Dictionary<AudioSource, Coroutine> switching = new Dictionary<AudioSource, Coroutine>();

    private static ManagerSound instance;

    public static ManagerSound Instance { get { return instance; } }

    /// <summary>
    /// A duplicate destroys itself before subscribing, so only the surviving instance receives
    /// sceneLoaded; OnDestroy removes the handler.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        SceneManager.sceneLoaded += OnSceneLoaded;
        InitializeClips();
        // Defaults start only on sources without a clip, so a clip set in the inspector is kept.
        PlayDefaultClips();
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// clipMusic and clipEnviorment need at least 5 entries each, or this throws on startup.
    /// </summary>
    private void InitializeClips()
    {
        // Index 3 of each array is kept for the boss fight, so the loading scene uses index 4.
        musicClips = new Dictionary<SceneType, AudioClip>
        {
            { SceneType.MainMenu, clipMusic[0] },
            { SceneType.Camping, clipMusic[1] },
            { SceneType.SampleScene, clipMusic[2] },
            { SceneType.LoadingScene, clipMusic[4] },
        };

        environmentClips = new Dictionary<SceneType, AudioClip>
        {
            { SceneType.MainMenu, clipEnviorment[0] },
            { SceneType.Camping, clipEnviorment[1] },
            { SceneType.SampleScene, clipEnviorment[2] },
            { SceneType.LoadingScene, clipEnviorment[4] },
        };

        eventMusicClips = new Dictionary<EventType, AudioClip>
        {
            { EventType.BossFight, clipMusic[3] },            
        };

        eventEnvironmentClips = new Dictionary<EventType, AudioClip>
        {
            { EventType.BossFight, clipEnviorment[3] },            
        };
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneType sceneType = GetSceneType(scene.buildIndex);
        PlaySceneClips(sceneType);
    }

    /// <summary>
    /// Build indices 0 to 2 name their own scenes; 3 and any other index fall back to LoadingScene.
    /// </summary>
    private SceneType GetSceneType(int buildIndex)
    {
        switch (buildIndex)
        {
            case 0: return SceneType.MainMenu;
            case 1: return SceneType.Camping;
            case 2: return SceneType.SampleScene;
            case 3: return SceneType.LoadingScene;
            default: return SceneType.LoadingScene;
        }
    }

    public void PlayDefaultClips()
    {
        if (audioSourceMusic.clip == null)
        {
            audioSourceMusic.clip = defaultMusicClip;
            audioSourceMusic.Play();
        }

        if (audioSourceEnviorment.clip == null)
        {
            audioSourceEnviorment.clip = defaultEnviormentClip;
            audioSourceEnviorment.Play();
        }
    }

    private void PlaySceneClips(SceneType sceneType)
    {
        // A SceneType without an entry leaves that source playing whatever it had.
        if (musicClips.ContainsKey(sceneType))
        {
            Switch(audioSourceMusic, musicClips[sceneType]);
        }

        if (environmentClips.ContainsKey(sceneType))
        {
            Switch(audioSourceEnviorment, environmentClips[sceneType]);
        }
    }

    /// <summary>
    /// A newer switch on the same source stops the one still fading, so the clip asked for last is
    /// the one that plays, as when a boss starts right after its scene loads.
    /// </summary>
    private void Switch(AudioSource audioSource, AudioClip newClip)
    {
        if (switching.TryGetValue(audioSource, out Coroutine running)) StopCoroutine(running);
        // The new coroutine is stored per source so the next Switch on that source can find and
        // stop it.
        switching[audioSource] = StartCoroutine(SwitchClip(audioSource, newClip));
    }

    private IEnumerator SwitchClip(AudioSource audioSource, AudioClip newClip)
    {
        if (audioSource.isPlaying)
        {
            // Volume drops by one per second of frame time, so a full-volume fade takes about a
            // second; a fade stopped midway leaves the volume low, and the next fade goes on from
            // there.
            while (audioSource.volume > 0.01f)
            {
                audioSource.volume -= Time.deltaTime;
                yield return null;
            }
            audioSource.Stop();
            // Volume is restored before the new clip starts so it plays at full level; a source
            // that was not playing skips the fade and starts the new clip at once.
            audioSource.volume = 1f;
        }

        audioSource.clip = newClip;
        audioSource.Play();
    }

    public void ChangeMusic(EventType eventType)
    {
        // Events without a clip are ignored.
        if (eventMusicClips.ContainsKey(eventType))
        {
            Switch(audioSourceMusic, eventMusicClips[eventType]);
        }
    }

    public void ChangeEnvironment(EventType eventType)
    {
        if (eventEnvironmentClips.ContainsKey(eventType))
        {
            Switch(audioSourceEnviorment, eventEnvironmentClips[eventType]);
        }
    }

    /// <summary>
    /// PlayOneShot plays on top of whatever the SFX source is already playing and leaves its clip
    /// unchanged.
    /// </summary>
    public void PlayAudioAttack(AudioClip clip) { audioSourceSFX.PlayOneShot(clip); }
    public void PlayAudioDie(AudioClip clip) { audioSourceSFX.PlayOneShot(clip); }
    public void PlayAudioHit(AudioClip clip) { audioSourceSFX.PlayOneShot(clip); }
    public void PlayAudioSFX(AudioClip clip) { audioSourceSFX.PlayOneShot(clip); }
    public void PlayAudioClick() { audioSourceSFX.PlayOneShot(clipClick); }
    public void PlayAudioDodge() { audioSourceSFX.PlayOneShot(clipDodge); }
}
