/*
 * Runs the game's frame loop on top of XNA's Game class. The constructor wires up window events.
 * LoadContent loads only the splash assets, and the first Update loads the rest through
 * PerformInitialLoad. After that, each Update applies any pending layout reset, reads gamepad,
 * mouse and keyboard input, and advances the current stage: splash countdown, feedback tally,
 * colour randomizing, or menus. It then updates the active board. Draw applies a pending
 * fullscreen toggle before anything else and otherwise renders the current stage. Almost all state
 * sits in static Globals fields, so flags such as g_toggleFullscreen and g_resetScreenSize carry
 * requests between the event handlers, Update and Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Diagnostics;
using static BrineRa.Games.Blobs.Enums;
using Keys = Microsoft.Xna.Framework.Input.Keys;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace BrineRa.Games.Blobs
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class BlobsGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Remembers, per key, whether it was down at the last check, so CheckInput can act on the
        /// press edge only. Other keys are added the first time CheckInput stores them. Backspace
        /// needs an entry before that, because CheckTextInput reads pressedKeys[Keys.Back] with the
        /// indexer before its first CheckInput call.
        /// </summary>
        private static Dictionary<Keys, bool> pressedKeys = new Dictionary<Keys, bool>()
        {
            { Keys.Back, true },
        };
        /// <summary>
        /// Letter keys accepted for the profile name; their enum names are single letters, so
        /// CheckInput appends the name itself, lower-cased unless Shift is held.
        /// </summary>
        private static List<Keys> alphaKeys = new List<Keys>()
        {
            Keys.A, Keys.B, Keys.C, Keys.D, Keys.E, Keys.F, Keys.G, Keys.H, Keys.I, Keys.J, Keys.K, Keys.L, Keys.M, Keys.N, Keys.O, Keys.P, Keys.Q, Keys.R, Keys.S, Keys.T, Keys.U, Keys.V, Keys.W, Keys.X, Keys.Y, Keys.Z,
        };
        /// <summary>
        /// Number-pad digits. CheckInput takes character 6 of the enum name, so "NumPad7" yields
        /// '7'.
        /// </summary>
        private static List<Keys> numKeys = new List<Keys>()
        {
            Keys.NumPad0, Keys.NumPad1, Keys.NumPad2, Keys.NumPad3, Keys.NumPad4, Keys.NumPad5, Keys.NumPad6, Keys.NumPad7, Keys.NumPad8, Keys.NumPad9,
        };
        /// <summary>
        /// Top-row digits. CheckInput takes character 1 of the enum name, so "D7" yields '7'.
        /// </summary>
        private static List<Keys> dKeys = new List<Keys>()
        {
            Keys.D0, Keys.D1, Keys.D2, Keys.D3, Keys.D4, Keys.D5, Keys.D6, Keys.D7, Keys.D8, Keys.D9,
        };
        /// <summary>
        /// Backspace auto-repeat: while Back stays down, CheckTextInput clears its pressed flag
        /// once more than 250 ms have passed since the last deletion. CheckInput then sees a fresh
        /// press and deletes again, so holding it for one second removes about four characters.
        /// </summary>
        private static DateTime lastBackspace = DateTime.Now;
        private static TimeSpan bkspRepeat = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// Smallest client size, in pixels, that the WinForms window may be resized to; set on the
        /// form in the constructor.
        /// </summary>
        private const int MIN_SIZE_X = 300;
        private const int MIN_SIZE_Y = 300;

        /// <summary>
        /// Starts true so that a mouse button already held when the game starts is not taken as a
        /// click until it has been released once.
        /// </summary>
        internal bool alreadyClicked = true;
        /// <summary>
        /// Edge flag for Escape: one press toggles fullscreen once, however many frames the key
        /// stays down.
        /// </summary>
        internal bool alreadyEscaped = false;
        /// <summary>
        /// Starts true for the same reason as alreadyClicked: the gamepad Back button must be
        /// released before a press counts.
        /// </summary>
        internal bool backPressed = true;
        /// <summary>
        /// Frame counter cycling 0 to 29 for the text caret, which shows for the first 15 frames of
        /// each cycle.
        /// </summary>
        private static int flashInt = 0;

        /// <summary>
        /// Cleared by PerformInitialLoad on the first Update, so the bulk of the content loads
        /// exactly once.
        /// </summary>
        internal bool initialLoadPending = true;
        /// <summary>
        /// Stage seen on the previous Update; a difference starts the zoom reset.
        /// </summary>
        private GameStage lastStage = GameStage.Startup;

        public BlobsGame()
        {
            initialLoadPending = true;
            // Register the game in Globals before anything else, since other code reaches the
            // game, its Content and its graphics manager through these fields.
            Globals.g_game = this;
            Globals.g_graphics = new GraphicsDeviceManager(this);

            Globals.g_graphics.ApplyChanges();

            // On this platform the game window is a WinForms Form, which gives access to
            // MinimumSize and WindowState.
            Form gameForm = (Form)Control.FromHandle(Window.Handle);
            gameForm.MinimumSize = new System.Drawing.Size(MIN_SIZE_X, MIN_SIZE_Y);
            
            IsMouseVisible = true;
            Window.AllowUserResizing = true;
            Window.Title = "Blobs";
            // Losing focus saves the game and mutes the music; regaining it restores the volume.
            Deactivated += new EventHandler<EventArgs>(BlobsGame_Deactivated);
            Activated += new EventHandler<EventArgs>(BlobsGame_Activated);
            Window.ClientSizeChanged += new EventHandler<EventArgs>(Window_ClientSizeChanged);
            // The game starts on the splash screen; Update counts g_splashCountdown down in
            // seconds and then moves to Startup.
            Globals.g_currentStage = GameStage.Splash;
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Requests both a fullscreen toggle and a layout reset; Draw and Update carry them out on
        /// later frames.
        /// </summary>
        void Window_OrientationChanged(object sender, EventArgs e)
        {
            Globals.g_toggleFullscreen = true;
            Globals.g_resetScreenSize = true;
        }

        /// <summary>
        /// Restores the music volume when the window regains focus. Any exception from the media
        /// call is swallowed so it cannot end the game.
        /// </summary>
        void BlobsGame_Activated(object sender, EventArgs e)
        {
            try
            {
                Functions.SetMusicTrackVolume(true);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Saves the board and profile data when focus is lost, then mutes the music.
        /// </summary>
        void BlobsGame_Deactivated(object sender, EventArgs e)
        {
            // g_board stays null until PerformInitialLoad has run on the first Update.
            if (Globals.g_board != null)
            {
                Globals.g_board.SaveGame();
                Globals.g_board.Update();
            }
            Functions.SaveData();
            try
            {
                Functions.SetMusicTrackVolume(false);
            }
            catch { }
        }

        /// <summary>
        /// Turns the window's maximize button into the game's fullscreen mode. The form is put back
        /// to Normal and g_toggleFullscreen is raised, so the next Draw switches to fullscreen
        /// instead.
        /// </summary>
        void Window_ClientSizeChanged(object sender, EventArgs e)
        {
            Form gameForm = (Form)Control.FromHandle(Window.Handle);
            if (gameForm.WindowState == FormWindowState.Maximized)
            {
                gameForm.WindowState = FormWindowState.Normal;
                Globals.g_toggleFullscreen = true;
            }

            // Every client size change, maximized or not, asks Update to lay the screen out again.
            Globals.g_resetScreenSize = true;
        }

        /// <summary>
        /// Recomputes g_screenArea from the viewport's title-safe area and lays out every
        /// size-dependent element. It does this only when the area differs from the stored one or
        /// forceUpdate is true. Update passes true when g_resetScreenSize is raised, while
        /// Initialize passes false.
        /// </summary>
        private void ResetScreenSize(bool forceUpdate)
        {
            if (Globals.g_toggleFullscreen)
            {
                // If we're gonna change to fullscreen, we need to wait
                // for that to complete before messing with the screen size
                // Otherwise, things can get wonky.
                return;
            }
            Rectangle tempArea = Globals.g_graphics.GraphicsDevice.Viewport.TitleSafeArea;
            // Keep at least 50 pixels each way, so a tiny window cannot give zero or negative
            // sizes to the layout below.
            tempArea.Width = Math.Max(tempArea.Width, 50);
            tempArea.Height = Math.Max(tempArea.Height, 50);
            if (Functions.IsTrialMode())
            {
                // Trial mode reserves a bottom strip of max(80, width / 8) pixels: 150 for a
                // 1200-pixel width, 80 for a 400-pixel one. DoFeedbackTick uses the same formula.
                tempArea.Height = tempArea.Height - Math.Max(80, tempArea.Width / 8);
            }


            bool changed = (Globals.g_screenArea.X != tempArea.X ||
                                Globals.g_screenArea.Y != tempArea.Y ||
                                Globals.g_screenArea.Height != tempArea.Height ||
                                Globals.g_screenArea.Width != tempArea.Width);
            if (forceUpdate || changed)
            {
                Globals.g_screenArea = tempArea;
                // Scale relative to a 600-pixel-high screen, so a 900-pixel height gives 1.5.
                Globals.g_baseScale = (float)Globals.g_screenArea.Height / 600f;
                if (Globals.g_activeMenuSet != null)
                {
                    // Rebuild the menu now on screen so its items are placed for the new size.
                    MenuGenerator.GenerateMenu(Globals.g_currentMenu, true);
                }
                // The splash logo takes the shorter screen side and sits in the centre.
                Globals.g_splashSprite.SetSize(Math.Min(Globals.g_screenArea.Width, Globals.g_screenArea.Height));
                Globals.g_splashSprite.SetPosition(Globals.g_screenArea.Width / 2, Globals.g_screenArea.Height / 2);
                Globals.g_splashText.SetScreenSize(Globals.g_screenArea.Width, Globals.g_screenArea.Height, Math.Min(Globals.g_screenArea.Width, Globals.g_screenArea.Height));
                Globals.g_splashText.SetScreenPosition(Globals.g_screenArea.Width, Globals.g_screenArea.Height);

                // g_hourglass, g_restore, g_closeAds, g_close and both boards are created together
                // in PerformInitialLoad. Checking one of them is therefore enough to skip this
                // part before the first Update.
                if (Globals.g_hourglass != null)
                {
                    int size = Math.Min(Globals.g_screenArea.Width, Globals.g_screenArea.Height);
                    // Icon unit of one twentieth of the shorter side, at least 50. A 1920x1080
                    // screen gives 54, while 800x600 gives 30, which is raised to 50. The
                    // hourglass is drawn at twice this.
                    size = Math.Max(size / 20, 50);
                    Globals.g_hourglass.SetSize(size * 2);

                    Globals.g_restore.SetSize(size / 2);
                    Globals.g_restore.SetSize(40);
                    // Restore sits in the bottom-right corner. HandleClick treats any click right
                    // of and below its DestRect corner as a restore.
                    Globals.g_restore.SetPosition(Globals.g_screenArea.Width - size / 2, Globals.g_screenArea.Height - size / 2);

                    Globals.g_closeAds.SetSize(40);
                    Globals.g_closeAds.SetPosition(Globals.g_screenArea.Width - 20, 90);

                    Globals.g_close.SetSize(40);
                    // Close sits in the top-right corner, 20 pixels from both edges.
                    Globals.g_close.SetPosition(Globals.g_screenArea.Width - 20, 20);

                    // Both boards recompute their geometry for the new area.
                    Globals.g_board.Reset();
                    Globals.g_demoboard.Reset();
                }
            }
        }

        /// <summary>
        /// Saves the current game before XNA closes the window.
        /// </summary>
        protected override void OnExiting(object sender, EventArgs args)
        {
            Globals.g_board.SaveGame();
            Globals.g_board.Update();
            base.OnExiting(sender, args);
        }

        protected override void Initialize()
        {
            // In XNA, base.Initialize calls LoadContent. The splash sprite and text therefore
            // already exist when ResetScreenSize uses them two lines below.
            base.Initialize();
            Globals.g_spriteBatch = new SpriteBatch(Globals.g_graphics.GraphicsDevice);

            ResetScreenSize(false);
        }

        /// <summary>
        /// Loads only what the splash screen needs; the remaining content waits for
        /// PerformInitialLoad on the first Update.
        /// </summary>
        protected override void LoadContent()
        {
            Globals.g_logoMap = Globals.g_game.Content.Load<Texture2D>("sprites/BelviNix");

            Globals.g_splashSprite = new IconSprite(MenuIconEnum.BelviNix);
            Globals.g_buttonText = Globals.g_game.Content.Load<SpriteFont>("fonts\\MenuText");

            Globals.g_splashText = new TextArea("Mobile version available from:\n   Windows Phone Marketplace\n   Google Play\n   Amazon Appstore", 0.15f, 0.75f, 0.7f, 0.25f, AlignmentEnum.Left);
            Globals.g_splashText.TextColor = Color.White;
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world, 
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Frames per second derived from this frame's elapsed time: 1/60 s gives 60.
            Globals.UpdateRate = (float)(1.0 / gameTime.ElapsedGameTime.TotalSeconds);
            // Runs before the IsActive check, so the first Update performs the initial load
            // whether or not the window has focus.
            PerformInitialLoad();
            // While inactive nothing advances: no input, no stage logic, no board updates.
            if (!IsActive)
            {
                return;
            }

            Globals.g_bgSprite.Update();
            // Raised by window handlers, Draw and PerformInitialLoad. Draw skips rendering while
            // it is set, so it is cleared here before the relayout.
            if (Globals.g_resetScreenSize)
            {
                Globals.g_resetScreenSize = false;
                ResetScreenSize(true);
            }

            // Counts down one per frame; HandleClick only performs its skip actions once this
            // reaches zero.
            if (Globals.g_waitClicks > 0) Globals.g_waitClicks--;


            #region Keyboard Checks
            GamePadState state = GamePad.GetState(PlayerIndex.One);
            // Edge detection for the gamepad Back button: a press counts only after a release has
            // been seen.
            if (backPressed)
            {
                if (state.Buttons.Back == ButtonState.Released)
                {
                    backPressed = false;
                }
            }
            if (backPressed == false)
            {
                if (state.Buttons.Back == ButtonState.Pressed)
                {
                    backPressed = true;
                    // On the start menu Back exits the game. Elsewhere it clicks the menu's back
                    // button at its on-screen position, so MenuManager handles it exactly like a
                    // mouse click.
                    if (Globals.g_currentMenu == MenuLink.StartMenu)
                    {
                        Exit();
                    }
                    else if (Globals.g_activeMenuSet != null)
                    {
                        var backBtn = Globals.g_activeMenuSet.MenuItems.Where(mi => mi.IsBackButton).FirstOrDefault();
                        if (backBtn != null)
                        {
                            MenuManager.Click((int)backBtn.CurrentPosition.ScreenXPos, (int)backBtn.CurrentPosition.ScreenYPos);
                        }
                    }
                }
            }
            #endregion

            HandleInput(gameTime);

            // Any stage change starts undoing the zoom.
            if (Globals.g_currentStage != lastStage)
            {
                lastStage = Globals.g_currentStage;
                Globals.g_undoZoom = true;
            }

            // Each frame lowers the zoom by g_resetZoomScale and shifts the offsets back.
            // SetScreenZoom clamps at 1, so the steps settle on 1. The flag clears on the first
            // frame that begins with zoom at exactly 1, and the offset setters keep the view in
            // range.
            if (Globals.g_undoZoom)
            {
                if (Globals.g_screenZoom == 1f)
                {
                    Globals.g_undoZoom = false;
                }
                SetScreenZoom(Globals.g_screenZoom - Globals.g_resetZoomScale);
                MoveXOffset(Globals.g_resetZoomX);
                MoveYOffset(Globals.g_resetZoomY);
            }

            // Feedback also falls through to MenuManager.Update below, because the stage chain
            // that follows is a separate if.
            if (Globals.g_currentStage == GameStage.Feedback)
            {
                DoFeedbackTick();

                // Zero ticks means DoFeedbackTick has nothing left to count. A finished game (no
                // drops left) moves to score submission; otherwise the unlocks screen loads.
                if (Globals.g_feedbackTicks <= 0)
                {
                    if (Globals.g_profile.CurrentGame != null && Globals.g_profile.CurrentGame.DropsRemaining <= 0)
                    {
                        // The finished game is parked for submission and removed from the profile
                        // before saving, so it is not resumed later.
                        Globals.g_pendingSubmission = Globals.g_profile.CurrentGame;
                        Globals.g_profile.CurrentGame = null;
                        Functions.SaveData();
                        // The countdown runs only while review has not been pressed, or in trial
                        // mode. Starting from 3, the prompt appears after the third finished game.
                        // Reset to 1, it then reappears after every finished game.
                        if (!Globals.g_profile.ReviewPressed || Functions.IsTrialMode())
                        {
                            if (Globals.g_profile.ReviewCountdown > 0)
                            {
                                Globals.g_profile.ReviewCountdown--;
                            }
                            if (Globals.g_profile.ReviewCountdown <= 0)
                            {
                                Globals.g_showReviewOrPurchase = true;
                                Globals.g_profile.ReviewCountdown = 1;
                            }
                        }
                        MenuGenerator.GenerateMenu(MenuLink.SubmitHighScore, false);
                    }
                    else
                    {
                        MenuGenerator.LoadUnlocks();
                    }
                }
            }

            // LoadLevel runs only when DoRandomTicks leaves RandomizeTicks at zero. That happens
            // once no colours remain pending and the final hold of 60 frames (5 when rushed) has
            // run out.
            if (Globals.g_currentStage == GameStage.Randomizing)
            {
                DoRandomTicks();
                if (Globals.RandomizeTicks <= 0)
                {
                    Globals.g_board.LoadLevel();
                }
            }

            else if (Globals.g_currentStage == GameStage.Splash)
            {
                Globals.g_splashCountdown -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (Globals.g_splashCountdown <= 0f)
                {
                    Globals.g_currentStage = GameStage.Startup;
                }
            }

            else if (Globals.g_currentStage == GameStage.Startup)
            {
                // Startup builds the start menu; HandleInput ignores input during this stage.
                MenuGenerator.GenerateMenu(MenuLink.StartMenu);
            }
            else
            {
                MenuManager.Update(gameTime); 
            }

            // While the demo animation plays, only the demo board is updated; otherwise the
            // player's board is.
            if (Globals.AnimationPlaying)
            {
                Globals.g_demoboard.Update();
            }
            else
            {
                Globals.g_board.Update();
            }

            if (Globals.g_showHighScores)
            {
                Globals.g_waiting = false;
                Globals.g_showHighScores = false;
                MenuGenerator.GenerateMenu(MenuLink.HighScores);
            }

            // Twelve pause sprites share one cycle of 6 units, with phases 0.5 apart. At 0.066 per
            // frame a cycle takes about 91 frames, so the sprites shrink one after another in a
            // rolling wave.
            if (Globals.g_waiting)
            {
                SetWaitItem(MenuGenerator.redPause.Sprite, Globals.g_waitCount, 0);
                SetWaitItem(MenuGenerator.orangePause.Sprite, Globals.g_waitCount, 5.5f);
                SetWaitItem(MenuGenerator.yellowPause.Sprite, Globals.g_waitCount, 5f);
                SetWaitItem(MenuGenerator.greenPause.Sprite, Globals.g_waitCount, 4.5f);
                SetWaitItem(MenuGenerator.bluePause.Sprite, Globals.g_waitCount, 4f);
                SetWaitItem(MenuGenerator.purplePause.Sprite, Globals.g_waitCount, 3.5f);
                SetWaitItem(MenuGenerator.redPause1.Sprite, Globals.g_waitCount, 3);
                SetWaitItem(MenuGenerator.orangePause1.Sprite, Globals.g_waitCount, 2.5f);
                SetWaitItem(MenuGenerator.yellowPause1.Sprite, Globals.g_waitCount, 2);
                SetWaitItem(MenuGenerator.greenPause1.Sprite, Globals.g_waitCount, 1.5f);
                SetWaitItem(MenuGenerator.bluePause1.Sprite, Globals.g_waitCount, 1);
                SetWaitItem(MenuGenerator.purplePause1.Sprite, Globals.g_waitCount, 0.5f);
                Globals.g_waitCount += 0.066f;
                if (Globals.g_waitCount >= 6)
                {
                    Globals.g_waitCount -= 6;
                }
            }


            base.Update(gameTime);
        }

        /// <summary>
        /// Scales one wait sprite by its place in the 6-unit cycle: scale = max(5 − phase, 0) / 6.
        /// For count 1 and offset 0.5 the phase is 1.5, giving a scale of 3.5/6 ≈ 0.58. Phases 5 to
        /// 6 give 0, hiding the sprite, and a negative g_waitCount pins the phase at 5.
        /// </summary>
        private void SetWaitItem(BlobSprite sprite, float count, float offset)
        {
            count += offset;
            if (count >= 6) count -= 6;
            if (Globals.g_waitCount < 0) count = 5;
            sprite.Scale = Math.Max(5 - count, 0) / 6;
            sprite.SetSize(sprite.SpriteSize);
        }
        /// <summary>
        /// Returns true only when the score could still enter a list and the daily list was last
        /// checked on today's UTC day number. It returns false when every range for the game type
        /// already holds ten scores and none has a lowest score below this total. Any exception
        /// also yields false.
        /// </summary>
        private bool CheckHighScores(GameData game)
        {
            bool notRecorded = false;
            try
            {
                if (Globals.g_highScores.ContainsKey(game.GameType))
                {
                    if (!Globals.g_highScores[game.GameType].Any(hsl => hsl.Value.Scores.Count < 10) &&
                        !Globals.g_highScores[game.GameType].Any(hsl => game.TotalScore > hsl.Value.LowestScore()))
                    {
                        //Actual score was not high enough
                        return notRecorded;
                    }
                }
                if (Globals.g_highScores.ContainsKey(game.GameType) && Globals.g_highScores[game.GameType].ContainsKey( HighScoreRange.Daily))
                {
                    if (Globals.g_highScores[game.GameType][HighScoreRange.Daily].LastCheck.Day == DateTime.UtcNow.Day)
                    {
                        //Same day as last check -- containing the score could have been the issue.
                        notRecorded = true;
                    }
                }

            }
            catch
            {

            }
            return notRecorded;
        }

        /// <summary>
        /// Capture controls from Mouse or GamePad
        /// </summary>
        private  void HandleInput(GameTime gameTime)
        {
            if (IsActive == false)
            {
                return;
            }

            if (Globals.g_currentStage == GameStage.Startup ||
                Globals.g_currentStage == GameStage.MenuLoading || Globals.g_currentStage == GameStage.MenuTransition)
            {
                //Don't process input when the game is initializing, because we might get some
                //weird results.
                return;
            }
            // Get the new mouse state
            MouseState currentMouseState = Mouse.GetState();

            // A click fires on the frame the left button goes down. Holding it does nothing more
            // until it is released.
            if (alreadyClicked && currentMouseState.LeftButton == ButtonState.Released)
            {
                alreadyClicked = false;
            }
            else if (alreadyClicked == false && currentMouseState.LeftButton == ButtonState.Pressed)
            {
                alreadyClicked = true;

                // The click position is stored in Globals for HandleClick, which reads it from
                // there.
                Globals.cursorPos.X = currentMouseState.X;
                Globals.cursorPos.Y = currentMouseState.Y;

                HandleClick();
            }

            //Check for Esc button

            KeyboardState currentKeyboardState = Keyboard.GetState();
            // Escape only raises g_toggleFullscreen; Draw performs the switch on its next call.
            if (alreadyEscaped && currentKeyboardState.IsKeyUp(Keys.Escape))
            {
                alreadyEscaped = false;
            }
            else if (!alreadyEscaped && currentKeyboardState.IsKeyDown(Keys.Escape))
            {
                alreadyEscaped = true;
                Globals.g_toggleFullscreen = true;
            }

            if (Globals.g_ProcessInput)
            {
                CheckTextInput(currentKeyboardState);
            }
        }

        /// <summary>
        /// Checks each accepted key for a new press and then refreshes the profile-name textbox
        /// with a blinking caret.
        /// </summary>
        private static void CheckTextInput(KeyboardState keys)
        {
            foreach (var key in alphaKeys) { CheckInput(keys, key); }
            foreach (var key in numKeys) { CheckInput(keys, key); }
            foreach (var key in dKeys) { CheckInput(keys, key); }
            CheckInput(keys, Keys.Space);
            CheckInput(keys, Keys.OemMinus);

            var backspacePressed = pressedKeys[Keys.Back];
            if (backspacePressed && DateTime.Now - lastBackspace > bkspRepeat)
            {
                pressedKeys[Keys.Back] = false;
            }
            CheckInput(keys, Keys.Back);

            // Counts 0 to 29, so at 60 frames per second the caret shows for a quarter second out
            // of every half second.
            flashInt++;
            if (flashInt >= 30)
            {
                flashInt = 0;
            }
            {
                var text = Globals.g_ProfileTextbox;
                text.Text = Globals.g_profile.ProfileName + "|";
                var parentPosition = Globals.g_ProfileTextParent.TargetPosition;
                Globals.g_ProfileTextbox.SetScreenSize(parentPosition.ScreenXPos, parentPosition.ScreenYPos, parentPosition.ScreenRadius);
                // Caret shown while flashInt is below 15.
                text.Text = Globals.g_profile.ProfileName + (flashInt < 15 ? "|" : "");
            }
        }
        /// <summary>
        /// Edge detection for one key. An edit happens only on the frame the key goes from up to
        /// down, and the new state is stored in pressedKeys for the next call.
        /// </summary>
        private static void CheckInput(KeyboardState keys, Keys key)
        {
            var pressedBefore = false;
            var pressedNow = false;
            if (pressedKeys.ContainsKey(key)) { pressedBefore = pressedKeys[key]; }
            if (pressedBefore && keys.IsKeyUp(key)) { pressedBefore = false; }
            else if (!pressedBefore && keys.IsKeyDown(key))
            {
                pressedBefore = true;
                pressedNow = true;
            }

            if (pressedNow)
            {
                // The key's enum name, such as "A", "NumPad3" or "D5", is the source of the typed
                // character.
                string text = key.ToString();
                if (key == Keys.Back)
                {
                    // Backspace on an empty name is ignored and does not restart the repeat timer.
                    if (Globals.g_profile.ProfileName.Length > 0)
                    {
                        lastBackspace = DateTime.Now;
                        Globals.g_profile.ProfileName = Globals.g_profile.ProfileName.Substring(0, Globals.g_profile.ProfileName.Length - 1);
                    }
                }
                else if (Globals.g_profile.ProfileName.Length < 20)//Not backspace, so maybe add text.
                {
                    // Nothing is appended once the name has 20 characters. Ctrl or Alt blocks
                    // letters, top-row digits, space and minus, but not number-pad digits.
                    var shiftDown = keys.IsKeyDown(Keys.LeftShift) || keys.IsKeyDown(Keys.RightShift);
                    var modifierDown = keys.IsKeyDown(Keys.LeftControl) || keys.IsKeyDown(Keys.RightControl) ||
                                    keys.IsKeyDown(Keys.LeftAlt) || keys.IsKeyDown(Keys.RightAlt);
                    if (alphaKeys.Contains(key) && !modifierDown)
                    {
                        if (!keys.IsKeyDown(Keys.LeftShift) && !keys.IsKeyDown(Keys.RightShift))
                        {
                            text = text.ToLower();
                        }
                        Globals.g_profile.ProfileName += text;
                    }
                    else if (numKeys.Contains(key))
                    {
                        text = text[6].ToString();
                        Globals.g_profile.ProfileName += text;
                    }
                    else if (dKeys.Contains(key) && !shiftDown && !modifierDown)
                    {
                        // Top-row digits are skipped with Shift held, since those combinations
                        // type symbols.
                        text = text[1].ToString();
                        Globals.g_profile.ProfileName += text;
                    }
                    else if (key == Keys.Space && !shiftDown && !modifierDown)
                    {
                        Globals.g_profile.ProfileName += " ";
                    }
                    else if (key == Keys.OemMinus && !modifierDown)
                    {
                        // Minus types '-', or '_' with Shift.
                        if (shiftDown)
                        {
                            Globals.g_profile.ProfileName += "_";
                        }
                        else
                        {
                            Globals.g_profile.ProfileName += "-";
                        }
                    }
                }
            }

            pressedKeys[key] = pressedBefore;
        }

        /// <summary>
        /// Process user input based on where in the UI was clicked.
        /// </summary>
        private static void HandleClick()
        {
            // Only these stages pass clicks to menus and board; the skip handling further down
            // applies in every stage.
            if (Globals.g_currentStage == GameStage.MenuShowing || Globals.g_currentStage == GameStage.Playing || Globals.g_currentStage == GameStage.Popping)
            {
                int px = (int)Globals.cursorPos.X;
                int py = (int)Globals.cursorPos.Y;
                if (Globals.g_isFullscreen)
                {
                    // Restore is hit-tested as everything right of and below its top-left corner,
                    // which reaches to the bottom-right of the screen. It is checked before Close.
                    if (px > Globals.g_restore.DestRect.X && py > Globals.g_restore.DestRect.Y)
                    {
                        Globals.g_toggleFullscreen = true;
                        return;
                    }
                    // Close is hit-tested as everything right of its left edge and above its
                    // bottom edge, which covers the top-right corner.
                    if (px > (Globals.g_close.DestRect.X) && py < (Globals.g_close.DestRect.Y + Globals.g_close.DestRect.Height))
                    {
                        Globals.g_game.Exit();
                        return;
                    }
                }
                MenuManager.Click(px, py);

                if (Globals.g_currentStage == GameStage.Playing)
                {
                    // The board receives the click after the menus, and only during play.
                    Globals.g_board.Click(px, py);
                }

            }

            // Once the wait-click count is zero, each click performs at most one skip step, in
            // order: it first raises g_rushFeedback, then zeroes any feedback ticks still
            // counting, then raises g_rushRandomize.
            if (Globals.g_waitClicks <= 0)
            {
                if (Globals.g_rushFeedback == false)
                {
                    Globals.g_rushFeedback = true;
                    return;
                }
                if (Globals.g_feedbackTicks > 0)
                {
                    Globals.g_feedbackTicks = 0;
                    return;
                }
                if (Globals.g_rushRandomize == false)
                {
                    Globals.g_rushRandomize = true;
                    return;
                }
            }
        }

        /// <summary>
        /// These things shouldn't get loaded during startup when the game doesn't
        /// have focus, because they break.  So, we manage them on the first update.
        /// </summary>
        private void PerformInitialLoad()
        {

            // Runs once. Background, theme, icons, sounds and both boards are created here, and
            // the screen is laid out again at the end.
            if (initialLoadPending)
            {
                Globals.g_bgMap = Globals.g_game.Content.Load<Texture2D>("sprites/Background");
                Globals.g_bgSprite = new Background();

                initialLoadPending = false;
                // Profile data must load before the boards, since g_board takes
                // g_profile.CurrentGame.
                Functions.LoadData();
                Functions.GetTheme(GameTheme.Default);
                Globals.g_iconMap = Globals.g_game.Content.Load<Texture2D>("sprites/MenuIcons");
                // LoadContent normally loads this font already; it is loaded here only if that has
                // not happened.
                if (Globals.g_buttonText == null)
                {
                    Globals.g_buttonText = Globals.g_game.Content.Load<SpriteFont>("fonts\\MenuText");
                }

                Globals.g_hourglass = new IconSprite(MenuIconEnum.Hourglass);
                // The player's board resumes the saved game, while the demo board gets a fresh
                // GameData in demo mode.
                Globals.g_board = new Gameboard() { Game = Globals.g_profile.CurrentGame };
                Globals.g_demoboard = new Gameboard() { Game = new GameData(), DemoMode = true };
                Globals.g_restore = new IconSprite(MenuIconEnum.Restore);
                Globals.g_closeAds = new IconSprite(MenuIconEnum.Excluded) { AdjustForZoom = false };
                Globals.g_close = new IconSprite(MenuIconEnum.Excluded);

                Globals.g_feedbackDead = new IconSprite(MenuIconEnum.Skull);
                Globals.g_feedbackAlive = new IconSprite(MenuIconEnum.Selected);
                Globals.g_feedbackLevel = new IconSprite(MenuIconEnum.Board);
                Globals.g_feedbackLevelText = new TextArea("", 0f, 0f, 1f, 0.5f, AlignmentEnum.Left);
                Globals.g_feedbackLevelText.TextColor = Color.White;
                Globals.g_feedbackUsedDrops = new IconSprite(MenuIconEnum.DropsRed);
                Globals.g_feedbackUsedDropsText = new TextArea("", 0f, 0f, 1f, 0.5f, AlignmentEnum.Left);
                Globals.g_feedbackUsedDropsText.TextColor = Color.White;
                Globals.g_feedbackBlobs = new IconSprite(MenuIconEnum.Blobs);
                Globals.g_feedbackBlobsText = new TextArea("", 0f, 0f, 1f, 0.5f, AlignmentEnum.Left);
                Globals.g_feedbackBlobsText.TextColor = Color.White;
                Globals.g_feedbackPoints = new IconSprite(MenuIconEnum.Points);
                Globals.g_feedbackPointsText = new TextArea("", 0f, 0f, 1f, 0.5f, AlignmentEnum.Left);
                Globals.g_feedbackPointsText.TextColor = Color.White;
                Globals.g_feedbackGainedDrops = new IconSprite(MenuIconEnum.DropsGreen);
                Globals.g_feedbackGainedDropsText = new TextArea("", 0f, 0f, 1f, 0.5f, AlignmentEnum.Left);
                Globals.g_feedbackGainedDropsText.TextColor = Color.White;
                Globals.g_feedbackChain = new IconSprite(MenuIconEnum.Chain);
                Globals.g_feedbackChainText = new TextArea("", 0f, 0f, 1f, 0.5f, AlignmentEnum.Left);
                Globals.g_feedbackChainText.TextColor = Color.White;
                Globals.g_currentSound = new List<SoundEffectInstance>();
                Globals.g_soundplayerBigPop = new List<SoundEffectInstance>();
                Globals.g_soundplayerBloop = new List<SoundEffectInstance>();
                Globals.g_soundplayerHighPop = new List<SoundEffectInstance>();
                Globals.g_soundplayerLittlePop = new List<SoundEffectInstance>();
                Globals.g_soundplayerLoudPop = new List<SoundEffectInstance>();
                Functions.CreateSound(Globals.g_soundplayerBigPop, Globals.g_game.Content.Load<SoundEffect>("sounds\\BigPop"), 7);
                Functions.CreateSound(Globals.g_soundplayerBloop, Globals.g_game.Content.Load<SoundEffect>("sounds\\Bloop"), 7);
                Functions.CreateSound(Globals.g_soundplayerHighPop, Globals.g_game.Content.Load<SoundEffect>("sounds\\HighPop"), 7);
                Functions.CreateSound(Globals.g_soundplayerLittlePop, Globals.g_game.Content.Load<SoundEffect>("sounds\\LittlePop"), 7);
                Functions.CreateSound(Globals.g_soundplayerLoudPop, Globals.g_game.Content.Load<SoundEffect>("sounds\\LoudPop"), 7);

                Globals.g_musicTrack = Globals.g_game.Content.Load<Song>("sounds\\BlobsTune");

                // The tune loops. Its volume starts at 0, and SetMusicTrackVolume(true) sets the
                // playing level.
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Volume = 0f;
                Functions.SetMusicTrackVolume(true);

                // ResetScreenSize skipped the icons and boards while g_hourglass was null, so a
                // full relayout is requested now that they exist.
                Globals.g_resetScreenSize = true;
            }
        }

        /// <summary>
        /// Counts the result figures up on screen one stat at a time, every two frames. Level comes
        /// first and only when the game is over. Then come used drops, blobs and points, then
        /// gained drops (only while alive), then chain, then the multiplier. Work happens only on
        /// the call where g_feedbackTicks reaches exactly zero. When no branch applies, ticks stay
        /// at zero and Update treats the feedback as finished.
        /// </summary>
        private void DoFeedbackTick()
        {
            Globals.g_feedbackTicks--;
            if (Globals.g_feedbackTicks != 0 || Globals.g_currentStage != GameStage.Feedback)
            {
                return;
            }
            bool allDone = (Globals.g_profile.CurrentGame == null || Globals.g_profile.CurrentGame.DropsRemaining <= 0);
            if (allDone && Globals.Level > Globals.LevelDisplayed)
            {
                Globals.MultiplierText = String.Empty;
                Functions.IncrementValue(Globals.Level, ref Globals.LevelDisplayed);
                Globals.g_feedbackLevelText.Text = Globals.LevelDisplayed.ToString();
                Globals.g_feedbackTicks = 2;
            }
            else if (Globals.UsedDrops > Globals.UsedDropsDisplayed)
            {
                Functions.IncrementValue(Globals.UsedDrops, ref Globals.UsedDropsDisplayed);
                Globals.g_feedbackUsedDropsText.Text = Globals.UsedDropsDisplayed.ToString();
                Globals.g_feedbackTicks = 2;
            }
            else if (Globals.Blobs > Globals.BlobsDisplayed)
            {
                Functions.IncrementValue(Globals.Blobs, ref Globals.BlobsDisplayed);
                Globals.g_feedbackBlobsText.Text = Globals.BlobsDisplayed.ToString();
                Globals.g_feedbackTicks = 2;
            }
            else if (Globals.Points > Globals.PointsDisplayed)
            {

                Functions.IncrementValue(Globals.Points, ref Globals.PointsDisplayed);
                Globals.g_feedbackPointsText.Text = Globals.PointsDisplayed.ToString() + Globals.MultiplierText;
                Globals.g_feedbackTicks = 2;
                // After the multiplied points have finished counting (Multiplier already set to
                // −1), the display holds for 300 frames, or 900 when the game is over.
                if (Globals.Points == Globals.PointsDisplayed && Globals.Multiplier == -1)
                {
                    //about to switch to multiplier
                    Globals.g_feedbackTicks = 300 * (allDone ? 3 : 1);
                }

            }
            else if (!allDone && Globals.Gained > Globals.GainedDisplayed)
            {
                Functions.IncrementValue(Globals.Gained, ref Globals.GainedDisplayed);
                Globals.g_feedbackGainedDropsText.Text = Globals.GainedDisplayed.ToString();
                Globals.g_feedbackTicks = 2;
            }
            else if (Globals.Chain > Globals.ChainDisplayed)
            {
                Functions.IncrementValue(Globals.Chain, ref Globals.ChainDisplayed);
                Globals.g_feedbackChainText.Text = Globals.ChainDisplayed.ToString();
                Globals.g_feedbackTicks = 2;
                // With no multiplier to apply, the end of the chain count gets the same long hold.
                if (Globals.Chain == Globals.ChainDisplayed && Globals.Multiplier == 0)
                {
                    //about to switch to multiplier
                    Globals.g_feedbackTicks = 300 * (allDone ? 3 : 1);
                }
            }
            else if (!allDone && Globals.Multiplier > 0)
            {
                // A Multiplier of 2 with 100 points shows " (x 3)" and sets Points to 300. Setting
                // Multiplier to −1 lets the points row count on from 100 to 300 and then take the
                // long hold.
                Globals.MultiplierText = " (x " + (Globals.Multiplier + 1).ToString() + ")";
                Globals.g_feedbackUsedDropsText.Text = Globals.g_feedbackUsedDropsText.Text + "!";
                Globals.Points *= (Globals.Multiplier + 1);
                Globals.g_feedbackTicks = 3;
                Globals.Multiplier = -1;
            }
            // Layout is recomputed on every working tick, with rows as fractions of the height
            // under the trial strip. For example, at 1000x800 outside trial mode, the rows sit at
            // y 200, 320, 440, 560 and 680, and row icons are 800/7 ≈ 114 pixels.
            int bottomSpace = Functions.IsTrialMode() ? Math.Max(80, Globals.g_screenArea.Width / 8) : 0;
            int width = Globals.g_screenArea.Width;
            int height = Globals.g_screenArea.Height - bottomSpace;
            int spriteSize = Math.Min(width, height);
            Globals.g_feedbackDead.SetSize(spriteSize / 4);
            Globals.g_feedbackDead.SetPosition(width * 0.5f, height * 0.125f + bottomSpace);
            Globals.g_feedbackAlive.SetSize(spriteSize / 4);
            Globals.g_feedbackAlive.SetPosition(width * 0.30f, height * 0.125f + bottomSpace);
            // When the game is over, the used drops, blobs and points rows move down 20% of the
            // height and chain 5%, making room for the level row at 30%. The gained-drops row is
            // not drawn in that case.
            float rowShift = allDone ? height * 0.20f : 0f;
            float chainShift = allDone ? height * 0.05f : 0f;
            Globals.g_feedbackLevel.SetSize(spriteSize / 7);
            if (allDone)
            {
                Globals.g_feedbackLevel.SetPosition(width * 0.45f, height * 0.300f + bottomSpace);
                Globals.g_feedbackLevelText.SetScreenSize(width * 0.55f, height * 0.300f + bottomSpace, width * 0.4f);
            }
            else
            {
                Globals.g_feedbackLevel.SetPosition(width * 0.5f, height * 0.125f + bottomSpace);
                Globals.g_feedbackLevelText.SetScreenSize(width * 0.575f, height * 0.125f + bottomSpace, width * 0.4f);

            }
            Globals.g_feedbackUsedDrops.SetSize(spriteSize / 7);
            Globals.g_feedbackUsedDrops.SetPosition(width * 0.45f, height * 0.25f + rowShift + bottomSpace);
            Globals.g_feedbackUsedDropsText.SetScreenSize(width * 0.55f, height * 0.25f + rowShift  +  bottomSpace, width * 0.4f);
            Globals.g_feedbackBlobs.SetSize(spriteSize / 7);
            Globals.g_feedbackBlobs.SetPosition(width * 0.45f, height * 0.40f + rowShift + bottomSpace);
            Globals.g_feedbackBlobsText.SetScreenSize(width * 0.55f, height * 0.40f + rowShift +  bottomSpace, width * 0.4f);
            Globals.g_feedbackPoints.SetSize(spriteSize / 7);
            Globals.g_feedbackPoints.SetPosition(width * 0.45f, height * 0.55f + rowShift + bottomSpace);
            Globals.g_feedbackPointsText.SetScreenSize(width * 0.55f, height * 0.55f + rowShift +  bottomSpace, width * 0.4f);
            Globals.g_feedbackGainedDrops.SetSize(spriteSize / 7);
            Globals.g_feedbackGainedDrops.SetPosition(width * 0.45f, height * 0.70f + bottomSpace);
            Globals.g_feedbackGainedDropsText.SetScreenSize(width * 0.55f, height * 0.70f +  bottomSpace, width * 0.4f);
            Globals.g_feedbackChain.SetSize(spriteSize / 7);
            Globals.g_feedbackChain.SetPosition(width * 0.45f, height * 0.85f + chainShift + bottomSpace);
            Globals.g_feedbackChainText.SetScreenSize(width * 0.55f, height * 0.85f + chainShift + bottomSpace, width * 0.4f);
        }

        
        /// <summary>
        /// Reveals each pending colour on the next randomizer icon. Every 5 frames the icon shows a
        /// random unlocked colour. Once RandomizingMinLoops is reached, a pick that matches a
        /// pending colour locks in and the next icon starts. At RandomizingMaxLoops, or when
        /// rushed, the first pending colour is forced. After the last colour the result holds for
        /// 60 frames (5 when rushed) before the stage moves to LoadingBoard.
        /// </summary>
        private void DoRandomTicks()
        {
            //we want random colors until we're finished, but then we want to end up on the correct icon of the one we just hit
            Globals.RandomizeTicks--;
            if (Globals.RandomizeTicks > 0)
            {
                return;
            }
            if (Globals.g_currentStage == GameStage.Randomizing)
            {

                if (Globals.RandomizePending.Count() == 0)
                {
                    Globals.g_currentStage = GameStage.LoadingBoard;
                }
                else
                {
                    Globals.RandomizeTicks = 5;
                    Globals.RandomizingCurrentLoop++;

                    BlobColor tempColor = BlobColor.Nothing;
                    if (Globals.g_rushRandomize || Globals.RandomizingCurrentLoop >= Globals.RandomizingMaxLoops)
                    {
                        tempColor = Globals.RandomizePending.First();
                    }
                    else
                    {
                        // Ordering by a random key and taking the first element picks one unlocked
                        // colour at random.
                        tempColor = (from color in Globals.g_profile.unlockedColors orderby Globals.g_rand.Next() select color).First();
                    }

                    Globals.RandomizeBlobs[Globals.RandomizingIcon].Color = tempColor;
                    Globals.RandomizeBlobs[Globals.RandomizingIcon].SetColor();

                    if (Globals.RandomizingCurrentLoop >= Globals.RandomizingMinLoops && Globals.RandomizePending.Contains(tempColor))
                    {
                        Globals.RandomizePending.Remove(tempColor);
                        Globals.RandomizingCurrentLoop = 0;
                        Globals.RandomizingIcon++;
                        if (Globals.RandomizePending.Count == 0)
                        {
                            if (Globals.g_rushRandomize)
                            {
                                Globals.RandomizeTicks = 5;

                            }
                            else
                            {
                                Globals.RandomizeTicks = 60;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the randomizer only while its countdown is running, skipping blobs whose colour is
        /// still BlobColor.Nothing.
        /// </summary>
        private void DrawRandoms()
        {
            if (Globals.RandomizeTicks > 0)
            {
                foreach (IconSprite sprite in Globals.RandomizeIcons)
                {
                    sprite.Draw();
                }
                foreach (BlobSprite sprite in Globals.RandomizeBlobs)
                {
                    if (sprite.Color != BlobColor.Nothing)
                    {
                        sprite.Draw();
                    }
                }
            }

        }

        /// <summary>
        /// Multiplies the zoom by a factor (2 × 1.5 = 3) through SetScreenZoom, so the same clamp
        /// applies; returns whether the zoom changed.
        /// </summary>
        private static bool AdjustScreenZoom(float scaleFactor)
        {
            return SetScreenZoom(Globals.g_screenZoom * scaleFactor);
        }

        /// <summary>
        /// Sets the zoom clamped to the range 1 to 5 and reports whether the stored value actually
        /// changed.
        /// </summary>
        private static bool SetScreenZoom(float newScale)
        {
            var start = Globals.g_screenZoom;
            Globals.g_screenZoom = newScale;

            if (Globals.g_screenZoom < 1f)
            {
                Globals.g_screenZoom = 1f;
            }
            else if (Globals.g_screenZoom > 5f)
            {
                Globals.g_screenZoom = 5f;
            }
            return (start != Globals.g_screenZoom);
        }

        private static void MoveYOffset(float yOffset)
        {
            SetYOffset(Globals.g_screenOffsetY + yOffset);
        }

        private static void MoveXOffset(float xOffset )
        {
            SetXOffset(Globals.g_screenOffsetX + xOffset);

        }
        /// <summary>
        /// Truncates to an int and clamps the vertical offset to [height − height × zoom, 0], so
        /// the zoomed view always covers the screen. At height 600 and zoom 2 the range is −600 to
        /// 0.
        /// </summary>
        private static void SetYOffset(float yOffset)
        {
            Globals.g_screenOffsetY = (int)(yOffset);
            if (Globals.g_screenOffsetY < (-Globals.g_screenArea.Height * (Globals.g_screenZoom) + Globals.g_screenArea.Height))
            {
                Globals.g_screenOffsetY = (int)(-Globals.g_screenArea.Height * (Globals.g_screenZoom)) + Globals.g_screenArea.Height;
            }

            else if (Globals.g_screenOffsetY > 0)
            {
                Globals.g_screenOffsetY = 0;
            }
        }

        /// <summary>
        /// Same clamp horizontally: at width 800 and zoom 1.5 the offset stays between −400 and 0.
        /// </summary>
        private static void SetXOffset(float xOffset)
        {
            Globals.g_screenOffsetX = (int)(xOffset);
            if (Globals.g_screenOffsetX < (-Globals.g_screenArea.Width * (Globals.g_screenZoom) + Globals.g_screenArea.Width))
            {
                Globals.g_screenOffsetX = (int)(-Globals.g_screenArea.Width * (Globals.g_screenZoom)) + Globals.g_screenArea.Width;
            }

            else if (Globals.g_screenOffsetX > 0)
            {
                Globals.g_screenOffsetX = 0;
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            try
            {
                // Switches mode and returns without drawing. Fullscreen takes the desktop mode's
                // size, while windowed takes half of it, so a 1920x1080 desktop gives a 960x540
                // window. The relayout then happens in Update before the next frame is drawn.
                if (Globals.g_toggleFullscreen)
                {
                    Globals.g_toggleFullscreen = false;
                    Globals.g_isFullscreen = !Globals.g_isFullscreen;
                    DisplayMode tempMode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
                    Globals.g_graphics.PreferredBackBufferFormat = tempMode.Format;
                    if (Globals.g_isFullscreen)
                    {
                        Globals.g_graphics.PreferredBackBufferWidth = tempMode.Width;
                        Globals.g_graphics.PreferredBackBufferHeight = tempMode.Height;
                    }
                    else
                    {
                        Globals.g_graphics.PreferredBackBufferWidth = tempMode.Width / 2;
                        Globals.g_graphics.PreferredBackBufferHeight = tempMode.Height / 2;
                    }
                    Globals.g_graphics.ToggleFullScreen();
                    Globals.g_resetScreenSize = true;

                    return;
                }
                // Nothing is drawn until Update has laid the screen out for the new size.
                if (Globals.g_resetScreenSize)
                {
                    return;
                }
                GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.Black);
                Globals.g_spriteBatch.Begin();
                Globals.g_bgSprite.Draw();
                // In fullscreen the window has no frame, so the game draws its own restore and
                // close icons, which HandleClick hit-tests.
                if (Globals.g_isFullscreen == true)
                {
                    Globals.g_restore.Draw();
                    Globals.g_close.Draw();
                }

                switch (Globals.g_currentStage)
                {

                    case GameStage.Splash:
                        Globals.g_splashSprite.Draw();
                        Globals.g_splashText.DrawText();
                        break;

                    // A finished game shows the skull, while a running one shows the alive icon
                    // and the gained-drops row.
                    case GameStage.Feedback:
                        if(Globals.g_profile.CurrentGame == null || Globals.g_profile.CurrentGame.DropsRemaining == 0)
                        {
                            Globals.g_feedbackDead.Draw();
                        }
                        else
                        {
                            Globals.g_feedbackAlive.Draw();
                            Globals.g_feedbackGainedDrops.Draw();
                            Globals.g_feedbackGainedDropsText.DrawText();
                        }
                        Globals.g_feedbackLevel.Draw();
                        Globals.g_feedbackLevelText.DrawText();
                        Globals.g_feedbackUsedDrops.Draw();
                        Globals.g_feedbackUsedDropsText.DrawText();
                        Globals.g_feedbackBlobs.Draw();
                        Globals.g_feedbackBlobsText.DrawText();
                        Globals.g_feedbackPoints.Draw();
                        Globals.g_feedbackPointsText.DrawText();
                        Globals.g_feedbackChain.Draw();
                        Globals.g_feedbackChainText.DrawText();
                        break;

                    // The randomizer is drawn only for the Random game type.
                    case GameStage.Randomizing:
                        if (Globals.g_profile != null && Globals.g_profile.CurrentGame != null)
                        {
                            if (Globals.g_profile.CurrentGame.GameType == GameTypeEnum.Random)
                            {
                                DrawRandoms();
                            }
                        }
                        break;

                    // Menus and every stage without its own case draw the menu and then the active
                    // board. The hourglass shows while g_hourglassTicks lasts, losing one tick per
                    // drawn frame.
                    case GameStage.Startup:
                    default:
                        MenuManager.DrawMenu(Globals.g_spriteBatch);
                        if (Globals.AnimationPlaying)
                        {
                            Globals.g_demoboard.Draw2D();
                        }
                        else
                        {
                            Globals.g_board.Draw2D();
                        }
                        if (Globals.g_hourglassTicks > 0)
                        {
                            Globals.g_hourglassTicks--;
                            Globals.g_hourglass.Draw();
                        }
                        break;

                }
            }
            catch(Exception) 
            {
            }
            // End runs in its own try, so it still runs when stage drawing above throws after
            // Begin. Any exception End itself raises is swallowed.
            try
            {
                Globals.g_spriteBatch.End();
            }
            catch (Exception)
            {

            }
            base.Draw(gameTime);
        }

    }
}
