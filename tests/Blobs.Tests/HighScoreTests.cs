/*
 * Tests the high-score flow end to end. Each test starts a ScoreServer from the assembly aliased
 * server on a free loopback port, points the game's score client at it, and stops it on Dispose;
 * xUnit builds a new instance for every test, so each test has its own server. FinishGame plays a
 * one-drop board to the Submit screen through GameDriver, and Seed posts scores straight to the
 * server over HTTP. The tests cover naming and submitting a score, retrying or dropping one that
 * could not be sent, the trial buy prompt, switching lists, and the server's ranking and duplicate
 * rules.
 */
extern alias server;

using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using BrineRa.Games.Blobs;
using Microsoft.Xna.Framework;
using Xunit;
using static Blobs.Tests.GameDriver;
using FormsKeys = System.Windows.Forms.Keys;

namespace Blobs.Tests
{
    public class HighScoreTests : IDisposable
    {
        /// <summary>
        /// The trailing slash lets Seed and the last test append the submit and scores paths
        /// directly.
        /// </summary>
        private readonly string url = "http://127.0.0.1:" + FreePort() + "/";
        private readonly server::ScoreServer.Server server;

        public HighScoreTests()
        {
            server = new server::ScoreServer.Server(url);
            server.Start();
            Globals.g_scores.ServerUrl = url;
        }

        public void Dispose()
        {
            server.Stop();
        }

        /// <summary>
        /// Posts one score as form fields to submit. Without gameId, every seeded score gets a new
        /// Guid, so each counts as a different game. The id, level and board fields are fixed.
        /// </summary>
        private void Seed(string type, string name, long score, string gameId = null)
        {
            using (WebClient client = new WebClient())
            {
                client.UploadValues(url + "submit", new NameValueCollection()
                {
                    { "game", gameId ?? Guid.NewGuid().ToString() }, { "type", type }, { "id", "someone" },
                    { "name", name }, { "score", score.ToString() }, { "level", "3" }, { "board", "8" },
                });
            }
        }

        /// <summary>
        /// Plays the last drop of a game and rushes its totals through to the Submit screen.
        /// </summary>
        private static void FinishGame(GameDriver driver)
        {
            // Totals are preset to 4321 so the lists can be checked for that number. Clicking
            // square (2, 2) spends the only drop on the only blob.
            GameData game = Board(1, 4, Blob(2, 2, 1));
            game.TotalScore = 4321;
            game.ActualScore = 4321;
            driver.Play(game);
            driver.ClickSquare(2, 2);
            driver.Until(() => Globals.g_currentStage == GameStage.Feedback);
            driver.Frames(20);
            driver.Click(0, 0);
            driver.ToMenu(Enums.MenuLink.SubmitHighScore);
        }

        [Fact]
        public void AFinishedGameIsNamedAndSubmittedThenTodaysListShowsItInCyan()
        {
            using (GameDriver driver = new GameDriver())
            {
                FinishGame(driver);
                // A fresh profile is named ???, so three Back presses empty it before typing.
                Assert.Equal("???", Globals.g_profile.ProfileName);
                for (int i = 0; i < 3; i++)
                {
                    driver.Key(FormsKeys.Back);
                }
                // Traced from the keys: Shift+A gives A, N gives n, Shift+OemMinus gives _, D7
                // gives 7, Space gives a space and NumPad2 gives 2. Oemcomma adds nothing, which
                // makes An_7 2.
                driver.Key(FormsKeys.A, shift: true);
                driver.Key(FormsKeys.N);
                driver.Key(FormsKeys.OemMinus, shift: true);
                driver.Key(FormsKeys.D7);
                driver.Key(FormsKeys.Space);
                driver.Key(FormsKeys.NumPad2);
                driver.Key(FormsKeys.Oemcomma);
                Assert.Equal("An_7 2", Globals.g_profile.ProfileName);
                // A 20-character name is still 20 long after Y, so typing stops at that length.
                Globals.g_profile.ProfileName = new string('x', 20);
                driver.Key(FormsKeys.Y);
                Assert.Equal(20, Globals.g_profile.ProfileName.Length);
                Globals.g_profile.ProfileName = "Ann";
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.SubmitScore);
                // Right after the click the submission is still in flight: g_waiting is set and
                // the SubmittingScore menu shows.
                Assert.True(Globals.g_waiting);
                Assert.Equal(Enums.MenuLink.SubmittingScore, Globals.g_currentMenu);
                driver.ToMenu(Enums.MenuLink.HighScores);
                Assert.Empty(Globals.g_profile.pendingSubmissions);
                Assert.Equal(GameTypeEnum.Basic, Globals.g_pendingScoreType);
                Assert.Equal(HighScoreRange.Daily, Globals.g_pendingDateRange);
                // The player's own entry in today's Basic list is Cyan; the list test below shows
                // other players' scores in White.
                Assert.Contains(Globals.g_activeMenuSet.Texts, text => text.Text == "Ann" && text.TextColor == Color.Cyan);
                Assert.Contains(Globals.g_activeMenuSet.Texts, text => text.Text == "4321" && text.TextColor == Color.Cyan);
            }
        }

