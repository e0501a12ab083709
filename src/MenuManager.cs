/*
 * Static menu controller that draws the active and transition menu sets, advances their expand
 * animations and turns clicks into navigation or setting changes, all through shared state on
 * Globals. Clicking a linked item builds a one-item transition set that flies from the item toward
 * its link position, reverses the remaining items so they fly back, and switches to
 * MenuTransition. Update then expands both sets; once both finish, it generates the linked menu
 * and moves to MenuLoading, which ends in MenuShowing or LoadingBoard. Toggle and change items
 * edit the profile, board or high-score query in place, then regenerate the current menu through
 * MenuGenerator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using static BrineRa.Games.Blobs.Enums;

namespace BrineRa.Games.Blobs
{
    public class MenuManager
    {
        public static MenuItem CurrentSelection=null;

        internal static string inputText = string.Empty;
        internal static StringBuilder tweaked = new StringBuilder();
        private static List<char> allowedChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890_- :;'{}[]|\\?/><,.+=)(*&^%$#@!".ToList();

        /// <summary>
        /// Draws item sprites first, then each item's icons and texts and the set's own texts, and
        /// the transition set last so it sits on top. During Randomizing the active set's items are
        /// skipped.
        /// </summary>
        public static void DrawMenu(SpriteBatch batch)
        {
            if (Globals.g_activeMenuSet != null && Globals.g_currentStage != GameStage.Randomizing)
            {
                foreach (MenuItem item in Globals.g_activeMenuSet.MenuItems)
                {
                    if (item.Sprite != null) item.Sprite.Draw();
                    // While a set is loading or in transition only its sprites show; icons and
                    // texts appear once the stage is Playing, Popping or MenuShowing.
                    if (Globals.g_currentStage == GameStage.Playing ||
                        Globals.g_currentStage == GameStage.Popping ||
                        Globals.g_currentStage == GameStage.MenuShowing)
                    {
                        foreach (IconSprite icon in item.Icons)
                        {
                            icon.Draw();
                        }
                        foreach (TextArea drawtext in item.Texts)
                        {
                            drawtext.DrawText();
                        }
                    }
                }
            }
            if (Globals.g_currentStage == GameStage.Playing ||
                Globals.g_currentStage == GameStage.Popping ||
                Globals.g_currentStage == GameStage.MenuShowing)
            {
                foreach (TextArea drawtext in Globals.g_activeMenuSet.Texts)
                {
                    drawtext.DrawText();
                }
            }
            if (Globals.g_transitionMenuSet != null)
            {
                foreach (MenuItem item in Globals.g_transitionMenuSet.MenuItems)
                {
                    // Only sprites are drawn for the transition item.
                    item.Sprite.Draw();
                }
            }
        }

        /// <summary>
        /// Call once per frame; the stage decides which sets animate.
        /// </summary>
        public static void Update(GameTime time)
        {
            switch (Globals.g_currentStage)
            {
                case GameStage.MenuLoading:
                    
                    // Expands the active set each frame. Once it is fully expanded, the next stage
                    // depends on the clicked link carried by the transition set's first item, or
                    // on a Game attached to the active set.
                    Globals.g_activeMenuSet.Expand(time);
                    if (Globals.g_activeMenuSet.FullyExpanded)
                    {
                        // StartGame, NewGame, HelpAnimation or a set with a Game leads to
                        // LoadingBoard; anything else just shows the menu.
                        if((Globals.g_transitionMenuSet != null &&
                            (Globals.g_transitionMenuSet.MenuItems[0].ChangeSetting == ChangeSetting.StartGame 
                            || Globals.g_transitionMenuSet.MenuItems[0].ChangeSetting == ChangeSetting.NewGame
                            || Globals.g_transitionMenuSet.MenuItems[0].ChangeSetting == ChangeSetting.HelpAnimation))
                            || Globals.g_activeMenuSet.Game != null)
                        {
                            if (Globals.g_transitionMenuSet != null && Globals.g_transitionMenuSet.MenuItems[0].ChangeSetting == ChangeSetting.NewGame)
                            {
                                // The chained assignment clears the saved game from both the
                                // profile and the board, so a fresh one is built.
                                Globals.g_profile.CurrentGame = Globals.g_board.Game = null;
                                Globals.StartNewGame = false;
                            }
                            Globals.g_currentStage = GameStage.LoadingBoard;
                            if (Globals.g_activeMenuSet.Game != null || Globals.g_transitionMenuSet.MenuItems[0].ChangeSetting == ChangeSetting.HelpAnimation)
                            {
                                // For HelpAnimation this hands the set's Game to the demo board
                                // even when it is null, and turns the demo on.
                                Globals.g_demoboard.Game = Globals.g_activeMenuSet.Game;
                                Globals.AnimationPlaying = true;
                            }

                        }
                        else
                        {
                            Globals.g_currentStage = GameStage.MenuShowing;
                        }
                        // The transition set is dropped in both branches.
                        Globals.g_transitionMenuSet = null;
                    }
                    
                    break;          
                case GameStage.MenuTransition:
                    // Both sets expand together; Click reversed the outgoing set's positions, so
                    // expanding carries those items back out.
                    Globals.g_activeMenuSet.Expand(time);
                    Globals.g_transitionMenuSet.Expand(time);
                    if (Globals.g_activeMenuSet.FullyExpanded 
                        && Globals.g_transitionMenuSet.FullyExpanded)
                    {
                        // GenerateMenu gets the clicked link. If it switches the stage to
                        // Randomizing, the stage is left there instead of becoming MenuLoading.
                        MenuGenerator.GenerateMenu(Globals.g_transitionMenuSet.MenuItems[0].MenuLink);
                        if (Globals.g_currentStage != GameStage.Randomizing)
                        {
                            Globals.g_currentStage = GameStage.MenuLoading;
                        }
                    }
                    break;
                default:
                    // In other stages the active set keeps expanding until done, and a leftover
                    // transition set is cleared afterwards.
                    if (Globals.g_activeMenuSet != null)
                    {
                        if (Globals.g_activeMenuSet.FullyExpanded)
                        {
                            if (Globals.g_transitionMenuSet != null)
                            {
                                Globals.g_transitionMenuSet = null;
                            }
                        }
                        else
                        {
                            Globals.g_activeMenuSet.Expand(time);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Hit test: a point counts when it lies within 80% of an item's screen radius; with radius
        /// 50 that means within 40 pixels. The first hit wins, and it does one thing: follow its
        /// link, else toggle, else change.
        /// </summary>
        internal static void Click(int x, int y)
        {
            if (Globals.g_activeMenuSet != null)
            {
                MenuItem menuItem = null;
                bool overMenu = false;
                foreach (var item in Globals.g_activeMenuSet.MenuItems)
                {
                    if (Functions.Distance(false, x, y, item.CurrentPosition.ScreenXPos, item.CurrentPosition.ScreenYPos) < item.CurrentPosition.ScreenRadius * 0.8)
                    {
                        overMenu = true;
                        if (item.MenuLink != MenuLink.Blank)
                        {
                            // The game is saved and the demo stopped before leaving the menu.
                            Globals.g_board.SaveGame();
                            Globals.AnimationPlaying = false;
                            menuItem = item;

                            // A one-item set stands in for the clicked item, starting at that
                            // item's target position and heading for its LinkPosition.
                            Globals.g_transitionMenuSet = new MenuSet()
                            {
                                MenuItems = { 
                                new MenuItem(item.MenuColor, new MenuPosition(0, 0, 0))
                                {
                                    MenuLink = item.MenuLink,
                                    ChangeSetting = item.ChangeSetting,
                                    StartPosition = item.TargetPosition.Clone(),
                                    TargetPosition = item.LinkPosition.Clone()
                                }}};
                            Globals.g_transitionMenuSet.SetMenu();
                            // Rotates the positions: current takes the target, target takes the
                            // start, and start takes the old target. Each item therefore flies
                            // from where it settled back to where it entered. The order matters;
                            // any other order loses one of the positions.
                            foreach (var item2 in Globals.g_activeMenuSet.MenuItems)
                            {
                                item2.CurrentPosition = item2.TargetPosition;
                                item2.TargetPosition = item2.StartPosition;
                                item2.StartPosition = item2.CurrentPosition;
                            }
                            // Called after the swap so it sees the reversed positions.
                            Globals.g_activeMenuSet.SetMenu();
                            Globals.g_currentStage = GameStage.MenuTransition;
                            Functions.ResetZoom();
                            Globals.g_rushFeedback = false;
                            Globals.g_rushRandomize = false;
                            Globals.g_waitClicks = 15;
                            // All four checks must pass before the pending submission is taken off
                            // the profile's queue and forgotten.
                            if (item.ChangeSetting == ChangeSetting.ClearPendingScore 
                                && Globals.g_profile != null
                                && Globals.g_profile.pendingSubmissions != null
                                && Globals.g_pendingSubmission != null)
                            {
                                Globals.g_profile.pendingSubmissions.Remove(Globals.g_pendingSubmission);
                                Globals.g_pendingSubmission = null;
                            }
                        }
                        else if (item.ToggleSetting != ToggleSetting.Blank)
                        {
                            ToggleItem(item);
                        }
                        else if (item.ChangeSetting != ChangeSetting.Blank)
                        {
                            ChangeItem(item);
                        }

                        break;
                    }

                }
                // Removed after the loop, since changing a List while a foreach walks it throws.
                // The transition copy takes the item's place on screen.
                if (menuItem != null) 
                {
                    Globals.g_activeMenuSet.MenuItems.Remove(menuItem);
                }
                else if (!overMenu && Globals.g_currentStage == GameStage.Popping)
                {
                    Globals.g_hourglass.SetPosition(x, y);
                    Globals.g_hourglassTicks = 10;
                }
            }
        }

        internal static void ToggleItem(MenuItem item)
        {
            ToggleItem(item, false);
        }

        /// <summary>
        /// With calcOnly, the sound and music cases only set the item's icon to match the current
        /// volume and reapply it; nothing advances or is regenerated. Without it they advance. The
        /// other toggles act the same either way.
        /// </summary>
        internal static void ToggleItem(MenuItem item, bool calcOnly)
        {
            switch (item.ToggleSetting)
            {
                case ToggleSetting.SoundEffectsVolume:
                    if (!calcOnly)
                    {
                        // Cycles 0, 1, 2, 3, then back to 0.
                        Globals.g_profile.SoundEffectsVolume = (Globals.g_profile.SoundEffectsVolume + 1) % 4;
                    }
                    else
                    {
                        switch (Globals.g_profile.SoundEffectsVolume)
                        {
                            case 0: item.Icon = MenuIconEnum.Sound0; break;
                            case 1: item.Icon = MenuIconEnum.Sound1; break;
                            case 2: item.Icon = MenuIconEnum.Sound2; break;
                            case 3: item.Icon = MenuIconEnum.Sound3; break;
                            default: break;
                        }
                    }
                    // Applied in both modes, so the stored volume is always pushed out.
                    Functions.SetSoundEffectsVolume();
                    if (!calcOnly)
                    {
                        // A sample sound plays only on the menu screen.
                        if (Globals.g_currentStage == GameStage.MenuShowing) Functions.PlayRandomSound();
                    }
                    break;
                case ToggleSetting.MusicTrackVolume:
                    if (!calcOnly)
                    {
                        Globals.g_profile.MusicTrackVolume = (Globals.g_profile.MusicTrackVolume + 1) % 4;
                    }
                    else
                    {
                        switch (Globals.g_profile.MusicTrackVolume)
                        {
                            case 0: item.Icon = MenuIconEnum.Music0; break;
                            case 1: item.Icon = MenuIconEnum.Music1; break;
                            case 2: item.Icon = MenuIconEnum.Music2; break;
                            case 3: item.Icon = MenuIconEnum.Music3; break;
                            default: break;
                        }
                    }
                    Functions.SetMusicTrackVolume(false);
                    break;
                case ToggleSetting.GameType:
                    // Cycles Basic, Random, Selected, Advanced, then back to Basic; any other
                    // value is left alone.
                    var gameType = Globals.g_profile.SelectedGameType;
                    switch (gameType)
                    {
                        case GameTypeEnum.Basic: Globals.g_profile.SelectedGameType = GameTypeEnum.Random; break;
                        case GameTypeEnum.Random: Globals.g_profile.SelectedGameType = GameTypeEnum.Selected; break;
                        case GameTypeEnum.Selected: Globals.g_profile.SelectedGameType = GameTypeEnum.Advanced; break;
                        case GameTypeEnum.Advanced: Globals.g_profile.SelectedGameType = GameTypeEnum.Basic; break;
                        default: break;
                    }
                    break;
                case ToggleSetting.HighScoreGameType:
                    switch (Globals.g_pendingScoreType)
                    {
                        case GameTypeEnum.Basic: Globals.g_pendingScoreType = GameTypeEnum.Random; break;
                        case GameTypeEnum.Random: Globals.g_pendingScoreType = GameTypeEnum.Selected; break;
                        case GameTypeEnum.Selected: Globals.g_pendingScoreType = GameTypeEnum.Advanced; break;
                        case GameTypeEnum.Advanced: Globals.g_pendingScoreType = GameTypeEnum.Basic; break;
                    }
                    // The type and range toggles both refetch with the current pair after
                    // stepping.
                    Functions.GetHighScores(Globals.g_pendingScoreType, Globals.g_pendingDateRange); 
                    break;
                case ToggleSetting.HighScoreDateRange:
                    switch (Globals.g_pendingDateRange)
                    {
                        case HighScoreRange.Daily: Globals.g_pendingDateRange = HighScoreRange.Weekly; break;
                        case HighScoreRange.Weekly: Globals.g_pendingDateRange = HighScoreRange.Monthly; break;
                        case HighScoreRange.Monthly: Globals.g_pendingDateRange = HighScoreRange.All; break;
                        case HighScoreRange.All: Globals.g_pendingDateRange = HighScoreRange.Daily; break;
                    }
                    Functions.GetHighScores(Globals.g_pendingScoreType, Globals.g_pendingDateRange);
                    break;
                case ToggleSetting.SelectedColorRed:
                    ToggleSelectedColor(BlobColor.Red);
                    break;
                case ToggleSetting.SelectedColorOrange:
                    ToggleSelectedColor(BlobColor.Orange);
                    break;
                case ToggleSetting.SelectedColorYellow:
                    ToggleSelectedColor(BlobColor.Yellow);
                    break;
                case ToggleSetting.SelectedColorGreen:
                    ToggleSelectedColor(BlobColor.Green);
                    break;
                case ToggleSetting.SelectedColorBlue:
                    ToggleSelectedColor(BlobColor.Blue);
                    break;
                case ToggleSetting.SelectedColorPurple:
                    ToggleSelectedColor(BlobColor.Purple);
                    break;
                case ToggleSetting.SelectedColorBlack:
                    ToggleSelectedColor(BlobColor.Black);
                    break;
                case ToggleSetting.SelectedColorGray:
                    ToggleSelectedColor(BlobColor.Gray);
                    break;
                case ToggleSetting.SelectedColorWhite:
                    ToggleSelectedColor(BlobColor.White);
                    break;
                case ToggleSetting.SelectedColorClear:
                    ToggleSelectedColor(BlobColor.Clear);
                    break;
                case ToggleSetting.BoardSize:
					// Steps up through 16, then wraps to 8. A size below 8, such as 5, climbs one
					// per click until it reaches 16.
					Globals.g_profile.DefaultBoardSize++;
					if (Globals.g_profile.DefaultBoardSize > 16)
					{
						Globals.g_profile.DefaultBoardSize = 8;
					}
                    break;
                default: break;
            }
            // Rebuilds the current menu so labels and icons show the new value.
            if (!calcOnly)
            {
                MenuGenerator.GenerateMenu(Globals.g_currentMenu, true);
            }
        }
        /// <summary>
        /// Sets a value taken straight from the item instead of cycling, then rebuilds the current
        /// menu for every setting but NextUnlock.
        /// </summary>
        internal static void ChangeItem(MenuItem item)
        {
            switch (item.ChangeSetting)
            {
                case ChangeSetting.SoundEffectsVolume: Globals.g_profile.SoundEffectsVolume = item.NewValue; break;
                case ChangeSetting.MusicTrackVolume: Globals.g_profile.MusicTrackVolume = item.NewValue; break;
                case ChangeSetting.GameTypeBasic: Globals.g_profile.SelectedGameType = GameTypeEnum.Basic; break;
                case ChangeSetting.GameTypeRandom: Globals.g_profile.SelectedGameType = GameTypeEnum.Random; break;
                case ChangeSetting.GameTypeSelected: Globals.g_profile.SelectedGameType = GameTypeEnum.Selected; break;
                case ChangeSetting.GameTypeAdvanced: Globals.g_profile.SelectedGameType = GameTypeEnum.Advanced; break;
                case ChangeSetting.BoardSize: Globals.g_profile.DefaultBoardSize = item.NewValue; break;
                case ChangeSetting.GameSpeed: 
					// NewValue 3 gives a multiplier of 1 and 2 gives about 0.667. RevertSpeed is
					// set when the choice is made while popping or when NewValue is 2.
					Globals.g_board.SpeedMultiplier = item.NewValue/3f;
					Globals.g_board.RevertSpeed = Globals.g_currentStage == GameStage.Popping || item.NewValue==2;
					break;
                case ChangeSetting.NextUnlock: MenuGenerator.LoadUnlocks(); break;
                case ChangeSetting.GoToMarket: Guide.ShowMarketplace(PlayerIndex.One); break;
                // Resets to Basic and Daily before fetching.
                case ChangeSetting.BasicHighScores: 
                    Globals.g_pendingScoreType = GameTypeEnum.Basic; 
                    Globals.g_pendingDateRange = HighScoreRange.Daily; 
                    RetrieveHighScores(); break;
                case ChangeSetting.HighScoreGameTypeBasic: 
                    // These buttons fetch only when the choice changes; clicking the current one
                    // just rebuilds the menu.
                    if (Globals.g_pendingScoreType != GameTypeEnum.Basic) 
                    { 
                        Globals.g_pendingScoreType = GameTypeEnum.Basic; 
                        RetrieveHighScores(); 
                    }
                    break;
                case ChangeSetting.HighScoreGameTypeRandom: 
                    if (Globals.g_pendingScoreType != GameTypeEnum.Random) 
                    { 
                        Globals.g_pendingScoreType = GameTypeEnum.Random; 
                        RetrieveHighScores(); 
                    } 
                    break;
                case ChangeSetting.HighScoreGameTypeSelected: 
                    if (Globals.g_pendingScoreType != GameTypeEnum.Selected) 
                    { 
                        Globals.g_pendingScoreType = GameTypeEnum.Selected; 
                        RetrieveHighScores(); 
                    } 
                    break;
                case ChangeSetting.HighScoreGameTypeAdvanced: 
                    if (Globals.g_pendingScoreType != GameTypeEnum.Advanced) 
                    { 
                        Globals.g_pendingScoreType = GameTypeEnum.Advanced; 
                        RetrieveHighScores(); 
                    } 
                    break;
                case ChangeSetting.DateRangeDaily: 
                    if (Globals.g_pendingDateRange != HighScoreRange.Daily) 
                    { 
                        Globals.g_pendingDateRange = HighScoreRange.Daily; 
                        RetrieveHighScores(); 
                    }
                    break;
                case ChangeSetting.DateRangeWeekly: 
                    if (Globals.g_pendingDateRange != HighScoreRange.Weekly) 
                    { 
                        Globals.g_pendingDateRange = HighScoreRange.Weekly; 
                        RetrieveHighScores();
                    }
                    break;
                case ChangeSetting.DateRangeMonthly: 
                    if (Globals.g_pendingDateRange != HighScoreRange.Monthly) 
                    { 
                        Globals.g_pendingDateRange = HighScoreRange.Monthly; 
                        RetrieveHighScores();
                    }
                    break;
                case ChangeSetting.DateRangeAll: 
                    if (Globals.g_pendingDateRange != HighScoreRange.All) 
                    { 
                        Globals.g_pendingDateRange = HighScoreRange.All; 
                        RetrieveHighScores();
                    }
                    break;
                case ChangeSetting.HighScores:
                    RetrieveHighScores();
                    break;
                case ChangeSetting.SubmitScore:
                    if (Globals.g_pendingSubmission != null)
                    {
                        // The submission is queued on the profile unless one with the same GameId
                        // is already there, then sent and cleared.
                        if (!Globals.g_profile.pendingSubmissions.Any(ps => ps.GameId == Globals.g_pendingSubmission.GameId))
                            Globals.g_profile.pendingSubmissions.Add(Globals.g_pendingSubmission);
                        Functions.SubmitScore(Globals.g_pendingSubmission);
                        Globals.g_pendingSubmission = null;
                    }
                    // The menu switches even when nothing was pending.
                    Globals.g_currentMenu = MenuLink.SubmittingScore; 
                    break;
                default: break;
            }
            if (item.ChangeSetting != ChangeSetting.NextUnlock)
            {
                MenuGenerator.GenerateMenu(Globals.g_currentMenu, true);
            }
        }

        /// <summary>
        /// Hides the score list before starting the fetch, and points the current menu at
        /// SubmittingScore, so the caller's rebuild shows that menu.
        /// </summary>
        private static void RetrieveHighScores()
        {
            Globals.g_showHighScores = false;
            Functions.GetHighScores(Globals.g_pendingScoreType, Globals.g_pendingDateRange); 
            Globals.g_currentMenu = MenuLink.SubmittingScore;
        }

        /// <summary>
        /// A selected colour is removed. An unselected one is added only if it is unlocked, so
        /// clicking a locked colour does nothing.
        /// </summary>
        private static void ToggleSelectedColor(BlobColor blobColor)
        {
            if (Globals.g_profile.selectedColors.Contains(blobColor))
            {
                Globals.g_profile.selectedColors.Remove(blobColor);
            }
            else if (Globals.g_profile.unlockedColors.Contains(blobColor))
            {
                Globals.g_profile.selectedColors.Add(blobColor);
            }
        }
    }
}
