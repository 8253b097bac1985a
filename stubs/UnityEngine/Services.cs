// Stand-in for Unity's WWW download, the Android Java bridge and the Social API. Unity is the host and
// is not on this machine: WWW fetches for real (http, https and file URLs); the Android bridge is a
// device stand-in that records the intent the calls build and prints what startActivity receives;
// Social hands its calls to the active platform.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Fetches in the background; while the fetch runs, each isDone check waits up to one frame of
    /// real time, so a timeout counted in frames is about as long in seconds.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient ms_tClient = new HttpClient();
        readonly Task<string> m_tTask;

        public WWW(string url) { m_tTask = Fetch(url); }

        static async Task<string> Fetch(string i_sUrl)
        {
            Uri tUri = new Uri(i_sUrl);
            if (tUri.IsFile) return await File.ReadAllTextAsync(tUri.LocalPath);
            HttpResponseMessage tResponse = await ms_tClient.GetAsync(tUri);
            tResponse.EnsureSuccessStatusCode();
            return await tResponse.Content.ReadAsStringAsync();
        }

        public bool isDone
        {
            get
            {
                if (!m_tTask.IsCompleted) ((IAsyncResult)m_tTask).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(Engine.FrameTime));
                return m_tTask.IsCompleted;
            }
        }

        public string error
        {
            get
            {
                if (!m_tTask.IsCompleted) return null;
                return m_tTask.IsFaulted ? m_tTask.Exception.GetBaseException().Message : null;
            }
        }

        public string text { get { return m_tTask.IsCompleted && !m_tTask.IsFaulted ? m_tTask.Result : ""; } }

        public void Dispose() { }
    }

    /// <summary>The device stand-in: a Java object is its class name, constructor arguments and recorded calls.</summary>
    public class AndroidJavaObject
    {
        internal readonly string m_sClassName;
        internal readonly object[] m_tArgs;
        internal readonly Dictionary<string, object> m_tExtras = new Dictionary<string, object>();
        internal string m_sAction, m_sType;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_sClassName = className;
            m_tArgs = args;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "setAction": m_sAction = (string)args[0]; break;
                case "setType": m_sType = (string)args[0]; break;
                case "putExtra": m_tExtras[(string)args[0]] = args[1]; break;
                case "startActivity":
                    AndroidJavaObject tIntent = (AndroidJavaObject)args[0];
                    string sExtras = string.Join(", ", tIntent.m_tExtras.Select(e => string.Format("{0}={1}", e.Key, e.Value)));
                    Console.WriteLine(string.Format("[android] startActivity action={0} type={1} extras={{{2}}}", tIntent.m_sAction, tIntent.m_sType, sExtras));
                    break;
            }
        }

        public override string ToString()
        {
            return m_sClassName == "android.net.Uri" ? "file://" + m_tArgs[0] : m_sClassName;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>The Intent constants and the current activity, the only statics read.</summary>
        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            string sPrefix = fieldName.StartsWith("ACTION_") ? "android.intent.action." : "android.intent.extra.";
            return (T)(object)(sPrefix + fieldName.Substring(fieldName.IndexOf('_') + 1));
        }

        /// <summary>Uri.fromFile, the only static call made.</summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            AndroidJavaObject tFile = (AndroidJavaObject)args[0];
            return (T)(object)new AndroidJavaObject("android.net.Uri", tFile.m_tArgs[0]);
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
    }
}
