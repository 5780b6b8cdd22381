using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 2D music (one clip per channel) and sound effects, with the music and SFX volumes. Clips are
/// loaded by name; a clip that is not there plays nothing. No sound is made on this build: the
/// manager keeps what plays where.
/// </summary>
public static class AudioPlayManager
{
    public static float MusicVolume = 1f;
    public static float SFXVolume = 1f;

    static Dictionary<int, AudioClip> s_music = new Dictionary<int, AudioClip>();

    public static void PlayMusic2D(string name, int channel)
    {
        AudioClip clip = ResourceManager.Load<AudioClip>(name);
        if (clip == null)
        {
            s_music.Remove(channel);
            return;
        }
        s_music[channel] = clip;
    }

    public static void StopMusic2D(int channel, float fadeTime)
    {
        s_music.Remove(channel);
    }

    public static void PlaySFX2D(string name, float volumeScale = 1f, float delay = 0f, float pitch = 1f, string flag = "", bool isLoop = false)
    {
        ResourceManager.Load<AudioClip>(name);
    }
}
