// Stand-in for the analytics SDK: there is no analytics service here, so a design event is logged.
namespace GameAnalyticsSDK {
    public static class GameAnalytics {
        public static void NewDesignEvent(string eventName, float eventValue) =>
            UnityEngine.Debug.Log($"Design event {eventName}: {eventValue}");
    }
}
