/*
 * Plays sound effects and background music for the whole game from one persistent instance.
 * Effects come from a pool of AudioSources that Update reclaims when they stop. Music uses two
 * sources, so PlayMusic can crossfade and then swap them when the fade ends. When music stops,
 * Update either restarts it, or clears it and raises OnMusicFinished; after a random wait of 30 to
 * 60 seconds it picks a new song. Other scripts drive it through EventManager events for sounds,
 * queued sounds, music transitions and pause state, and the sliders write volumes back into
 * SettingsManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;
    public bool LoopMusic;

    public List<SoundFile> soundFiles = new List<SoundFile>();
    public List<SoundFile> musicFiles = new List<SoundFile>();
    /// <summary>
    /// Sources currently playing an effect; Update moves each one back to unusedSources once it
    /// stops and clears its CurrentFile.
    /// </summary>
    private List<SoundSource> usedSources = new List<SoundSource>();
    /// <summary>
    /// Free sources. Awake starts the list with five, and PlaySound adds more when none are free.
    /// </summary>
    private List<SoundSource> unusedSources = new List<SoundSource>();
    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider soundSlider;
    /// <summary>
    /// Name of the effect played as a preview whenever the sound volume changes after startup.
    /// </summary>
    [SerializeField] private string PlayOnSoundVolumeChange;
    /// <summary>
    /// Effect names waiting to play, with at most one entry per name; Update plays one per frame
    /// while the game is not paused.
    /// </summary>
    private List<string> QueuedSounds = new List<string>();

    /// <summary>
    /// musicSource is the audible track. newMusicSource is the one PlayMusic fades in, and it
    /// becomes musicSource when the fade completes.
    /// </summary>
    private SoundSource musicSource;
    private SoundSource newMusicSource;
    private float fadeTime;
    private float fadeElapsed;

    private bool fadeIn;
    private SoundFile nextSong;
    /// <summary>
    /// delayTime is the random wait drawn when music goes silent; delaying stays true while
    /// delayElapsed counts up to it.
    /// </summary>
    private float delayTime;
    private float delayElapsed;
    private bool delaying;

    /// <summary>
    /// destVolume is the target volume of the incoming track; srcVolume is the volume the outgoing
    /// track fades down from.
    /// </summary>
    private float destVolume;
    private float srcVolume;
    /// <summary>
    /// Stays true until Start has set the sliders, so any SetSoundVolume call in that window skips
    /// the preview sound.
    /// </summary>
    private bool isStarting = true;
    /// <summary>
    /// DisableMovement sets this and EnableMovement clears it; while it is set, queued sounds wait
    /// instead of playing.
    /// </summary>
    private bool gamePaused;

    public delegate void MusicFinished();
    /// <summary>
    /// Raised only when a non-looping track ends while LoopMusic is off.
    /// </summary>
    public static MusicFinished OnMusicFinished;

    public static SoundManager Instance
    {
        get { return _instance; }
    }

    public float SoundVolume
    {
        get { return SettingsManager.SoundVolume; }
    }

    public float MusicVolume
    {
        get { return SettingsManager.MusicVolume; }
    }

    private void Awake()
    {
        // A second manager destroys its own object and disables itself, so only the first instance
        // handles events and owns the sources.
        if (_instance != null)
        {
            Destroy(gameObject);
            enabled = false;
            return;
        }

        _instance = this;

        // Two separate AudioSources let the old and the new track play at the same time during a
        // crossfade.
        musicSource = new SoundSource();
        musicSource.Source = gameObject.AddComponent<AudioSource>();

        newMusicSource = new SoundSource();
        newMusicSource.Source = gameObject.AddComponent<AudioSource>();

        for (int i = 0; i < 5; i++)
        {
            var newSource = new SoundSource();
            newSource.CurrentFile = null;
            newSource.Source = gameObject.AddComponent<AudioSource>();
            unusedSources.Add(newSource);
        }
    }

    private void Start()
    {
        DontDestroyOnLoad(this);
        // The title track starts without a fade and with looping off, so any repeat comes from the
        // LoopMusic check in Update.
        PlayMusic("Title", false);
        
        if (musicSlider != null)
        {
            musicSlider.value = MusicVolume;
        }

        if (soundSlider != null)
        {
            soundSlider.value = SoundVolume;
        }

        isStarting = false;
        EventManager.AddListener("PlaySound", SoundPlay);
        EventManager.AddListener("QueueSound", QueueSound);
        EventManager.AddListener("MusicTransition", MusicTransition);
        EventManager.AddListener("DisableMovement", PauseGame);
        EventManager.AddListener("EnableMovement", UnpauseGame);
    }

    private bool MusicTransition(GameEventArgs args)
    {
        string file = (string) args.Data;
        // Transitions requested by event always crossfade over three seconds.
        PlayMusic(file, true, 3f);
        
        return false;
    }

    private bool SoundPlay(GameEventArgs args)
    {
        string file = (string) args.Data;
        
        PlaySound(file);
        
        return false;
    }
    
    private bool QueueSound(GameEventArgs args)
    {
        string file = (string) args.Data;

        // A name that is already waiting is not queued again, so repeated requests in one span
        // play only once.
        if (!QueuedSounds.Contains(file))
        {
            QueuedSounds.Add(file);
        }
        
        return false;
    }

    private bool PauseGame(GameEventArgs args)
    {
        gamePaused = true;
        return false;
    }
    
    private bool UnpauseGame(GameEventArgs args)
    {
        gamePaused = false;
        return false;
    }

    public void Update()
    {
        // Iterates backwards so that RemoveAt cannot shift an unvisited entry into the current
        // index.
        for (int i = usedSources.Count - 1; i >= 0; i-- )
        {
            if (!usedSources[i].Source.isPlaying)
            {
                usedSources[i].CurrentFile = null;
                unusedSources.Add(usedSources[i]);
                usedSources.RemoveAt(i);
            }
        }

        // CurrentFile stays set after a non-looping track ends, which is how a finished track is
        // told apart from no music at all. Clearing it stops this branch, and the event, from
        // firing again.
        if (!musicSource.Source.isPlaying && musicSource.CurrentFile != null)
        {
            if (LoopMusic)
            {
                musicSource.Source.Play();
            }
            else
            {
                musicSource.CurrentFile = null;
                OnMusicFinished?.Invoke();
            }
        }

        if (fadeIn)
        {
            fadeElapsed += Time.deltaTime;
            // Both volumes follow the same clamped ratio. For example, with fadeTime 3 and 1.5
            // seconds elapsed, the new track is at half of destVolume and the old one at half of
            // srcVolume.
            newMusicSource.Source.volume = Mathf.Lerp(0.0f, destVolume, Mathf.Clamp01(fadeElapsed/fadeTime));
            musicSource.Source.volume = Mathf.Lerp(srcVolume, 0.0f, Mathf.Clamp01(fadeElapsed/fadeTime));

            // Once past fadeTime, the old track stops and the sources swap, so musicSource again
            // names the audible track and the other source is free for the next fade.
            if (fadeElapsed > fadeTime)
            {
                fadeIn = false;
                musicSource.Source.Stop();
                var newest = newMusicSource;
                newMusicSource = musicSource;
                musicSource = newest;
            }
        }

        // A new random wait starts whenever musicSource is silent, no crossfade is bringing in a
        // track and no wait is running; when the wait elapses, ChooseSong crossfades in a random
        // song.
        if (!delaying && !musicSource.Source.isPlaying && !fadeIn)
        {
            delayElapsed = 0.0f;
            delayTime = UnityEngine.Random.Range(30.0f, 60.0f);
            delaying = true;
        }

        if (delaying)
        {
            delayElapsed += Time.deltaTime;
            if (delayElapsed > delayTime)
            {
                delaying = false;
                ChooseSong();
            }
        }

        // Only the oldest queued name plays each frame, so a burst of queued effects is spread
        // over consecutive frames.
        if (!gamePaused && QueuedSounds.Count > 0)
        {
            PlaySound(QueuedSounds[0]);
            QueuedSounds.RemoveAt(0);
        }
    }

    /// <summary>
    /// Slider callbacks; each one requires its matching slider field to be assigned. They set the
    /// volume through the kept instance, since a menu loaded again wires its sliders to its own
    /// manager, which destroys itself in Awake.
    /// </summary>
    public void UpdateSoundVolume()
    {
        Instance.SetSoundVolume(soundSlider.value);
    }

    public void UpdateMusicVolume()
    {
        Instance.SetMusicVolume(musicSlider.value);
    }

    public void SetSoundVolume(float volume)
    {
        SettingsManager.SoundVolume = volume;
        // Rescales every playing effect by its file's own volume so the change is heard at once;
        // PlaySound sets the volume on free sources when it reuses them.
        foreach (var item in usedSources)
        {
            item.Source.volume = volume * item.CurrentFile.Volume;
        }

        if (!isStarting)
        {
            PlaySound(PlayOnSoundVolumeChange);
        }
    }

    public void SetMusicVolume(float volume)
    {
        SettingsManager.MusicVolume = volume;

        if (fadeIn)
        {
            // During a crossfade only the target of the incoming track changes, and the outgoing
            // track keeps fading from srcVolume.
            destVolume = volume * newMusicSource.CurrentFile.Volume;
        }
        else if (musicSource.CurrentFile != null)
        {
            musicSource.Source.volume = volume * musicSource.CurrentFile.Volume;
        }
    }
    public void PlaySound(string name)
    {
        SoundSource source;
        // Takes the oldest free source, or adds a new AudioSource when all are busy, so a new
        // effect never cuts off one that is playing.
        if (unusedSources.Count > 0)
        {
            source = unusedSources[0];
            unusedSources.RemoveAt(0);
        }
        else
        {
            source = new SoundSource();
            source.Source = gameObject.AddComponent<AudioSource>();
        }
        
        // The first SoundFile with a matching name wins. Its volume is the global sound volume
        // times the file's own, e.g. 0.75 times 0.5 gives 0.375.
        foreach (var item in soundFiles)
        {
            if (item.Name == name)
            {
                source.CurrentFile = item;
                source.Source.clip = item.audioClip;
                source.Source.volume = SettingsManager.SoundVolume * item.Volume;
                source.Source.loop = false;
                source.Source.Play();
                usedSources.Add(source);
                return;
            }
        }
        
        // No file matched, so the source, even one just created, goes back to the free list
        // unused.
        unusedSources.Add(source);
    }

    public void ChooseSong(List<string> disallow = null)
    {
        // Returns without playing when there is no music, or when disallow has as many entries as
        // musicFiles; otherwise it redraws a random index until the name is not in disallow.
        if (musicFiles.Count == 0 || (disallow != null && disallow.Count == musicFiles.Count))
        {
            return;
        }
        // The integer Random.Range excludes its upper bound, so any index of musicFiles can come
        // up.
        int i = UnityEngine.Random.Range(0, musicFiles.Count);
        while (disallow != null && disallow.Contains(musicFiles[i].Name))
        {
            i = UnityEngine.Random.Range(0, musicFiles.Count);
        }

        PlayMusic(musicFiles[i].Name, true, 1f);
    }
    
    /// <summary>
    /// Returns false and changes nothing when no music file has the name. With fade, the track
    /// loops on the second source; without it, the current track is replaced at once and does not
    /// loop.
    /// </summary>
    public bool PlayMusic(string name, bool fade = false, float time = 0.1f)
    {
        foreach (var item in musicFiles)
        {
            if (item.Name == name)
            {
                // Music that is asked for ends any silent wait, so no random song replaces it.
                delaying = false;
                if (fade)
                {
                    newMusicSource.CurrentFile = item;
                    newMusicSource.Source.clip = item.audioClip;
                    newMusicSource.Source.volume = 0f;
                    newMusicSource.Source.loop = true;
                    newMusicSource.Source.Play();

                    fadeIn = true;
                    fadeTime = time;
                    fadeElapsed = 0.0f;
                    destVolume = SettingsManager.MusicVolume * item.Volume;
                    // srcVolume is read from the current track at this moment, so the fade-out
                    // starts from whatever volume it has now.
                    srcVolume = musicSource.Source.volume;

                    return true;
                }
                
                musicSource.CurrentFile = item;
                musicSource.Source.clip = item.audioClip;
                musicSource.Source.volume = SettingsManager.MusicVolume * item.Volume;
                musicSource.Source.loop = false;
                musicSource.Source.Play();

                return true;
            }
        }

        return false;
    }
}

/// <summary>
/// Inspector entry pairing a lookup name with a clip; Volume scales the global volume for this clip
/// only.
/// </summary>
[Serializable]
public class SoundFile
{
    public string Name;
    public AudioClip audioClip;
    public float Volume = 1.0f;
}

/// <summary>
/// A pooled AudioSource and the file it is playing; a null CurrentFile marks it as free or
/// finished.
/// </summary>
public class SoundSource
{
    public AudioSource Source;
    public SoundFile CurrentFile;
}
