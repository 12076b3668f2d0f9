// Stand-in for Unity's AudioClip and AudioSource (UnityEngine): plain state only, no audio output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float clipLength;

        /// <summary>Host side (not Unity): a placeholder clip with this name lasting length seconds.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            clipLength = length;
        }

        /// <summary>Length in seconds.</summary>
        public float length { get { return clipLength; } }
    }

    public class AudioSource : Behaviour
    {
        private float sourceVolume = 1f;
        [NonSerialized] private bool playing;
        [NonSerialized] private int playCount;
        [NonSerialized] private List<string> oneShots;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        /// <summary>0..1; values outside are clamped.</summary>
        public float volume { get { return sourceVolume; } set { sourceVolume = Mathf.Clamp01(value); } }

        /// <summary>True from Play until Stop, or until a non-looping clip has run its length.</summary>
        public bool isPlaying { get { return playing; } }

        /// <summary>Starts the clip from its beginning; without a clip nothing plays.</summary>
        public void Play()
        {
            playCount++;
            playing = clip != null;
            if (playing && !loop)
            {
                int thisPlay = playCount;
                EngineHost.Schedule(clip.length, () =>
                {
                    if (thisPlay == playCount && !loop) playing = false;
                });
            }
        }

        public void Stop()
        {
            playCount++;
            playing = false;
        }

        /// <summary>Plays the clip over whatever this source plays; it does not change clip or isPlaying.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            if (oneShots == null) oneShots = new List<string>();
            oneShots.Add(clip.name);
        }

        /// <summary>Host side (not Unity): names of the clips given to PlayOneShot on this source, in order.</summary>
        public IList<string> OneShots
        {
            get { return (oneShots ?? (oneShots = new List<string>())).AsReadOnly(); }
        }

        /// <summary>Makes an object "One shot audio" at position playing the clip, removed after the clip's length.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            EngineHost.Schedule(clip.length, () => Object.Destroy(go));
        }
    }
}
