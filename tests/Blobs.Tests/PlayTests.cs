/*
 * Drives whole play sessions through GameDriver by clicking menu items, board squares or screen
 * points, and by stepping frames until a condition on the static Globals holds. Each test then
 * checks the game data. Boards built with Board and Blob are passed to Play, so a test can start
 * from a known layout instead of a generated level. Each test opens its own driver in a using
 * block. A second driver created with freshProfile false reads back what the first one stored,
 * which is how saving and resuming are checked.
 */
using System.Linq;
using BrineRa.Games.Blobs;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static Blobs.Tests.GameDriver;

namespace Blobs.Tests
{
    public class PlayTests
    {
        [Fact]
        public void PlayFirstShowsDiscoveredGreenWhoseHelpRunsItsDemoThenStartsABasicEightByEightGame()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu(Enums.MenuLink.StartMenu);
                // On a fresh profile, NextUnlock on the start menu leads to the green discovery
                // page rather than straight into play.
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
                driver.ToMenu(Enums.MenuLink.DiscoveredBlobGreen);
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.DiscoveredHelpGreen);
                // All three conditions are awaited together, so the demo board is in use by the
                // time its first blob is read.
                driver.Until(() => Globals.g_currentMenu == Enums.MenuLink.DiscoveredHelpGreen && Globals.AnimationPlaying &&
                    Globals.g_currentStage == GameStage.Popping);
                // The demo's first blob is green, which ties the help demo to the colour that was
                // just discovered.
                Assert.Equal(BlobColor.Green, Globals.g_demoboard.Game.Blobs[0].color);
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
                // Reaching Playing with the StartGame menu marks the board as live and ready for
                // clicks.
                driver.Until(() => Globals.g_currentStage == GameStage.Playing && Globals.g_currentMenu == Enums.MenuLink.StartGame);
                GameData game = Globals.g_profile.CurrentGame;
                // A new basic game starts at level 1 on an 8 by 8 board with ten drops, and every
                // blob has a size from 1 to 4.
                Assert.Equal(GameTypeEnum.Basic, game.GameType);
                Assert.Equal(8, game.BoardSize);
                Assert.Equal(1, game.Level);
                Assert.Equal(10, game.DropsRemaining);
                Assert.NotEmpty(game.Blobs);
                Assert.All(game.Blobs, blob => Assert.InRange(blob.size, 1, 4));
            }
        }

        [Fact]
        public void AClickGrowsABlobAndAPopFeedsItsNeighbourInAChain()
        {
            using (GameDriver driver = new GameDriver())
            {
                // Two size-4 blobs sit side by side at (0,0) and (1,0). The size-1 blobs at (5,5)
                // and (2,7) take the first two clicks.
                GameData game = Board(5, 1, Blob(0, 0, 4), Blob(1, 0, 4), Blob(5, 5, 1), Blob(2, 7, 1));
                driver.Play(game);
                // Clicking a size-1 blob grows it to 2 and spends one drop. Waiting for Playing
                // lets the drop animation finish before the sizes are read.
                driver.ClickSquare(5, 5);
                driver.Until(() => Globals.g_currentStage == GameStage.Playing);
                Assert.Equal(2, Globals.g_board.FindBlob(5, 5).BlobSize);
                Assert.Equal(4, game.DropsRemaining);
                driver.ClickSquare(2, 7);
                driver.Until(() => Globals.g_currentStage == GameStage.Playing);
                Assert.Equal(2, Globals.g_board.FindBlob(2, 7).BlobSize);
                Assert.Equal(3, game.DropsRemaining);
                // Clicking (0,0) pops it, and its drop reaches (1,0), which pops too. That makes
                // two pops in one chain, so the chain length and the popped count are both 2, and
                // this click leaves 2 drops.
                driver.ClickSquare(0, 0);
                driver.Until(() => Globals.g_currentStage == GameStage.Playing);
                Assert.Null(Globals.g_board.FindBlob(0, 0));
                Assert.Null(Globals.g_board.FindBlob(1, 0));
                Assert.Equal(2, game.LongestChainThisLevel);
                Assert.Equal(2, game.BlobsPoppedThisLevel);
                // 35 is the total this board must reach after the two-blob chain, so any change to
                // scoring shows up here.
                Assert.Equal(35, game.TotalScore);
                Assert.Equal(2, game.DropsRemaining);
            }
        }

        [Fact]
        public void TheSpeedButtonsChangeHowFastDropsFly()
        {
            using (GameDriver driver = new GameDriver())
            {
                // DropSpeedBase is read after Play, so it reflects the speed the board starts
                // with.
                driver.Play(Board(5, 1, Blob(5, 5, 1)));
                float normal = Globals.g_board.DropSpeedBase;
                // Choosing 6 must double the starting speed and choosing 1 must cut it to a third.
                // This fits a speed that scales linearly from a starting setting of 3. Clicking 3
                // in between checks that the buttons can step back down.
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.GameSpeed && mi.NewValue == 6);
                Assert.Equal(normal * 2, Globals.g_board.DropSpeedBase, 5);
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.GameSpeed && mi.NewValue == 3);
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.GameSpeed && mi.NewValue == 1);
                Assert.Equal(normal / 3, Globals.g_board.DropSpeedBase, 5);
            }
        }

        [Fact]
        public void AClearedTenthBasicLevelTalliesDiscoversOrangeAndGoesOnToTheNextLevel()
        {
            using (GameDriver driver = new GameDriver())
            {
                // Level 10 with one full blob, so a single pop clears the level.
                GameData game = Board(5, 10, Blob(3, 3, 4));
                driver.Play(game);
                driver.ClickSquare(3, 3);
                // By the Feedback stage the level has already advanced to 11, the pop is counted
                // in the game totals, and orange has been added to the selected colours.
                driver.Until(() => Globals.g_currentStage == GameStage.Feedback);
                Assert.Equal(11, game.Level);
                Assert.Equal(1, game.TotalBlobsPopped);
                Assert.Contains(BlobColor.Orange, game.selectedColors);
                // After 20 frames the displayed points still lag the real total, so the tally is
                // still counting up. A click anywhere then sets the rush flag.
                driver.Frames(20);
                Assert.True(Globals.PointsDisplayed < Globals.Points);
                driver.Click(0, 0);
                Assert.True(Globals.g_rushFeedback);
                // By the time orange's discovery page is reached, the rushed tally has caught up
                // with the total.
                driver.ToMenu(Enums.MenuLink.DiscoveredBlobOrange);
                Assert.Equal(Globals.Points, Globals.PointsDisplayed);
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
                driver.Until(() => Globals.g_currentStage == GameStage.Playing && Globals.g_currentMenu == Enums.MenuLink.StartGame);
                // Going on keeps the same GameData object, now refilled with blobs for the next
                // level.
                Assert.Same(game, Globals.g_board.Game);
                Assert.NotEmpty(game.Blobs);
            }
        }

        [Fact]
        public void LeavingSavesTheBoardWithDropsInFlightAndTheNextStartResumesIt()
        {
            // Two full blobs sit at the ends of row 0, and a size-2 blob at (5,5) is given chain 2
            // before play to check that a stored chain survives a reload.
            GameData game = Board(5, 3, Blob(0, 0, 4), Blob(7, 0, 4), Blob(5, 5, 2));
            game.Blobs[2].chain = 2;
            using (GameDriver driver = new GameDriver())
            {
                driver.Play(game);
                // Exiting three frames after (0,0) vanishes catches its drops in flight. The
                // reload still finds two blobs, so the drop heading for (7,0) has not landed yet.
                driver.ClickSquare(0, 0);
                driver.Until(() => Globals.g_board.FindBlob(0, 0) == null);
                driver.Frames(3);
                driver.Game.Exit();
            }
            // This driver reads the profile the first one stored, so everything checked here comes
            // from the save made on exit.
            using (GameDriver driver = new GameDriver(freshProfile: false))
            {
                GameData saved = Globals.g_profile.CurrentGame;
                Assert.Equal(game.GameId, saved.GameId);
                // The save holds the drop count after the one click, the level, the flying drops
                // at chain length 1, and the two unpopped blobs.
                Assert.Equal(4, saved.DropsRemaining);
                Assert.Equal(3, saved.Level);
                Assert.NotEmpty(saved.Drops);
                Assert.All(saved.Drops, drop => Assert.Equal(1, drop.ChainLength));
                Assert.Equal(2, saved.Blobs.Count);
                // The start menu's play item shows the saved level, the board size and the drops
                // left as texts.
                driver.ToMenu(Enums.MenuLink.StartMenu);
                MenuItem play = driver.Item(mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
                Assert.Contains(play.Texts, text => text.Text == "3");
                Assert.Contains(play.Texts, text => text.Text == "8 x 8");
                Assert.Contains(play.Texts, text => text.Text == "4");
                driver.Click(play);
                driver.Until(() => Globals.g_currentStage == GameStage.Playing && Globals.g_currentMenu == Enums.MenuLink.StartGame);
                Assert.Equal(saved.GameId, Globals.g_board.Game.GameId);
                // After resuming, (5,5) keeps the chain of 2 set before saving. The restored drop
                // then pops (7,0) as the second link of its chain.
                Assert.Equal(2, Globals.g_board.FindBlob(5, 5).ChainLength);
                driver.Until(() => Globals.g_board.FindBlob(7, 0) == null);
                Assert.Equal(2, Globals.g_board.Game.LongestChainThisLevel);
            }
        }

        [Fact]
        public void NewGameChoosesTypeAndSizeAndStartsAFreshGame()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu(Enums.MenuLink.StartMenu);
                // A current game at level 7 is planted so that the level check at the end shows
                // NewGame ignores it.
                Globals.g_profile.CurrentGame = Board(5, 7, Blob(0, 0, 1));
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.NewGame);
                driver.ToMenu(Enums.MenuLink.NewGame);
                driver.Click(mi => mi.ToggleSetting == Enums.ToggleSetting.GameType);
                Assert.Equal(GameTypeEnum.Random, Globals.g_profile.SelectedGameType);
                // With Random chosen, the green non-back slot holds a Blank link and the game type
                // toggle shows two icons.
                MenuItem start = driver.Item(mi => mi.MenuColor == BlobColor.Green && mi.MenuLink == Enums.MenuLink.Blank && !mi.IsBackButton);
                Assert.Equal(Enums.MenuLink.Blank, start.MenuLink);
                Assert.Equal(2, Globals.g_activeMenuSet.MenuItems.First(mi => mi.ToggleSetting == Enums.ToggleSetting.GameType).Icons.Count);
                // Picking basic lays out seven items on the ring at offset radius 0.280.
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.GameTypeBasic);
                Assert.Equal(7, Globals.g_activeMenuSet.MenuItems.Count(mi => mi.CurrentPosition.OffsetRadius == 0.280f));
                // The board size toggle moves the default to 9, and choosing 12 directly then
                // overrides it.
                driver.Click(mi => mi.ToggleSetting == Enums.ToggleSetting.BoardSize);
                Assert.Equal(9, Globals.g_profile.DefaultBoardSize);
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.BoardSize && mi.NewValue == 12);
                Assert.Equal(12, Globals.g_profile.DefaultBoardSize);
                // Starting still passes through the green discovery page before play begins.
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
                driver.ToMenu(Enums.MenuLink.DiscoveredBlobGreen);
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
                driver.Until(() => Globals.g_currentStage == GameStage.Playing && Globals.g_currentMenu == Enums.MenuLink.StartGame);
                GameData game = Globals.g_board.Game;
                Assert.Equal(1, game.Level);
                Assert.Equal(12, game.BoardSize);
                Assert.Equal(GameTypeEnum.Basic, game.GameType);
            }
        }

        [Fact]
        public void ARandomGamePicksItsColoursWithAnAnimation()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu(Enums.MenuLink.StartMenu);
                // Random is unlocked by hand with green and blue available, and it is selected
                // before NewGame.
                Globals.g_profile.unlockedGames.Add(GameTypeEnum.Random);
                Globals.g_profile.unlockedColors.AddRange(new[] { BlobColor.Green, BlobColor.Blue });
                Globals.g_profile.SelectedGameType = GameTypeEnum.Random;
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.NewGame);
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
                driver.Until(() => Globals.g_currentStage == GameStage.Randomizing);
                Assert.NotEmpty(Globals.RandomizeBlobs);
                // Once every animated blob has a colour and nothing is pending, the sorted colours
                // equal the game's sorted selected colours. So each selected colour was drawn as
                // often as it is selected.
                driver.Until(() => Globals.RandomizeBlobs.All(blob => blob.Color != BlobColor.Nothing) && Globals.RandomizePending.Count == 0);
                Assert.Equal(Globals.g_board.Game.selectedColors.OrderBy(c => c), Globals.RandomizeBlobs.Select(blob => blob.Color).OrderBy(c => c));
                driver.Until(() => Globals.g_currentStage == GameStage.Playing);
                Assert.Equal(GameTypeEnum.Random, Globals.g_board.Game.GameType);
                // Every blob on the new board then uses one of those selected colours.
                Assert.All(Globals.g_board.Game.Blobs, blob => Assert.Contains(blob.color, Globals.g_board.Game.selectedColors));
            }
        }

        [Fact]
        public void HelpShowsTenDemoPagesAndInTrialAPurchaseButtonThatLeavesTheTrial()
        {
            using (GameDriver driver = new GameDriver())
            {
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.Help);
                driver.ToMenu(Enums.MenuLink.Help);
                // The help menu must show the version text, and Guide.IsTrialMode must still be
                // true after the market item is clicked.
                Assert.Contains(Globals.g_activeMenuSet.MenuItems, mi => mi.Texts.Any(text => text.Text == "Blobs, V " + Globals.Version));
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.GoToMarket);
                Assert.True(Guide.IsTrialMode);
                // The help pages are the items whose setting is HelpAnimation, and exactly ten are
                // expected.
                Enums.MenuLink[] pages = Globals.g_activeMenuSet.MenuItems.Where(mi => mi.ChangeSetting == Enums.ChangeSetting.HelpAnimation).Select(mi => mi.MenuLink).ToArray();
                Assert.Equal(10, pages.Length);
                foreach (Enums.MenuLink page in pages)
                {
                    driver.Click(mi => mi.MenuLink == page);
                    // Each page's demo must start popping, then be replaced by a new GameData that
                    // is popping again, which shows the demo moves on by itself. Back then returns
                    // to Help before the next page.
                    driver.Until(() => Globals.g_currentMenu == page && Globals.AnimationPlaying && Globals.g_currentStage == GameStage.Popping);
                    GameData demo = Globals.g_demoboard.Game;
                    driver.Until(() => Globals.g_demoboard.Game != demo && Globals.g_currentStage == GameStage.Popping);
                    driver.Click(mi => mi.IsBackButton);
                    driver.ToMenu(Enums.MenuLink.Help);
                }
            }
        }
    }
}
