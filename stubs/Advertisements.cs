// Stand-in for the engine's ad service. It shows nothing: every placement is ready once the
// service is initialised, and Show writes a line naming the placement.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        internal static bool initialized;

        public static void Initialize(string gameId, bool testMode) => initialized = true;
        public static bool IsReady(string placementId) => initialized;
        public static void Show(string placementId) => Console.WriteLine("ad: " + placementId);
    }
}
