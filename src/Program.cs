using System.Windows.Forms;

namespace BrineRa.Games.Blobs
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game on exit frees its graphics and content resources.
            using (BlobsGame game = new BlobsGame())
            {
                game.Run();
            }


        }
    }
}
