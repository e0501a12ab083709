using BrineRa.Games.Blobs;
using Xunit;

namespace Blobs.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Runs()
        {
            using (var game = new BlobsGame())
            {
                game.RunOneFrame();
                Assert.Equal(GameStage.Splash, Globals.g_currentStage);
            }
        }
    }
}
