// Stand-in for the XNA framework: sound effects and the media player. There is no sound device
// here: they keep their volume and state, for as long as the sound lasts, and make no sound.
using System;
using System.Diagnostics;

namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState
    {
        Playing,
        Paused,
        Stopped
    }

    public class SoundEffect
    {
        internal readonly TimeSpan Duration;

        internal SoundEffect(TimeSpan duration)
        {
            Duration = duration;
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance(this);
        }
    }

    public class SoundEffectInstance
    {
        private readonly SoundEffect effect;
        private readonly Stopwatch played = new Stopwatch();

        internal SoundEffectInstance(SoundEffect effect)
        {
            this.effect = effect;
            Volume = 1f;
        }

        public float Volume { get; set; }

        public SoundState State
        {
            // Never Paused: unlike XNA's instance, this one has no Pause or Resume.
            get { return played.IsRunning && played.Elapsed < effect.Duration ? SoundState.Playing : SoundState.Stopped; }
        }

        public void Play()
        {
            played.Restart();
        }

        public void Stop()
        {
            played.Reset();
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }

    public class Song
    {
        internal Song()
        {
        }
    }

    public static class MediaPlayer
    {
        public static float Volume { get; set; }

        public static bool IsRepeating { get; set; }

        public static MediaState State { get; private set; }

        /// <summary>
        /// The song is ignored, where XNA plays the one given, and IsRepeating changes nothing.
        /// </summary>
        public static void Play(Song song)
        {
            State = MediaState.Playing;
        }

        public static void Pause()
        {
            if (State == MediaState.Playing)
            {
                State = MediaState.Paused;
            }
        }

        public static void Resume()
        {
            if (State == MediaState.Paused)
            {
                State = MediaState.Playing;
            }
        }

        public static void Stop()
        {
            State = MediaState.Stopped;
        }
    }
}
