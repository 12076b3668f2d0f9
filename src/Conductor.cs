/*
 * Plays background music from a named set of clips, crossfading between two audio sources. Awake
 * indexes the inspector clips by name, adds a second looping source and scales the maximum volume
 * by the game's music setting. Play swaps the roles of the two sources so the old track fades out
 * on one while the new one fades in on the other; with fastForward the old track stops at once
 * instead. Each source has at most one running fade coroutine, tracked in fades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Conductor : MonoBehaviour
{
    public AudioClip[] tracks;
    private AudioSource source;
    private AudioSource sourceOther;
    private Dictionary<string, AudioClip> tracksDict = new Dictionary<string, AudioClip>();
    private Dictionary<AudioSource, Coroutine> fades = new Dictionary<AudioSource, Coroutine>();

    public float fadeTime = 1;
    public float volumeMax = 0.25f;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        
        for (int i = 0, n = tracks.Length; i < n; i++)
        {
            AudioClip track = tracks[i];
            // Clip names must be unique: Add throws on a duplicate, and Play looks tracks up by
            // this name.
            tracksDict.Add(track.name, track);
        }

        sourceOther = gameObject.AddComponent<AudioSource>();
        sourceOther.loop = true;

        // Scaled once here; e.g. 0.25 with a music setting of 0.8 caps playback at 0.2.
        volumeMax *= Game.GetVolumeMusic();
    }

    public void Play(EventArgs args)
    {
        if (source.isPlaying)
        {
            if (args.fastForward)
            {
                source.Stop();
            }
            else
            {
                // Swapping first lets the outgoing track keep playing on sourceOther while source
                // takes the new clip.
                AudioSource buf = source;
                source = sourceOther;
                sourceOther = buf;
                Fade(sourceOther, Vanishing(sourceOther));
            }
        }
        source.clip = tracksDict[args.String];
        Fade(source, Appearance(source));
    }

    public void Stop(EventArgs args)
    {
        if (args.fastForward)
        {
            source.Stop();
        }
        else
        {
            Fade(source, Vanishing(source));
        }
    }

    public float Volume
    {
        get
        {
            return source != null ? source.volume : 0;
        }
        set
        {
            if (source != null) source.volume = Mathf.Min(value, volumeMax);
        }
    }

    /// <summary>
    /// A new fade on a source stops the one still running there, so the two never fight.
    /// </summary>
    void Fade(AudioSource audioSource, IEnumerator fade)
    {
        Coroutine running;
        if (fades.TryGetValue(audioSource, out running))
        {
            StopCoroutine(running);
        }
        fades[audioSource] = StartCoroutine(fade);
    }

    IEnumerator Appearance(AudioSource audioSource)
    {
        audioSource.volume = 0;
        audioSource.Play();
        float t = 0;
        // t grows by frame time over fadeTime, so with fadeTime 1 at 60 fps the ramp takes about
        // 60 frames; the final volume is then set exactly.
        while (t < 1)
        {
            audioSource.volume = Mathf.Lerp(0, volumeMax, t);
            t += Time.deltaTime / fadeTime;
            yield return null;
        }
        audioSource.volume = volumeMax;
    }

    IEnumerator Vanishing(AudioSource audioSource)
    {
        float t = 1;
        // Same curve as the fade-in, run backwards.
        while (0 < t)
        {
            audioSource.volume = Mathf.Lerp(0, volumeMax, t);
            t -= Time.deltaTime / fadeTime;
            yield return null;
        }
        audioSource.volume = 0;
        audioSource.Stop();
    }
}
