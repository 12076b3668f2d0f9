// Stand-in for the GAF plug-in's movie clip (GAF.Core): a frame counter over one sequence, no drawing.
//
// Host side (scene builders set these up, as the clip's asset would): the public fields
//   currentSequence (startFrame, endFrame), settings (targetFPS) and wrapMode.
// Host-side reads: currentFrame, isPlaying.
// While playing, Update counts frames at settings.targetFPS using Time.deltaTime. A clip that does not loop
// stops on its sequence's end frame and raises on_stop_play(this); a looping clip goes on from startFrame.
using System;
using UnityEngine;

namespace GAF.Core
{
    public enum GAFWrapMode { Once, Loop }

    public interface IGAFMovieClip
    {
    }

    // The frames the clip plays, both ends included.
    [Serializable]
    public struct GAFSequence
    {
        public uint startFrame;
        public uint endFrame;

        public GAFSequence(uint startFrame, uint endFrame)
        {
            this.startFrame = startFrame;
            this.endFrame = endFrame;
        }
    }

    [Serializable]
    public struct GAFSettings
    {
        public uint targetFPS;

        public GAFSettings(uint targetFPS)
        {
            this.targetFPS = targetFPS;
        }
    }

    public class GAFMovieClip : MonoBehaviour, IGAFMovieClip
    {
        // Host-side setup.
        public GAFSequence currentSequence = new GAFSequence(0, 0);
        public GAFSettings settings = new GAFSettings(30);
        public GAFWrapMode wrapMode = GAFWrapMode.Loop;

        [field: NonSerialized]
        public event Action<IGAFMovieClip> on_stop_play;

        [NonSerialized] private uint frame;
        [NonSerialized] private bool playing;
        [NonSerialized] private float elapsed;

        // Host-side reads.
        public uint currentFrame { get { return frame; } }
        public bool isPlaying { get { return playing; } }

        public GAFWrapMode getAnimationWrapMode()
        {
            return wrapMode;
        }

        public void gotoAndStop(uint frameNumber)
        {
            frame = frameNumber;
            playing = false;
            elapsed = 0f;
        }

        public void gotoAndPlay(uint frameNumber)
        {
            frame = frameNumber;
            playing = true;
            elapsed = 0f;
        }

        void Update()
        {
            if (!playing) return;

            // A clip that does not loop and already stands on (or past) its end has nothing left to play.
            if (wrapMode != GAFWrapMode.Loop && frame >= currentSequence.endFrame)
            {
                Stop();
                return;
            }
            if (settings.targetFPS == 0) return;

            float frameTime = 1f / settings.targetFPS;
            elapsed += Time.deltaTime;
            // A little slack so that summed frame times do not lose a frame to rounding.
            while (playing && elapsed >= frameTime - 1e-5f)
            {
                elapsed -= frameTime;
                if (frame >= currentSequence.endFrame)
                {
                    frame = currentSequence.startFrame; // only a looping clip gets here
                }
                else
                {
                    frame++;
                    if (frame == currentSequence.endFrame && wrapMode != GAFWrapMode.Loop)
                        Stop();
                }
            }
        }

        private void Stop()
        {
            playing = false;
            elapsed = 0f;
            on_stop_play?.Invoke(this);
        }
    }
}
