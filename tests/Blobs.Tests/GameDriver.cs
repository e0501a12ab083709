using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using MenuItem = BrineRa.Games.Blobs.MenuItem;
using BrineRa.Games.Blobs;
using Microsoft.Xna.Framework.Input;
using Xunit;
using FormsKeys = System.Windows.Forms.Keys;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Blobs.Tests
{
    /// <summary>
    /// Drives one game the way a player does: frames through RunOneFrame, clicks and keys through
    /// the XNA stand-in's mouse and keyboard.
    /// </summary>
    internal sealed class GameDriver : IDisposable
    {
        internal readonly BlobsGame Game;

        /// <summary>
        /// Globals outlive a BlobsGame, so menus, the pending submission, flags, cached high scores
        /// and the splash countdown are set back before a new game is built. With freshProfile the
        /// profile is also replaced and saved; otherwise the previous one is kept.
        /// </summary>
        internal GameDriver(bool freshProfile = true, float splashSeconds = 0f)
        {
            if (freshProfile)
            {
                Globals.g_profile = new ProfileData();
                Functions.SaveData();
            }
            Globals.g_activeMenuSet = Globals.g_transitionMenuSet = null;
            Globals.g_pendingSubmission = null;
            Globals.g_showReviewOrPurchase = Globals.g_internetBroken = Globals.g_showHighScores = false;
            Globals.g_waiting = Globals.AnimationPlaying = Globals.g_isFullscreen = Globals.g_toggleFullscreen = false;
            Globals.g_highScores.Clear();
            Globals.g_splashCountdown = splashSeconds;
            Game = new BlobsGame();
            // One frame runs here, so the game has had a first update before the test touches it.
            Frames(1);
        }

        internal Form Form
        {
            get { return Game.Window.Form; }
        }

        internal void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Runs frames until the condition holds, letting the score client's answers in.
        /// </summary>
        internal void Until(Func<bool> condition, int maxFrames = 3000)
        {
            // The condition is tested before each frame, so one that already holds costs no frame.
            // While g_waiting is set, each frame sleeps 2 ms, so over the default 3000 frames a
            // pending request gets at least about 6 seconds. If the condition still fails, the
            // assertion reports the stage and menu.
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Application.DoEvents();
                Game.RunOneFrame();
                if (Globals.g_waiting)
                {
                    System.Threading.Thread.Sleep(2);
                }
            }
            Assert.True(condition(), "stage " + Globals.g_currentStage + ", menu " + Globals.g_currentMenu);
        }

        internal bool Settled
        {
            get
            {
                // Clicks go to items' current positions, so they wait for a menu, play or popping
                // stage, with the active menu set fully expanded and g_waitClicks at zero.
                return (Globals.g_currentStage == GameStage.MenuShowing || Globals.g_currentStage == GameStage.Playing ||
                    Globals.g_currentStage == GameStage.Popping) &&
                    Globals.g_activeMenuSet != null && Globals.g_activeMenuSet.FullyExpanded && Globals.g_waitClicks == 0;
            }
        }

        internal void ToMenu(Enums.MenuLink menu)
        {
            Until(() => Globals.g_currentMenu == menu && Settled);
        }

        internal MenuItem Item(Func<MenuItem, bool> match)
        {
            // First throws InvalidOperationException when no item matches, so a wrong match fails
            // the test here rather than clicking elsewhere.
            return Globals.g_activeMenuSet.MenuItems.First(match);
        }

        /// <summary>
        /// The game takes a press as a click once it has seen the button up, so a frame runs
        /// first.
        /// </summary>
        internal void Click(float x, float y)
        {
            Frames(1);
            Mouse.Press(MouseButtons.Left, (int)x, (int)y, true);
            Frames(1);
            Mouse.Press(MouseButtons.Left, (int)x, (int)y, false);
            Frames(1);
        }

        internal void Click(MenuItem item)
        {
            // Screen positions are floats, and the cast in Click truncates them to whole pixels.
            Click(item.CurrentPosition.ScreenXPos, item.CurrentPosition.ScreenYPos);
        }

        internal void Click(Func<MenuItem, bool> match)
        {
            Until(() => Settled);
            Click(Item(match));
        }

        internal void Key(FormsKeys key, bool shift = false)
        {
            if (shift)
            {
                Keyboard.Press(FormsKeys.ShiftKey, true);
            }
            Keyboard.Press(key, true);
            Frames(1);
            Keyboard.Press(key, false);
            Keyboard.Press(FormsKeys.ShiftKey, false);
            Frames(1);
        }

        /// <summary>
        /// Resumes the given game from the start menu's Play button, Green already discovered.
        /// </summary>
        internal void Play(GameData game)
        {
            // The profile is changed only once the start menu is up. Then the stage is put back to
            // Startup, and the start menu is awaited again before its NextUnlock item is clicked.
            ToMenu(Enums.MenuLink.StartMenu);
            Globals.g_profile.CurrentGame = game;
            Globals.g_profile.discoveredColors.Add(BlobColor.Green);
            Globals.g_currentStage = GameStage.Startup;
            ToMenu(Enums.MenuLink.StartMenu);
            Click(mi => mi.MenuLink == Enums.MenuLink.NextUnlock);
            Until(() => Globals.g_currentStage == GameStage.Playing && Settled);
        }

        internal static GameData Board(int dropsRemaining, int level, params BlobData[] blobs)
        {
            // As HighScoreTests uses it, Board(1, 4, Blob(2, 2, 1)) is level 4 with one drop left
            // and a single size-1 Green blob at x 2, y 2. Green is the only selected colour.
            GameData game = new GameData() { Level = level, DropsRemaining = dropsRemaining, PopValue = 10, ChainValue = 5, PointsPerDrop = 1000 };
            game.selectedColors.Add(BlobColor.Green);
            game.Blobs.AddRange(blobs);
            return game;
        }

        internal static BlobData Blob(int x, int y, int size, BlobColor color = BlobColor.Green)
        {
            return new BlobData() { color = color, size = size, x = x, y = y };
        }

        internal void ClickSquare(int x, int y)
        {
            Gameboard board = Globals.g_board;
            // The board is square. With BoardArea 400 and BoardSize 8, a square is 50 pixels, so
            // ClickSquare(2, 2) clicks at HBorder + 125, VBorder + 125, the centre of that cell.
            float square = board.BoardArea / (float)board.Game.BoardSize;
            Click(board.HBorder + square * (x + 0.5f), board.VBorder + square * (y + 0.5f));
        }

        internal static int FreePort()
        {
            // Port 0 asks the system for an unused loopback port. The listener is stopped at once,
            // so only the number is returned and the caller binds it later.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Lets the score client's last answers in, so that none reaches the next game.
        /// </summary>
        public void Dispose()
        {
            // Twenty passes of 10 ms give about 200 ms of message pumping.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Game.Dispose();
        }
    }
}
