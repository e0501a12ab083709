/*
 * Holds plain records with public fields that mirror game objects without sprites: a blob's color,
 * size, cell and chain; a grid square; a drop's motion and origin; and a player profile. The
 * profile holds settings, lists of colors and game types, and pending game results. Public fields
 * and default constructors suit XmlSerializer, whose namespace is imported.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;

namespace BrineRa.Games.Blobs
{
    public class BlobData
    {
        public BlobColor color;
        public int size;
        public int x;
        public int y;
        public int chain;
    }

    /// <summary>
    /// Holds grid cell coordinates, used by DropData for the square a drop is in.
    /// </summary>
    public class Square
    {
        public int X;
        public int Y;
    }

    // same values but no sprite
    public class DropData
    {
        public float XDir;
        public float YDir;
        public float XPct;
        public float YPct;
        public DropDirection Direction;
        /// <summary>
        /// Nothing marks a drop whose color has not been set.
        /// </summary>
        public BlobColor Color = BlobColor.Nothing;
        public float OrigXPct;
        public float OrigYPct;
        public int ChainLength;
        public Square CurrentSquare;
    }
    
    public class ProfileData
    {
        public GameData CurrentGame;
        public GameTypeEnum SelectedGameType;
        public bool bRandomUnlocked;
        public bool bSelectedUnlocked;
        public bool bAdvancedUnlocked;
        public string ProfileName = "???";
        /// <summary>
        /// Both sound effects and music volumes start at 2.
        /// </summary>
        public int SoundEffectsVolume = 2;
        public int MusicTrackVolume = 2;
        public List<BlobColor> selectedColors = new List<BlobColor>();
        public List<BlobColor> discoveredColors = new List<BlobColor>();
        public List<BlobColor> unlockedColors = new List<BlobColor>();
        public List<BlobColor> newColors = new List<BlobColor>();
        public List<BlobColor> newunlockColors = new List<BlobColor>();
        public List<GameTypeEnum> unlockedGames = new List<GameTypeEnum>();
        public List<GameTypeEnum> newGames = new List<GameTypeEnum>();
        public int DefaultBoardSize = 8;
        public List<GameData> pendingSubmissions = new List<GameData>();
        public bool ReviewPressed = true;
        public int ReviewCountdown = 1;
        /// <summary>
        /// Each new profile gets a fresh random id, stored as a string.
        /// </summary>
        public string ProfileID = Guid.NewGuid().ToString();
    }
}
