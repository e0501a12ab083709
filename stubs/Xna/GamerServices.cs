// Stand-in for the XNA framework's store: it answers unpaid, so the game stays in trial, and its
// marketplace offers nothing to buy.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static Guide()
        {
            SimulateTrialMode = true;
        }

        /// <summary>
        /// Only a test's own call sets this to false.
        /// </summary>
        public static bool SimulateTrialMode { get; set; }

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }
}
