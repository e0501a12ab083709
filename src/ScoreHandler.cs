using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;

namespace BrineRa.Games.Blobs
{
    /// <summary>
    /// The client of the online score server, whose address is the ScoreServerUrl setting in the
    /// program's App.config. Lists come as XML from GET scores?type=&amp;range=; a finished game is
    /// sent as a form to POST submit. Answers arrive asynchronously and are shown through
    /// Globals.g_showHighScores.
    /// </summary>
    internal class ScoreHandler
    {
        private static readonly XmlSerializer listSerializer = new XmlSerializer(typeof(HighScoreList));

        internal string ServerUrl = ConfigurationManager.AppSettings["ScoreServerUrl"];

        internal void GetHighScores(GameTypeEnum gameType, HighScoreRange range)
        {
            try
            {
                WebClient client = new WebClient();
                client.DownloadStringCompleted += (sender, e) =>
                {
                    if (e.Error != null)
                    {
                        ShowBroken();
                        return;
                    }
                    HighScoreList list = (HighScoreList)listSerializer.Deserialize(new StringReader(e.Result));
                    list.LastCheck = DateTime.UtcNow;
                    if (!Globals.g_highScores.ContainsKey(gameType))
                    {
                        Globals.g_highScores[gameType] = new Dictionary<HighScoreRange, HighScoreList>();
                    }
                    Globals.g_highScores[gameType][range] = list;
                    Globals.g_lastScoreCheck = list.LastCheck;
                    Globals.g_internetBroken = false;
                    Globals.g_showHighScores = true;
                };
                client.DownloadStringAsync(new Uri(ServerUrl + "scores?type=" + gameType + "&range=" + range));
            }
            catch (Exception)
            {
                ShowBroken();
            }
        }

        /// <summary>
        /// Sends a finished game under the profile's id and name. Once the server has it, it
        /// leaves the pending list and its type's list of today is fetched and shown; otherwise it
        /// stays pending and the broken connection shows.
        /// </summary>
        internal void SubmitScore(GameData game)
        {
            NameValueCollection form = new NameValueCollection()
            {
                { "game", game.GameId.ToString() },
                { "type", game.GameType.ToString() },
                { "id", Globals.g_profile.ProfileID },
                { "name", Globals.g_profile.ProfileName },
                { "score", game.TotalScore.ToString() },
                { "level", game.Level.ToString() },
                { "board", game.BoardSize.ToString() },
            };
            try
            {
                WebClient client = new WebClient();
                client.UploadValuesCompleted += (sender, e) =>
                {
                    if (e.Error != null)
                    {
                        ShowBroken();
                        return;
                    }
                    Globals.g_profile.pendingSubmissions.RemoveAll(pending => pending.GameId == game.GameId);
                    Functions.SaveData();
                    Globals.g_pendingScoreType = game.GameType;
                    Globals.g_pendingDateRange = HighScoreRange.Daily;
                    GetHighScores(game.GameType, HighScoreRange.Daily);
                };
                client.UploadValuesAsync(new Uri(ServerUrl + "submit"), form);
            }
            catch (Exception)
            {
                ShowBroken();
            }
        }

        private static void ShowBroken()
        {
            Globals.g_internetBroken = true;
            Globals.g_showHighScores = true;
        }
    }
}
