// Stand-in for the Unity Ads service: once initialized every zone is ready, and a shown ad prints
// its zone and is always watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static bool isSupported { get { return true; } }
        public static bool allowPrecache { get; set; }

        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
            Console.WriteLine("[Ads] Initialized" + (testMode ? " (test mode)" : ""));
        }

        public static bool isReady(string zone)
        {
            return initialized;
        }

        public static void Show(string zone)
        {
            Show(zone, null);
        }

        public static void Show(string zone, ShowOptions options)
        {
            Console.WriteLine("[Ads] Showing ad in zone " + zone);
            if (options != null && options.resultCallback != null)
                options.resultCallback(ShowResult.Finished);
        }
    }
}
