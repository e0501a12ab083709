using System;
using System.Collections.Generic;
using System.Linq;

namespace BrineRa.Games.Blobs
{
    /// <summary>
    /// One row of a high score list. ID is the ProfileID of the player who sent it.
    /// </summary>
    public class ScoreInfo
    {
        public string ID;
        public string Username;
        public long Score;
        public int Level;
        public int Board;
    }

    /// <summary>
    /// One game type's list for one date range, best first, and when it was fetched.
    /// </summary>
    public class HighScoreList
    {
        public List<ScoreInfo> Scores = new List<ScoreInfo>();
        public DateTime LastCheck;

        public long LowestScore()
        {
            return Scores.Count == 0 ? 0 : Scores.Min(score => score.Score);
        }
    }
}
