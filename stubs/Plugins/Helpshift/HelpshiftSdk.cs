// Stand-in for the Helpshift SDK (namespace Helpshift): logs what the help desk is asked to do.
using System.Collections.Generic;
using UnityEngine;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        static HelpshiftSdk instance;
        string appId;
        readonly Dictionary<string, object> metaData = new Dictionary<string, object>();

        public static HelpshiftSdk getInstance() => instance ?? (instance = new HelpshiftSdk());

        public void install(string apiKey, string domainName, string appId)
        {
            this.appId = appId;
            Debug.Log("Helpshift.install: domain " + domainName + ", app " + appId);
        }

        public void updateMetaData(Dictionary<string, object> metaData)
        {
            this.metaData.Clear();
            if (metaData != null) foreach (var kv in metaData) this.metaData[kv.Key] = kv.Value;
            Debug.Log("Helpshift.updateMetaData: " + string.Join(", ", Describe()));
        }

        /// <summary>
        /// Here this only writes a log line, while the Helpshift SDK opens its FAQ screen.
        /// </summary>
        public void showFAQs() => Debug.Log("Helpshift.showFAQs (app " + appId + ")");

        IEnumerable<string> Describe() { foreach (var kv in metaData) yield return kv.Key + "=" + kv.Value; }
    }
}
