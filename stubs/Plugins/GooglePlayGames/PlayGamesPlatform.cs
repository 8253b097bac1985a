// Stand-in for the Google Play Games plug-in's social platform (GooglePlayGames.PlayGamesPlatform). A
// service: it prints what reaches it. Activate makes it Social.Active; the local user signs in at once
// (a fixed id and name). What the service keeps, the best score per leaderboard and user and each
// achievement's progress, lives in PlayGames.json in Application.persistentDataPath: read at Activate,
// written on each report, so a kept score comes back to a device whose own save data was wiped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        const string FileName = "PlayGames.json";
        static readonly JsonSerializerOptions ms_tJson = new JsonSerializerOptions { WriteIndented = true, PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

        public static bool DebugLogEnabled { get; set; }

        readonly LocalUser m_tLocalUser = new LocalUser();
        readonly Kept m_tKept;

        PlayGamesPlatform(Kept i_tKept) { m_tKept = i_tKept; }

        public static PlayGamesPlatform Activate()
        {
            string sPath = FilePath();
            Kept tKept = sPath != null && File.Exists(sPath) ? JsonSerializer.Deserialize<Kept>(File.ReadAllText(sPath), ms_tJson) : null;
            tKept = tKept ?? new Kept();
            PlayGamesPlatform tPlatform = new PlayGamesPlatform(tKept);
            Social.Active = tPlatform;
            Console.WriteLine(string.Format("[playgames] activated (debug log {0}), {1} leaderboard(s) kept", DebugLogEnabled ? "on" : "off", tKept.Scores.Count));
            return tPlatform;
        }

        public ILocalUser localUser { get { return m_tLocalUser; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!m_tLocalUser.authenticated)
            {
                Console.WriteLine(string.Format("[playgames] achievement {0} refused: not signed in", achievementID));
                callback?.Invoke(false);
                return;
            }
            Dictionary<string, double> tProgress = Entry(m_tKept.Achievements, m_tLocalUser.id);
            tProgress.TryGetValue(achievementID, out double dKept);
            tProgress[achievementID] = Math.Max(dKept, Math.Min(progress, 100.0));
            Save();
            Console.WriteLine(string.Format("[playgames] achievement {0} {1}%{2}", achievementID, tProgress[achievementID], tProgress[achievementID] >= 100.0 ? " unlocked" : ""));
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!m_tLocalUser.authenticated)
            {
                Console.WriteLine(string.Format("[playgames] score {0} to {1} refused: not signed in", score, board));
                callback?.Invoke(false);
                return;
            }
            Dictionary<string, long> tBoard = Entry(m_tKept.Scores, board);
            if (!tBoard.TryGetValue(m_tLocalUser.id, out long lBest) || score > lBest) tBoard[m_tLocalUser.id] = lBest = score;
            Save();
            Console.WriteLine(string.Format("[playgames] score {0} to {1} (best {2})", score, board, lBest));
            callback?.Invoke(true);
        }

        /// <summary>
        /// Only scores kept in the local file come back here, where the real platform loads them
        /// from the service.
        /// </summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            IScore[] tScores = new IScore[0];
            if (!m_tLocalUser.authenticated)
            {
                Console.WriteLine(string.Format("[playgames] load scores {0} refused: not signed in", leaderboardID));
                callback?.Invoke(tScores);
                return;
            }
            if (m_tKept.Scores.TryGetValue(leaderboardID, out Dictionary<string, long> tBoard))
            {
                tScores = tBoard.OrderByDescending(e => e.Value).Select(e => (IScore)new Score(e.Key, e.Value)).ToArray();
            }
            Console.WriteLine(string.Format("[playgames] load scores {0}: {1} score(s)", leaderboardID, tScores.Length));
            callback?.Invoke(tScores);
        }

        /// <summary>
        /// Prints each kept board's rows as text where the real platform opens its own leaderboard
        /// screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            if (!m_tLocalUser.authenticated)
            {
                Console.WriteLine("[playgames] leaderboard UI refused: not signed in");
                return;
            }
            if (m_tKept.Scores.Count == 0) Console.WriteLine("[playgames] leaderboard UI: no scores");
            foreach (KeyValuePair<string, Dictionary<string, long>> tBoard in m_tKept.Scores)
            {
                int iRank = 0;
                string sRows = string.Join(", ", tBoard.Value.OrderByDescending(e => e.Value).Select(e =>
                    string.Format("{0}. {1} {2}", ++iRank, e.Key == m_tLocalUser.id ? m_tLocalUser.userName : e.Key, e.Value)));
                Console.WriteLine(string.Format("[playgames] leaderboard UI {0}: {1}", tBoard.Key, sRows));
            }
        }

        static Dictionary<string, V> Entry<V>(Dictionary<string, Dictionary<string, V>> i_tTable, string i_sKey)
        {
            if (!i_tTable.TryGetValue(i_sKey, out Dictionary<string, V> tEntry)) i_tTable[i_sKey] = tEntry = new Dictionary<string, V>();
            return tEntry;
        }

        static string FilePath()
        {
            return string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, FileName);
        }

        void Save()
        {
            string sPath = FilePath();
            if (sPath == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(sPath, JsonSerializer.Serialize(m_tKept, ms_tJson));
        }

        /// <summary>What the service keeps: leaderboard -> user id -> best score; user id -> achievement -> progress.</summary>
        sealed class Kept
        {
            public Dictionary<string, Dictionary<string, long>> Scores { get; set; } = new Dictionary<string, Dictionary<string, long>>();
            public Dictionary<string, Dictionary<string, double>> Achievements { get; set; } = new Dictionary<string, Dictionary<string, double>>();
        }

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get { return authenticated ? "Player" : ""; } }
            public string id { get { return authenticated ? "local_player" : ""; } }

            /// <summary>
            /// Sign-in always succeeds here at once, with no account prompt; the real platform's
            /// sign-in can fail or be cancelled and then reports false.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Console.WriteLine(string.Format("[playgames] signed in {0} ({1})", userName, id));
                callback?.Invoke(true);
            }
        }

        sealed class Score : IScore
        {
            public Score(string i_sUserId, long i_lValue) { userID = i_sUserId; value = i_lValue; }
            public string userID { get; private set; }
            public long value { get; private set; }
        }
    }
}
