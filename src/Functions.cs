using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace BrineRa.Games.Blobs
{
    /// <summary>
    /// Shared helpers: the profile store, sound and music levels, the feedback tally, random
    /// colours, drop speed, screen geometry and the hand-off to the score client.
    /// </summary>
    internal static class Functions
    {
        private const string ProfileFile = "Profile.xml";

        /// <summary>
        /// A tally moves a fiftieth of its target a step, at least one.
        /// </summary>
        private const int TallySteps = 50;

        /// <summary>
        /// Frames that a zoom reset takes to come back to zoom 1.
        /// </summary>
        private const float ResetZoomFrames = 10f;

        /// <summary>
        /// The speed at which a drop with XDir 0.6 crosses one square in about 12 frames, at
        /// multiplier 1, whatever the board size: 1 / (0.6 x 12 x 8).
        /// </summary>
        private const float DropSpeedPerSquare = 1f / 57.6f;

        private static readonly XmlSerializer profileSerializer = new XmlSerializer(typeof(ProfileData));

        internal static bool IsTrialMode()
        {
            return Guide.IsTrialMode;
        }

        /// <summary>
        /// Reads the profile from isolated storage. A missing or unreadable profile gives a new
        /// one, and Basic is always among the unlocked games.
        /// </summary>
        internal static void LoadData()
        {
            ProfileData profile = null;
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForDomain())
                {
                    if (store.FileExists(ProfileFile))
                    {
                        using (Stream stream = store.OpenFile(ProfileFile, FileMode.Open, FileAccess.Read))
                        {
                            profile = (ProfileData)profileSerializer.Deserialize(stream);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            Globals.g_profile = profile ?? new ProfileData();
            AddDistinct(Globals.g_profile.unlockedGames, GameTypeEnum.Basic);
        }

        internal static void SaveData()
        {
            if (Globals.g_profile == null)
            {
                return;
            }
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForDomain())
            using (Stream stream = store.OpenFile(ProfileFile, FileMode.Create, FileAccess.Write))
            {
                profileSerializer.Serialize(stream, Globals.g_profile);
            }
        }

        internal static void GetTheme(GameTheme theme)
        {
            Globals.g_spriteMap = Globals.g_game.Content.Load<Texture2D>("sprites/" + theme.ToString());
        }

        internal static void CreateSound(List<SoundEffectInstance> players, SoundEffect effect, int count)
        {
            for (int i = 0; i < count; i++)
            {
                players.Add(effect.CreateInstance());
            }
        }

        private static List<SoundEffectInstance>[] PopSounds()
        {
            return new List<SoundEffectInstance>[] { Globals.g_soundplayerBigPop, Globals.g_soundplayerBloop,
                Globals.g_soundplayerHighPop, Globals.g_soundplayerLittlePop, Globals.g_soundplayerLoudPop };
        }

        /// <summary>
        /// Applies the profile's effects level, 0 to 3, to every pop sound.
        /// </summary>
        internal static void SetSoundEffectsVolume()
        {
            foreach (SoundEffectInstance instance in PopSounds().SelectMany(players => players))
            {
                instance.Volume = Globals.g_profile.SoundEffectsVolume / 3f;
            }
        }

        /// <summary>
        /// Plays an idle instance of a pop sound picked at random; none at level 0, or when every
        /// instance of that sound is busy.
        /// </summary>
        internal static void PlayRandomSound()
        {
            if (Globals.g_profile.SoundEffectsVolume <= 0)
            {
                return;
            }
            List<SoundEffectInstance>[] sounds = PopSounds();
            SoundEffectInstance idle = sounds[Globals.g_rand.Next(sounds.Length)].FirstOrDefault(instance => instance.State != SoundState.Playing);
            if (idle != null)
            {
                idle.Volume = Globals.g_profile.SoundEffectsVolume / 3f;
                idle.Play();
            }
        }

        /// <summary>
        /// Applies the profile's music level, 0 to 3. At 0, or when play is false while the window
        /// is in the background, the track pauses; otherwise it plays on, started if it was not
        /// playing.
        /// </summary>
        internal static void SetMusicTrackVolume(bool play)
        {
            MediaPlayer.Volume = Globals.g_profile.MusicTrackVolume / 3f;
            if (Globals.g_profile.MusicTrackVolume == 0 || (!play && !Globals.g_game.IsActive))
            {
                MediaPlayer.Pause();
            }
            else if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }
            else if (MediaPlayer.State != MediaState.Playing)
            {
                MediaPlayer.Play(Globals.g_musicTrack);
            }
        }

        /// <summary>
        /// One step of the feedback tally toward target, never past it; straight to it once a
        /// click has rushed the feedback.
        /// </summary>
        internal static void IncrementValue(int target, ref int shown)
        {
            long value = shown;
            IncrementValue(target, ref value);
            shown = (int)value;
        }

        internal static void IncrementValue(long target, ref long shown)
        {
            if (Globals.g_rushFeedback)
            {
                shown = target;
            }
            else
            {
                shown = Math.Min(target, shown + Math.Max(1, target / TallySteps));
            }
        }

        internal static void AddDistinct<T>(List<T> list, T value)
        {
            if (!list.Contains(value))
            {
                list.Add(value);
            }
        }

        /// <summary>
        /// Each channel is min plus a random share of range.
        /// </summary>
        internal static Vector3 RandomVector3(float min, float range)
        {
            return new Vector3(min + (float)Globals.g_rand.NextDouble() * range,
                min + (float)Globals.g_rand.NextDouble() * range,
                min + (float)Globals.g_rand.NextDouble() * range);
        }

        /// <summary>
        /// The background's next tint, kept dim so the menus stand out against it.
        /// </summary>
        internal static Vector3 RandomColor()
        {
            return RandomVector3(0f, 0.5f);
        }

        /// <summary>
        /// Proportional to the board size, so a drop crosses the whole board in the same time on
        /// every board, and to the game-speed multiplier. The square size is not used, since it is
        /// still 0 before the first layout.
        /// </summary>
        internal static float GetDropSpeedBase(int squareSize, int boardSize, float multiplier)
        {
            return DropSpeedPerSquare * boardSize * multiplier;
        }

        /// <summary>
        /// With gridDist the larger axis distance, otherwise the straight-line distance.
        /// </summary>
        internal static float Distance(bool gridDist, float x1, float y1, float x2, float y2)
        {
            float xDist = Math.Abs(x1 - x2);
            float yDist = Math.Abs(y1 - y2);
            if (gridDist)
            {
                return Math.Max(xDist, yDist);
            }
            return (float)Math.Sqrt(xDist * xDist + yDist * yDist);
        }

        /// <summary>
        /// The point at angle degrees and radius away from (x, y), with y growing downwards, so 90
        /// degrees lies straight below.
        /// </summary>
        internal static Vector2 CalcOffset(float x, float y, float angle, float radius)
        {
            double radians = angle * Math.PI / 180.0;
            return new Vector2(x + radius * (float)Math.Cos(radians), y + radius * (float)Math.Sin(radians));
        }

        /// <summary>
        /// Sets the per-frame steps that bring the zoom back to 1 and the offsets back to 0, and
        /// starts the undo in BlobsGame.Update.
        /// </summary>
        internal static void ResetZoom()
        {
            Globals.g_resetZoomScale = (Globals.g_screenZoom - 1f) / ResetZoomFrames;
            Globals.g_resetZoomX = -Globals.g_screenOffsetX / ResetZoomFrames;
            Globals.g_resetZoomY = -Globals.g_screenOffsetY / ResetZoomFrames;
            Globals.g_undoZoom = true;
        }

        internal static void GetHighScores(GameTypeEnum gameType, HighScoreRange range)
        {
            Globals.g_scores.GetHighScores(gameType, range);
        }

        internal static void SubmitScore(GameData game)
        {
            Globals.g_scores.SubmitScore(game);
        }
    }
}
