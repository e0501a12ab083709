/*
 * Holds the state of one game: its settings, running totals, the blobs and in-flight drops as
 * plain data, and counters for the current level.
 */
using System;
using System.Collections.Generic;

namespace BrineRa.Games.Blobs
{
    public class GameData
    {
        /// <summary>
        /// Each new instance gets a fresh random id.
        /// </summary>
        public Guid GameId = Guid.NewGuid();
        public GameTypeEnum GameType;
        public List<BlobColor> selectedColors = new List<BlobColor>();
        public int BoardSize = 8;
        public int Level;
        public int DropsRemaining;
        public double ActualScore;
        public int TotalDropsUsed;
        public int TotalBlobsPopped;
        public int LongestChain;
        public long TotalScore;
        public int CurrentOneClicks;
        /// <summary>
        /// Blobs and drops are stored as sprite-free data records rather than as sprites.
        /// </summary>
        public List<BlobData> Blobs = new List<BlobData>();
        public List<DropData> Drops = new List<DropData>();

        // for drops per level in advanced/random
        public int BlobsPoppedThisLevel;
        public int LongestChainThisLevel;
        public int PointsEarnedThisLevel;
        public float ActualPointsEarnedThisLevel;
        public int DropsEarnedThisLevel;
        public int ClicksThisLevel;
        public float PopValue;
        public float ChainValue;
        public float PointsPerDrop;
        public float PointsTowardDrop;
    }
}
