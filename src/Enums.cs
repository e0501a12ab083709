/*
 * Declares three nested enums naming menu choices: ToggleSetting for settings cycled through fixed
 * options, ChangeSetting for actions and adjustments, and MenuLink for screens a menu entry can
 * lead to. Each starts at Blank, so Blank is value 0 and the default of every enum. Values are
 * numbered in declaration order, so inserting a member renumbers every later one.
 */
namespace BrineRa.Games.Blobs
{
    /// <summary>
    /// Contains all the enums used by the Menu system.
    /// </summary>
	internal class Enums
	{
		public enum ToggleSetting
		{
			Blank,
			SoundEffectsVolume,
			MusicTrackVolume,
			/// <summary>
			/// The colour members run Green, Orange, Blue, Red, Yellow, Purple, Gray, Black, White,
			/// Clear, giving values 3 to 12. This order differs from the colour runs in MenuLink.
			/// </summary>
			SelectedColorGreen,
			SelectedColorOrange,
			SelectedColorBlue,
			SelectedColorRed,
			SelectedColorYellow,
            SelectedColorPurple,
			SelectedColorGray,
            SelectedColorBlack,
			SelectedColorWhite,
            SelectedColorClear,
			BoardSize,
			GameType,
			HighScoreGameType,
			HighScoreDateRange
		}

	
		/// <summary>
		/// Some names repeat those in ToggleSetting, but the types are separate and the numbers
		/// differ. SoundEffectsVolume is 2 here and 1 there, and BoardSize is 10 here and 13 there.
		/// </summary>
		public enum ChangeSetting
        {
            Blank,
			StartGame,
			SoundEffectsVolume,
			MusicTrackVolume,
			HelpAnimation,
			GameSpeed, 
			GameTypeBasic,
			GameTypeRandom,
			GameTypeSelected,
			GameTypeAdvanced,
			BoardSize,
			NewGame,
			NextUnlock,
			PrevHighScores,
			NextHighScores,
			BasicHighScores,
			ChangeUser,
			SubmitScore,
			GoToMarket,
			CancelPurchase,
			ReviewApp,
			ClearPendingScore,
			HighScoreGameTypeBasic,
			HighScoreGameTypeRandom,
			HighScoreGameTypeSelected,
			HighScoreGameTypeAdvanced,
			DateRangeDaily,
			DateRangeWeekly,
			DateRangeMonthly,
			DateRangeAll,
			HighScores
		}


		public enum MenuLink
		{
			Blank,
			StartMenu,
			StartGame,
			NewGame,
			Help,
			Contact,
			NextUnlock,
			/// <summary>
			/// The DiscoveredBlob, DiscoveredHelp and UnlockedBlob runs each hold ten colours in
			/// the same order, so their Red members sit ten apart, at 7, 17 and 27.
			/// </summary>
			DiscoveredBlobRed,
			DiscoveredBlobOrange,
			DiscoveredBlobYellow,
			DiscoveredBlobGreen,
			DiscoveredBlobBlue,
            DiscoveredBlobPurple,
            DiscoveredBlobBlack,
            DiscoveredBlobWhite,
            DiscoveredBlobGray,
            DiscoveredBlobClear,
			DiscoveredHelpRed,
			DiscoveredHelpOrange,
			DiscoveredHelpYellow,
			DiscoveredHelpGreen,
			DiscoveredHelpBlue,
            DiscoveredHelpPurple,
            DiscoveredHelpBlack,
            DiscoveredHelpWhite,
            DiscoveredHelpGray,
            DiscoveredHelpClear,
			UnlockedBlobRed,
			UnlockedBlobOrange,
			UnlockedBlobYellow,
			UnlockedBlobGreen,
			UnlockedBlobBlue,
            UnlockedBlobPurple,
            UnlockedBlobBlack,
            UnlockedBlobWhite,
            UnlockedBlobGray,
            UnlockedBlobClear,
			UnlockedGameRandom,
			UnlockedGameSelected,
			UnlockedGameAdvanced,
			/// <summary>
			/// This run uses another colour order, with White before Black, and covers values 40 to
			/// 49.
			/// </summary>
			GreenHelp,
			OrangeHelp,
			BlueHelp,
			RedHelp,
			YellowHelp,
			PurpleHelp,
			GrayHelp,
			WhiteHelp,
			BlackHelp,
			ClearHelp,
			/// <summary>
			/// SubmitHighScore follows the colour runs at 50.
			/// </summary>
			SubmitHighScore,
			SubmittingScore,
			HighScores,
			EnterUserName,
			Purchase,
			ReviewOrPurchase
		}


	}
}
