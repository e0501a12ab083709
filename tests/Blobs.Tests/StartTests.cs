/*
 * Checks the first things a player meets: the splash screen, the start menu's items, the sound and
 * music buttons, window resizing and fullscreen, and the gamepad back button. Each test drives a
 * GameDriver and reads Globals, MediaPlayer or the form. The sound test also exits and opens a
 * second driver on the same profile to check persistence.
 */
using System.Linq;
using BrineRa.Games.Blobs;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using FormsKeys = System.Windows.Forms.Keys;

namespace Blobs.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheSplashShowsForSixSecondsThenTheStartMenu()
        {
            using (GameDriver driver = new GameDriver(splashSeconds: 6f))
            {
                Assert.Equal("Blobs", driver.Game.Window.Title);
                // 355 frames is just short of six seconds at XNA's default 60 frames per second,
                // so the splash and its text must still be showing. ToMenu then waits for the
                // start menu.
                driver.Frames(355);
                Assert.Equal(GameStage.Splash, Globals.g_currentStage);
                Assert.StartsWith("Mobile version available from", Globals.g_splashText.Text);
                driver.ToMenu(Enums.MenuLink.StartMenu);
                MenuItem[] items = Globals.g_activeMenuSet.MenuItems.ToArray();
                Assert.Contains(items, mi => mi.ChangeSetting == Enums.ChangeSetting.BasicHighScores);
                Assert.Contains(items, mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
                Assert.Contains(items, mi => mi.MenuLink == Enums.MenuLink.NewGame);
                Assert.Contains(items, mi => mi.MenuLink == Enums.MenuLink.Help);
                Assert.Contains(items, mi => mi.ToggleSetting == Enums.ToggleSetting.SoundEffectsVolume);
                Assert.Contains(items, mi => mi.ToggleSetting == Enums.ToggleSetting.MusicTrackVolume);
            }
        }

        [Fact]
        public void TheSoundButtonCyclesTheLevelAndPlaysAPopThatIsKeptInTheProfile()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu(Enums.MenuLink.StartMenu);
                // The sound level cycles 2, 3, 0. At 3 a pop plays at volume 1, and at 0 every pop
                // instance is muted. Choosing 1 directly is then kept through exit and a new
                // driver.
                Assert.Equal(2, Globals.g_profile.SoundEffectsVolume);
                driver.Click(mi => mi.ToggleSetting == Enums.ToggleSetting.SoundEffectsVolume);
                Assert.Equal(3, Globals.g_profile.SoundEffectsVolume);
                SoundEffectInstance[] pops = Globals.g_soundplayerBigPop.Concat(Globals.g_soundplayerBloop).Concat(Globals.g_soundplayerHighPop)
                    .Concat(Globals.g_soundplayerLittlePop).Concat(Globals.g_soundplayerLoudPop).ToArray();
                Assert.Contains(pops, pop => pop.State == SoundState.Playing && pop.Volume == 1f);
                driver.Click(mi => mi.ToggleSetting == Enums.ToggleSetting.SoundEffectsVolume);
                Assert.Equal(0, Globals.g_profile.SoundEffectsVolume);
                Assert.All(pops, pop => Assert.Equal(0f, pop.Volume));
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.SoundEffectsVolume && mi.NewValue == 1);
                Assert.Equal(1, Globals.g_profile.SoundEffectsVolume);
                driver.Game.Exit();
            }
            using (GameDriver driver = new GameDriver(freshProfile: false))
            {
                Assert.Equal(1, Globals.g_profile.SoundEffectsVolume);
            }
        }

        [Fact]
        public void TheMusicButtonSetsThePlayerVolumeAndPausesAtZero()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu(Enums.MenuLink.StartMenu);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                // The player volume follows level divided by 3. Toggling from the starting level
                // gives 1 and choosing 2 gives 2/3, while 0 pauses the music and a non-zero level
                // resumes it.
                driver.Click(mi => mi.ToggleSetting == Enums.ToggleSetting.MusicTrackVolume);
                Assert.Equal(1f, MediaPlayer.Volume);
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.MusicTrackVolume && mi.NewValue == 0);
                Assert.Equal(0f, MediaPlayer.Volume);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.MusicTrackVolume && mi.NewValue == 2);
                Assert.Equal(2f / 3f, MediaPlayer.Volume);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }

        [Fact]
        public void ResizingLaysOutAgainAndEscapeTogglesFullscreenWhoseCornersRestoreAndClose()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu(Enums.MenuLink.StartMenu);
                // Setting the client size re-lays out the screen within two frames, so the screen
                // area takes the new width.
                driver.Form.ClientSize = new System.Drawing.Size(640, 600);
                driver.Frames(2);
                Assert.Equal(640, Globals.g_screenArea.Width);
                // Escape switches to fullscreen at the primary screen's size. A click two pixels
                // in from the bottom-right corner returns to a window.
                driver.Key(FormsKeys.Escape);
                driver.Frames(2);
                Assert.True(Globals.g_isFullscreen);
                Assert.Equal(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size, driver.Form.ClientSize);
                driver.ToMenu(Enums.MenuLink.StartMenu);
                driver.Click(Globals.g_screenArea.Width - 2, Globals.g_screenArea.Height - 2);
                driver.Frames(2);
                Assert.False(Globals.g_isFullscreen);
                // After a second Escape, a click near the top-right corner closes and disposes the
                // form.
                driver.Key(FormsKeys.Escape);
                driver.Frames(2);
                driver.ToMenu(Enums.MenuLink.StartMenu);
                driver.Click(Globals.g_screenArea.Width - 2, 2);
                Assert.True(driver.Form.IsDisposed);
            }
        }

        [Fact]
        public void GamepadBackPressesTheBackButtonAndExitsFromTheStartMenu()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.Help);
                driver.ToMenu(Enums.MenuLink.Help);
                // The back button is held for one frame and then released. On Help it returns to
                // the start menu, and on the start menu it closes the form.
                GamePad.BackButton = ButtonState.Pressed;
                driver.Frames(1);
                GamePad.BackButton = ButtonState.Released;
                driver.ToMenu(Enums.MenuLink.StartMenu);
                GamePad.BackButton = ButtonState.Pressed;
                driver.Frames(1);
                GamePad.BackButton = ButtonState.Released;
                Assert.True(driver.Form.IsDisposed);
            }
        }
    }
}
