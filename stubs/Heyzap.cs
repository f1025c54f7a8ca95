// A plain stand-in for the ad SDK (Heyzap), not the real one: no ad is served or shown. Fetch makes
// one rewarded video available; Show uses it up and tells the display listener it was watched.
namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;
        static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;
        public static void Fetch() => available = true;
        public static bool IsAvailable() => available;

        public static void Show()
        {
            if (!available) return;
            available = false;
            listener?.Invoke("incentivized_result_complete", null);
        }
    }
}
