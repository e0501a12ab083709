/*
 * Builds the view and projection matrices from the screen area, pulling the camera back when the
 * screen is taller than wide.
 */
using Microsoft.Xna.Framework;

namespace BrineRa.Games.Blobs
{
    public class Camera3D
    {
        public Matrix View;
        public Matrix Projection;

        internal void ResetSizes()
        {
            float zoomOut = .95f;
            if (Globals.g_screenArea.Height > Globals.g_screenArea.Width)
            {
                // For a screen 1280 tall by 720 wide this is about 1.78, which scales the
                // position, the target and the far plane alike.
                zoomOut = (float)Globals.g_screenArea.Height / Globals.g_screenArea.Width;
            }
            Vector3 cameraPosition = new Vector3(0.0f, -6 * zoomOut, 14.5f * zoomOut);
            Vector3 cameraTarget = new Vector3(0.0f, -0.4f * zoomOut, 0.0f);


            View = Matrix.CreateLookAt(cameraPosition, cameraTarget, Vector3.Up);
            Projection = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.PiOver4, Globals.g_graphics.GraphicsDevice.Viewport.AspectRatio,
                0.05f, 18f * zoomOut);
        }
    }
}
