/*
 * Runs one square board of the game: it lays out tiles, blobs and flying drops on screen, moves
 * through the loading, popping and playing stages once per frame, turns queued clicks into drops,
 * and scores each pop. Levels begin as BlobData in Game.Blobs, which CreateLevel fills at random;
 * LoadLevel turns that data into sprites held in BlobList and blobMap, and ReallySaveGame writes
 * the sprites back into Game. The stage lives in Globals.g_currentStage, so Update and Draw2D both
 * read it, and PopBlob, ProcessClicks and LoadLevel change it. Reset lays everything out from the
 * current screen size and does nothing until Game is set, which is why LoadLevel calls it last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace BrineRa.Games.Blobs
{
	class Gameboard
	{
		List<DropSprite> DropList = new List<DropSprite>();
		List<TileSprite> TileList = new List<TileSprite>();
		/// <summary>
		/// Blobs indexed by column, then row. AddBlob and RemoveBlob keep it in step with BlobList,
		/// and FindBlob reads it to find the blob in a clicked cell.
		/// </summary>
		Dictionary<int, Dictionary<int, BlobSprite>> blobMap = new Dictionary<int, Dictionary<int, BlobSprite>>();
		List<BlobSprite> BlobList = new List<BlobSprite>();
		/// <summary>
		/// Screen points added by Click. ProcessClicks takes at most one of them per Playing frame.
		/// </summary>
		Queue<Point> pendingClicks = new Queue<Point>();
		/// <summary>
		/// Orange and red are the two colours whose pops throw drops only diagonally.
		/// RandomizeColors never picks either as its first colour, and allows at most one of them
		/// when it picks fewer than four colours.
		/// </summary>
		List<BlobColor> diags = new List<BlobColor>() { BlobColor.Orange, BlobColor.Red };
		/// <summary>
		/// In CreateBlob a colour drawn from this list is thrown back when Next(100) &gt; 50, so it
		/// is kept 51 times in 100. Colours in occurQuarter are kept only when Next(100) &lt;= 25,
		/// which is 26 times in 100.
		/// </summary>
		List<BlobColor> occurHalf = new List<BlobColor>() { BlobColor.Orange, BlobColor.Red, BlobColor.Blue };
		List<BlobColor> occurQuarter = new List<BlobColor>() { BlobColor.Clear, BlobColor.Black, BlobColor.White, BlobColor.Purple, BlobColor.Gray };
		IconSprite InfoLevelIcon = new IconSprite(MenuIconEnum.Board);
		TextArea InfoLevelText = new TextArea("", 0, 0, 0.3f, 0.3f);
		IconSprite InfoScoreIcon = new IconSprite(MenuIconEnum.Points);
		TextArea InfoScoreText = new TextArea("", 0, 0, 0.3f, 0.3f);
		IconSprite InfoDropIcon = new IconSprite(MenuIconEnum.Drops);
		TextArea InfoDropText = new TextArea("", 0, 0, 0.3f, 0.3f);
		/// <summary>
		/// Setting the multiplier recomputes DropSpeedBase at once, so drops already flying pick up
		/// the new speed.
		/// </summary>
		internal float SpeedMultiplier
		{
			get
			{
				return m_SpeedMultiplier;
			}
			set
			{
				m_SpeedMultiplier = value;
				ResetDropSpeed();
			}
		}
		private float m_SpeedMultiplier = 1.0f;
		internal bool RevertSpeed = true;

		/// <summary>
		/// Holds this tiny value only until the first ResetDropSpeed call overwrites it.
		/// </summary>
		public float DropSpeedBase = 0.000001f;

		/// <summary>
		/// Falls back to the profile's default board size when no game is loaded, so the speed can
		/// still be worked out before a level exists.
		/// </summary>
		private void ResetDropSpeed()
		{
			int BoardSize = Globals.g_profile.DefaultBoardSize;
			if (Game != null)
			{
				BoardSize = Game.BoardSize;
			}
			DropSpeedBase = Functions.GetDropSpeedBase(SquareSize, BoardSize, m_SpeedMultiplier);
		}

		/// <summary>
		/// Recomputes every screen position from the screen size and Game.BoardSize, so it can run
		/// again whenever the screen changes. Example with an 800x480 screen, board size 10 and no
		/// trial mode: BoardArea = 384, SquareSize = 38, BoardArea becomes 380, VBorder = 33 and
		/// HBorder = 210.
		/// </summary>
		internal void Reset()
		{
			if (Game != null)
			{
				int HeightBoundary = Globals.g_screenArea.Height;
				int ScreenWidth = Globals.g_screenArea.Width;
				int ExtraTopBottom = 0;
				if (Functions.IsTrialMode())
				{
					// In trial mode a strip at least 80 pixels tall is kept free above and below
					// the board. At 800 wide that strip is max(80, 100) = 100, leaving a height of
					// 280 for the board.
					ExtraTopBottom = Math.Max(80, Globals.g_screenArea.Width / 8);
					HeightBoundary -= ExtraTopBottom + ExtraTopBottom;
				}
				int BoardSize = Game.BoardSize;
				BoardArea = (int)(HeightBoundary * 0.8);
				if (ScreenWidth < BoardArea)
				{
					BoardArea = ScreenWidth;
				}
				// Integer division. BoardArea is then snapped down to a whole number of squares,
				// so the tiles fill the board exactly.
				SquareSize = BoardArea / BoardSize;
				BoardArea = SquareSize * BoardSize;
				// One third of the spare height goes above the board and two thirds below it.
				VBorder = (Globals.g_screenArea.Height - BoardArea) / 3 + ExtraTopBottom;
				HBorder = (Globals.g_screenArea.Width - BoardArea) / 2;
				foreach (BlobSprite blob in BlobList)
				{
					blob.SetBlobSize((int)blob.BlobSize);
					// A blob's position is the centre of its cell, measured from the board's
					// top-left corner.
					blob.SetPosition(HBorder + SquareSize / 2 + blob.XSquare * SquareSize, VBorder + SquareSize / 2 + blob.YSquare * SquareSize);
					blob.SetSize(SquareSize);
				}
				foreach (TileSprite tile in TileList)
				{
					tile.SetPosition(HBorder + SquareSize / 2 + tile.XSquare * SquareSize, VBorder + SquareSize / 2 + tile.YSquare * SquareSize);
					tile.SetSize(SquareSize);
				}
				float BoardSide = SquareSize * BoardSize;
				foreach (DropSprite drop in DropList)
				{
					// Drops store their place as a fraction of the board side, so a resize puts
					// them in the same spot on the board.
					drop.XPos = HBorder + BoardSide * drop.XPct;
					drop.YPos = VBorder + BoardSide * drop.YPct;
					drop.SetPosition((int)drop.XPos, (int)drop.YPos);
					drop.SetSize(SquareSize / 3);
				}
				InfoLevelIcon.SetPosition((int)(HBorder + BoardArea * 0.05f), (int)(VBorder - BoardArea * 0.035f));
				InfoLevelIcon.SetSize((int)(BoardArea * 0.09f));
				// The text areas are rebuilt here. Update places them with SetScreenSize every
				// tenth frame.
				InfoLevelText = new TextArea("Level Info", 0.0f, 0.0f, 1.0f, 0.5f, AlignmentEnum.Left);
				InfoLevelText.TextColor = Color.White;

				InfoScoreIcon.SetPosition((int)(HBorder + BoardArea * 0.3f), (int)(VBorder - BoardArea * 0.035f));
				InfoScoreIcon.SetSize((int)(BoardArea * 0.09f));
				InfoScoreText = new TextArea("Player Score", 0.0f, 0.0f, 1.0f, 0.35f, AlignmentEnum.Left);
				InfoScoreText.TextColor = Color.White;

				InfoDropIcon.SetPosition((int)(HBorder + BoardArea * 0.8f), (int)(VBorder - BoardArea * 0.035f));
				InfoDropIcon.SetSize((int)(BoardArea * 0.09f));
				InfoDropText = new TextArea("Drop Count", 0.0f, 0.0f, 1.0f, 0.5f, AlignmentEnum.Left);
				InfoDropText.TextColor = Color.White;

				// Must run after SquareSize is recomputed, because the drop speed depends on it.
				ResetDropSpeed();
				SetRandomizeIcons();
			}
		}
		internal GameData Game;
		internal int HBorder;
		internal int VBorder;
		private int SquareSize;
		internal int BoardArea;
		internal bool DemoMode;
		private bool InitialLoadComplete;
		private int m_comboSize;
		private bool exitingLevel;
		private int exitCount;

		private int loopCount;
		internal void Update()
		{
			bool UpdateInfo = false;
			switch (Globals.g_currentStage)
			{
				case GameStage.LoadingBoard:
					UpdateInfo = true;
					LoadLevel();
					break;
				case GameStage.Popping:
					UpdateInfo = true;
					bool PopsAnimating = false;
					// Measured before this frame's popped blobs are removed. So the board counts
					// as cleared only on the frame after the last blob goes.
					bool OneBlobLeft = BlobList.Count > 0;
					// Copied with ToList because RemoveBlob changes BlobList during the loop.
					List<BlobSprite> poppingBlobs = BlobList.Where(blob => blob.IsPopped).ToList();
					foreach (BlobSprite blob in poppingBlobs)
					{
						// The blob is taken out of the map first. PopBlob then throws its drops
						// from the blob's DestRect, which it still keeps.
						RemoveBlob(blob);
						PopBlob(blob);
					}
					foreach (BlobSprite blob in BlobList)
					{
						blob.Update();
						if (blob.Animating)
						{
							PopsAnimating = true;
						}
					}
					// InitialLoadComplete stays false until no blob is animating. Until then drops
					// are neither moved nor drawn.
					if (!PopsAnimating)
					{
						InitialLoadComplete = true;
					}
					if (InitialLoadComplete && DropList.Count > 0)
					{
						// The size of one square as a fraction of the board, for example 38 / 380
						// = 0.1.
						float SquareSizePercent = (float)SquareSize / BoardArea;
						foreach (DropSprite drop in DropList)
						{
							drop.Update(this, SquareSizePercent, SquareSize);
							if (drop.Expired)
							{
								// A drop that expires this frame keeps the stage at Popping for at
								// least one more frame.
								PopsAnimating = true;
							}
						}
						DropList = DropList.Where(drop => !drop.Expired).ToList();
					}
					else
					{
						// While the load animation is still running, RevertSpeed is switched off.
						if (!InitialLoadComplete && RevertSpeed)
						{
							RevertSpeed = false;
						}
					}
					// Play returns only when nothing is animating and no drop is left in flight.
					if (!PopsAnimating && DropList.Count == 0)
					{
						Globals.g_currentStage = GameStage.Playing;
						if (RevertSpeed || Globals.AnimationPlaying)
						{
							SpeedMultiplier = 1.0f;
							MenuGenerator.GenerateMenu(Globals.g_currentMenu, true);
							if (Globals.AnimationPlaying)//new screen coming in later
							{
								Globals.g_currentStage = GameStage.MenuLoading;
							}
							else if (Globals.g_activeMenuSet != null)
							{
								Globals.g_activeMenuSet.FullyExpanded = true;
							}
						}
					}
					// The board was cleared with drops still in hand. If drops are still flying,
					// the exit waits 30 frames. Otherwise exitCount is already 0 or below, so the
					// exit happens this same frame.
					if (!OneBlobLeft && !exitingLevel && Game.DropsRemaining > 0)
					{
						exitingLevel = true;
						if (DropList.Count > 0)
						{
							exitCount = 30;
						}
					}
					Globals.g_rushFeedback = false;
					Globals.g_rushRandomize = false;
					break;
				case GameStage.Playing:
					UpdateInfo = true;
					ProcessClicks();
					break;
			}
			// Running out of drops while playing ends the level on this frame, because exitCount
			// is already 0 or below.
			if (Globals.g_currentStage == GameStage.Playing)
			{
				if (Game.DropsRemaining <= 0)
				{
					exitingLevel = true;
				}
			}
			if (UpdateInfo)
			{
				InfoLevelText.Text = Game.Level.ToString();
				InfoScoreText.Text = Game.TotalScore.ToString();
				InfoDropText.Text = Game.DropsRemaining.ToString();
				loopCount++;
				// The HUD text is repositioned only every tenth frame. Its content is refreshed
				// every frame.
				if (loopCount >= 10)
				{
					loopCount = 0;
					InfoLevelText.SetScreenSize(
						(int)(HBorder + BoardArea * .1f), (int)(VBorder - BoardArea * 0.035f), BoardArea * .15f);
					InfoScoreText.SetScreenSize(
						(int)(HBorder + BoardArea * .35f), (int)(VBorder - BoardArea * 0.035f), BoardArea * .25f);
					InfoDropText.SetScreenSize(
						(int)(HBorder + BoardArea * .85f), (int)(VBorder - BoardArea * 0.035f), BoardArea * .15f);
				}
			}
			// Once the countdown runs out, stats are gathered and the feedback stage starts. In
			// demo mode the stage is left as it is and no stats are gathered.
			if (exitingLevel)
			{
				exitCount--;
				if (exitCount <= 0)
				{
					exitingLevel = false;
					if (!DemoMode)
					{
						GatherStats();
						Globals.g_currentStage = GameStage.Feedback;
					}
					if (RevertSpeed)
					{
						SpeedMultiplier = 1.0f;
					}
				}
			}

			// SaveGame only sets this flag. The snapshot is taken here, after this frame's changes
			// are done.
			if (m_save == true)
			{
				ReallySaveGame();
			}
		}

		/// <summary>
		/// The blob's column entry must exist already. AddBlob creates it whenever a blob is
		/// placed.
		/// </summary>
		private void RemoveBlob(BlobSprite blob)
		{
			blobMap[blob.XSquare].Remove(blob.YSquare);
			BlobList.Remove(blob);
		}

		/// <summary>
		/// Ends a level. It folds the level's counters into the game totals, sets the values the
		/// feedback screen shows, and grants unlocks. On a level that did not run out of drops it
		/// also builds the next level.
		/// </summary>
		private void GatherStats()
		{
			// True when the game ended because the drops ran out, as opposed to the board being
			// cleared.
			bool end = (Game.DropsRemaining <= 0);
			Globals.MultiplierText = string.Empty;
			Globals.g_feedbackTicks = 1;
			Globals.g_rushFeedback = false;
			Globals.g_rushRandomize = false;
			Globals.g_waitClicks = 15;
			if (Game.LongestChain < Game.LongestChainThisLevel)
			{
				Game.LongestChain = Game.LongestChainThisLevel;
			}
			Game.TotalDropsUsed += Game.ClicksThisLevel;
			Game.TotalBlobsPopped += Game.BlobsPoppedThisLevel;
			// Counts levels cleared in one click in a row. Any level that takes more clicks sets
			// the count back to zero.
			if (Game.ClicksThisLevel == 1)
			{
				Game.CurrentOneClicks++;
			}
			else
			{
				Game.CurrentOneClicks = 0;
			}
			Game.PointsEarnedThisLevel = (int)(Game.ActualPointsEarnedThisLevel);
			// A bonus on top of the points PopBlob already added. For example, 5000 level points
			// on the third one-click level in a row adds 15000. A level that is not one-click adds
			// nothing.
			Game.ActualScore += Game.PointsEarnedThisLevel * Game.CurrentOneClicks;
			Game.TotalScore = (long)(Game.ActualScore);
			Globals.ChainDisplayed = -1;
			Globals.GainedDisplayed = -1;
			Globals.BlobsDisplayed = -1;
			Globals.UsedDropsDisplayed = -1;
			Globals.LevelDisplayed = -1;
			Globals.PointsDisplayed = -1;
			Globals.g_feedbackUsedDropsText.Text = "";
			Globals.g_feedbackBlobsText.Text = "";
			Globals.g_feedbackPointsText.Text = "";
			Globals.g_feedbackGainedDropsText.Text = "";
			Globals.g_feedbackChainText.Text = "";
			// Game over: the feedback shows whole-game totals, and the profile keeps the game
			// type, board size and selected colours for the next new game.
			if (end)
			{
				Globals.g_feedbackLevelText.Text = "";
				Globals.Level = Game.Level;
				Globals.UsedDrops = Game.TotalDropsUsed;
				Globals.Multiplier = 0;
				Globals.Blobs = Game.TotalBlobsPopped;
				Globals.Points = Game.TotalScore;
				Globals.Gained = -1;
				Globals.Chain = Game.LongestChain;
				Globals.g_profile.SelectedGameType = Game.GameType;
				Globals.g_profile.DefaultBoardSize = Game.BoardSize;
				if (Globals.g_profile.SelectedGameType == GameTypeEnum.Selected)
				{
					Globals.g_profile.selectedColors = Game.selectedColors.ToList();
				}
			}
			else
			{
				Globals.g_feedbackLevelText.Text = Game.Level.ToString();
				Globals.UsedDrops = Game.ClicksThisLevel;
				Globals.Multiplier = Game.CurrentOneClicks;
				Globals.Blobs = Game.BlobsPoppedThisLevel;
				Globals.Points = Game.PointsEarnedThisLevel;
				Globals.Gained = Game.DropsEarnedThisLevel;
				Globals.Chain = Game.LongestChainThisLevel;
				ProfileData profile = Globals.g_profile;
				BlobColor newColor = BlobColor.Nothing;
				BlobColor newUnlockColor = BlobColor.Nothing;
				GameTypeEnum newType = GameTypeEnum.Basic;
				// Unlocks trigger only on exactly these level numbers, and most of them only for
				// one game type.
				switch (Game.Level)
				{
					case 10:
						if (Game.GameType == GameTypeEnum.Basic)
						{
							newColor = BlobColor.Orange;
						}
						break;
					case 15:
						if (Game.GameType == GameTypeEnum.Advanced)
						{
							newUnlockColor = BlobColor.Gray;
						}
						break;
					case 20:
						if (Game.GameType == GameTypeEnum.Basic)
						{
							newColor = BlobColor.Blue;
						}
						break;
					case 30:
						if (Game.GameType == GameTypeEnum.Basic)
						{
							// Red is both discovered and unlocked here. If red was not unlocked
							// yet, the bulk set below also unlocks whichever of green, orange,
							// blue and red are still locked.
							newUnlockColor = newColor = BlobColor.Red;
						}
						switch (Game.GameType)
						{
							case GameTypeEnum.Basic:
								newType = GameTypeEnum.Random;
								break;
							case GameTypeEnum.Random:
								newType = GameTypeEnum.Selected;
								break;
							case GameTypeEnum.Selected:
								newType = GameTypeEnum.Advanced;
								break;
							case GameTypeEnum.Advanced:
								newUnlockColor = BlobColor.Black;
								break;
						}
						break;
					case 40:
						if (Game.GameType == GameTypeEnum.Basic)
						{
							newUnlockColor = newColor = BlobColor.Yellow;
						}
						break;
					case 45:
						if (Game.GameType == GameTypeEnum.Advanced)
						{
							newUnlockColor = BlobColor.White;
						}
						break;
					case 50:
						if (Game.GameType == GameTypeEnum.Basic)
						{
							newUnlockColor = newColor = BlobColor.Purple;
						}
						break;
					case 60:
						if (Game.GameType == GameTypeEnum.Advanced)
						{
							newUnlockColor = BlobColor.Clear;
						}
						break;
				}
				if (newColor != BlobColor.Nothing)
				{
					if (!profile.discoveredColors.Contains(newColor))
					{
						profile.discoveredColors.Add(newColor);
						profile.newColors.Add(newColor);
					}
				}
				if (newUnlockColor != BlobColor.Nothing)
				{
					if (!profile.unlockedColors.Contains(newUnlockColor))
					{
						List<BlobColor> newColorBulkSet = new List<BlobColor>() { newUnlockColor };
						if (Game.GameType == GameTypeEnum.Basic && Game.Level == 30)
						{
							newColorBulkSet = new List<BlobColor>() { BlobColor.Green, BlobColor.Orange, BlobColor.Blue, BlobColor.Red }.Except(profile.unlockedColors).ToList();
						}
						foreach (var col in newColorBulkSet)
						{
							Functions.AddDistinct(profile.unlockedColors, col);
							Functions.AddDistinct(profile.newunlockColors, col);
						}
					}
				}
				// Adding the colour to the game's own list means CreateLevel, called just below,
				// can already place blobs of that colour.
				if (newColor != BlobColor.Nothing && Game.GameType == GameTypeEnum.Basic)
				{
					Functions.AddDistinct(Game.selectedColors, newColor);
					Functions.AddDistinct(profile.newColors, newColor);
				}
				// Basic is used here to mean that no new game type was earned.
				if (newType != GameTypeEnum.Basic)
				{
					if (!profile.unlockedGames.Contains(newType))
					{
						Functions.AddDistinct(profile.unlockedGames, newType);
						Functions.AddDistinct(profile.newGames, newType);
					}
				}
				CreateLevel();
			}
			// The per-level counters are cleared on both paths. CreateLevel clears them as well.
			Game.LongestChainThisLevel = 0;
			Game.BlobsPoppedThisLevel = 0;
			Game.ClicksThisLevel = 0;
			Game.DropsEarnedThisLevel = 0;
			Game.PointsEarnedThisLevel = 0;
			Game.ActualPointsEarnedThisLevel = 0;
		}

		/// <summary>
		/// Scores one popped blob, turns score into extra drops, and throws the blob's drops across
		/// the board.
		/// </summary>
		private void PopBlob(BlobSprite blob)
		{
			// Each pop makes the chain one longer. Drops thrown by this blob carry the new length,
			// so the blobs they pop score more.
			blob.ChainLength++;
			Game.BlobsPoppedThisLevel++;
			if (Game.LongestChainThisLevel < blob.ChainLength)
			{
				Game.LongestChainThisLevel = blob.ChainLength;
			}
			m_comboSize++;
			// With ChainValue c, PopValue is 1.5c, so a pop scores 1.5c + c × chain. For c = 10
			// and chain 2 that is 15 + 20 = 35.
			float points = Game.PopValue + Game.ChainValue * blob.ChainLength;
			Game.ActualScore += points;
			Game.TotalScore = (long)(Game.ActualScore);
			Game.ActualPointsEarnedThisLevel += points;
			Game.PointsEarnedThisLevel = (int)(Game.ActualPointsEarnedThisLevel);
			Game.PointsTowardDrop += points;
			// The comparison is strict, so reaching PointsPerDrop exactly does not yet earn a
			// drop. With 100 per drop and 250 collected, two drops are earned and 50 carries over.
			while (Game.PointsTowardDrop > Game.PointsPerDrop)
			{
				Game.PointsTowardDrop -= Game.PointsPerDrop;
				Game.DropsRemaining++;
				Game.DropsEarnedThisLevel++;
			}
			// Direction sizes passed to the drops: Pct1 0.6, Pct2 0.42, Pct3 0.39, Pct4 0.273,
			// Pct5 about 0.254, Pct6 about 0.177.
			float Pct1 = .6f;
			float Pct2 = Pct1 * .7f;
			float Pct3 = Pct1 * .65f;
			float Pct4 = Pct2 * .65f;
			float Pct5 = Pct3 * .65f;
			float Pct6 = Pct4 * .65f;
			// Colours can fall into several groups. Purple throws 16 drops. Blue, white, yellow,
			// black, clear, gray and red throw 8 each. Green throws 4 straight drops and orange 4
			// diagonal ones.
			if (blob.Color == BlobColor.Blue ||
				blob.Color == BlobColor.Green ||
				blob.Color == BlobColor.Purple ||
				blob.Color == BlobColor.White ||
				blob.Color == BlobColor.Yellow)
			{
				CreateDrop(blob, DropDirection.N, 0f, -Pct1);
				CreateDrop(blob, DropDirection.E, Pct1, 0f);
				CreateDrop(blob, DropDirection.S, 0f, Pct1);
				CreateDrop(blob, DropDirection.W, -Pct1, 0f);
			}
			if (blob.Color == BlobColor.Blue ||
				blob.Color == BlobColor.Purple ||
				blob.Color == BlobColor.Black ||
				blob.Color == BlobColor.Clear)
			{
				CreateDrop(blob, DropDirection.N, 0f, -Pct3);
				CreateDrop(blob, DropDirection.E, Pct3, 0f);
				CreateDrop(blob, DropDirection.S, 0f, Pct3);
				CreateDrop(blob, DropDirection.W, -Pct3, 0f);
			}
			if (blob.Color == BlobColor.Gray)
			{
				CreateDrop(blob, DropDirection.N, 0f, -Pct5);
				CreateDrop(blob, DropDirection.E, Pct5, 0f);
				CreateDrop(blob, DropDirection.S, 0f, Pct5);
				CreateDrop(blob, DropDirection.W, -Pct5, 0f);
				CreateDrop(blob, DropDirection.NE, Pct6, -Pct6);
				CreateDrop(blob, DropDirection.SE, Pct6, Pct6);
				CreateDrop(blob, DropDirection.SW, -Pct6, Pct6);
				CreateDrop(blob, DropDirection.NW, -Pct6, -Pct6);
			}
			if (blob.Color == BlobColor.Red ||
				blob.Color == BlobColor.Orange ||
				blob.Color == BlobColor.Purple ||
				blob.Color == BlobColor.White ||
				blob.Color == BlobColor.Yellow)
			{
				CreateDrop(blob, DropDirection.NE, Pct2, -Pct2);
				CreateDrop(blob, DropDirection.SE, Pct2, Pct2);
				CreateDrop(blob, DropDirection.SW, -Pct2, Pct2);
				CreateDrop(blob, DropDirection.NW, -Pct2, -Pct2);
			}
			if (blob.Color == BlobColor.Red ||
				blob.Color == BlobColor.Purple ||
				blob.Color == BlobColor.Black ||
				blob.Color == BlobColor.Clear)
			{
				CreateDrop(blob, DropDirection.NE, Pct4, -Pct4);
				CreateDrop(blob, DropDirection.SE, Pct4, Pct4);
				CreateDrop(blob, DropDirection.SW, -Pct4, Pct4);
				CreateDrop(blob, DropDirection.NW, -Pct4, -Pct4);
			}
			Functions.PlayRandomSound();
			// Sends Update down the popping path so the new drops get moved.
			Globals.g_currentStage = GameStage.Popping;
		}
		/// <summary>
		/// Rebuilds a saved drop. Its screen position and size start at zero, and Reset fills them
		/// in from XPct and YPct once LoadLevel calls it.
		/// </summary>
		private DropSprite CreateDrop(DropData data)
		{
			DropSprite newDrop = new DropSprite(data.Color, data.Direction, 0, 0, 0);
			newDrop.XDir = data.XDir;
			newDrop.YDir = data.YDir;
			newDrop.XPct = data.XPct;
			newDrop.YPct = data.YPct;
			newDrop.OrigXPct = data.OrigXPct;
			newDrop.OrigYPct = data.OrigYPct;
			newDrop.ChainLength = data.ChainLength;
			DropList.Add(newDrop);
			return newDrop;
		}
		private DropSprite CreateDrop(BlobSprite blob, DropDirection direction, float xDir, float yDir)
		{
			int x = blob.DestRect.Center.X;
			int y = blob.DestRect.Center.Y;
			DropSprite newDrop = new DropSprite(blob.Color, direction, x, y, SquareSize / 3);
			newDrop.XDir = xDir;
			newDrop.YDir = yDir;
			newDrop.XPos = x;
			newDrop.YPos = y;
			// Stored as a fraction of the board side. For example, a centre at HBorder + 190 on a
			// 380-pixel board gives 0.5.
			newDrop.XPct = (x - HBorder) / (float)BoardArea;
			newDrop.YPct = (y - VBorder) / (float)BoardArea;
			newDrop.OrigXPct = newDrop.XPct;
			newDrop.OrigYPct = newDrop.YPct;
			newDrop.ChainLength = blob.ChainLength;
			DropList.Add(newDrop);
			return newDrop;
		}
		/// <summary>
		/// Draws tiles, then drops, then blobs, so blobs are drawn over the drops and the drops
		/// over the tiles. While a screen animation plays during loading, only the tiles are drawn.
		/// </summary>
		internal void Draw2D()
		{
			switch (Globals.g_currentStage)
			{
				case GameStage.Popping:
				case GameStage.Playing:
					DrawTiles();
					DrawDrops();
					DrawBlobs();
					if (!Globals.AnimationPlaying)
					{
						DrawInfo();
					}
					break;
				case GameStage.MenuLoading:
				case GameStage.LoadingBoard:
					if (Globals.AnimationPlaying)
					{
						DrawTiles();
					}
					break;
				default: return;
			}
		}

		private void DrawInfo()
		{
			if (DemoMode)
			{
				return;
			}
			InfoLevelIcon.Draw();
			InfoLevelText.DrawText();
			InfoScoreIcon.Draw();
			InfoScoreText.DrawText();
			InfoDropIcon.Draw();
			// The drop count turns dark red at 0, red at 1, orange at 2 and yellow at 3. Any other
			// count is white.
			if (Game != null && Game.DropsRemaining == 0)
			{
				InfoDropText.TextColor = Color.DarkRed;
			}
			else if (Game != null && Game.DropsRemaining == 1)
			{
				InfoDropText.TextColor = Color.Red;
			}
			else if (Game != null && Game.DropsRemaining == 2)
			{
				InfoDropText.TextColor = Color.Orange;
			}
			else if (Game != null && Game.DropsRemaining == 3)
			{
				InfoDropText.TextColor = Color.Yellow;
			}
			else
			{
				InfoDropText.TextColor = Color.White;
			}
			InfoDropText.DrawText();
		}

		private void DrawDrops()
		{
			// Drops are hidden until the blobs' load animation has finished.
			if (InitialLoadComplete)
			{
				foreach (DropSprite drop in DropList)
				{
					drop.Draw();
				}
			}
		}

		private void DrawBlobs()
		{
			foreach (BlobSprite blob in BlobList)
			{
				if (blob != null && !blob.IsPopped)
				{
					blob.Draw();
				}
			}
		}

		private void DrawTiles()
		{
			foreach (TileSprite tile in TileList)
			{
				tile.Draw();
			}
		}

		/// <summary>
		/// Turns Game's saved blob and drop data into sprites. In demo mode Game is whatever the
		/// caller assigned. Otherwise Game is taken from the profile, and nothing happens if the
		/// profile has none.
		/// </summary>
		internal void LoadLevel()
		{
			m_comboSize = 0;
			InitialLoadComplete = false;
			pendingClicks.Clear();
			if (!DemoMode)
			{
				Game = Globals.g_profile.CurrentGame;
			}
			if (Game == null)
			{
				return;
			}
			// Loading goes through the popping stage, so the blobs' load animation and any saved
			// drops play out before clicks are accepted again.
			Globals.g_currentStage = GameStage.Popping;
			ResetDropSpeed();
			int BoardWidth = Game.BoardSize;
			int BoardHeight = Game.BoardSize;
			foreach (Dictionary<int, BlobSprite> row in blobMap.Values)
			{
				row.Clear();
			}
			blobMap.Clear();
			BlobList.Clear();
			DropList = new List<DropSprite>();
			TileList = new List<TileSprite>();

			// Each load gives the tiles a random tint. Demo boards always use mid grey.
			Color color = new Color(Functions.RandomVector3(.25f, .25f));
			if (DemoMode)
			{
				color = new Color(128, 128, 128);
			}
			for (int x = 0; x < BoardWidth; x++)
			{
				for (int y = 0; y < BoardHeight; y++)
				{
					TileList.Add(new TileSprite(color, 0, 0, 0) { XSquare = x, YSquare = y });
				}
			}
			foreach (BlobData data in Game.Blobs)
			{
				BlobSprite blob = new BlobSprite(data.color, data.size, 0, 0, 0, true);
				blob.XSquare = data.x;
				blob.YSquare = data.y;
				blob.ChainLength = data.chain;
				AddBlob(blob, data.x, data.y);
			}
			foreach (DropData data in Game.Drops)
			{
				CreateDrop(data);
			}
			// The sprites were created at position 0 with size 0. Reset gives them their real
			// place and size.
			Reset();
		}
		/// <summary>
		/// Creates the column's dictionary the first time a blob lands in that column.
		/// </summary>
		private void AddBlob(BlobSprite blob, int x, int y)
		{
			BlobList.Add(blob);
			if (!blobMap.ContainsKey(x))
			{
				blobMap[x] = new Dictionary<int, BlobSprite>();
			}
			blobMap[x][y] = blob;
		}
		/// <summary>
		/// Builds the next level's blob data in Game.Blobs and sets that level's scoring values. If
		/// no game exists, it first starts a new one from the profile's settings.
		/// </summary>
		internal void CreateLevel()
		{
			if (Game == null)
			{
				// A game type that is still locked falls back to Basic.
				if (!Globals.g_profile.unlockedGames.Contains(Globals.g_profile.SelectedGameType))
				{
					Globals.g_profile.SelectedGameType = GameTypeEnum.Basic;
				}
				Game = Globals.g_profile.CurrentGame = new GameData()
				{
					GameType = Globals.g_profile.SelectedGameType,
					BoardSize = Globals.g_profile.DefaultBoardSize,
				}; if (Game.GameType == GameTypeEnum.Selected)
				{
					foreach (BlobColor col in Globals.g_profile.selectedColors)
					{
						Functions.AddDistinct(Game.selectedColors, col);
					}
				}
				else if (Game.GameType == GameTypeEnum.Basic)
				{
					Functions.AddDistinct(Game.selectedColors, BlobColor.Green);
				}
			}
			Globals.StartNewGame = false;
			// Random games pick fresh colours at the start of every level.
			if (Game.GameType == GameTypeEnum.Random)
			{
				RandomizeColors();
			}
			Game.ActualPointsEarnedThisLevel = 0;
			Game.BlobsPoppedThisLevel = 0;
			Game.ClicksThisLevel = 0;
			Game.DropsEarnedThisLevel = 0;
			Game.LongestChainThisLevel = 0;
			Game.PointsEarnedThisLevel = 0;
			Game.Level++;
			Game.Blobs.Clear();
			Game.Drops.Clear();
			int SquareCount = Game.BoardSize * Game.BoardSize;
			float extraBoost = (float)Math.Sqrt(Game.Level) * (SquareCount / 40f);
			// Sets how much total blob size to scatter. For board 8 on level 1: SquareCount 64,
			// extraBoost 1.6, max(8, 63.47) × (2.57 − 0.533) ≈ 129.3, and it is never below
			// SquareCount.
			float dropCount = (float)(Math.Max((float)Game.BoardSize, SquareCount - extraBoost / 3) * (2.57 - Game.BoardSize / 15d));
			if (dropCount < SquareCount)
			{
				dropCount = SquareCount;
			}
			if (Game.GameType == GameTypeEnum.Selected)
			{
				dropCount *= .95f;
			}
			else if (Game.GameType == GameTypeEnum.Advanced)
			{
				dropCount *= .9f;
			}
			float sizeCalc = (1f + ((16 - Game.BoardSize) * (16 - Game.BoardSize)) / 1000f);
			// For board 8 the factor is 9.5 / 10 = 0.95 and sizeCalc = 1 + 64 / 1000 = 1.064, so
			// the worked 129.3 becomes about 130.7.
			dropCount = dropCount * (9.5f / (8 + Game.BoardSize / 4f)) * sizeCalc;
			float baseCount = dropCount;
			int drops;
			float weight;
			// Drops are added in clumps: each extra drop comes with chance 0.9, then 0.6, then
			// 0.4, and so on. Any size a full blob could not take is added back to dropCount, so
			// it gets placed somewhere else.
			while (dropCount > 0)
			{
				drops = 1;
				weight = .9f;
				while (Globals.g_rand.NextDouble() < weight)
				{
					drops++;
					weight /= 1.5f;
				}
				dropCount -= drops;
				dropCount += AddDrop(drops);
			}
			// Level 1 gives pv = 1000 × (1 + 2 / 5) = 1400.
			float pv = 1000f * (1f + (Game.Level + 1) / 5f);
			float mv = 7.5f;
			float cv = 1.25f;
			switch (Game.GameType)
			{
				case GameTypeEnum.Random:
					mv = 8f;
					cv = 2.5f;
					break;
				case GameTypeEnum.Selected:
					mv = 7f;
					cv = .9f;
					break;
				case GameTypeEnum.Advanced:
					mv = 10f;
					cv = 6;
					break;
			}
			if (Game.Level <= 30)
			{
				// Early levels get more drop-earning weight. At level 1 Basic this is 7.5 × 1.5 =
				// 11.25. After level 100, games other than Advanced divide it by √level / 10, so
				// level 400 halves it.
				mv *= 1 + .5f / Game.Level;
			}
			else if (Game.GameType != GameTypeEnum.Advanced)
			{
				if (Game.Level > 100)
				{
					mv /= ((float)Math.Sqrt(Game.Level) / 10);
				}
			}
			// Equals 1 on a board of 8, about 1.008 on 12 and about 0.992 on 4.
			sizeCalc = 1 + (float)(Math.Pow(Game.BoardSize - 8, 3) / 8000);
			mv *= sizeCalc;
			float blobsEarnable = 0;
			float colors = 0;
			float scoreModifier = 0;
			foreach (ColorData color in BlobColorData.Info.Values)
			{
				IEnumerable<BlobData> colorBlobs = Game.Blobs.Where(blob => blob.color == color.BaseColor);
				if (colorBlobs.Count() > 0)
				{
					// Each colour's share of the scattered size is weighted by that colour's
					// factors. The sums drive how many drops can be earned and how much a pop
					// scores.
					blobsEarnable += (colorBlobs.Sum(blob => blob.size) / baseCount) * color.EarnableDropsFactor;
					scoreModifier += (colorBlobs.Sum(blob => blob.size) / baseCount) * color.ScoreModifierFactor;
					colors += 1;
				}
			}
			float dropmin = blobsEarnable * .90f;
			cv *= scoreModifier;
			float diagonal = (float)Math.Sqrt(2 * 2 + 2 * 2);
			pv *= cv;
			float perc = pv / baseCount * 1.7f;
			// √(2² + 2²) ≈ 2.83. PopValue always works out to 1.5 times ChainValue.
			Game.PopValue = (float)((perc / Math.Sqrt(Game.BoardSize) / diagonal) * 1.5);
			Game.ChainValue = (float)(perc / Math.Sqrt(Game.BoardSize) / diagonal);
			Game.PointsPerDrop = pv / mv / dropmin;
			// Only the first level sets the drop count. Later levels keep whatever the player
			// carried over.
			if (Game.Level == 1)
			{
				Game.DropsRemaining = 10;
			}
			Functions.SaveData();
		}

		/// <summary>
		/// Picks one to four unlocked colours for a Random game and sets up the icons and blobs the
		/// randomizing display uses.
		/// </summary>
		private void RandomizeColors()
		{
			Globals.g_rushRandomize = false;
			int numColors = Globals.g_rand.Next(4) + 1;
			if (numColors > Globals.g_profile.unlockedColors.Count)
			{
				numColors = Globals.g_profile.unlockedColors.Count;
			}
			int totalColors = numColors;
			Globals.RandomizeTicks = 1;
			Globals.RandomizingIcon = 0;
			// Integer division. Three colours give at least 6 loops and at most 12.
			Globals.RandomizingMinLoops = 18 / numColors;
			Globals.RandomizingMaxLoops = 36 / numColors;
			Globals.RandomizingCurrentLoop = 0;
			Globals.RandomizePending.Clear();
			Game.selectedColors.Clear();
			bool HasDiag = false;
			while (numColors > 0)
			{
				// Draws from the first ten colour values. A draw is thrown back if that colour is
				// locked or already taken, and colours in occurQuarter survive only one time in
				// eight.
				BlobColor testColor = (BlobColor)Globals.g_rand.Next(10);
				if (!Globals.g_profile.unlockedColors.Contains(testColor) ||
					Game.selectedColors.Contains(testColor) ||
					(
						(
							(occurQuarter.Contains(testColor) && Globals.g_rand.Next(8) != 0) ||
							(HasDiag && totalColors < 4 && diags.Contains(testColor))
						)
					)
				)
				{
					testColor = BlobColor.Nothing;
				}
				if (testColor != BlobColor.Nothing)
				{
					// The first colour picked can never be orange or red.
					if (Game.selectedColors.Count > 0 || !diags.Contains(testColor))
					{
						Game.selectedColors.Add(testColor);
						Globals.RandomizePending.Add(testColor);
						numColors--;
						if (diags.Contains(testColor))
						{
							HasDiag = true;
						}
					}
				}
			}
			Globals.RandomizeIcons.Clear();
			Globals.RandomizeBlobs.Clear();
			for (int x = 0; x < Game.selectedColors.Count(); x++)
			{
				Globals.RandomizeIcons.Add(new IconSprite(MenuIconEnum.Board));
				Globals.RandomizeBlobs.Add(new BlobSprite(BlobColor.Nothing, 10, 0, 0, 0));
			}
			SetRandomizeIcons();
		}
		/// <summary>
		/// Sizes and arranges the randomize icons around the screen centre for one to four colours.
		/// On an 800x480 screen, dim = 160, blobDim = 80, delX = 96 and delY = 64.
		/// </summary>
		private void SetRandomizeIcons()
		{
			int iconCount = Globals.RandomizeIcons.Count();
			if (iconCount < 1)
			{
				return;
			}
			int dim = (int)(Math.Min(Globals.g_screenArea.Width, Globals.g_screenArea.Height) / 3.0f);
			int blobDim = Math.Min(Globals.g_screenArea.Width, Globals.g_screenArea.Height) / 6;
			int centerY = Globals.g_screenArea.Height / 2;
			int centerX = Globals.g_screenArea.Width / 2;
			int delX = (int)(dim * .6f);
			int delY = (int)(dim * .4f);
			for (int x = 0; x < Globals.RandomizeIcons.Count(); x++)
			{
				Globals.RandomizeIcons[x].SetSize(dim);
				Globals.RandomizeBlobs[x].SetSize(blobDim);
			}
			switch (iconCount)
			{
				case 1:
					Globals.RandomizeIcons[0].SetPosition(centerX, centerY);
					Globals.RandomizeBlobs[0].SetPosition(centerX, centerY);
					break;
				case 2:
					Globals.RandomizeIcons[0].SetPosition(centerX - delX, centerY);
					Globals.RandomizeBlobs[0].SetPosition(centerX - delX, centerY);
					Globals.RandomizeIcons[1].SetPosition(centerX + delX, centerY);
					Globals.RandomizeBlobs[1].SetPosition(centerX + delX, centerY);
					break;
				case 3:
					Globals.RandomizeIcons[0].SetPosition(centerX, centerY - delY);
					Globals.RandomizeBlobs[0].SetPosition(centerX, centerY - delY);
					Globals.RandomizeIcons[1].SetPosition(centerX - delX, centerY + delY);
					Globals.RandomizeBlobs[1].SetPosition(centerX - delX, centerY + delY);
					Globals.RandomizeIcons[2].SetPosition(centerX + delX, centerY + delY);
					Globals.RandomizeBlobs[2].SetPosition(centerX + delX, centerY + delY);
					break;
				case 4:
					Globals.RandomizeIcons[0].SetPosition(centerX - delX, centerY - delY);
					Globals.RandomizeBlobs[0].SetPosition(centerX - delX, centerY - delY);
					Globals.RandomizeIcons[1].SetPosition(centerX + delX, centerY - delY);
					Globals.RandomizeBlobs[1].SetPosition(centerX + delX, centerY - delY);
					Globals.RandomizeIcons[2].SetPosition(centerX - delX, centerY + delY);
					Globals.RandomizeBlobs[2].SetPosition(centerX - delX, centerY + delY);
					Globals.RandomizeIcons[3].SetPosition(centerX + delX, centerY + delY);
					Globals.RandomizeBlobs[3].SetPosition(centerX + delX, centerY + delY);
					break;
			}
		}
		/// <summary>
		/// Adds drops to the blob at a random cell, creating that blob if there is none. It returns
		/// how many drops did not fit because the blob was already at its colour's MaxSize.
		/// </summary>
		private int AddDrop(int drops)
		{
			int xPos = Globals.g_rand.Next(0, Game.BoardSize);
			int yPos = Globals.g_rand.Next(0, Game.BoardSize);
			int excess = 0;
			BlobData blob = Game.Blobs.Where(b => b.x == xPos && b.y == yPos).FirstOrDefault();
			if (blob == null)
			{
				blob = CreateBlob(xPos, yPos);
				Game.Blobs.Add(blob);
			}
			for (int x = 0; x < drops; x++)
			{
				if (blob.size < BlobColorData.Info[blob.color].MaxSize)
				{
					blob.size++;
				}
				else
				{
					excess++;
				}
			}
			return excess;
		}
		/// <summary>
		/// Picks a new blob's colour. The blob starts with size 0, so the following AddDrop call
		/// grows it.
		/// </summary>
		internal BlobData CreateBlob(int xPos, int yPos)
		{
			int random;
			BlobData Data = new BlobData()
			{
				x = xPos,
				y = yPos,
			};
			if (Game.GameType == GameTypeEnum.Advanced)
			{
				double level = Game.Level;
				// The percent chance is truncated. Level 1 gives 5%, level 4 gives 2%, and from
				// level 26 it is 0%, leaving only the 1-in-64 roll.
				int chance = (int)Math.Sqrt(25 / level);
				bool found = false;
				if (Globals.g_rand.Next(0, 100) < chance || Globals.g_rand.Next(0, 64) == 0)
				{
					found = true;
					Data.color = BlobColor.Clear;
				}
				if (!found)
				{
					// Level 1 gives 10%, and level 25 gives 2% plus the 1-in-32 roll.
					chance = (int)Math.Sqrt(100 / level);
					if (Globals.g_rand.Next(0, 100) < chance || Globals.g_rand.Next(0, 32) == 0)
					{
						found = true;
						Data.color = BlobColor.White;
					}
				}
				if (!found)
				{
					// Gray gets more likely as levels rise. Level 30 gives 5%, and black reaches
					// 5% at level 40.
					chance = (int)Math.Sqrt(level - 5);
					if (Globals.g_rand.Next(0, 100) < chance)
					{
						found = true;
						Data.color = BlobColor.Gray;
					}
				}
				if (!found)
				{
					chance = (int)Math.Sqrt(level - 15);
					if (Globals.g_rand.Next(0, 100) < chance)
					{
						found = true;
						Data.color = BlobColor.Black;
					}
				}
				if (!found)
				{
					// Out of 100: green 60, orange 15, blue 12, red 7, yellow 4, purple 2.
					random = Globals.g_rand.Next(0, 100);
					if (random < 60)
					{
						Data.color = BlobColor.Green;
					}
					else if (random < 75)
					{
						Data.color = BlobColor.Orange;
					}
					else if (random < 87)
					{
						Data.color = BlobColor.Blue;
					}
					else if (random < 94)
					{
						Data.color = BlobColor.Red;
					}
					else if (random < 96)
					{
						Data.color = BlobColor.Purple;
					}
					else
					{
						Data.color = BlobColor.Yellow;
					}
				}
			}
			else
			{
				if (Game.selectedColors.Count == 1)
				{
					Data.color = Game.selectedColors[0];
				}
				else
				{
					Data.color = BlobColor.Nothing;
					// Nothing is never in the list, so a rejected draw just loops to draw again.
					while (!Game.selectedColors.Contains(Data.color))
					{
						Data.color = Game.selectedColors[Globals.g_rand.Next(0, Game.selectedColors.Count)];
						if ((occurHalf.Contains(Data.color) && Globals.g_rand.Next(100) > 50) ||
							(occurQuarter.Contains(Data.color) && Globals.g_rand.Next(100) > 25))
						{
							Data.color = BlobColor.Nothing;
						}
					}
				}
			}
			return Data;
		}
		internal void Click(int x, int y)
		{
			pendingClicks.Enqueue(new Point(x, y));
		}
		/// <summary>
		/// Handles at most one queued click per call. A click on the board also clears the rest of
		/// the queue, so extra taps made in the meantime are dropped.
		/// </summary>
		internal void ProcessClicks()
		{
			if (pendingClicks.Count == 0)
			{
				return;
			}
			Point loc = pendingClicks.Dequeue();
			if (Game.DropsRemaining > 0 &&
			loc.X >= HBorder &&
			loc.X <= Globals.g_screenArea.Width - HBorder &&
			loc.Y >= VBorder &&
			loc.Y <= VBorder + BoardArea)
			{
				pendingClicks.Clear();
				// Converts the point to a cell. Example: (400, 100) with HBorder 210, VBorder 33
				// and SquareSize 38 gives cell (5, 1).
				int clickX = (loc.X - HBorder) / SquareSize;
				int clickY = (loc.Y - VBorder) / SquareSize;
				// The right edge test uses the screen width, so a click just past the board can
				// pass it. This check on the cell index keeps such clicks off the board.
				if (clickX >= 0 && clickX < Game.BoardSize && clickY >= 0 && clickY < Game.BoardSize)
				{
					BlobSprite clickBlob = FindBlob(clickX, clickY);
					if (clickBlob != null && !clickBlob.IsPopped)
					{
						// A drop is charged only when it hits an unpopped blob. Clicks on empty
						// cells cost nothing.
						clickBlob.AddDrop(BlobColor.Nothing);
						Game.DropsRemaining--;
						Game.ClicksThisLevel++;
						Globals.g_currentStage = GameStage.Popping;
					}
				}
			}
		}
		/// <summary>
		/// Returns null when no blob sits in that cell.
		/// </summary>
		internal BlobSprite FindBlob(int clickX, int clickY)
		{
			if (blobMap.ContainsKey(clickX) && blobMap[clickX].ContainsKey(clickY))
			{
				return blobMap[clickX][clickY];
			}
			return null;
		}

		/// <summary>
		/// Saves only while the board is in play or popping and no screen animation is running.
		/// Otherwise the request is ignored.
		/// </summary>
		internal void SaveGame()
		{
			if ((Globals.AnimationPlaying) ||
				((Globals.g_currentStage != GameStage.Playing) &&
				(Globals.g_currentStage != GameStage.Popping)))
			{
				return;
			}
			m_save = true;
		}

		private bool m_save = false;
		/// <summary>
		/// Overwrites Game's blob and drop lists with the sprites as they are now, so a reload
		/// continues with drops in mid-flight. The data is saved even when no game is set.
		/// </summary>
		internal void ReallySaveGame()
		{
			m_save = false;
			if (Game != null)
			{
				Game.Blobs.Clear();
				foreach (BlobSprite blob in BlobList)
				{
					if (blob != null)
					{
						Game.Blobs.Add(new BlobData()
						{
							color = blob.Color,
							size = (int)blob.BlobSize,
							x = blob.XSquare,
							y = blob.YSquare,
							chain = blob.ChainLength,
						});
					}
				}
				Game.Drops.Clear();
				foreach (DropSprite drop in DropList)
				{
					Game.Drops.Add(new DropData()
					{
						ChainLength = drop.ChainLength,
						Color = drop.m_color,
						XDir = drop.XDir,
						YDir = drop.YDir,
						OrigXPct = drop.OrigXPct,
						OrigYPct = drop.OrigYPct,
						Direction = drop.m_direction,
						XPct = drop.XPct,
						YPct = drop.YPct,
					});
				}
			}
			Functions.SaveData();
		}
	}
}
