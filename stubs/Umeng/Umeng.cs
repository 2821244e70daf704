// Stand-in for the Umeng analytics SDK (an analytics service): each call prints one line; JSONNode.Parse
// hands on to System.Text.Json.
using System;
using System.Text.Json.Nodes;

namespace Umeng
{
    /// <summary>
    /// Unlike the real Umeng SDK, which reports these calls to the Umeng service, nothing here
    /// leaves the process.
    /// </summary>
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) =>
            Console.WriteLine("Umeng.Analytics.StartWithAppKeyAndChannelId " + appKey + " " + channelId);

        public static void SetLogEnabled(bool value) => Console.WriteLine("Umeng.Analytics.SetLogEnabled " + value);
        public static void onPause() => Console.WriteLine("Umeng.Analytics.onPause");
        public static void onResume() => Console.WriteLine("Umeng.Analytics.onResume");
        public static void onKillProcess() => Console.WriteLine("Umeng.Analytics.onKillProcess");
    }

    public static class GA
    {
        public static void StartLevel(string level) => Console.WriteLine("Umeng.GA.StartLevel " + level);
        public static void FinishLevel(string level) => Console.WriteLine("Umeng.GA.FinishLevel " + level);
    }

    public class JSONNode
    {
        internal JsonNode node;

        public static JSONNode Parse(string aJSON) => new JSONNode { node = JsonNode.Parse(aJSON) };

        public override string ToString() => node?.ToJsonString() ?? "null";
    }
}