        [Fact]
        public void AScoreNotSentIsOfferedAgainFromHighScoresAndCancelDropsIt()
        {
            using (GameDriver driver = new GameDriver())
            {
                FinishGame(driver);
                // A second free port with nothing listening makes this submission fail, so
                // g_internetBroken is set and the score stays pending.
                Globals.g_scores.ServerUrl = "http://127.0.0.1:" + FreePort() + "/";
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.SubmitScore);
                driver.ToMenu(Enums.MenuLink.HighScores);
                Assert.True(Globals.g_internetBroken);
                Assert.Single(Globals.g_profile.pendingSubmissions);
                driver.Click(mi => mi.IsBackButton);
                driver.ToMenu(Enums.MenuLink.StartMenu);
                // With a score pending, the start menu offers SubmitHighScore. The real URL is
                // restored before submitting again, which clears the pending list and puts one
                // score in today's Basic list.
                driver.Click(mi => mi.MenuLink == Enums.MenuLink.SubmitHighScore);
                driver.ToMenu(Enums.MenuLink.SubmitHighScore);
                Globals.g_scores.ServerUrl = url;
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.SubmitScore);
                driver.ToMenu(Enums.MenuLink.HighScores);
                Assert.False(Globals.g_internetBroken);
                Assert.Empty(Globals.g_profile.pendingSubmissions);
                Assert.Single(Globals.g_highScores[GameTypeEnum.Basic][HighScoreRange.Daily].Scores);
            }
            using (GameDriver driver = new GameDriver())
            {
                // Right after FinishGame, a fresh profile already holds one pending submission,
                // before Submit is clicked. ClearPendingScore drops it, clears g_pendingSubmission
                // and returns to a menu.
                FinishGame(driver);
                Assert.Single(Globals.g_profile.pendingSubmissions);
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.ClearPendingScore);
                driver.Until(() => Globals.g_currentStage == GameStage.MenuShowing);
                Assert.Empty(Globals.g_profile.pendingSubmissions);
                Assert.Null(Globals.g_pendingSubmission);
            }
        }

        [Fact]
        public void InTrialTheWayBackFromTheScoresLeadsToTheBuyPromptAndOnToTheStartMenu()
        {
            using (GameDriver driver = new GameDriver())
            {
                FinishGame(driver);
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.SubmitScore);
                driver.ToMenu(Enums.MenuLink.HighScores);
                driver.Click(mi => mi.IsBackButton);
                // In trial, Back from the scores goes to ReviewOrPurchase instead of straight to
                // the start menu.
                driver.ToMenu(Enums.MenuLink.ReviewOrPurchase);
                MenuItem buy = driver.Item(mi => mi.ChangeSetting == Enums.ChangeSetting.GoToMarket);
                driver.Click(buy);
                Assert.True(Functions.IsTrialMode());
                driver.Click(mi => mi.IsBackButton);
                driver.ToMenu(Enums.MenuLink.StartMenu);
            }
        }

        [Fact]
        public void HighScoresShowsBasicTodayAndItsButtonsAndDotsFetchTheOtherLists()
        {
            Seed("Basic", "Bea", 500);
            Seed("Basic", "Cy", 900);
            Seed("Random", "Dee", 700);
            using (GameDriver driver = new GameDriver())
            {
                driver.ToMenu(Enums.MenuLink.StartMenu);
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.BasicHighScores);
                driver.ToMenu(Enums.MenuLink.HighScores);
                // Best score first: Cy's 900 comes before Bea's 500, and Dee's Random score is not
                // in this list.
                Assert.Equal(new[] { "Cy", "Bea" }, Globals.g_highScores[GameTypeEnum.Basic][HighScoreRange.Daily].Scores.Select(s => s.Username));
                Assert.Contains(Globals.g_activeMenuSet.Texts, text => text.Text == "900" && text.TextColor == Color.White);
                // Toggling the game type moves from Basic to Random. The wait lasts until the
                // Random list has been fetched and shows Dee.
                driver.Click(mi => mi.ToggleSetting == Enums.ToggleSetting.HighScoreGameType);
                driver.Until(() => Globals.g_pendingScoreType == GameTypeEnum.Random && Globals.g_activeMenuSet.Texts.Any(text => text.Text == "Dee"));
                driver.Click(mi => mi.ToggleSetting == Enums.ToggleSetting.HighScoreDateRange);
                // Toggling the range fetches a Random Weekly list, which then appears as a key in
                // g_highScores.
                driver.Until(() => Globals.g_highScores[GameTypeEnum.Random].ContainsKey(HighScoreRange.Weekly));
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.HighScoreGameTypeBasic);
                driver.ToMenu(Enums.MenuLink.HighScores);
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.DateRangeAll);
                driver.Until(() => Globals.g_pendingDateRange == HighScoreRange.All && Globals.g_activeMenuSet.Texts.Any(text => text.Text == "Cy"));
                Assert.Equal(GameTypeEnum.Basic, Globals.g_pendingScoreType);
                // With the server stopped, the Monthly fetch fails. The menu stays on HighScores
                // with g_internetBroken set, a Back button to the start menu and no DateRangeDaily
                // item.
                server.Stop();
                driver.Click(mi => mi.ChangeSetting == Enums.ChangeSetting.DateRangeMonthly);
                driver.Until(() => Globals.g_internetBroken && Globals.g_currentMenu == Enums.MenuLink.HighScores && driver.Settled);
                Assert.Contains(Globals.g_activeMenuSet.MenuItems, mi => mi.IsBackButton && mi.MenuLink == Enums.MenuLink.StartMenu);
                Assert.DoesNotContain(Globals.g_activeMenuSet.MenuItems, mi => mi.ChangeSetting == Enums.ChangeSetting.DateRangeDaily);
            }
        }

        [Fact]
        public void TheServerKeepsARepeatedGameOnceAndListsTheBestTenOfATypeBestFirst()
        {
            // The same game id is sent twice, and only the first entry, Once, stays in the
            // Selected list.
            Seed("Selected", "Once", 50, "6f9619ff-8b86-d011-b42d-00c04fc964ff");
            Seed("Selected", "Twice", 60, "6f9619ff-8b86-d011-b42d-00c04fc964ff");
            // Eleven Basic scores from 100 to 1100, then one Advanced score of 99999.
            for (int i = 1; i <= 11; i++)
            {
                Seed("Basic", "P" + i, i * 100);
            }
            Seed("Advanced", "Other", 99999);
            using (WebClient client = new WebClient())
            {
                string xml = client.DownloadString(url + "scores?type=Basic&range=Weekly");
                HighScoreList list = (HighScoreList)new System.Xml.Serialization.XmlSerializer(typeof(HighScoreList)).Deserialize(new System.IO.StringReader(xml));
                // Range(2, 10) runs from 2 to 11, so the expected list is 1100 down to 200. That
                // is the best ten Basic scores, with P1's 100 left out and the Advanced score not
                // mixed in, so LowestScore is 200.
                Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(i => i * 100L), list.Scores.Select(s => s.Score));
                Assert.Equal(200, list.LowestScore());
                string all = client.DownloadString(url + "scores?type=Selected&range=All");
                Assert.Contains("Once", all);
                Assert.DoesNotContain("Twice", all);
            }
        }
    }
}
