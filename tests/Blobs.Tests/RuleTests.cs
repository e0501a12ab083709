/*
 * Checks single rules of the game. The pure helpers in Functions are called directly, while sprite
 * sizing, gray pops, unlocks, Selected mode limits and focus handling run inside a GameDriver.
 * Static flags such as Globals.g_rushFeedback are put back after use, because Globals is shared by
 * every test in the run.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrineRa.Games.Blobs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static Blobs.Tests.GameDriver;

namespace Blobs.Tests
{
    public class RuleTests
    {
        [Fact]
        public void TheTallyStepsTowardItsTargetWithinAFewSecondsNeverPastItAndARushEndsIt()
        {
            // The tally is stepped from -1 until it reaches 4321. The exact final value shows no
            // step overshoots, and a count of 10 to 90 steps keeps the count-up short.
            Globals.g_rushFeedback = false;
            long shown = -1;
            int steps = 0;
            while (shown < 4321)
            {
                Functions.IncrementValue(4321L, ref shown);
                steps++;
            }
            Assert.Equal(4321, shown);
            Assert.InRange(steps, 10, 90);
            // With a small target of 3, one step from -1 only reaches 0. With g_rushFeedback set,
            // a single call jumps straight to 3.
            int small = -1;
            Functions.IncrementValue(3, ref small);
            Assert.Equal(0, small);
            Globals.g_rushFeedback = true;
            Functions.IncrementValue(3, ref small);
            // The flag is cleared before the assert, so a failure cannot leave it set for later
            // tests.
            Globals.g_rushFeedback = false;
            Assert.Equal(3, small);
        }

        [Fact]
        public void ADropCrossesOneSquareOfAnEightBoardInAboutTwelveFramesAndAWholeBoardInTheSameTimeOnAnySize()
        {
            // perFrame is the share of an 8-square board crossed per frame, as this test scales
            // it. One square, 1/8 of the board, must take 11.5 to 12.5 frames.
            float perFrame = 0.6f * Functions.GetDropSpeedBase(0, 8, 1f) / 8f;
            Assert.InRange(1f / 8f / perFrame, 11.5f, 12.5f);
            // The base divided by board size is the same for 8 and 16, so a drop crosses any board
            // in the same time. Doubling the last argument doubles the speed.
            Assert.Equal(Functions.GetDropSpeedBase(0, 8, 1f) / 8f, Functions.GetDropSpeedBase(0, 16, 1f) / 16f, 6);
            Assert.Equal(Functions.GetDropSpeedBase(0, 8, 1f) * 2f, Functions.GetDropSpeedBase(0, 8, 2f), 6);
        }

        [Fact]
        public void OffsetsAndDistancesFollowScreenCoordinates()
        {
            // Angles are in degrees, with 90 pointing down because screen Y grows downward. So 10
            // units at 90 from (100,100) lands at (100,110), and 10 units at 0 lands at x 110.
            Vector2 below = Functions.CalcOffset(100f, 100f, 90f, 10f);
            Assert.Equal(100f, below.X, 3);
            Assert.Equal(110f, below.Y, 3);
            Vector2 right = Functions.CalcOffset(100f, 100f, 0f, 10f);
            Assert.Equal(110f, right.X, 3);
            Assert.Equal(4f, Functions.Distance(true, 0f, 0f, 3f, 4f));
            Assert.Equal(5f, Functions.Distance(false, 0f, 0f, 3f, 4f));
        }

        [Fact]
        public void AZoomResetReturnsToZoomOneAndNoOffsetInAFewFrames()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu(Enums.MenuLink.StartMenu);
                // A zoomed and shifted view is set up. ResetZoom must bring the zoom to 1, both
                // offsets to 0, and clear g_undoZoom within 12 frames.
                Globals.g_screenZoom = 2f;
                Globals.g_screenOffsetX = -200;
                Globals.g_screenOffsetY = -100;
                Functions.ResetZoom();
                driver.Frames(12);
                Assert.Equal(1f, Globals.g_screenZoom, 3);
                Assert.Equal(0, Globals.g_screenOffsetX);
                Assert.Equal(0, Globals.g_screenOffsetY);
                Assert.False(Globals.g_undoZoom);
            }
        }

        [Fact]
        public void ABoardBlobGrowsInAndPopsPastItsColoursMaximum()
        {
            using (GameDriver driver = new GameDriver())
            {
                // This sprite starts with a zero-width rect, so SetSize(100) grows it in. Update
                // runs until Animating clears, capped at 100 calls, and the sprite ends 100 wide
                // and centred on x 50.
                BlobSprite blob = new BlobSprite(BlobColor.Clear, 5, 50, 50, 0, true);
                blob.SetSize(100);
                Assert.True(blob.Animating);
                Assert.Equal(0, blob.DestRect.Width);
                for (int i = 0; i < 100 && blob.Animating; i++)
                {
                    blob.Update();
                }
                Assert.Equal(100, blob.DestRect.Width);
                Assert.Equal(50, blob.DestRect.Center.X);
                // A drop with colour Nothing is enough to pop this clear blob.
                blob.AddDrop(BlobColor.Nothing);
                Assert.True(blob.IsPopped);
                // This green sprite starts half as wide as the 100 it was given. A green drop sets
                // it animating but does not pop it.
                BlobSprite green = new BlobSprite(BlobColor.Green, 1, 50, 50, 100, false);
                Assert.Equal(50, green.DestRect.Width);
                green.AddDrop(BlobColor.Green);
                green.Update();
                Assert.True(green.Animating);
                Assert.False(green.IsPopped);
                // Scale multiplies the size passed to SetSize, so 60 at 0.5 gives a 30-wide rect.
                BlobSprite nothing = new BlobSprite(BlobColor.Nothing, 10, 0, 0, 0);
                nothing.Scale = 0.5f;
                nothing.SetSize(60);
                Assert.Equal(30, nothing.DestRect.Width);
            }
        }

        [Fact]
        public void AGrayPopReachesOneSquareOnly()
        {
            using (GameDriver driver = new GameDriver())
            {
                // The gray pop reaches (4,3), one square away, and pops that full blob. The full
                // blob at (3,5), two squares away, keeps size 4.
                driver.Play(Board(5, 1, Blob(3, 3, 4, BlobColor.Gray), Blob(4, 3, 4), Blob(3, 5, 4)));
                driver.ClickSquare(3, 3);
                driver.Until(() => Globals.g_currentStage == GameStage.Playing);
                Assert.Null(Globals.g_board.FindBlob(4, 3));
                Assert.Equal(4, Globals.g_board.FindBlob(3, 5).BlobSize);
            }
        }

        [Fact]
        public void ClearingBasicLevelThirtyUnlocksRandomAndTheFourStartingColours()
        {
            using (GameDriver driver = new GameDriver())
            {
                // Clearing basic level 30 adds Random to the unlocked games and leaves exactly
                // red, orange, green and blue unlocked, compared in sorted order.
                driver.Play(Board(5, 30, Blob(3, 3, 4)));
                driver.ClickSquare(3, 3);
                driver.Until(() => Globals.g_currentStage == GameStage.Feedback);
                ProfileData profile = Globals.g_profile;
                Assert.Contains(GameTypeEnum.Random, profile.unlockedGames);
                Assert.Equal(new[] { BlobColor.Red, BlobColor.Orange, BlobColor.Green, BlobColor.Blue }.OrderBy(c => c), profile.unlockedColors.OrderBy(c => c));
                driver.Frames(20);
                // Two clicks move past the tally. Red's discovery page must then appear, followed
                // by the unlock page for Random.
                driver.Click(0, 0);
                driver.Click(0, 0);
                driver.ToMenu(Enums.MenuLink.DiscoveredBlobRed);
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
                driver.ToMenu(Enums.MenuLink.UnlockedGameRandom);
            }
        }

        [Fact]
        public void SelectedModeStartsOnlyWithAnUnlockedColourChosen()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu(Enums.MenuLink.StartMenu);
                // With only green unlocked, the start item is absent. Clicking the locked orange
                // adds nothing, and once green is the single selected colour the start item
                // appears.
                Globals.g_profile.unlockedGames.Add(GameTypeEnum.Selected);
                Globals.g_profile.unlockedColors.Add(BlobColor.Green);
                Globals.g_profile.SelectedGameType = GameTypeEnum.Selected;
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.NewGame);
                driver.ToMenu(Enums.MenuLink.NewGame);
                Assert.DoesNotContain(Globals.g_activeMenuSet.MenuItems, mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
                driver.Click(mi => mi.ToggleSetting == Enums.ToggleSetting.SelectedColorOrange);
                Assert.Empty(Globals.g_profile.selectedColors);
                driver.Click(mi => mi.ToggleSetting == Enums.ToggleSetting.SelectedColorGreen);
                Assert.Equal(BlobColor.Green, Assert.Single(Globals.g_profile.selectedColors));
                Assert.Contains(Globals.g_activeMenuSet.MenuItems, mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
            }
        }

        [Fact]
        public void LosingFocusPausesTheMusicAndSavesAndRegainingItPlaysOn()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu(Enums.MenuLink.StartMenu);
                Globals.g_profile.MusicTrackVolume = 3;
                // Form's protected OnDeactivate and OnActivated are invoked by reflection to
                // simulate losing and regaining focus. The music pauses, then plays at volume 1
                // for level 3.
                MethodInfo raise = typeof(Form).GetMethod("OnDeactivate", BindingFlags.NonPublic | BindingFlags.Instance);
                raise.Invoke(driver.Form, new object[] { EventArgs.Empty });
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(driver.Form, new object[] { EventArgs.Empty });
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal(1f, MediaPlayer.Volume);
            }
            // A new driver on the stored profile must read back level 3, so the level set before
            // focus was lost was written out.
            using (GameDriver driver = new GameDriver(freshProfile: false))
            {
                Assert.Equal(3, Globals.g_profile.MusicTrackVolume);
            }
        }
    }
}
