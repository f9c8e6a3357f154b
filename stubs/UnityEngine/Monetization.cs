// Stand-in for the Unity engine's ad service: it initialises, but no placement is ready unless a test makes it so.
using System.Collections.Generic;

namespace UnityEngine.Monetization
{
    public enum ShowResult { Failed, Skipped, Finished }
    public delegate void ShowAdFinishCallback(ShowResult result);

    public class ShowAdCallbacks
    {
        public ShowAdFinishCallback finishCallback;
    }

    public class PlacementContent
    {
        internal string id;
        public bool ready => Monetization.IsReady(id);
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        /// <summary>Reports the result the test chose (Failed when not ready); the placement is then used up.</summary>
        public void Show(ShowAdCallbacks callbacks)
        {
            var result = ready ? Monetization.results[id] : ShowResult.Failed;
            Monetization.results.Remove(id);
            callbacks?.finishCallback?.Invoke(result);
        }
    }

    public static class Monetization
    {
        internal static readonly Dictionary<string, ShowResult> results = new Dictionary<string, ShowResult>();
        static bool initialized;
        public static bool isSupported => true;
        public static void Initialize(string gameId, bool testMode) => initialized = true;
        public static bool IsReady(string placementId) => initialized && placementId != null && results.ContainsKey(placementId);
        public static PlacementContent GetPlacementContent(string placementId) => new ShowAdPlacementContent { id = placementId };

        /// <summary>Stand-in only, for a test's own use: the placement becomes ready and its next Show reports result.</summary>
        public static void SetReady(string placementId, ShowResult result) => results[placementId] = result;
        internal static void Reset() { results.Clear(); initialized = false; }
    }
}
