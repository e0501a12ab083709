// Stand-in for the XNA framework: the graphics device, textures, fonts and sprite batch, drawn
// with System.Drawing into a back buffer that is painted to the window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat
    {
        Color
    }

    public enum SpriteEffects
    {
        None
    }

    public struct Viewport
    {
        public int Width;
        public int Height;

        public Rectangle TitleSafeArea
        {
            get { return new Rectangle(0, 0, Width, Height); }
        }

        public float AspectRatio
        {
            get { return Height == 0 ? 0f : (float)Width / Height; }
        }
    }

    public class DisplayMode
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public SurfaceFormat Format { get; internal set; }
    }

    public class GraphicsAdapter
    {
        public static GraphicsAdapter DefaultAdapter
        {
            get { return new GraphicsAdapter(); }
        }

        public DisplayMode CurrentDisplayMode
        {
            get
            {
                System.Drawing.Rectangle screen = Screen.PrimaryScreen.Bounds;
                return new DisplayMode() { Width = screen.Width, Height = screen.Height, Format = SurfaceFormat.Color };
            }
        }
    }

    /// <summary>
    /// Holds the back buffer, the size of the window's client area.
    /// </summary>
    public class GraphicsDevice
    {
        private readonly Control window;

        internal GraphicsDevice(Control window)
        {
            this.window = window;
        }

        internal Bitmap BackBuffer { get; private set; }

        public Viewport Viewport
        {
            get { return new Viewport() { Width = window.ClientSize.Width, Height = window.ClientSize.Height }; }
        }

        /// <summary>
        /// XNA's Clear only fills the current render target. This stub also creates the back buffer
        /// and replaces it whenever the window's client size changes, at no less than 1 x 1 pixels.
        /// </summary>
        public void Clear(Color color)
        {
            int width = Math.Max(1, window.ClientSize.Width);
            int height = Math.Max(1, window.ClientSize.Height);
            if (BackBuffer == null || BackBuffer.Width != width || BackBuffer.Height != height)
            {
                if (BackBuffer != null)
                {
                    BackBuffer.Dispose();
                }
                BackBuffer = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
            }
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(BackBuffer))
            {
                g.Clear(color.ToDrawing());
            }
        }

        internal void Present(Control target)
        {
            if (BackBuffer == null)
            {
                return;
            }
            using (System.Drawing.Graphics g = target.CreateGraphics())
            {
                g.DrawImageUnscaled(BackBuffer, 0, 0);
            }
        }
    }

    public class Texture2D
    {
        internal readonly Bitmap Bitmap;

        internal Texture2D(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public int Width
        {
            get { return Bitmap.Width; }
        }

        public int Height
        {
            get { return Bitmap.Height; }
        }
    }

    public class SpriteFont
    {
        private static readonly Bitmap measureSurface = new Bitmap(1, 1);
        internal readonly Font Font;

        internal SpriteFont(Font font)
        {
            Font = font;
        }

        public Vector2 MeasureString(string text)
        {
            lock (measureSurface)
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(measureSurface))
                {
                    SizeF size = g.MeasureString(text, Font, PointF.Empty, StringFormat.GenericTypographic);
                    return new Vector2(size.Width, Math.Max(size.Height, Font.GetHeight(g)));
                }
            }
        }
    }

    /// <summary>
    /// Draws into the device's back buffer between Begin and End. A tinted draw uses a cached crop
    /// of the source rectangle with the tint applied, since libgdiplus applies a colour matrix to
    /// the whole source bitmap on every draw; White is drawn as it is.
    /// </summary>
    public class SpriteBatch
    {
        private const int MaxTinted = 512;
        private readonly GraphicsDevice device;
        private readonly Dictionary<Tuple<Bitmap, Rectangle>, Bitmap> crops = new Dictionary<Tuple<Bitmap, Rectangle>, Bitmap>();
        private readonly Dictionary<Tuple<Bitmap, Color>, Bitmap> tinted = new Dictionary<Tuple<Bitmap, Color>, Bitmap>();
        private System.Drawing.Graphics target;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        /// <summary>
        /// XNA throws InvalidOperationException for a second Begin before End; this stub has no
        /// such check.
        /// </summary>
        public void Begin()
        {
            if (device.BackBuffer == null)
            {
                device.Clear(Color.Black);
            }
            target = System.Drawing.Graphics.FromImage(device.BackBuffer);
            target.InterpolationMode = InterpolationMode.NearestNeighbor;
            target.CompositingQuality = CompositingQuality.HighSpeed;
        }

        public void End()
        {
            target.Dispose();
            target = null;
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, new Rectangle(0, 0, texture.Width, texture.Height), color);
        }

        /// <summary>
        /// This stub draws each sprite into the back buffer at once, while XNA's default deferred
        /// mode holds sprites until End. Called outside Begin and End, this stub fails on a null
        /// target, where XNA throws InvalidOperationException.
        /// </summary>
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle sourceRectangle, Color color)
        {
            if (destinationRectangle.Width <= 0 || destinationRectangle.Height <= 0 ||
                sourceRectangle.Width <= 0 || sourceRectangle.Height <= 0)
            {
                return;
            }
            Bitmap image = Tint(Crop(texture.Bitmap, sourceRectangle), color);
            target.DrawImage(image, new System.Drawing.Rectangle(destinationRectangle.X, destinationRectangle.Y,
                destinationRectangle.Width, destinationRectangle.Height));
        }

        /// <summary>
        /// Rotation, effects and layerDepth are ignored in this stub, while XNA rotates the text
        /// about origin and can flip it.
        /// </summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (scale <= 0 || string.IsNullOrEmpty(text))
            {
                return;
            }
            target.TranslateTransform(position.X - origin.X * scale, position.Y - origin.Y * scale);
            target.ScaleTransform(scale, scale);
            using (Brush brush = new SolidBrush(color.ToDrawing()))
            {
                target.DrawString(text, spriteFont.Font, brush, 0, 0, StringFormat.GenericTypographic);
            }
            target.ResetTransform();
        }

        private Bitmap Crop(Bitmap sheet, Rectangle source)
        {
            Tuple<Bitmap, Rectangle> key = Tuple.Create(sheet, source);
            Bitmap crop;
            if (!crops.TryGetValue(key, out crop))
            {
                crop = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppPArgb);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(crop))
                {
                    g.DrawImage(sheet, new System.Drawing.Rectangle(0, 0, source.Width, source.Height),
                        source.X, source.Y, source.Width, source.Height, GraphicsUnit.Pixel);
                }
                crops[key] = crop;
            }
            return crop;
        }

        private Bitmap Tint(Bitmap crop, Color color)
        {
            if (color == Color.White)
            {
                return crop;
            }
            Tuple<Bitmap, Color> key = Tuple.Create(crop, color);
            Bitmap result;
            if (!tinted.TryGetValue(key, out result))
            {
                if (tinted.Count >= MaxTinted)
                {
                    foreach (Bitmap old in tinted.Values)
                    {
                        old.Dispose();
                    }
                    tinted.Clear();
                }
                ColorMatrix matrix = new ColorMatrix();
                matrix.Matrix00 = color.R / 255f;
                matrix.Matrix11 = color.G / 255f;
                matrix.Matrix22 = color.B / 255f;
                matrix.Matrix33 = color.A / 255f;
                result = new Bitmap(crop.Width, crop.Height, PixelFormat.Format32bppPArgb);
                using (ImageAttributes attributes = new ImageAttributes())
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(result))
                {
                    attributes.SetColorMatrix(matrix);
                    g.DrawImage(crop, new System.Drawing.Rectangle(0, 0, crop.Width, crop.Height),
                        0, 0, crop.Width, crop.Height, GraphicsUnit.Pixel, attributes);
                }
                tinted[key] = result;
            }
            return result;
        }
    }
}
