/*
 * Builds each menu screen of the game as a MenuSet of positioned MenuItems and installs it as
 * Globals.g_activeMenuSet. The layout and the actions are chosen from the requested Enums.MenuLink
 * and from the player profile and other state held in Globals. GenerateMenu is the entry point and
 * dispatches on the link. AddUnlockItems, AddDiscoveredItems and AddHelpItems fill screens shared
 * by groups of links, and DemoGame builds the small scripted board shown on help screens.
 * LoadUnlocks and the NextUnlock link form a loop: each pass pops one queued discovery or unlock
 * from the profile and generates its screen, whose Play button links back to NextUnlock, until the
 * queues are empty and the StartGame screen is built.
 */
namespace BrineRa.Games.Blobs
{
    using System;
    using System.Collections.Generic;
    using System.IO.IsolatedStorage;
    using System.Linq;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Holds only static members and static state; nothing in this file creates an instance of it.
    /// </summary>
    internal class MenuGenerator
    {
        /// <summary>
        /// The six colours counted against the profile's unlockedColors when the NewGame screen
        /// works out how many red keys to show for the Basic game type.
        /// </summary>
        internal static List<BlobColor> basicColors = new List<BlobColor>() { BlobColor.Red, BlobColor.Orange, BlobColor.Yellow, BlobColor.Green, BlobColor.Blue, BlobColor.Purple };
        /// <summary>
        /// The four colours counted the same way for the Advanced game type. NextUnlock adds these
        /// same four colours to discoveredColors the first time Advanced is played.
        /// </summary>
        internal static List<BlobColor> advancedColors = new List<BlobColor>() { BlobColor.Black, BlobColor.Gray, BlobColor.White, BlobColor.Clear };

        #region MenuPosition

        /// <summary>
        /// Back button centre and scale, kept as separate fields so the StartGame speed buttons and
        /// the trial purchase button on Help can reuse backPosY and backPosScale and sit on the
        /// same row.
        /// </summary>
        internal static float backPosX = 0.5f;
        internal static float backPosY = 0.93f;
        internal static float backPosScale = 0.1f;

        /// <summary>
        /// Each position takes three arguments in the order named by the back-button fields: X, Y
        /// and scale. Every item built in this file receives Clone() of these static positions,
        /// never the static instance itself.
        /// </summary>
        internal static MenuPosition backBtnPos = new MenuPosition(backPosX, backPosY, backPosScale);
        /// <summary>
        /// The four main-menu buttons. Each one also serves as the LinkPosition of the back or
        /// cancel button on the screens it leads to. For example, the HighScores back button
        /// carries mainHighScores and the NewGame back button carries mainNewGame.
        /// </summary>
        internal static MenuPosition mainHighScores = new MenuPosition(0.225f, 0.175f, 0.225f);
        internal static MenuPosition mainPlayGame = new MenuPosition(0.55f, 0.475f, 0.355f);
        internal static MenuPosition mainNewGame = new MenuPosition(0.185f, 0.725f, 0.215f);
        internal static MenuPosition mainHelpMenu = new MenuPosition(0.86f, 0.84f, 0.15f);

        /// <summary>
        /// Header icon for the NewGame and Help screens. HighScores also places its column-heading
        /// row 0.1 below this position's Y value.
        /// </summary>
        internal static MenuPosition headerIconPosition = new MenuPosition(0.5f, 0.1f, 0.1f);

        internal static MenuPosition highScoresRange = new MenuPosition(0.2f, 0.1f, backPosScale);
        internal static MenuPosition highScoresGameType = new MenuPosition(0.8f, 0.1f, backPosScale);

        #endregion

        #region Animation

        /// <summary>
        /// Twelve spinner blobs. Generating the SubmittingScore screen replaces all twelve with new
        /// items spaced around a circle and stores them back into these fields, so these initial
        /// positions last only until that screen is first built.
        /// </summary>
        internal static MenuItem redPause = new MenuItem(BlobColor.Red, new MenuPosition(0.5f, 0.3f, 0.1f));
        internal static MenuItem orangePause = new MenuItem(BlobColor.Orange, new MenuPosition(0.65f, 0.4f, 0.1f));
        internal static MenuItem yellowPause = new MenuItem(BlobColor.Yellow, new MenuPosition(0.65f, 0.6f, 0.1f));
        internal static MenuItem greenPause = new MenuItem(BlobColor.Green, new MenuPosition(0.5f, 0.7f, 0.1f));
        internal static MenuItem bluePause = new MenuItem(BlobColor.Blue, new MenuPosition(0.35f, 0.6f, 0.1f));
        internal static MenuItem purplePause = new MenuItem(BlobColor.Purple, new MenuPosition(0.35f, 0.4f, 0.1f));

        /// <summary>
        /// Second half of the spinner ring. SubmittingScore rebuilds these six at angles 180 to
        /// 330, opposite the first six at 0 to 150.
        /// </summary>
        internal static MenuItem redPause1 = new MenuItem(BlobColor.Red, new MenuPosition(0.5f, 0.3f, 0.1f));
        internal static MenuItem orangePause1 = new MenuItem(BlobColor.Orange, new MenuPosition(0.65f, 0.4f, 0.1f));
        internal static MenuItem yellowPause1 = new MenuItem(BlobColor.Yellow, new MenuPosition(0.65f, 0.6f, 0.1f));
        internal static MenuItem greenPause1 = new MenuItem(BlobColor.Green, new MenuPosition(0.5f, 0.7f, 0.1f));
        internal static MenuItem bluePause1 = new MenuItem(BlobColor.Blue, new MenuPosition(0.35f, 0.6f, 0.1f));
        internal static MenuItem purplePause1 = new MenuItem(BlobColor.Purple, new MenuPosition(0.35f, 0.4f, 0.1f));

        #endregion

        /// <summary>
        /// Shorthand that builds a screen without a reset, so the set is installed with SetMenu
        /// rather than ResetMenu.
        /// </summary>
        internal static void GenerateMenu(Enums.MenuLink menuName)
        {
            MenuGenerator.GenerateMenu(menuName, false);
        }

