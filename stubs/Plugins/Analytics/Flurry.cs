// Stand-in for the Flurry analytics plug-in (Analytics.Flurry). A service: it prints what reaches it,
// the log level, the session start (with the key of the platform it runs on) and each event with its
// parameters. An event logged before a session has started is not recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
    public sealed class Flurry : MonoSingleton<Flurry>
    {
        bool m_bSession;

        public void SetLogLevel(LogLevel level)
        {
            Console.WriteLine("[flurry] log level " + level);
        }

        public void StartSession(string apiKeyIOS, string apiKeyAndroid)
        {
            string sKey = Application.platform == RuntimePlatform.IPhonePlayer ? apiKeyIOS : apiKeyAndroid;
            m_bSession = true;
            Console.WriteLine(string.Format("[flurry] session started key={0}", sKey));
        }

        public EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            string sParameters = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            if (!m_bSession)
            {
                Console.WriteLine(string.Format("[flurry] event {0} {{{1}}} not recorded: no session", eventName, sParameters));
                return EventRecordStatus.Failed;
            }
            Console.WriteLine(string.Format("[flurry] event {0} {{{1}}}", eventName, sParameters));
            return EventRecordStatus.Recorded;
        }
    }
}
