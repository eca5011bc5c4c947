using System.Linq;
using UnityEngine;

/// <summary>
/// Sound effects are the AudioSources of the loaded scenes outside the MusicManager, looked up by
/// the name of their GameObject as MusicManager does for music.
/// </summary>
public static class SoundManager
{
    private static AudioSource[] Sources()
    {
        return Object.FindObjectsOfType<AudioSource>().Where(s => s.GetComponentInParent<MusicManager>() == null).ToArray();
    }

    /// <summary>
    /// Returns the first source whose object has the given name, or null when none matches.
    /// </summary>
    public static AudioSource GetAudioSourceByName(string name)
    {
        return Sources().FirstOrDefault(s => s.gameObject.name == name);
    }

    /// <summary>
    /// While sound is off nothing plays.
    /// </summary>
    public static void PlaySoundByName(string name, bool loop = false)
    {
        if (Constants.IsAudioActive)
        {
            foreach (AudioSource source in Sources().Where(s => s.gameObject.name == name))
            {
                source.loop = loop;
                source.Play();
            }
        }
    }

    /// <summary>
    /// Leaves a sound that is already playing running and only changes its volume.
    /// </summary>
    public static void UpdateSoundByName(string name, bool loop = false, float volume = 1f)
    {
        if (Constants.IsAudioActive)
        {
            foreach (AudioSource source in Sources().Where(s => s.gameObject.name == name))
            {
                if (!source.isPlaying)
                {
                    source.loop = loop;
                    source.Play();
                }
                source.volume = volume;
            }
        }
    }

    /// <summary>
    /// Stops every source with that name. Callers pass the loop flag the sound was played with;
    /// stopping does not need it.
    /// </summary>
    public static void StopSoundByName(string name, bool loop = false)
    {
        foreach (AudioSource source in Sources().Where(s => s.gameObject.name == name))
        {
            source.Stop();
        }
    }

    public static void PauseSoundByName(string name)
    {
        foreach (AudioSource source in Sources().Where(s => s.gameObject.name == name))
        {
            source.Pause();
        }
    }

    /// <summary>
    /// Volume stays at zero until a later call sets it again.
    /// </summary>
    public static void SilenceAll()
    {
        foreach (AudioSource source in Sources())
        {
            source.volume = 0;
        }
    }

    /// <summary>
    /// Disabling the components stops every sound of the scene.
    /// </summary>
    public static void DesactiveAll()
    {
        foreach (AudioSource source in Sources())
        {
            source.enabled = false;
        }
    }

    public static void StopAll()
    {
        foreach (AudioSource source in Sources())
        {
            source.Stop();
        }
    }
}