        /// <summary>
        /// Builds the screen for menuName into a new MenuSet and, for every link except NextUnlock,
        /// installs it as the active set. performReset chooses ResetMenu over SetMenu, and the
        /// online HighScores path forces it to true. A link with no case here installs a set that
        /// this method adds nothing to.
        /// </summary>
        internal static void GenerateMenu(Enums.MenuLink menuName, bool performReset)
        {
            MenuSet set = new MenuSet();
            // Recorded before the switch. A nested GenerateMenu call made through LoadUnlocks
            // therefore overwrites this value with the link that nested call builds. Input
            // processing is switched off for every screen, and only the SubmitHighScore case turns
            // it back on.
            Globals.g_currentMenu = menuName;
            Globals.g_ProcessInput = false;
            switch (menuName)
            {
                case Enums.MenuLink.NextUnlock: // ONLY USED TO GENERATE NEXTUNLOCK OR STARTGAME
                    // Falls back to Basic when the remembered game type is not unlocked, so the
                    // discovery check below and the game that follows both use a type the player
                    // has.
                    if (!Globals.g_profile.unlockedGames.Contains(Globals.g_profile.SelectedGameType))
                        Globals.g_profile.SelectedGameType = GameTypeEnum.Basic;

                    // The first play of a type marks its starter colours as discovered and queues
                    // them in newColors, which LoadUnlocks turns into DiscoveredBlob screens.
                    // Basic starts with Green. Advanced adds all four of its colours together, and
                    // only the presence of White decides whether the group is added.
                    if (Globals.g_profile.SelectedGameType == GameTypeEnum.Basic && !Globals.g_profile.discoveredColors.Contains(BlobColor.Green))
                    {
                        Globals.g_profile.discoveredColors.Add(BlobColor.Green);
                        Globals.g_profile.newColors.Add(BlobColor.Green);
                    }
                    else if (Globals.g_profile.SelectedGameType == GameTypeEnum.Advanced && !Globals.g_profile.discoveredColors.Contains(BlobColor.White))
                    {
                        var newColors = new List<BlobColor>() { BlobColor.White, BlobColor.Gray, BlobColor.Black, BlobColor.Clear };
                        foreach (var color in newColors)
                        {
                            Globals.g_profile.discoveredColors.Add(color);
                            Globals.g_profile.newColors.Add(color);
                        }
                    }

                    // Does the real work of this link: it pops one queued item and builds that
                    // item's screen through a nested GenerateMenu, or starts the game. The set
                    // created at the top stays empty and is not installed, as the check after the
                    // switch shows.
                    LoadUnlocks();
                    break;
                #region Purchase
                case Enums.MenuLink.Purchase:
                    // A plain purchase icon in the centre, with confirm (GoToMarket) and cancel
                    // below it. Cancel is the back button and also fires CancelPurchase.
                    set.MenuItems.Add(new MenuItem(BlobColor.Nothing, new MenuPosition(0.5f, 0.4f, 0.25f)) { Icon = MenuIconEnum.Purchase });
                    set.MenuItems.Add(new MenuItem(BlobColor.Green, new MenuPosition(0.35f, 0.8f, 0.125f)) { Icon = MenuIconEnum.Selected, ChangeSetting = Enums.ChangeSetting.GoToMarket });
                    set.MenuItems.Add(new MenuItem(BlobColor.Red, new MenuPosition(0.65f, 0.8f, 0.125f)) { Icon = MenuIconEnum.Excluded, IsBackButton = true, ChangeSetting = Enums.ChangeSetting.CancelPurchase });
                    break;
                #endregion
                #region ReviewOrPurchase
                case Enums.MenuLink.ReviewOrPurchase:
                    // A trial build with no review pressed shows Purchase and Review side by side.
                    // A trial build after a review shows only Purchase, centred and larger. A full
                    // build without a review shows only Review. A full build whose review was
                    // pressed gets only the back button added below.
                    if (!Globals.g_profile.ReviewPressed && Functions.IsTrialMode())
                    {
                        set.MenuItems.Add(new MenuItem(BlobColor.Green, new MenuPosition(0.3f, 0.5f, 0.20f)) { Icon = MenuIconEnum.Purchase, ChangeSetting = Enums.ChangeSetting.GoToMarket });
                        set.MenuItems.Add(new MenuItem(BlobColor.Blue, new MenuPosition(0.7f, 0.5f, 0.20f)) { Icon = MenuIconEnum.Review, ChangeSetting = Enums.ChangeSetting.ReviewApp });
                    }
                    else if (Functions.IsTrialMode())
                    {
                        set.MenuItems.Add(new MenuItem(BlobColor.Green, new MenuPosition(0.5f, 0.5f, 0.25f)) { Icon = MenuIconEnum.Purchase, ChangeSetting = Enums.ChangeSetting.GoToMarket });
                    }
                    else if (!Globals.g_profile.ReviewPressed)
                    {
                        set.MenuItems.Add(new MenuItem(BlobColor.Blue, new MenuPosition(0.5f, 0.5f, 0.25f)) { Icon = MenuIconEnum.Review, ChangeSetting = Enums.ChangeSetting.ReviewApp });
                    }

                    // Added in every branch; it returns to StartMenu.
                    set.MenuItems.Add(new MenuItem(BlobColor.Red, backBtnPos.Clone()) { MenuLink = Enums.MenuLink.StartMenu, IsBackButton = true, LinkPosition = MenuGenerator.mainHighScores.Clone(), Icon = MenuIconEnum.Excluded });
                    break;
                #endregion
                #region BlobSelect
                case Enums.MenuLink.StartMenu:
                    {
                        // Clears the flag that makes HighScores and SubmitHighScore send the
                        // player back through ReviewOrPurchase.
                        Globals.g_showReviewOrPurchase = false;

                        #region High Scores Button
                        // When a submission is pending, the high-scores button opens
                        // SubmitHighScore for the first entry in pendingSubmissions instead of the
                        // score tables. The null test on g_profile guards only this lookup.
                        if (Globals.g_profile != null && Globals.g_profile.pendingSubmissions.Count > 0)
                        {
                            // SubmitHighScore reads its game from this global, so the global must
                            // be set before that link is generated.
                            Globals.g_pendingSubmission = Globals.g_profile.pendingSubmissions.First();
                            set.MenuItems.Add(new MenuItem(BlobColor.Blue, mainHighScores.Clone()) { LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.HighScores, MenuLink = Enums.MenuLink.SubmitHighScore });
                        }
                        else
                        {
                            set.MenuItems.Add(new MenuItem(BlobColor.Blue, mainHighScores.Clone()) { ChangeSetting = Enums.ChangeSetting.BasicHighScores, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.HighScores });
                        }
                        #endregion
                        #region StartGame Button
                        // Play goes through NextUnlock, so any queued discoveries and unlocks are
                        // shown before the game starts.
                        MenuItem startGameButton = new MenuItem(BlobColor.Green, mainPlayGame.Clone()) { MenuLink = Enums.MenuLink.NextUnlock, LinkPosition = backBtnPos.Clone() };

                        // When any of the three queues that LoadUnlocks drains has entries, the
                        // link position becomes a point at (0.65, 0.5) with scale 0.001 instead of
                        // the back-button spot.
                        if (Globals.g_profile.newColors.Count > 0
                            || Globals.g_profile.newGames.Count > 0
                            || Globals.g_profile.newunlockColors.Count > 0)
                        {
                            startGameButton.LinkPosition = new MenuPosition(0.65f, 0.5f, 0.001f);
                        }
                        #endregion
                        #region Current Game
                        // Reset here and set to true only by the NewGame screen. LoadUnlocks reads
                        // this flag to decide whether Play resumes CurrentGame or discards it and
                        // creates a new level.
                        Globals.StartNewGame = false;

                        GameData currentGame = Globals.g_profile.CurrentGame;
                        GameTypeEnum gameType;

                        // A saved game shows its own type. Otherwise the selected type is shown,
                        // with the same fall-back to Basic that NextUnlock applies when the type
                        // is locked.
                        if (currentGame != null)
                            gameType = currentGame.GameType;
                        else
                        {
                            gameType = Globals.g_profile.SelectedGameType;
                            if (!Globals.g_profile.unlockedGames.Contains(gameType))
                                gameType = GameTypeEnum.Basic;
                        }

                        // Basic is the starting value, so Basic and any type not listed below
                        // share this icon.
                        MenuIconEnum gameTypeIcon = MenuIconEnum.Basic;

                        switch (gameType)
                        {
                            case GameTypeEnum.Random:
                                gameTypeIcon = MenuIconEnum.Random;
                                break;
                            case GameTypeEnum.Selected:
                                gameTypeIcon = MenuIconEnum.Select;
                                break;
                            case GameTypeEnum.Advanced:
                                gameTypeIcon = MenuIconEnum.Advanced;
                                break;
                            default:
                                break;
                        }

                        // A saved game gets the resume layout: type icon with level, board size,
                        // drops remaining and total score. Without one, the button shows the type
                        // icon, the default board size and a large forward arrow.
                        if (Globals.g_profile.CurrentGame != null)
                        {
                            startGameButton.AddIcon(gameTypeIcon, -0.15f, -0.4f, 0.55f);
                            startGameButton.AddText(currentGame.Level.ToString(), 0.2f, -0.4f, 4, 0.4f, AlignmentEnum.Left);
                            startGameButton.AddIcon(MenuIconEnum.Board, -0.45f, 0.05f, 0.2f);
                            startGameButton.AddIcon(MenuIconEnum.Drops, 0.55f, 0.05f, 0.2f);
                            startGameButton.AddIcon(MenuIconEnum.Points, 0.0f, 0.4f, 0.2f);

                            // Boards are square, so the same number is printed twice; a size of 10
                            // gives "10 x 10".
                            startGameButton.AddText(currentGame.BoardSize.ToString() + " x " + currentGame.BoardSize.ToString(), -0.45f, 0.25f, 0.45f, 0.225f, AlignmentEnum.Center);
                            startGameButton.AddText(currentGame.DropsRemaining.ToString(), 0.55f, 0.25f, 0.4f, 0.2f, AlignmentEnum.Center);
                            startGameButton.AddText(currentGame.TotalScore.ToString(), 0.0f, 0.65f, 0.7f, 0.225f, AlignmentEnum.Center);
                        }
                        else
                        {
                            startGameButton.AddIcon(gameTypeIcon, 0.0f, -0.45f, 0.5f);
                            startGameButton.AddIcon(MenuIconEnum.Board, -0.25f, 0, 0.25f);
                            startGameButton.AddText(Globals.g_profile.DefaultBoardSize.ToString() + " x " + Globals.g_profile.DefaultBoardSize.ToString(), 0.2f, 0.0f, 0.5f, 0.25f, AlignmentEnum.Center);
                            startGameButton.AddIcon(MenuIconEnum.BigForward, 0.05f, 0.45f, 0.5f);
                        }

                        set.MenuItems.Add(startGameButton);
                        #endregion
                        #region New Game Button
                        // The New Game button opens the NewGame screen, which sets StartNewGame so
                        // the next Play starts fresh.
                        set.MenuItems.Add(new MenuItem(BlobColor.Purple, mainNewGame.Clone()) { MenuLink = Enums.MenuLink.NewGame, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.New });
                        #endregion
                        #region Help Menu Button
                        set.MenuItems.Add(new MenuItem(BlobColor.Yellow, mainHelpMenu.Clone()) { MenuLink = Enums.MenuLink.Help, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.Help });
                        #endregion
                        #region Sound Effects Settings
                        // Sound-effects toggle, passed through MenuManager.ToggleItem before it is
                        // added. The four dots around it share its centre and differ only in
                        // NewValue 0 to 3 and in the fifth constructor argument: 120, 100, 80, 60.
                        // Elsewhere in this file that argument is fed from variables named degree.
                        // The dot whose NewValue equals SoundEffectsVolume is white and the others
                        // are black.
                        MenuItem soundEffects = new MenuItem(BlobColor.Red, new MenuPosition(0.775f, 0.175f, 0.120f)) { ToggleSetting = Enums.ToggleSetting.SoundEffectsVolume };
                        MenuManager.ToggleItem(soundEffects, true);
                        set.MenuItems.Add(soundEffects);

                        var settingslist = new List<MenuItem>();
                        settingslist.Add(new MenuItem(BlobColor.Nothing, 0.775f, 0.175f, 0.020f, 120, 0.125f) { ChangeSetting = Enums.ChangeSetting.SoundEffectsVolume, NewValue = 0, Icon = (Globals.g_profile.SoundEffectsVolume == 0 ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                        settingslist.Add(new MenuItem(BlobColor.Nothing, 0.775f, 0.175f, 0.020f, 100, 0.125f) { ChangeSetting = Enums.ChangeSetting.SoundEffectsVolume, NewValue = 1, Icon = (Globals.g_profile.SoundEffectsVolume == 1 ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                        settingslist.Add(new MenuItem(BlobColor.Nothing, 0.775f, 0.175f, 0.020f, 080, 0.125f) { ChangeSetting = Enums.ChangeSetting.SoundEffectsVolume, NewValue = 2, Icon = (Globals.g_profile.SoundEffectsVolume == 2 ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                        settingslist.Add(new MenuItem(BlobColor.Nothing, 0.775f, 0.175f, 0.020f, 60, 0.125f) { ChangeSetting = Enums.ChangeSetting.SoundEffectsVolume, NewValue = 3, Icon = (Globals.g_profile.SoundEffectsVolume == 3 ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });

                        foreach (MenuItem item in settingslist)
                        {
                            set.MenuItems.Add(item);
                        }

                        #endregion
                        #region Music Track Settings

                        // Music toggle built the same way. Its dot arguments 30, 10, 350 and 330
                        // step down by 20 across the 0/360 wrap, which keeps them evenly spaced.
                        // MusicTrackVolume 0 to 3 picks the white dot.
                        MenuItem musictrack = new MenuItem(BlobColor.Orange, new MenuPosition(0.45f, 0.875f, 0.120f)) { ToggleSetting = Enums.ToggleSetting.MusicTrackVolume };
                        MenuManager.ToggleItem(musictrack, true);
                        set.MenuItems.Add(musictrack);

                        settingslist = new List<MenuItem>();
                        settingslist.Add(new MenuItem(BlobColor.Nothing, 0.45f, 0.875f, 0.020f, 30, 0.125f) { ChangeSetting = Enums.ChangeSetting.MusicTrackVolume, NewValue = 0, Icon = (Globals.g_profile.MusicTrackVolume == 0 ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                        settingslist.Add(new MenuItem(BlobColor.Nothing, 0.45f, 0.875f, 0.020f, 10, 0.125f) { ChangeSetting = Enums.ChangeSetting.MusicTrackVolume, NewValue = 1, Icon = (Globals.g_profile.MusicTrackVolume == 1 ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                        settingslist.Add(new MenuItem(BlobColor.Nothing, 0.45f, 0.875f, 0.020f, 350, 0.125f) { ChangeSetting = Enums.ChangeSetting.MusicTrackVolume, NewValue = 2, Icon = (Globals.g_profile.MusicTrackVolume == 2 ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                        settingslist.Add(new MenuItem(BlobColor.Nothing, 0.45f, 0.875f, 0.020f, 330, 0.125f) { ChangeSetting = Enums.ChangeSetting.MusicTrackVolume, NewValue = 3, Icon = (Globals.g_profile.MusicTrackVolume == 3 ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });

                        foreach (MenuItem item in settingslist)
                        {
                            set.MenuItems.Add(item);
                        }
                        #endregion
                    }

                    break;
                #endregion
                #region HighScores
                case Enums.MenuLink.HighScores:
                    // The game-type selector sits at gameX and the date-range selector at scoreX,
                    // both on the top row at topY.
                    float gameX = 0.25f;
                    float scoreX = 0.75f;
                    float topY = 0.08f;
                    float topScale = 0.125f;

                    MenuItem gameTypeItem = new MenuItem(BlobColor.Green, gameX, topY, topScale) { ToggleSetting = Enums.ToggleSetting.HighScoreGameType };
                    // A fixed high-scores icon is drawn on the left of the type selector; the icon
                    // for the current type is added beside it below.
                    gameTypeItem.Icons.Add(new IconSprite(MenuIconEnum.HighScores, -0.35f, 0, 0.75f));

                    MenuItem dateRange = new MenuItem(BlobColor.Orange, scoreX, topY, topScale) { ToggleSetting = Enums.ToggleSetting.HighScoreDateRange };

                    #region Game Type
                    // g_pendingScoreType and g_pendingDateRange choose both these icons and which
                    // cached list is listed further down. A value outside the listed cases adds no
                    // icon.
                    switch (Globals.g_pendingScoreType)
                    {
                        case GameTypeEnum.Basic:
                            gameTypeItem.Icons.Add(new IconSprite(MenuIconEnum.Basic, 0.2f, 0.2f, 0.8f));
                            break;
                        case GameTypeEnum.Random:
                            gameTypeItem.Icons.Add(new IconSprite(MenuIconEnum.Random, 0.2f, 0.2f, 0.8f));
                            break;
                        case GameTypeEnum.Selected:
                            gameTypeItem.Icons.Add(new IconSprite(MenuIconEnum.Select, 0.2f, 0.2f, 0.8f));
                            break;
                        case GameTypeEnum.Advanced:
                            gameTypeItem.Icons.Add(new IconSprite(MenuIconEnum.Advanced, 0.2f, 0.2f, 0.8f));
                            break;
                        default:
                            break;
                    }
                    #endregion
                    #region DateRange

                    switch (Globals.g_pendingDateRange)
                    {
                        case HighScoreRange.Daily:
                            dateRange.Icons.Add(new IconSprite(MenuIconEnum.DailyScores));
                            break;
                        case HighScoreRange.Weekly:
                            dateRange.Icons.Add(new IconSprite(MenuIconEnum.WeeklyScores));
                            break;
                        case HighScoreRange.Monthly:
                            dateRange.Icons.Add(new IconSprite(MenuIconEnum.MonthlyScores));
                            break;
                        case HighScoreRange.All:
                            dateRange.Icons.Add(new IconSprite(MenuIconEnum.AllScores));
                            break;
                        default:
                            break;
                    }

                    #endregion

                    set.MenuItems.Add(gameTypeItem);
                    set.MenuItems.Add(dateRange);

                    // When the connection is broken, the screen gets only a notice and a back
                    // button, and the performReset value passed by the caller is kept.
                    if (Globals.g_internetBroken)
                    {
                        set.MenuItems.Add(new MenuItem(BlobColor.Red, new MenuPosition(0.5f, 0.5f, 0.4f)) { Icon = MenuIconEnum.InternetBroken });
                        set.MenuItems.Add(new MenuItem(BlobColor.Blue, MenuGenerator.backBtnPos.Clone()) { MenuLink = Enums.MenuLink.StartMenu, IsBackButton = true, LinkPosition = MenuGenerator.mainHighScores.Clone(), Icon = MenuIconEnum.Back });
                        break;
                    }
                    else
                    {
                        // The online view is always installed with ResetMenu, whatever the caller
                        // passed.
                        performReset = true;
                        // While g_showReviewOrPurchase is set, back leads to ReviewOrPurchase
                        // instead of the start menu; SubmitHighScore's cancel button follows the
                        // same rule.
                        if (Globals.g_showReviewOrPurchase)
                        {
                            set.MenuItems.Add(new MenuItem(BlobColor.Blue, backBtnPos.Clone()) { MenuLink = Enums.MenuLink.ReviewOrPurchase, IsBackButton = true, LinkPosition = MenuGenerator.backBtnPos.Clone(), Icon = MenuIconEnum.Back });
                        }
                        else
                        {
                            set.MenuItems.Add(new MenuItem(BlobColor.Blue, backBtnPos.Clone()) { MenuLink = Enums.MenuLink.StartMenu, IsBackButton = true, LinkPosition = MenuGenerator.mainHighScores.Clone(), Icon = MenuIconEnum.Back });
                        }

                        #region Set Score Types
                        int gameTypeCount = 4;
                        int gameTypeMinDegrees = 45;
                        int gameTypeMaxDegrees = 135;
                        // (135 − 45) / 4 is 22 by integer division, which the cap lowers to 15.
                        // The first dot is at 45 + 15 × 4 / 2 = 75, and each step subtracts 15,
                        // giving 75, 60, 45 and 30.
                        int gameTypeDegreesJump = (gameTypeMaxDegrees - gameTypeMinDegrees) / gameTypeCount;

                        if (gameTypeDegreesJump > 15)
                            gameTypeDegreesJump = 15;

                        int degree = gameTypeMinDegrees + (gameTypeDegreesJump * 4 / 2);

                        for (int i = 0; i < gameTypeCount; i++)
                        {
                            // ChangeSetting and the highlight both assume that HighScoreGameTypeBasic..+3
                            // and GameTypeEnum values 0..3 run in the same order and without gaps.
                            set.MenuItems.Add(new MenuItem(BlobColor.Nothing, gameX, topY, topScale * 0.16f, degree, 0.155f) { ChangeSetting = (Enums.ChangeSetting)((int)Enums.ChangeSetting.HighScoreGameTypeBasic + i), NewValue = i, Icon = (Globals.g_pendingScoreType == (GameTypeEnum)i ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                            degree -= gameTypeDegreesJump;
                        }
                        #endregion

                        #region Set Date Ranges
                        int dateRangeCount = 4;
                        int dateRangeMinDegrees = 135;
                        int dateRangeMaxDegrees = 225;
                        // (225 − 135) / 4 is 22, capped to 15. The first dot is at 135 + 15 × 4 /
                        // 2 = 165, followed by 150, 135 and 120.
                        int dateRangeDegreesJump = (dateRangeMaxDegrees - dateRangeMinDegrees) / dateRangeCount;

                        if (dateRangeDegreesJump > 15)
                            dateRangeDegreesJump = 15;

                        degree = dateRangeMinDegrees + (dateRangeDegreesJump * dateRangeCount / 2);
                        for (int i = 0; i < dateRangeCount; i++)
                        {
                            // Like the game-type dots, these rely on DateRangeDaily through
                            // DateRangeDaily + 3 and on HighScoreRange values 0 to 3 running in
                            // matching order with no gaps.
                            set.MenuItems.Add(new MenuItem(BlobColor.Nothing, scoreX, topY, 0.16f * topScale, degree, 0.155f) { ChangeSetting = (Enums.ChangeSetting)((int)Enums.ChangeSetting.DateRangeDaily + i), NewValue = i, Icon = (Globals.g_pendingDateRange == (HighScoreRange)i ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                            degree -= dateRangeDegreesJump;
                        }
                        #endregion

                        #region Set Available Scores
                        // headerIconPosition is built with 0.1 as both its Y and its scale, so
                        // listTopY is 0.2 here. The profile, points and board headings all share
                        // that row.
                        float listTopY = headerIconPosition.YPos + 0.1f;

                        float profilePos = 0.175f;
                        set.MenuItems.Add(new MenuItem(BlobColor.Nothing, new MenuPosition(profilePos, listTopY, 0.08f)) { Icon = MenuIconEnum.Profile });

                        float userPoints = 0.55f;
                        set.MenuItems.Add(new MenuItem(BlobColor.Nothing, new MenuPosition(userPoints, listTopY, 0.08f)) { Icon = MenuIconEnum.Points });

                        float gameBoard = 0.85f;
                        set.MenuItems.Add(new MenuItem(BlobColor.Nothing, new MenuPosition(gameBoard, listTopY, 0.08f)) { Icon = MenuIconEnum.Board });

                        // Eleven row heights fill the band from listTopY down to 0.9: (1 − 0.2 −
                        // 0.1) / 11 ≈ 0.0636. Nothing here limits the number of rows, so a longer
                        // list carries on below that band.
                        float listHeight = (1 - listTopY - 0.1f) / 11;

                        // Missing entries are created empty in the shared g_highScores cache.
                        // Indexing below therefore cannot throw KeyNotFoundException, and an
                        // unknown combination shows only the headings.
                        if (!Globals.g_highScores.ContainsKey(Globals.g_pendingScoreType))
                            Globals.g_highScores[Globals.g_pendingScoreType] = new Dictionary<HighScoreRange, HighScoreList>();
                        if (!Globals.g_highScores[Globals.g_pendingScoreType].ContainsKey(Globals.g_pendingDateRange))
                            Globals.g_highScores[Globals.g_pendingScoreType][Globals.g_pendingDateRange] = new HighScoreList();

                        // Each score adds three text areas to the set's own Texts list rather than
                        // to a menu item.
                        foreach (ScoreInfo si in Globals.g_highScores[Globals.g_pendingScoreType][Globals.g_pendingDateRange].Scores)
                        {
                            var color = Color.White;

                            // Entries whose ID matches the current profile are drawn in cyan.
                            if(si.ID == Globals.g_profile.ProfileID)
                            {
                                color = Color.Cyan;
                            }

                            // The row position advances before drawing, so the first row lands at
                            // about 0.264, just below the headings, and the eleventh at 0.9.
                            listTopY += listHeight;
                            set.Texts.Add(new TextArea(si.Username, 0.2f, listTopY, 0.35f, listHeight, AlignmentEnum.Center) { TextColor = color });
                            set.Texts.Add(new TextArea(si.Score.ToString(), 0.625f, listTopY, 0.25f, listHeight, AlignmentEnum.Right) { TextColor = color });
                            // Shows level and board, so level 4 on a board of 9 reads "4 (9x9)".
                            set.Texts.Add(new TextArea(si.Level.ToString() + " (" + si.Board.ToString() + "x" + si.Board.ToString() + ")", 0.85f, listTopY, 0.2f, listHeight, AlignmentEnum.Center) { TextColor = color });
                        }
                        #endregion
                    }
                    break;
                #endregion
                #region StartGame
                case Enums.MenuLink.StartGame:
                    // Back returns to StartMenu and carries the Play button's position.
                    set.MenuItems.Add(new MenuItem(BlobColor.Green, backBtnPos.Clone()) { MenuLink = Enums.MenuLink.StartMenu, IsBackButton = true, LinkPosition = mainPlayGame.Clone(), Icon = MenuIconEnum.Back });

                    // These tests are exact float comparisons. The left button shows Play with
                    // NewValue 3 only while SpeedMultiplier holds exactly 0.33333334f, and
                    // otherwise offers the slow icon with NewValue 1. The right button works the
                    // same way with 2.0f and NewValue 6.
                    if (Globals.g_board.SpeedMultiplier == 0.33333334f)
                        set.MenuItems.Add(new MenuItem(BlobColor.Blue, new MenuPosition(0.15f, backPosY, backPosScale)) { Icon = MenuIconEnum.Play, ChangeSetting = Enums.ChangeSetting.GameSpeed, NewValue = 3 });
                    else
                        set.MenuItems.Add(new MenuItem(BlobColor.White, new MenuPosition(0.15f, backPosY, backPosScale)) { Icon = MenuIconEnum.SlowForward, ChangeSetting = Enums.ChangeSetting.GameSpeed, NewValue = 1 });

                    if (Globals.g_board.SpeedMultiplier == 2.0f)
                        set.MenuItems.Add(new MenuItem(BlobColor.Blue, new MenuPosition(0.85f, backPosY, backPosScale)) { Icon = MenuIconEnum.Play, ChangeSetting = Enums.ChangeSetting.GameSpeed, NewValue = 3 });
                    else
                        set.MenuItems.Add(new MenuItem(BlobColor.White, new MenuPosition(0.85f, backPosY, backPosScale)) { Icon = MenuIconEnum.FastForward, ChangeSetting = Enums.ChangeSetting.GameSpeed, NewValue = 6 });
                    break;
                #endregion
                #region NewGame
                case Enums.MenuLink.NewGame:
                    #region General Stuff
                    set.MenuItems.Add(new MenuItem(BlobColor.Nothing, headerIconPosition.Clone()) { Icon = MenuIconEnum.New });
                    set.MenuItems.Add(new MenuItem(BlobColor.Purple, backBtnPos.Clone()) { MenuLink = Enums.MenuLink.StartMenu, IsBackButton = true, LinkPosition = MenuGenerator.mainNewGame.Clone(), Icon = MenuIconEnum.Back });
                    // Computed once before the sections below. When it is false, Start is
                    // disabled, no keys or colour stars are added, and a lock icon is drawn on the
                    // type selector.
                    bool gameUnlocked = Globals.g_profile.unlockedGames.Contains(Globals.g_profile.SelectedGameType);
                    // LoadUnlocks reads this flag: Play from this screen discards CurrentGame and
                    // creates a new level.
                    Globals.StartNewGame = true;
                    #endregion
                    #region Set Game Types

                    const BlobColor GAMETYPESELECTED = BlobColor.Orange;

                    // Added before its rim dots and given its icon and ToggleSetting further down,
                    // once the selected type has been examined.
                    var gameTypeSelected = new MenuItem(GAMETYPESELECTED, new MenuPosition(0.425f, 0.375f, 0.275f));
                    set.MenuItems.Add(gameTypeSelected);

                    // Four dots on the selector's rim, at 230, 215, 200 and 185, one per game
                    // type; the dot for the selected type is white. Unlike the other dot groups,
                    // these carry no NewValue.
                    set.MenuItems.Add(new MenuItem(BlobColor.Nothing, 0.425f, 0.375f, 0.03f, 230f, 0.285f) { ChangeSetting = Enums.ChangeSetting.GameTypeBasic, Icon = (Globals.g_profile.SelectedGameType == GameTypeEnum.Basic ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                    set.MenuItems.Add(new MenuItem(BlobColor.Nothing, 0.425f, 0.375f, 0.03f, 215f, 0.285f) { ChangeSetting = Enums.ChangeSetting.GameTypeRandom, Icon = (Globals.g_profile.SelectedGameType == GameTypeEnum.Random ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                    set.MenuItems.Add(new MenuItem(BlobColor.Nothing, 0.425f, 0.375f, 0.03f, 200f, 0.285f) { ChangeSetting = Enums.ChangeSetting.GameTypeSelected, Icon = (Globals.g_profile.SelectedGameType == GameTypeEnum.Selected ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                    set.MenuItems.Add(new MenuItem(BlobColor.Nothing, 0.425f, 0.375f, 0.03f, 185f, 0.285f) { ChangeSetting = Enums.ChangeSetting.GameTypeAdvanced, Icon = (Globals.g_profile.SelectedGameType == GameTypeEnum.Advanced ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                    #endregion
                    #region Set Board Size
                    // Toggles the default board size, showing a board icon above the current size
                    // text.
                    var boardSizeSelected = new MenuItem(BlobColor.Yellow, new MenuPosition(0.235f, 0.725f, 0.2f)) { ToggleSetting = Enums.ToggleSetting.BoardSize };

                    boardSizeSelected.AddIcon(MenuIconEnum.Board, 0, -0.25f, 0.8f);
                    boardSizeSelected.AddText(Globals.g_profile.DefaultBoardSize.ToString() + " x " + Globals.g_profile.DefaultBoardSize.ToString(), 0, 0.4f, 1f, 0.5f, AlignmentEnum.Center);

                    set.MenuItems.Add(boardSizeSelected);

                    int sizeCount = 9;
                    int sizeMinDegrees = 135;
                    int sizeMaxDegrees = 270;
                    // (270 − 135) / 9 is 15, capped to 10. The first dot is at 135 + (10 × 9) / 2
                    // = 180, and the dots run down by 10 to 100 for sizes 8 to 16. The loop's
                    // 8..16 range gives nine dots, matching sizeCount.
                    int sizeDegreesJump = (sizeMaxDegrees - sizeMinDegrees) / sizeCount;

                    if (sizeDegreesJump > 10)
                        sizeDegreesJump = 10;

                    int sizeDegree = sizeMinDegrees + ((sizeDegreesJump * sizeCount) / 2);

                    for (int i = 8; i <= 16; i++)
                    {
                        set.MenuItems.Add(new MenuItem(BlobColor.Nothing, 0.235f, 0.725f, 0.02f, sizeDegree, 0.205f) { ChangeSetting = Enums.ChangeSetting.BoardSize, NewValue = i, Icon = (Globals.g_profile.DefaultBoardSize == i ? MenuIconEnum.WhiteCircle : MenuIconEnum.BlackCircle) });
                        sizeDegree -= sizeDegreesJump;
                    }
                    #endregion
                    #region Set Start
                    // Start stays a plain item unless the checks below give it a link.
                    var startButton = new MenuItem(BlobColor.Green, new MenuPosition(0.775f, 0.775f, 0.225f));

                    // && binds tighter than ||, so Start is disabled when the type is locked, or
                    // when Selected is chosen and none of the selected colours is unlocked. A
                    // disabled Start shows a grey arrow and has no MenuLink.
                    if (Globals.g_profile.SelectedGameType == GameTypeEnum.Selected && Globals.g_profile.selectedColors.Intersect(Globals.g_profile.unlockedColors).Count() == 0 || !gameUnlocked)
                    {
                        var padlock = new IconSprite(MenuIconEnum.BigForward, 0, 0, 0.75f);
                        padlock.DrawTint = Color.Gray;
                        startButton.AddIcon(padlock);
                    }
                    else
                    {
                        startButton.MenuLink = Enums.MenuLink.NextUnlock;
                        startButton.LinkPosition = backBtnPos.Clone();

                        // Same rule as the StartMenu Play button: when any unlock queue has
                        // entries, the link position becomes a point with scale 0.001 instead of
                        // the back-button spot.
                        if (Globals.g_profile.newColors.Count > 0
                            || Globals.g_profile.newGames.Count > 0
                            || Globals.g_profile.newunlockColors.Count > 0)
                        {
                            startButton.LinkPosition = new MenuPosition(0.825f, 0.8f, 0.001f);
                        }
                        startButton.AddIcon(MenuIconEnum.BigForward, 0, 0, 0.75f);
                    }

                    set.MenuItems.Add(startButton);
                    #endregion
                    #region Set GameType Info

                    gameTypeSelected.ToggleSetting = Enums.ToggleSetting.GameType;

                    // Counts the red keys. There is one key for the next game type if it is still
                    // locked (Basic to Random, Random to Selected, Selected to Advanced). Basic
                    // and Advanced also add one key for each colour of basicColors or
                    // advancedColors not yet unlocked. A locked type gets no keys. For example,
                    // Basic with Random locked and only Green unlocked gives 1 + 5 = 6.
                    int lockCount = 0;
                    switch (Globals.g_profile.SelectedGameType)
                    {
                        case GameTypeEnum.Basic:
                            gameTypeSelected.Icon = MenuIconEnum.Basic;

                            if (gameUnlocked && !Globals.g_profile.unlockedGames.Contains(GameTypeEnum.Random))
                                lockCount++;

                            if (gameUnlocked)
                                lockCount += basicColors.Except(Globals.g_profile.unlockedColors).Count();

                            break;
                        case GameTypeEnum.Random:
                            gameTypeSelected.Icon = MenuIconEnum.Random;
                            if (gameUnlocked && !Globals.g_profile.unlockedGames.Contains(GameTypeEnum.Selected))
                                lockCount++;

                            break;
                        case GameTypeEnum.Selected:
                            gameTypeSelected.Icon = MenuIconEnum.Select;

                            if (gameUnlocked && !Globals.g_profile.unlockedGames.Contains(GameTypeEnum.Advanced))
                                lockCount++;

                            // Ten colour toggles on two rings around the selector. The six basic
                            // colours use 0.345 as the last constructor argument, and the four
                            // advanced ones use 0.465; SubmittingScore fills that argument from
                            // spinnerRadius. A locked colour shows a full star, and an unlocked
                            // one shows a half star whose variant says whether it is in
                            // selectedColors.
                            if (gameUnlocked)
                            {
                                set.MenuItems.Add(new MenuItem(BlobColor.Green, 0.425f, 0.375f, 0.065f, 320f, 0.345f) { ToggleSetting = Enums.ToggleSetting.SelectedColorGreen, Icon = (!Globals.g_profile.unlockedColors.Contains(BlobColor.Green) ? MenuIconEnum.Star : (Globals.g_profile.selectedColors.Contains(BlobColor.Green) ? MenuIconEnum.HalfStarIncludeSelected : MenuIconEnum.HalfStarExcludeSelected)) });
                                set.MenuItems.Add(new MenuItem(BlobColor.Orange, 0.425f, 0.375f, 0.065f, 345f, 0.345f) { ToggleSetting = Enums.ToggleSetting.SelectedColorOrange, Icon = (!Globals.g_profile.unlockedColors.Contains(BlobColor.Orange) ? MenuIconEnum.Star : (Globals.g_profile.selectedColors.Contains(BlobColor.Orange) ? MenuIconEnum.HalfStarIncludeSelected : MenuIconEnum.HalfStarExcludeSelected)) });
                                set.MenuItems.Add(new MenuItem(BlobColor.Blue, 0.425f, 0.375f, 0.065f, 010f, 0.345f) { ToggleSetting = Enums.ToggleSetting.SelectedColorBlue, Icon = (!Globals.g_profile.unlockedColors.Contains(BlobColor.Blue) ? MenuIconEnum.Star : (Globals.g_profile.selectedColors.Contains(BlobColor.Blue) ? MenuIconEnum.HalfStarIncludeSelected : MenuIconEnum.HalfStarExcludeSelected)) });
                                set.MenuItems.Add(new MenuItem(BlobColor.Red, 0.425f, 0.375f, 0.065f, 035f, 0.345f) { ToggleSetting = Enums.ToggleSetting.SelectedColorRed, Icon = (!Globals.g_profile.unlockedColors.Contains(BlobColor.Red) ? MenuIconEnum.Star : (Globals.g_profile.selectedColors.Contains(BlobColor.Red) ? MenuIconEnum.HalfStarIncludeSelected : MenuIconEnum.HalfStarExcludeSelected)) });
                                set.MenuItems.Add(new MenuItem(BlobColor.Yellow, 0.425f, 0.375f, 0.065f, 060f, 0.345f) { ToggleSetting = Enums.ToggleSetting.SelectedColorYellow, Icon = (!Globals.g_profile.unlockedColors.Contains(BlobColor.Yellow) ? MenuIconEnum.Star : (Globals.g_profile.selectedColors.Contains(BlobColor.Yellow) ? MenuIconEnum.HalfStarIncludeSelected : MenuIconEnum.HalfStarExcludeSelected)) });
                                set.MenuItems.Add(new MenuItem(BlobColor.Purple, 0.425f, 0.375f, 0.065f, 085f, 0.345f) { ToggleSetting = Enums.ToggleSetting.SelectedColorPurple, Icon = (!Globals.g_profile.unlockedColors.Contains(BlobColor.Purple) ? MenuIconEnum.Star : (Globals.g_profile.selectedColors.Contains(BlobColor.Purple) ? MenuIconEnum.HalfStarIncludeSelected : MenuIconEnum.HalfStarExcludeSelected)) });
                                set.MenuItems.Add(new MenuItem(BlobColor.Gray, 0.425f, 0.375f, 0.065f, 330f, 0.465f) { ToggleSetting = Enums.ToggleSetting.SelectedColorGray, Icon = (!Globals.g_profile.unlockedColors.Contains(BlobColor.Gray) ? MenuIconEnum.Star : (Globals.g_profile.selectedColors.Contains(BlobColor.Gray) ? MenuIconEnum.HalfStarIncludeSelected : MenuIconEnum.HalfStarExcludeSelected)) });
                                set.MenuItems.Add(new MenuItem(BlobColor.Black, 0.425f, 0.375f, 0.065f, 348f, 0.465f) { ToggleSetting = Enums.ToggleSetting.SelectedColorBlack, Icon = (!Globals.g_profile.unlockedColors.Contains(BlobColor.Black) ? MenuIconEnum.Star : (Globals.g_profile.selectedColors.Contains(BlobColor.Black) ? MenuIconEnum.HalfStarIncludeSelected : MenuIconEnum.HalfStarExcludeSelected)) });
                                set.MenuItems.Add(new MenuItem(BlobColor.White, 0.425f, 0.375f, 0.065f, 006f, 0.465f) { ToggleSetting = Enums.ToggleSetting.SelectedColorWhite, Icon = (!Globals.g_profile.unlockedColors.Contains(BlobColor.White) ? MenuIconEnum.Star : (Globals.g_profile.selectedColors.Contains(BlobColor.White) ? MenuIconEnum.HalfStarIncludeSelected : MenuIconEnum.HalfStarExcludeSelected)) });
                                set.MenuItems.Add(new MenuItem(BlobColor.Clear, 0.425f, 0.375f, 0.065f, 024f, 0.465f) { ToggleSetting = Enums.ToggleSetting.SelectedColorClear, Icon = (!Globals.g_profile.unlockedColors.Contains(BlobColor.Clear) ? MenuIconEnum.Star : (Globals.g_profile.selectedColors.Contains(BlobColor.Clear) ? MenuIconEnum.HalfStarIncludeSelected : MenuIconEnum.HalfStarExcludeSelected)) });
                            }

                            break;
                        case GameTypeEnum.Advanced:
                            gameTypeSelected.Icon = MenuIconEnum.Advanced;

                            if (gameUnlocked)
                                lockCount += advancedColors.Except(Globals.g_profile.unlockedColors).Count();

                            break;
                    }

                    // Keys are spread out from keyMinDegrees. jump is 90 / lockCount, capped at
                    // 20, and the first key sits at 115 + jump × lockCount / 2. One key gives jump
                    // 20 and a key at 125. Six keys give jump 15 and keys at 160, 145, 130, 115,
                    // 100 and 85. The lockCount > 0 test means the division never sees zero.
                    if (lockCount > 0)
                    {
                        int keyMinDegrees = 115;
                        int keyMaxDegrees = 90;
                        int jump = keyMaxDegrees / lockCount;

                        if (jump > 20)
                            jump = 20;

                        int keyDegree = keyMinDegrees + ((jump * lockCount) / 2);
                        for (int i = 0; i < lockCount; i++)
                        {
                            set.MenuItems.Add(new MenuItem(BlobColor.Nothing, 0.425f, 0.375f, 0.075f, keyDegree, 0.280f) { Icon = MenuIconEnum.RedKey });
                            keyDegree -= jump;
                        }
                    }

                    // Only a locked type gets the padlock on the selector; keys and colour stars
                    // were already skipped above.
                    if (!gameUnlocked)
                        gameTypeSelected.AddIcon(MenuIconEnum.Locked, 0.35f, 0.35f, 0.75f);
                    #endregion
                    break;
                #endregion
                #region SubmitHighScore
                case Enums.MenuLink.SubmitHighScore:
                    // g_pendingSubmission must be set beforehand, as StartMenu does from
                    // pendingSubmissions. A game type outside the four cases leaves the icon as
                    // Nothing.
                    MenuIconEnum pendingTypeIcon = MenuIconEnum.Nothing;
                    GameData pendingScore = Globals.g_pendingSubmission;
                    // This is the only case that turns g_ProcessInput back on after the top of the
                    // method cleared it.
                    Globals.g_ProcessInput = true;

                    switch (pendingScore.GameType)
                    {
                        case GameTypeEnum.Basic:
                            pendingTypeIcon = MenuIconEnum.Basic;
                            break;
                        case GameTypeEnum.Random:
                            pendingTypeIcon = MenuIconEnum.Random;
                            break;
                        case GameTypeEnum.Advanced:
                            pendingTypeIcon = MenuIconEnum.Advanced;
                            break;
                        case GameTypeEnum.Selected:
                            pendingTypeIcon = MenuIconEnum.Select;
                            break;
                    }

                    // Header, then the type icon and the score text on one row, then the profile
                    // icon and name on the next.
                    set.MenuItems.Add(new MenuItem(BlobColor.Nothing, new MenuPosition(0.5f, 0.2f, 0.25f)) { Icon = MenuIconEnum.SubmitHighScores });
                    set.MenuItems.Add(new MenuItem(BlobColor.Nothing, new MenuPosition(0.35f, 0.4f, 0.20f)) { Icon = pendingTypeIcon });
                    // Score Value
                    MenuItem scoreValue = new MenuItem(BlobColor.Nothing, new MenuPosition(0.55f, 0.4f, 0.10f));
                    scoreValue.Texts.Add(new TextArea(pendingScore.TotalScore.ToString(), 0, 0, 4.5f, 4f, AlignmentEnum.Left) { TextColor = Color.White });
                    set.MenuItems.Add(scoreValue);

                    // Profile Name
                    set.MenuItems.Add(new MenuItem(BlobColor.Nothing, new MenuPosition(0.25f, 0.55f, 0.10f)) { Icon = MenuIconEnum.Profile });
                    MenuItem profileName = new MenuItem(BlobColor.Nothing, new MenuPosition(0.4f, 0.55f, 0.10f));
                    // The name text area and its parent item are exposed through Globals, so code
                    // outside this method can reach the displayed profile name.
                    TextArea nameText = new TextArea(Globals.g_profile.ProfileName, 0, 0, 6f, 8f, AlignmentEnum.Left) { TextColor = Color.White };
                    Globals.g_ProfileTextbox = nameText;
                    Globals.g_ProfileTextParent = profileName;
                    profileName.Texts.Add(nameText);
                    set.MenuItems.Add(profileName);

                    // Set Submit Score or Cancel
                    set.MenuItems.Add(new MenuItem(BlobColor.Green, new MenuPosition(0.35f, 0.85f, 0.15f)) { Icon = MenuIconEnum.Selected, ChangeSetting = Enums.ChangeSetting.SubmitScore, LinkPosition = new MenuPosition(0.5f, 0.5f, 0.001f) });

                    // Cancel clears the pending score. Like the HighScores back button, it goes to
                    // ReviewOrPurchase while that flag is set, and otherwise to StartMenu with the
                    // Play button's position.
                    if (Globals.g_showReviewOrPurchase)
                    {
                        set.MenuItems.Add(new MenuItem(BlobColor.Red, new MenuPosition(0.65f, 0.85f, 0.15f)) { MenuLink = Enums.MenuLink.ReviewOrPurchase, IsBackButton = true, ChangeSetting = Enums.ChangeSetting.ClearPendingScore, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.Excluded });
                    }
                    else
                    {
                        set.MenuItems.Add(new MenuItem(BlobColor.Red, new MenuPosition(0.65f, 0.85f, 0.15f)) { MenuLink = Enums.MenuLink.StartMenu, IsBackButton = true, ChangeSetting = Enums.ChangeSetting.ClearPendingScore, LinkPosition = mainPlayGame.Clone(), Icon = MenuIconEnum.Excluded });
                    }

                    Globals.g_pendingSubmission = pendingScore;
                    // The submission is queued on the profile only when no queued entry has the
                    // same GameId, so regenerating this screen for one game does not queue it
                    // twice.
                    if (!Globals.g_profile.pendingSubmissions.Any(ps => ps.GameId == Globals.g_pendingSubmission.GameId))
                        Globals.g_profile.pendingSubmissions.Add(Globals.g_pendingSubmission);
                    break;
                #endregion
                #region SubmittingScore
                case Enums.MenuLink.SubmittingScore:
                    float spinnerX = 0.5f;
                    float spinnerY = 0.5f;
                    float spinnerRadius = 0.3f;
                    // The wait flag and counter are reset before the spinner is built.
                    Globals.g_waiting = true;
                    Globals.g_waitCount = 0;
                    // Twelve blobs 30 apart on one ring with radius 0.3 around the screen centre,
                    // coloured red to purple twice. The new items are stored back into the static
                    // fields as well as added to this set.
                    redPause = new MenuItem(BlobColor.Red, spinnerX, spinnerY, 0.1f, 0, spinnerRadius);
                    orangePause = new MenuItem(BlobColor.Orange, spinnerX, spinnerY, 0.1f, 30, spinnerRadius);
                    yellowPause = new MenuItem(BlobColor.Yellow, spinnerX, spinnerY, 0.1f, 60, spinnerRadius);
                    greenPause = new MenuItem(BlobColor.Green, spinnerX, spinnerY, 0.1f, 90, spinnerRadius);
                    bluePause = new MenuItem(BlobColor.Blue, spinnerX, spinnerY, 0.1f, 120, spinnerRadius);
                    purplePause = new MenuItem(BlobColor.Purple, spinnerX, spinnerY, 0.1f, 150, spinnerRadius);

                    redPause1 = new MenuItem(BlobColor.Red, spinnerX, spinnerY, 0.1f, 180, spinnerRadius);
                    orangePause1 = new MenuItem(BlobColor.Orange, spinnerX, spinnerY, 0.1f, 210, spinnerRadius);
                    yellowPause1 = new MenuItem(BlobColor.Yellow, spinnerX, spinnerY, 0.1f, 240, spinnerRadius);
                    greenPause1 = new MenuItem(BlobColor.Green, spinnerX, spinnerY, 0.1f, 270, spinnerRadius);
                    bluePause1 = new MenuItem(BlobColor.Blue, spinnerX, spinnerY, 0.1f, 300, spinnerRadius);
                    purplePause1 = new MenuItem(BlobColor.Purple, spinnerX, spinnerY, 0.1f, 330, spinnerRadius);


                    set.MenuItems.Add(redPause);
                    set.MenuItems.Add(orangePause);
                    set.MenuItems.Add(yellowPause);
                    set.MenuItems.Add(greenPause);
                    set.MenuItems.Add(bluePause);
                    set.MenuItems.Add(purplePause);
                    set.MenuItems.Add(redPause1);
                    set.MenuItems.Add(orangePause1);
                    set.MenuItems.Add(yellowPause1);
                    set.MenuItems.Add(greenPause1);
                    set.MenuItems.Add(bluePause1);
                    set.MenuItems.Add(purplePause1);

                    // Cancel here is not marked as a back button; it returns to StartMenu with the
                    // high-scores button's position.
                    set.MenuItems.Add(new MenuItem(BlobColor.Blue, backBtnPos.Clone()) { Icon = MenuIconEnum.Excluded, MenuLink = Enums.MenuLink.StartMenu, LinkPosition = MenuGenerator.mainHighScores.Clone() });
                    break;
                #endregion
                #region Help
                case Enums.MenuLink.Help:
                    #region Main Help Generation

                    set.MenuItems.Add(new MenuItem(BlobColor.Nothing, headerIconPosition.Clone()) { Icon = MenuIconEnum.Help });
                    set.MenuItems.Add(new MenuItem(BlobColor.Yellow, backBtnPos.Clone()) { MenuLink = Enums.MenuLink.StartMenu, IsBackButton = true, LinkPosition = MenuGenerator.mainHelpMenu.Clone(), Icon = MenuIconEnum.Back });
                    // Each colour's question-mark button opens that colour's help link and also
                    // triggers HelpAnimation. The six basic colours sit in two rows of three, and
                    // the four advanced colours sit smaller in a third row.
                    set.MenuItems.Add(new MenuItem(BlobColor.Green, new MenuPosition(0.225f, 0.25f, 0.13f)) { MenuLink = Enums.MenuLink.GreenHelp, ChangeSetting = Enums.ChangeSetting.HelpAnimation, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.QuestionMark });
                    set.MenuItems.Add(new MenuItem(BlobColor.Orange, new MenuPosition(0.5f, 0.25f, 0.13f)) { MenuLink = Enums.MenuLink.OrangeHelp, ChangeSetting = Enums.ChangeSetting.HelpAnimation, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.QuestionMark });
                    set.MenuItems.Add(new MenuItem(BlobColor.Blue, new MenuPosition(0.775f, 0.25f, 0.13f)) { MenuLink = Enums.MenuLink.BlueHelp, ChangeSetting = Enums.ChangeSetting.HelpAnimation, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.QuestionMark });
                    set.MenuItems.Add(new MenuItem(BlobColor.Red, new MenuPosition(0.225f, 0.425f, 0.13f)) { MenuLink = Enums.MenuLink.RedHelp, ChangeSetting = Enums.ChangeSetting.HelpAnimation, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.QuestionMark });
                    set.MenuItems.Add(new MenuItem(BlobColor.Yellow, new MenuPosition(0.5f, 0.425f, 0.13f)) { MenuLink = Enums.MenuLink.YellowHelp, ChangeSetting = Enums.ChangeSetting.HelpAnimation, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.QuestionMark });
                    set.MenuItems.Add(new MenuItem(BlobColor.Purple, new MenuPosition(0.775f, 0.425f, 0.13f)) { MenuLink = Enums.MenuLink.PurpleHelp, ChangeSetting = Enums.ChangeSetting.HelpAnimation, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.QuestionMark });
                    set.MenuItems.Add(new MenuItem(BlobColor.Gray, new MenuPosition(0.2f, 0.575f, 0.10f)) { MenuLink = Enums.MenuLink.GrayHelp, ChangeSetting = Enums.ChangeSetting.HelpAnimation, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.QuestionMark });
                    set.MenuItems.Add(new MenuItem(BlobColor.White, new MenuPosition(0.4f, 0.575f, 0.10f)) { MenuLink = Enums.MenuLink.WhiteHelp, ChangeSetting = Enums.ChangeSetting.HelpAnimation, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.QuestionMark });
                    set.MenuItems.Add(new MenuItem(BlobColor.Black, new MenuPosition(0.6f, 0.575f, 0.10f)) { MenuLink = Enums.MenuLink.BlackHelp, ChangeSetting = Enums.ChangeSetting.HelpAnimation, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.QuestionMark });
                    set.MenuItems.Add(new MenuItem(BlobColor.Clear, new MenuPosition(0.8f, 0.575f, 0.10f)) { MenuLink = Enums.MenuLink.ClearHelp, ChangeSetting = Enums.ChangeSetting.HelpAnimation, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.QuestionMark });
                    #region Contact Us
                    set.MenuItems.Add(new MenuItem(BlobColor.Nothing, new MenuPosition(0.5f, 0.7f, 0.15f)) { Icon = MenuIconEnum.Contact });

                    // Trial builds add a purchase button to the left on the back button's row.
                    if (Functions.IsTrialMode())
                    {
                        set.MenuItems.Add(new MenuItem(BlobColor.Green, new MenuPosition(0.15f, MenuGenerator.backPosY, MenuGenerator.backPosScale)) { Icon = MenuIconEnum.Purchase, ChangeSetting = Enums.ChangeSetting.GoToMarket });
                    }
                    #endregion
                    #region Email Address Text
                    MenuItem email = new MenuItem(BlobColor.Nothing, new MenuPosition(0.5f, 0.775f, 0.75f));
                    email.AddText("support@company.example", 0, 0, 2f, 0.1f, AlignmentEnum.Center);
                    email.Texts[0].TextColor = Color.White;
                    set.MenuItems.Add(email);
                    #endregion
                    #region Version Text
                    MenuItem ver = new MenuItem(BlobColor.Nothing, new MenuPosition(0.5f, 0.825f, 0.75f));
                    ver.AddText("Blobs, V " + Globals.Version, 0, 0, 2.0f, 0.1f, AlignmentEnum.Center);
                    ver.Texts[0].TextColor = Color.White;
                    set.MenuItems.Add(ver);
                    #endregion
                    #endregion
                    break;
                #endregion
                #region Unlocks
                // All thirteen unlock links, ten colours and three game types, share one layout.
                // AddUnlockItems picks the colour or the game-type icon from the link.
                case Enums.MenuLink.UnlockedBlobRed:
                case Enums.MenuLink.UnlockedBlobOrange:
                case Enums.MenuLink.UnlockedBlobYellow:
                case Enums.MenuLink.UnlockedBlobGreen:
                case Enums.MenuLink.UnlockedBlobBlue:
                case Enums.MenuLink.UnlockedBlobPurple:
                case Enums.MenuLink.UnlockedBlobBlack:
                case Enums.MenuLink.UnlockedBlobWhite:
                case Enums.MenuLink.UnlockedBlobGray:
                case Enums.MenuLink.UnlockedBlobClear:
                case Enums.MenuLink.UnlockedGameRandom:
                case Enums.MenuLink.UnlockedGameSelected:
                case Enums.MenuLink.UnlockedGameAdvanced:
                    AddUnlockItems(set, menuName);
                    break;
                #endregion
                #region Discovered
                // The ten discovery links share one layout built by AddDiscoveredItems.
                case Enums.MenuLink.DiscoveredBlobBlack:
                case Enums.MenuLink.DiscoveredBlobWhite:
                case Enums.MenuLink.DiscoveredBlobClear:
                case Enums.MenuLink.DiscoveredBlobGray:
                case Enums.MenuLink.DiscoveredBlobRed:
                case Enums.MenuLink.DiscoveredBlobOrange:
                case Enums.MenuLink.DiscoveredBlobYellow:
                case Enums.MenuLink.DiscoveredBlobGreen:
                case Enums.MenuLink.DiscoveredBlobBlue:
                case Enums.MenuLink.DiscoveredBlobPurple:
                    AddDiscoveredItems(set, menuName);
                    break;
                #endregion
                #region Discovered Help
                // Each colour has two links to its help screen. The Help menu's own link passes
                // true, giving a back button to Help. The Discovered link, reached from a
                // discovery screen, passes false, giving a Play button that continues to
                // NextUnlock.
                case Enums.MenuLink.DiscoveredHelpRed:
                case Enums.MenuLink.RedHelp:
                    AddHelpItems(set, BlobColor.Red, menuName == Enums.MenuLink.RedHelp);
                    break;
                case Enums.MenuLink.DiscoveredHelpOrange:
                case Enums.MenuLink.OrangeHelp:
                    AddHelpItems(set, BlobColor.Orange, menuName == Enums.MenuLink.OrangeHelp);
                    break;
                case Enums.MenuLink.DiscoveredHelpYellow:
                case Enums.MenuLink.YellowHelp:
                    AddHelpItems(set, BlobColor.Yellow, menuName == Enums.MenuLink.YellowHelp);
                    break;
                case Enums.MenuLink.DiscoveredHelpGreen:
                case Enums.MenuLink.GreenHelp:
                    AddHelpItems(set, BlobColor.Green, menuName == Enums.MenuLink.GreenHelp);
                    break;
                case Enums.MenuLink.DiscoveredHelpBlue:
                case Enums.MenuLink.BlueHelp:
                    AddHelpItems(set, BlobColor.Blue, menuName == Enums.MenuLink.BlueHelp);
                    break;
                case Enums.MenuLink.DiscoveredHelpPurple:
                case Enums.MenuLink.PurpleHelp:
                    AddHelpItems(set, BlobColor.Purple, menuName == Enums.MenuLink.PurpleHelp);
                    break;
                case Enums.MenuLink.DiscoveredHelpBlack:
                case Enums.MenuLink.BlackHelp:
                    AddHelpItems(set, BlobColor.Black, menuName == Enums.MenuLink.BlackHelp);
                    break;
                case Enums.MenuLink.DiscoveredHelpWhite:
                case Enums.MenuLink.WhiteHelp:
                    AddHelpItems(set, BlobColor.White, menuName == Enums.MenuLink.WhiteHelp);
                    break;
                case Enums.MenuLink.DiscoveredHelpGray:
                case Enums.MenuLink.GrayHelp:
                    AddHelpItems(set, BlobColor.Gray, menuName == Enums.MenuLink.GrayHelp);
                    break;
                case Enums.MenuLink.DiscoveredHelpClear:
                case Enums.MenuLink.ClearHelp:
                    AddHelpItems(set, BlobColor.Clear, menuName == Enums.MenuLink.ClearHelp);
                    break;
                    #endregion
            }

            // NextUnlock builds nothing itself. LoadUnlocks has already installed a screen through
            // its nested call, and installing this empty set would replace it.
            if (menuName != Enums.MenuLink.NextUnlock)
            {
                Globals.g_activeMenuSet = set;

                if (performReset)
                    set.ResetMenu();
                else
                    set.SetMenu();
            }
        }

        /// <summary>
        /// Discovery screen: a brand-new banner with the colour's blob at the same centre, a help
        /// button opening the matching Discovered help link, and Play as the back button continuing
        /// the NextUnlock queue. A link not listed below leaves the blob colour as Nothing and the
        /// help link as Blank.
        /// </summary>
        private static void AddDiscoveredItems(MenuSet set, Enums.MenuLink menuName)
        {
            set.MenuItems.Add(new MenuItem(BlobColor.Nothing, new MenuPosition(0.5f, 0.4f, 0.5f)) { Icon = MenuIconEnum.BrandNew });
            BlobColor blobColor = BlobColor.Nothing;
            Enums.MenuLink helpMenu = Enums.MenuLink.Blank;

            switch (menuName)
            {
                case Enums.MenuLink.DiscoveredBlobBlack:
                    blobColor = BlobColor.Black;
                    helpMenu = Enums.MenuLink.DiscoveredHelpBlack;
                    break;
                case Enums.MenuLink.DiscoveredBlobWhite:
                    blobColor = BlobColor.White;
                    helpMenu = Enums.MenuLink.DiscoveredHelpWhite;
                    break;
                case Enums.MenuLink.DiscoveredBlobClear:
                    blobColor = BlobColor.Clear;
                    helpMenu = Enums.MenuLink.DiscoveredHelpClear;
                    break;
                case Enums.MenuLink.DiscoveredBlobGray:
                    blobColor = BlobColor.Gray;
                    helpMenu = Enums.MenuLink.DiscoveredHelpGray;
                    break;
                case Enums.MenuLink.DiscoveredBlobRed:
                    blobColor = BlobColor.Red;
                    helpMenu = Enums.MenuLink.DiscoveredHelpRed;
                    break;
                case Enums.MenuLink.DiscoveredBlobOrange:
                    blobColor = BlobColor.Orange;
                    helpMenu = Enums.MenuLink.DiscoveredHelpOrange;
                    break;
                case Enums.MenuLink.DiscoveredBlobYellow:
                    blobColor = BlobColor.Yellow;
                    helpMenu = Enums.MenuLink.DiscoveredHelpYellow;
                    break;
                case Enums.MenuLink.DiscoveredBlobGreen:
                    blobColor = BlobColor.Green;
                    helpMenu = Enums.MenuLink.DiscoveredHelpGreen;
                    break;
                case Enums.MenuLink.DiscoveredBlobBlue:
                    blobColor = BlobColor.Blue;
                    helpMenu = Enums.MenuLink.DiscoveredHelpBlue;
                    break;
                case Enums.MenuLink.DiscoveredBlobPurple:
                    blobColor = BlobColor.Purple;
                    helpMenu = Enums.MenuLink.DiscoveredHelpPurple;
                    break;
                default:
                    break;
            }

            // Drawn at half the banner's scale and at the same centre.
            set.MenuItems.Add(new MenuItem(blobColor, new MenuPosition(0.5f, 0.4f, 0.25f)));
            set.MenuItems.Add(new MenuItem(BlobColor.Yellow, new MenuPosition(0.35f, 0.8f, 0.125f)) { MenuLink = helpMenu, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.QuestionMark });
            set.MenuItems.Add(new MenuItem(BlobColor.Green, new MenuPosition(0.65f, 0.8f, 0.125f)) { MenuLink = Enums.MenuLink.NextUnlock, IsBackButton = true, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.Play });
        }

        /// <summary>
        /// Unlock screen for a colour or a game type. Colour links leave gameType as Nothing, so
        /// the coloured blob carries no icon. Game-type links leave blobColor as Nothing, so a
        /// board icon is drawn with the type icon stacked on it at the same position. Every variant
        /// adds the unlocked badge and a Play back button leading to NextUnlock.
        /// </summary>
        private static void AddUnlockItems(MenuSet set, Enums.MenuLink menuName)
        {
            MenuIconEnum gameType = MenuIconEnum.Nothing;
            BlobColor blobColor = BlobColor.Nothing;

            switch (menuName)
            {
                case Enums.MenuLink.UnlockedGameAdvanced:
                    gameType = MenuIconEnum.Advanced;
                    break;
                case Enums.MenuLink.UnlockedGameRandom:
                    gameType = MenuIconEnum.Random;
                    break;
                case Enums.MenuLink.UnlockedGameSelected:
                    gameType = MenuIconEnum.Select;
                    break;
                case Enums.MenuLink.UnlockedBlobRed:
                    blobColor = BlobColor.Red;
                    break;
                case Enums.MenuLink.UnlockedBlobOrange:
                    blobColor = BlobColor.Orange;
                    break;
                case Enums.MenuLink.UnlockedBlobYellow:
                    blobColor = BlobColor.Yellow;
                    break;
                case Enums.MenuLink.UnlockedBlobGreen:
                    blobColor = BlobColor.Green;
                    break;
                case Enums.MenuLink.UnlockedBlobBlue:
                    blobColor = BlobColor.Blue;
                    break;
                case Enums.MenuLink.UnlockedBlobPurple:
                    blobColor = BlobColor.Purple;
                    break;
                case Enums.MenuLink.UnlockedBlobBlack:
                    blobColor = BlobColor.Black;
                    break;
                case Enums.MenuLink.UnlockedBlobWhite:
                    blobColor = BlobColor.White;
                    break;
                case Enums.MenuLink.UnlockedBlobClear:
                    blobColor = BlobColor.Clear;
                    break;
                case Enums.MenuLink.UnlockedBlobGray:
                    blobColor = BlobColor.Gray;
                    break;
            }

            if (gameType == MenuIconEnum.Random || gameType == MenuIconEnum.Select || gameType == MenuIconEnum.Advanced)
            {
                set.MenuItems.Add(new MenuItem(blobColor, new MenuPosition(0.5f, 0.5f, 0.35f)) { Icon = MenuIconEnum.Board });
                set.MenuItems.Add(new MenuItem(BlobColor.Nothing, new MenuPosition(0.5f, 0.5f, 0.35f)) { Icon = gameType });
            }
            else
            {
                set.MenuItems.Add(new MenuItem(blobColor, new MenuPosition(0.5f, 0.5f, 0.35f)) { Icon = gameType });
            }
            set.MenuItems.Add(new MenuItem(BlobColor.Nothing, new MenuPosition(0.65f, 0.70f, 0.135f)) { Icon = MenuIconEnum.Unlocked });
            set.MenuItems.Add(new MenuItem(BlobColor.Green, backBtnPos.Clone()) { MenuLink = Enums.MenuLink.NextUnlock, IsBackButton = true, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.Play });
        }

        /// <summary>
        /// Help screen for one colour. With helpmenu true, reached from the Help menu, it gets a
        /// Back button in that colour returning to Help. With false, reached from a discovery, it
        /// gets a yellow Play button that continues to NextUnlock. The set's Game is the scripted
        /// board from DemoGame.
        /// </summary>
        internal static void AddHelpItems(MenuSet set, BlobColor color, bool helpmenu)
        {
            if (helpmenu)
            {
                set.MenuItems.Add(new MenuItem(color, backBtnPos.Clone()) { MenuLink = Enums.MenuLink.Help, IsBackButton = true, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.Back });
            }
            else
            {
                set.MenuItems.Add(new MenuItem(BlobColor.Yellow, backBtnPos.Clone()) { MenuLink = Enums.MenuLink.NextUnlock, IsBackButton = true, LinkPosition = backBtnPos.Clone(), Icon = MenuIconEnum.Play });
            }

            set.Game = DemoGame(color);
        }

        /// <summary>
        /// Pops one item per call in priority order: newColors first, then newGames, then
        /// newunlockColors. Each item is removed before its screen is generated, so the next pass
        /// sees the next item. Those three branches return early and leave g_currentStage alone.
        /// Only when all three queues are empty is StartGame generated and the stage set to
        /// Randomizing. An item with no matching case is removed and no screen is generated.
        /// </summary>
        internal static void LoadUnlocks()
        {
            if (Globals.g_profile.newColors.Count > 0)
            {
                // Remove drops the first occurrence, which is the element First just read, so a
                // colour queued twice produces two screens.
                BlobColor color = Globals.g_profile.newColors.First();
                Globals.g_profile.newColors.Remove(color);

                switch (color)
                {
                    case BlobColor.Red:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.DiscoveredBlobRed);
                        return;
                    case BlobColor.Orange:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.DiscoveredBlobOrange);
                        return;
                    case BlobColor.Yellow:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.DiscoveredBlobYellow);
                        return;
                    case BlobColor.Green:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.DiscoveredBlobGreen);
                        return;
                    case BlobColor.Blue:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.DiscoveredBlobBlue);
                        return;
                    case BlobColor.Purple:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.DiscoveredBlobPurple);
                        return;
                    case BlobColor.Black:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.DiscoveredBlobBlack);
                        return;
                    case BlobColor.White:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.DiscoveredBlobWhite);
                        return;
                    case BlobColor.Clear:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.DiscoveredBlobClear);
                        return;
                    case BlobColor.Gray:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.DiscoveredBlobGray);
                        return;
                    default:
                        return;
                }
            }
            else if (Globals.g_profile.newGames.Count > 0)
            {
                GameTypeEnum gameType = Globals.g_profile.newGames.First();
                Globals.g_profile.newGames.Remove(gameType);

                switch (gameType)
                {
                    case GameTypeEnum.Selected:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedGameSelected);
                        return;
                    case GameTypeEnum.Random:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedGameRandom);
                        return;
                    case GameTypeEnum.Advanced:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedGameAdvanced);
                        return;
                    default:
                        return;
                }
            }
            else if (Globals.g_profile.newunlockColors.Count > 0)
            {
                BlobColor color = Globals.g_profile.newunlockColors.First();
                Globals.g_profile.newunlockColors.Remove(color);

                switch (color)
                {
                    case BlobColor.Green:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedBlobGreen);
                        return;
                    case BlobColor.Orange:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedBlobOrange);
                        return;
                    case BlobColor.Blue:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedBlobBlue);
                        return;
                    case BlobColor.Yellow:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedBlobYellow);
                        return;
                    case BlobColor.Red:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedBlobRed);
                        return;
                    case BlobColor.Purple:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedBlobPurple);
                        return;
                    case BlobColor.Black:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedBlobBlack);
                        return;
                    case BlobColor.White:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedBlobWhite);
                        return;
                    case BlobColor.Clear:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedBlobClear);
                        return;
                    case BlobColor.Gray:
                        MenuGenerator.GenerateMenu(Enums.MenuLink.UnlockedBlobGray);
                        return;
                    default:
                        return;
                }
            }
            else if (Globals.g_transitionMenuSet != null)
            {
                // With a transition set present, StartGame is built without a reset. The first
                // item of g_transitionMenuSet is then set to start a new game or to resume the
                // saved one.
                MenuGenerator.GenerateMenu(Enums.MenuLink.StartGame);
                // A new game is chosen when the NewGame screen's Start was used or no game is
                // saved. The saved game is then cleared from both the profile and the board before
                // CreateLevel builds a fresh level.
                if (Globals.StartNewGame || Globals.g_profile.CurrentGame == null)
                {
                    Globals.g_transitionMenuSet.MenuItems[0].ChangeSetting = Enums.ChangeSetting.NewGame;
                    Globals.g_profile.CurrentGame = Globals.g_board.Game = null;
                    Globals.g_board.CreateLevel();
                }
                else
                {
                    Globals.g_transitionMenuSet.MenuItems[0].ChangeSetting = Enums.ChangeSetting.StartGame;
                }
            }
            else
            {
                // Without a transition set, StartGame is installed with ResetMenu instead.
                MenuGenerator.GenerateMenu(Enums.MenuLink.StartGame, true);
            }

            Globals.g_currentStage = GameStage.Randomizing;
        }

        /// <summary>
        /// Builds a small scripted game for the help screens. The colour's blob sits one column in
        /// on the middle row, with a line of green drops to its left heading east. The board is 3
        /// by default, 5 for White, Clear and Gray, and 7 for Black. Clear, White, Gray and Black
        /// add extra blobs.
        /// </summary>
        internal static GameData DemoGame(BlobColor blobcolor)
        {
            int boardSize = 3;

            switch (blobcolor)
            {
                case BlobColor.Black:
                    boardSize = 7;
                    break;
                case BlobColor.White:
                case BlobColor.Clear:
                case BlobColor.Gray:
                    boardSize = 5;
                    break;
            }

            GameData game = new GameData() { BoardSize = boardSize };
            // (boardSize − 1) / 2 is the middle row: 1 on a board of 3, 2 on 5 and 3 on 7.
            game.Blobs.Add(new BlobData() { color = blobcolor, size = 1, x = 1, y = (boardSize - 1) / 2 });

            var boardSquareSize = 1 / (float)boardSize;
            // deviceMinDim is the smaller of the screen width and 80% of the height in pixels,
            // truncated. xPercentOffset is the spare width on each side as a fraction of that
            // size. On a 480 × 800 screen, min(480, 640) = 480 and the offset is 0.
            var deviceMinDim = Math.Min(Globals.g_screenArea.Width, (int)(Globals.g_screenArea.Height * 0.8));
            var xPercentOffset = ((Globals.g_screenArea.Width - deviceMinDim) / 2f) / deviceMinDim;
            var xPercent = 0.5f;

            // Steps left one square at a time from the centre until xPercent is at or below
            // −xPercentOffset, which keeps it on the square grid. With a board of 3 and an offset
            // of 0, it goes 0.5, then 0.167, then −0.167, where it stops.
            while (xPercent > -xPercentOffset)
            {
                xPercent -= boardSquareSize;
            }

            // Adds one drop for each unit of the colour's MaxSize in BlobColorData, each placed
            // one square further left than the last. All the drops move east at 1.5 / boardSize,
            // which is 0.5 on a board of 3.
            for (float i = 0; i < BlobColorData.Info[blobcolor].MaxSize; i++)
            {
                game.Drops.Add(new DropData() { Color = BlobColor.Green, XPct = xPercent - (i * boardSquareSize), OrigXPct = xPercent - (i * boardSquareSize), YPct = 0.5f, OrigYPct = 0.5f, Direction = DropDirection.E, XDir = 1.5f / boardSize });
            }

            // Clear's demo puts one blob of each of the other nine colours in rows 1 and 3, a
            // second small Clear at (4, 1), and a size-5 Clear at (4, 2) on the main blob's row.
            if (blobcolor == BlobColor.Clear)
            {
                game.Blobs.Add(new BlobData() { color = BlobColor.Red, size = 1, x = 0, y = 1 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Blue, size = 1, x = 1, y = 1 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Yellow, size = 1, x = 2, y = 1 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Green, size = 1, x = 0, y = 3 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Orange, size = 1, x = 1, y = 3 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Purple, size = 1, x = 2, y = 3 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Clear, size = 5, x = 4, y = 2 });
                game.Blobs.Add(new BlobData() { color = BlobColor.White, size = 1, x = 3, y = 1 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Clear, size = 1, x = 4, y = 1 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Black, size = 1, x = 3, y = 3 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Gray, size = 1, x = 4, y = 3 });
            }
            else if (blobcolor == BlobColor.White)
            {
                // White's demo adds one small green blob two columns right of the white blob, on
                // the same row.
                game.Blobs.Add(new BlobData() { color = BlobColor.Green, size = 1, x = 3, y = 2 });
            }
            else if (blobcolor == BlobColor.Gray)
            {
                // Gray's demo adds two size-4 green blobs, one above and left of the gray blob and
                // one on its row.
                game.Blobs.Add(new BlobData() { color = BlobColor.Green, size = 4, x = 1, y = 1 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Green, size = 4, x = 3, y = 2 });
            }
            else if (blobcolor == BlobColor.Black)
            {
                // Black's demo spreads three green blobs over the board of 7; only the one at (5,
                // 3) shares the black blob's row.
                game.Blobs.Add(new BlobData() { color = BlobColor.Green, size = 2, x = 1, y = 0 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Green, size = 2, x = 5, y = 3 });
                game.Blobs.Add(new BlobData() { color = BlobColor.Green, size = 1, x = 1, y = 6 });
            }

            return game;
        }
    }
}
