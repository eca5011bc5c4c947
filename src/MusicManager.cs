/*
 * Keeps one MusicManager and offers static helpers that play, stop, mute or silence its
 * AudioSources, found by GameObject name. Awake fills the static sources array, so the static
 * methods that loop over it need an instance to have woken first. The on/off choice lives in
 * Constants.IsMusicActive and is saved to PlayerPrefs under IsMusicActive as 1 or 0. The play,
 * activate, silence and stop-all helpers do nothing while it is false, and the last requested
 * track and loop flag are kept so ActiveAll can resume them.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every caller. A duplicate's Awake also refills it, but from
    /// _instance, so it still lists the surviving object's sources.
    /// </summary>
    private static AudioSource[] sources;
    private static string actualMusicName;
    private static bool isActualMusicInLoop;

    private static MusicManager _instance;

    /// <summary>
    /// Falls back to FindObjectOfType when no instance has registered through Awake yet.
    /// </summary>
    public static MusicManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MusicManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (this != _instance)
        {
            // Destroy takes effect at the end of the frame, so the line below still runs for this
            // duplicate.
            Destroy(gameObject);
        }
        // Includes sources on this object and its children, but skips sources on inactive
        // GameObjects because includeInactive defaults to false.
        sources = _instance.GetComponentsInChildren<AudioSource>();
    }

    /// <summary>
    /// Returns the first source whose GameObject name matches exactly, or null after logging a
    /// message.
    /// </summary>
    public static AudioSource GetAudioSourceByName(string audioSourceName)
    {
        AudioSource requestedAudioSource = null;

        for(int i = 0; i < sources.Length; i++)
        {
            if(sources[i].gameObject.name == audioSourceName)
            {
                requestedAudioSource = sources[i];
                break;
            }
        }
        if (requestedAudioSource == null)
            print("No se encontro el AudioSource");
        return requestedAudioSource;
    }

    public static void StopSoundByName(string name)
    {
        if(Constants.IsAudioActive == true)
        {
            for (int i = 0; i < sources.Length; i++)
            {
                // Stops every source with that name, not only the first.
                if (sources[i].gameObject.name == name)
                {
                    sources[i].Stop();
                }
            }
        }
    }

    #region SETUP LOADER

    /// <summary>
    /// A saved value overrides Constants.IsMusicActive; with no saved key, the current Constants
    /// value is written as the default.
    /// </summary>
    public static void LoadState()
    {
            if (PlayerPrefs.HasKey("IsMusicActive"))
            {
                if (PlayerPrefs.GetInt("IsMusicActive") == 1)
                {
                    Constants.IsMusicActive = true;
                }
                else
                {
                    Constants.IsMusicActive = false;
                }
            }
            else
            {
                if (Constants.IsMusicActive)
                {
                    PlayerPrefs.SetInt("IsMusicActive", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("IsMusicActive", 0);
                }
                PlayerPrefs.Save();
            }
    }
    #endregion

    /// <summary>
    /// Records the track, then plays every source with that name from the start, restarting it if
    /// it is already playing.
    /// </summary>
    public static void PlayMusicByName(string name, bool isLoop = true)
    {
        if (Constants.IsMusicActive == true)
        {
            actualMusicName = name;
            isActualMusicInLoop = isLoop;
            if (Constants.IsMusicActive == true)
            {
                for (int i = 0; i < sources.Length; i++)
                {
                    if (sources[i].gameObject.name == name)
                    {
                        sources[i].loop = isLoop;
                        sources[i].Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike PlayMusicByName, a source that is already playing keeps going. The volume is set
    /// either way, so passing 0.5 halves a playing track's volume without restarting it.
    /// </summary>
    public static void ActiveMusicByName(string name, bool isLoop, float volume = 1f)
    {
        if (Constants.IsMusicActive == true)
        {
            actualMusicName = name;
            isActualMusicInLoop = isLoop;
            if (Constants.IsMusicActive == true)
            {
                for (int i = 0; i < sources.Length; i++)
                {
                    if (sources[i].gameObject.name == name)
                    {
                        if (!sources[i].isPlaying)
                        {
                            sources[i].loop = isLoop;
                            sources[i].Play();
                        }
                        sources[i].volume = volume;
                    }
                }
            }
        }
    }

    #region MANAGER METHODS
    /// <summary>
    /// Enables every source, stores 1, then replays the remembered track. If no track was requested
    /// before, actualMusicName is null, no name matches and nothing plays.
    /// </summary>
    public static void ActiveAll()
    {
        Constants.IsMusicActive = true;
        for (int i = 0; i < sources.Length; i++)
        {
            sources[i].enabled = true;
        }
        PlayerPrefs.SetInt("IsMusicActive", 1);        
        PlayerPrefs.Save();
        PlayMusicByName(actualMusicName, isActualMusicInLoop);
    }

    /// <summary>
    /// Disabling the AudioSource components cuts their output; actualMusicName is kept so ActiveAll
    /// can resume it.
    /// </summary>
    public static void DesactiveAll()
    {
        Constants.IsMusicActive = false;
        for (int i = 0; i < sources.Length; i++)
        {
            sources[i].enabled = false;
        }
        PlayerPrefs.SetInt("IsMusicActive", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Sources stay enabled but at volume 0; ActiveMusicByName with a volume argument can raise one
    /// of them again.
    /// </summary>
    public static void SilenceAll()
    {
        if(Constants.IsMusicActive == true)
        {
            for (int i = 0; i < sources.Length; i++)
            {
                sources[i].enabled = true;
                sources[i].volume = 0;
            }
        }
    }

    /// <summary>
    /// Stops only sources that are currently playing; their enabled state and volume stay as they
    /// are.
    /// </summary>
    public static void StopAll()
    {
        if (Constants.IsMusicActive == true)
        {
            for (int i = 0; i < sources.Length; i++)
            {
                if (sources[i].isPlaying)
                {
                    sources[i].Stop();
                }
            }
        }
    }
    #endregion
}
