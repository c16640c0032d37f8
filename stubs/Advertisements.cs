// Stand-in of the ad service: supported, ready once initialised; no ad is fetched or shown, Show
// writes one line and counts it.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported = true;
        public static int shown;
        static bool initialized;

        public static void Initialize(string gameId, bool testMode) => initialized = true;
        public static bool IsReady() => initialized;

        public static void Show()
        {
            shown++;
            Console.WriteLine("[ad shown]");
        }
    }
}
