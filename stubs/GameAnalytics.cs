// Stand-in for GameAnalytics: a design event is printed with its value.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            UnityEngine.Debug.Log("GameAnalytics: " + eventName + " = " + eventValue);
        }
    }
}
