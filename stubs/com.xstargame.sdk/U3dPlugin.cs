// Stand-in for the Android ad SDK's Java class com.xstargame.sdk.U3dPlugin, which UnityCallSDK
// reaches through AndroidJavaClass. It shows no ad and calls nothing back: it records every call,
// name and arguments, in order, and answers the status queries from two reply tables that the host
// or a test fills. An id with no reply answers "0": no ad. The SDK's callbacks into the game are
// delivered by the host with SendMessage to the object named "UnityCallSDK".
using System.Collections.Generic;

namespace com.xstargame.sdk
{
    public static class U3dPlugin
    {
        /// <summary>Every call, as "name(arg,arg,...)".</summary>
        public static readonly List<string> calls = new List<string>();
        /// <summary>Replies of U3dCallIOSBackString, by id.</summary>
        public static readonly Dictionary<string, string> statusReplies = new Dictionary<string, string>();
        /// <summary>Replies of getAndRe, by id.</summary>
        public static readonly Dictionary<string, string> idReplies = new Dictionary<string, string>();

        static void Record(string name, params string[] args)
        {
            calls.Add(name + "(" + string.Join(",", args) + ")");
        }

        static string Reply(Dictionary<string, string> replies, string id)
        {
            string reply;
            return replies.TryGetValue(id, out reply) ? reply : "0";
        }

        public static void U3dCallIOS(string id, string p1, string p2) { Record("U3dCallIOS", id, p1, p2); }

        public static string U3dCallIOSBackString(string id, string p1, string p2)
        {
            Record("U3dCallIOSBackString", id, p1, p2);
            return Reply(statusReplies, id);
        }

        public static string getAndRe(string id, string p1, string p2)
        {
            Record("getAndRe", id, p1, p2);
            return Reply(idReplies, id);
        }

        public static void getGameProgress(string type, string content, string even) { Record("getGameProgress", type, content, even); }

        public static void getGameProgress(string id, string parameter, string p1, string p2, string p3)
        {
            Record("getGameProgress", id, parameter, p1, p2, p3);
        }

        public static void U3dCallAdListener(string id, string p1, string p2) { Record("U3dCallAdListener", id, p1, p2); }

        /// <summary>Clears the record and the reply tables.</summary>
        public static void Reset()
        {
            calls.Clear();
            statusReplies.Clear();
            idReplies.Clear();
        }
    }
}
