/*
 * Holds the game's shared state as static fields on one class, so any code can read or change it
 * without passing references around. The menu code reads g_screenArea for its pixel sizes and
 * g_rand for random starting radii. MenuSet moves g_currentStage between the menu stages. Most
 * fields start as null, zero, false or an empty collection, and the ones that start with other
 * values are noted where they are declared.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Media = Microsoft.Xna.Framework.Media;
using System.Windows.Forms;

namespace BrineRa.Games.Blobs
{
	internal class Globals
	{

		internal static BlobsGame g_game;
		internal static GraphicsDeviceManager g_graphics;
		internal static MenuItem g_ProfileTextParent = null;
		internal static TextArea g_ProfileTextbox = null;
		/// <summary>
		/// Pixel size of the drawing area. MenuSet.ResetMenu copies its Width and Height into HSize
		/// and VSize. Trial mode's top margin in MenuPosition.SetScreenSize is taken from its
		/// Width: a width of 1024 gives max(80, 1024 / 8) = 128 pixels.
		/// </summary>
		internal static Rectangle g_screenArea;
		internal static float g_baseScale;
		internal static float g_resetZoomScale;
		internal static float g_resetZoomX;
		internal static float g_resetZoomY;
		internal static Texture2D g_spriteMap;
		internal static Texture2D g_iconMap;
		internal static Texture2D g_logoMap;
		internal static Texture2D g_bgMap;
		internal static IconSprite g_splashSprite;
		internal static TextArea g_splashText;
		internal static Background g_bgSprite;
		internal static ProfileData g_profile = null;
		internal static string Version = "1.3.3.139";
		internal static int RandomizeTicks = 0;
		internal static int RandomizingMinLoops = 0;
		internal static int RandomizingMaxLoops = 0;
		internal static int RandomizingCurrentLoop = 0;
		internal static int RandomizingIcon = 0;
		internal static GameData g_pendingSubmission;
		internal static GameTypeEnum g_pendingScoreType;
		/// <summary>
		/// Both menu links start at Blank rather than at a real menu.
		/// </summary>
		internal static Enums.MenuLink g_currentMenu = Enums.MenuLink.Blank;
		internal static Enums.MenuLink g_returnMenu = Enums.MenuLink.Blank;
		internal static GameStage g_returnStage;
		internal static MenuSet g_activeMenuSet;
		internal static MenuSet g_transitionMenuSet;
		internal static int g_screenOffsetX = 0;
		internal static int g_screenOffsetY = 0;
		internal static float g_screenZoom = 1.0f;
		internal static bool g_undoZoom = false;
		internal static ScoreHandler g_scores = new ScoreHandler();
		/// <summary>
		/// Scores are keyed first by game type and then by range, and both levels start empty.
		/// Reading a missing key through the indexer throws, so callers must check with ContainsKey
		/// or TryGetValue first.
		/// </summary>
		internal static Dictionary<GameTypeEnum, Dictionary<HighScoreRange, HighScoreList>> g_highScores = new Dictionary<GameTypeEnum, Dictionary<HighScoreRange, HighScoreList>>();
		internal static bool g_ProcessInput = false;
		internal static IconSprite g_restore;
		internal static IconSprite g_close = null;
		internal static IconSprite g_closeAds = null;
		/// <summary>
		/// Starts at Splash. MenuSet.SetMenu switches it to MenuLoading. The public
		/// MenuSet.ResetMenu moves MenuLoading or MenuTransition on to MenuShowing and leaves any
		/// other stage as it is.
		/// </summary>
		internal static GameStage g_currentStage = GameStage.Splash;
		internal static float g_splashCountdown = 6.0f;
		/// <summary>
		/// One generator shared by MenuPosition.SetScreenSize and MenuItem.ResetBlob, so the random
		/// values each gets depend on the order in which menu items are reset.
		/// </summary>
		internal static Random g_rand = new Random();
		internal static IconSprite g_hourglass = null;
		internal static int g_hourglassTicks = 0;
		internal static int g_feedbackTicks = 0;
		internal static int g_waitClicks = 0;
		internal static Boolean g_rushRandomize = false;
		internal static List<BlobColor> RandomizePending = new List<BlobColor>();
		internal static List<IconSprite> RandomizeIcons = new List<IconSprite>();
		internal static List<BlobSprite> RandomizeBlobs = new List<BlobSprite>();
		internal static Boolean g_resetScreenSize = false;
		internal static Boolean g_toggleFullscreen = false;
		internal static Boolean g_isFullscreen = false;
		internal static Boolean g_waiting = false;
		internal static Boolean g_internetBroken = false;
		internal static IconSprite g_feedbackDead = null;
		internal static IconSprite g_feedbackAlive = null;
		internal static IconSprite g_feedbackLevel = null;
		internal static IconSprite g_feedbackUsedDrops = null;
		internal static IconSprite g_feedbackBlobs = null;
		internal static IconSprite g_feedbackPoints = null;
		internal static IconSprite g_feedbackGainedDrops = null;
		internal static IconSprite g_feedbackChain = null;
		internal static TextArea g_feedbackLevelText = null;
		internal static TextArea g_feedbackUsedDropsText = null;
		internal static TextArea g_feedbackBlobsText = null;
		internal static TextArea g_feedbackPointsText = null;
		internal static TextArea g_feedbackGainedDropsText = null;
		internal static TextArea g_feedbackChainText = null;
		internal static string MultiplierText = "";
		internal static Boolean g_showHighScores = false;
		/// <summary>
		/// DateTime.MinValue is earlier than any real timestamp, so the first comparison of the
		/// current time against it finds the last check arbitrarily old.
		/// </summary>
		internal static DateTime g_lastScoreCheck = DateTime.MinValue;
		/// <summary>
		/// From here each counter has a separate ...Displayed partner, so the number shown can
		/// differ from the value tracked. Both fields of each pair start at zero.
		/// </summary>
		internal static int Level = 0;
		internal static int LevelDisplayed = 0;
		internal static int UsedDrops = 0;
		internal static int UsedDropsDisplayed = 0;
		internal static int Multiplier = 0;
		internal static int Blobs = 0;
		internal static int BlobsDisplayed = 0;
		internal static long Points = 0;
		internal static long PointsDisplayed = 0;
		internal static int Gained = 0;
		internal static int GainedDisplayed = 0;
		internal static int Chain = 0;
		internal static int ChainDisplayed = 0;
		public static HighScoreRange g_pendingDateRange;
		internal static float g_waitCount = 0;
		internal static SpriteFont g_buttonText;
		internal static SpriteBatch g_spriteBatch;
		internal static Gameboard g_board;
		internal static Gameboard g_demoboard;
		internal static Boolean g_showReviewOrPurchase = false;
		/// <summary>
		/// Each sound keeps a list of instances rather than a single one, so several copies of the
		/// same effect can be held at once. All the lists start empty.
		/// </summary>
		internal static List<SoundEffectInstance> g_currentSound = new List<SoundEffectInstance>();
		internal static List<SoundEffectInstance> g_soundplayerBigPop = new List<SoundEffectInstance>();
		internal static List<SoundEffectInstance> g_soundplayerBloop = new List<SoundEffectInstance>();
		internal static List<SoundEffectInstance> g_soundplayerHighPop = new List<SoundEffectInstance>();
		internal static List<SoundEffectInstance> g_soundplayerLittlePop = new List<SoundEffectInstance>();
		internal static List<SoundEffectInstance> g_soundplayerLoudPop = new List<SoundEffectInstance>();
		internal static Media.Song g_musicTrack;
		internal static Boolean g_boardVisible = false;
		internal static Boolean StartNewGame = false;
		internal static float UpdateRate = .0166666675f;
		internal static Vector2 cursorPos = new Vector2(0f, 0f);
		internal static Boolean g_rushFeedback = false;
		internal static Boolean AnimationPlaying = false;
	}
}
