using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BrineRa.Games;

namespace BrineRa.Games.Blobs
{
	#region Used Enums

	/// <summary>
	/// Locations around a blob (except center).
	/// </summary>
	public enum DropDirection
	{
		/// <summary>
		/// Compass order, clockwise from N, so each value is 45 degrees past the one before it.
		/// </summary>
		N, NE, E, SE, S, SW, W, NW
	}
	#endregion

	/// <summary>
	/// Blobs are the primary game type. Blobs pop when three of more in a group.
	/// Blobs are the blocks on the blob game board.
	/// An empty blob is the same as BlobColor.Nothing.
	/// </summary>
	//current blob color choices
	public enum BlobColor	
	{
		/// <summary>
		/// Nothing is -1 so that Red gets 0 and the real colours run 0 to 9 in order; any other
		/// value shifts every colour after it.
		/// </summary>
		Nothing = -1,	//must be -1 so the first is zero. Must be just -1, no +1.
		Red, 
		Orange, 
		Yellow, 
		Green, 
		Blue, 
		Purple, 
		White, 
		Gray,
		Black,
		Clear
	}
	
	//available for defines from XML
	public enum GameTheme
	{
		Default
	};

	/// <summary>
	/// Indicates the current step in the game cycle.
	/// </summary>
	public enum GameStage
	{
		/// <summary>
		/// Being first, MenuShowing is the default value of an unset GameStage.
		/// </summary>
		MenuShowing,
		MenuLoading,
		MenuTransition,
		Feedback,
		Startup,		//load the data for the first blob game.
		Randomizing,	//grabs new blobs and makes changes as necessary.
		LoadingBoard,	//loads current board.
		Popping,		//pops the blobs.
		Playing,
		Splash
	}
	/// <summary>
	/// Nothing comes first, so it is the default value of an unset field of this type.
	/// </summary>
	internal enum ScoreUpdateEnum
	{
		Nothing,
		GetScore
	}
	public enum GameTypeEnum
	{
		Basic,
		Random,
		Selected,
		Advanced
	}
	public enum HighScoreRange
	{
		Daily,
		Weekly,
		Monthly,
		All
	}

	internal enum AlignmentEnum
	{
		Left,
		Center,
		Right
	}

	/// <summary>
	/// Values are implicit and follow declaration order, so inserting or reordering a member
	/// changes the number of every member after it.
	/// </summary>
	internal enum MenuIconEnum
	{
		HighScores,
		Sound0,
		Sound1,
		Sound2,
		Sound3,
		Contact,
		New,
		Help,
		BigForward,
		Music0,
		Music1,
		Music2,
		Music3,
		RedLight,			//status bar
		GreenLight,			//status bar
		Board,
		Basic,
		Random,
		Select,
		Advanced,
		Back,
		Locked,
		Selected,
		Excluded,
		Points,				//status bar
		Drops,				//status bar
		Tile,				//status bar
		Nothing,			//status bar
		GraySquare,			//status bar
		Play,				//status bar
		SlowForward,
		FastForward,
		QuestionMark,
		Hourglass,
		GreenKey,
		RedKey,
		BelviNix,				//menu top
		Skull,
		DropsRed,			//status bar
		Blobs,				//menu top
		DropsGreen,			//status bar
		Chain,

		BrandNew,			//text overlay
		Review,				//text overlay
		Unlocked,			//text overlay
		CursorUp,
		CursorDown,
		SubmitHighScores,
		InternetBroken,
		Profile,
		Restore,
		Purchase,
		DailyScores,
		WeeklyScores,
		MonthlyScores,
		AllScores,
		WhiteCircle,
		BlackCircle,
		Star,
		HalfStarIncludeSelected,
		HalfStarExcludeSelected
	}
}
