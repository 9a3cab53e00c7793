// Stand-in for Unity Ads: no ad service here; an ad is always ready, and showing one prints that it
// was shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isShowing { get { return false; } }
        public static int ShownCount { get; private set; }
        public static bool IsReady() { return true; }

        public static void Show()
        {
            ShownCount++;
            System.Console.WriteLine("[ad] an ad was shown");
        }
    }
}
