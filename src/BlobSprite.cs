/*
 * Cuts rectangles from shared sheet textures held in Globals and draws them with the global sprite
 * batch, plus a tinted background that drifts and tiles across the screen. Sprite2D keeps a source
 * cell on its sheet and a destination box that callers place by its centre; SetSize keeps that
 * centre while the width changes, and the height follows the cell's aspect ratio. IconSprite,
 * BlobSprite and TileSprite choose their sheet and cell through lookup switches, and BlobSprite
 * re-runs SetSize on each Update while its shown size eases toward its drop count. Background
 * eases its tint and drift speed toward random targets each frame and wraps its offset so the
 * tiles keep covering the screen. Both Draw methods use Globals.g_spriteBatch, so they must run
 * between its Begin and End.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Windows.Forms;

namespace BrineRa.Games.Blobs
{
    /// <summary>
    /// Base for sheet-cut sprites. SpriteMap and SrcRect must be set before sizing, because SetSize
    /// derives the height from SrcRect's width and height.
    /// </summary>
    internal abstract class Sprite2D
    {
        /* --------------------------- Local Parameters ----------------------- */

        protected Texture2D SpriteMap;
        /// <summary>
        /// Cell on SpriteMap, in texture pixels.
        /// </summary>
        protected Rectangle SrcRect = new Rectangle();
        /// <summary>
        /// Box in unzoomed coordinates. X and Y are its top-left corner, but SetPosition and
        /// SetSize treat it by its centre.
        /// </summary>
        internal Rectangle DestRect = new Rectangle();
        internal Color OverlayColor = Color.White;
        internal int AnimationPause = 0;
        internal int AnimationStep = 0;

        /// <summary>
        /// When false, Draw uses DestRect as raw screen pixels and skips zoom and offsets.
        /// </summary>
        internal bool AdjustForZoom = true;
        /// <summary>
        /// Scratch box that Draw fills on each call; it holds the last screen rectangle drawn.
        /// </summary>
        private Rectangle dest;

        /// <summary>
        /// The cell is set first because SetSize reads its aspect ratio, and the position is set
        /// last so centring uses the final width. Example: a 190x190 cell, width 60 and centre
        /// (100,100) give a 60x60 box at (70,70).
        /// </summary>
        protected void LoadSprite(int xSource, int ySource, int xPixels, int yPixels, int XPos, int YPos, int width)
        {
            this.SrcRect.X = xSource;
            this.SrcRect.Y = ySource;
            this.SrcRect.Width = xPixels;
            this.SrcRect.Height = yPixels;

            this.SetSize(width);
            this.SetPosition(XPos, YPos);
        }
        internal void SetPosition(float centerX, float centerY)
        {
            // The cast truncates toward zero, so 10.9 becomes 10.
            SetPosition((int)centerX, (int)centerY);
        }
        internal void SetPosition(int centerX, int centerY)
        {
            // Integer halving: a width of 61 gives 30, so the centre lands 30 pixels in from X.
            this.DestRect.X = (centerX - (this.DestRect.Width / 2));
            this.DestRect.Y = (centerY - (this.DestRect.Height / 2));
        }

        internal virtual void SetSize(int size)
        {
            // The current centre is read before resizing so the sprite grows or shrinks around it.
            // On a fresh sprite the box is empty, so this centre is (0,0) until SetPosition moves
            // it.
            int currentX = DestRect.X + DestRect.Width / 2;
            int currentY = DestRect.Y + DestRect.Height / 2;
            this.DestRect.Width = size;
            // Height is size times the cell's height over its width. Example: a 200x100 cell at
            // size 60 gives a height of 30.
            this.DestRect.Height = (int)(size * ((float)SrcRect.Height / SrcRect.Width));
            SetPosition(currentX, currentY);
        }

        internal void Draw()
        {
            if (AdjustForZoom)
            {
                // Position and size are scaled by the zoom, then shifted by the offset and the
                // screen area's corner. Example: X 100, zoom 1.5, offset 20 and left edge 0 give a
                // screen X of 170.
                dest = new Rectangle((int)(this.DestRect.X * Globals.g_screenZoom) + Globals.g_screenOffsetX + Globals.g_screenArea.Left,
                                      (int)(this.DestRect.Y * Globals.g_screenZoom) + Globals.g_screenOffsetY + Globals.g_screenArea.Top,
                                      (int)(this.DestRect.Width * Globals.g_screenZoom),
                                      (int)(this.DestRect.Height * Globals.g_screenZoom));
            }
            else
            {
                dest = DestRect;
            }
            // The cell is stretched into dest and tinted by OverlayColor; white leaves the
            // texture's colours as they are.
            Globals.g_spriteBatch.Draw(this.SpriteMap, dest, this.SrcRect, this.OverlayColor);
        }
        /// <summary>
        /// The first five colours share column 10. Purple, Black, White, Gray, Clear and any other
        /// value fall to column 610.
        /// </summary>
        internal static int XOffsetColor(BlobColor color)
        {
            switch (color)
            {
                case BlobColor.Red: return 10;
                case BlobColor.Orange: return 10;
                case BlobColor.Yellow: return 10;
                case BlobColor.Green: return 10;
                case BlobColor.Blue: return 10;
                default: return 610;
            }
        }
        /// <summary>
        /// Rows are 200 apart within each column. Combined with XOffsetColor, Black is (610,200).
        /// An unlisted colour gives (610,0), the same cell as Purple.
        /// </summary>
        internal static int YOffsetColor(BlobColor color)
        {
            switch (color)
            {
                case BlobColor.Red: return 0;
                case BlobColor.Orange: return 200;
                case BlobColor.Yellow: return 400;
                case BlobColor.Green: return 600;
                case BlobColor.Blue: return 800;
                case BlobColor.Purple: return 0;
                case BlobColor.Black: return 200;
                case BlobColor.White: return 400;
                case BlobColor.Gray: return 600;
                case BlobColor.Clear: return 800;
                default: return 0;
            }
        }
        /// <summary>
        /// Opposite directions share an x here (N and S are both 200), and YOffsetDrop splits them:
        /// N to SE sit at y 0, the others at y 100. So SW maps to (300,100).
        /// </summary>
        internal static int XOffsetDrop(DropDirection dir)
        {
            switch (dir)
            {
                case DropDirection.N: return 200;
                case DropDirection.NE: return 300;
                case DropDirection.E: return 400;
                case DropDirection.SE: return 500;
                case DropDirection.S: return 200;
                case DropDirection.SW: return 300;
                case DropDirection.W: return 400;
                case DropDirection.NW: return 500;
                default: return 1;
            }
        }
        internal static int YOffsetDrop(DropDirection dir)
        {
            switch (dir)
            {
                case DropDirection.N: return 0;
                case DropDirection.NE: return 0;
                case DropDirection.E: return 0;
                case DropDirection.SE: return 0;
                default: return 100;
            }
        }      
    }

    /// <summary>
    /// Menu icon cut from the icon sheet, or from the logo sheet for BelviNix. Offset holds its
    /// placement and scale relative to the owning menu item.
    /// </summary>
    internal class IconSprite : Sprite2D
    {
        /// <summary>
        /// Write-only: it just sets the tint used by Draw.
        /// </summary>
        public Color DrawTint 
        {
            set { OverlayColor = value; }
        }
        /// <summary>
        /// Built from the constructor's offset and scale. Nothing in this class reads it.
        /// </summary>
        public MenuPosition Offset;
       
        /// <summary>
        /// No offset, at scale 1.
        /// </summary>
        internal IconSprite(MenuIconEnum icon)
            :this(icon, 0,0,1)
        {
        }

        internal IconSprite(MenuIconEnum icon, float xOffset, float yOffset, float scale)
        {
            // Only BelviNix comes from the logo sheet.
            if (icon == MenuIconEnum.BelviNix)
            {
                SpriteMap = Globals.g_logoMap;
            }
            else
            {
                SpriteMap = Globals.g_iconMap;
            }

            // Offsets are looked up per construction, so each BelviNix icon rolls its own random
            // cell.
            SrcRect.X = XOffsetIcon(icon);
            SrcRect.Y = YOffsetIcon(icon);

			switch (icon) 
			{
				// The logo sheet is split into two columns and three rows, matching the random
				// picks. Example: a 400x300 sheet gives 200x100 cells at x 0 or 200 and y 0, 100
				// or 200.
				case MenuIconEnum.BelviNix:
					SrcRect.Width = Globals.g_logoMap.Width/2;
					SrcRect.Height = Globals.g_logoMap.Height/3;
					break;
				default:
					// Icon cells are 140 square, with the offset tables stepping 150 from 5.
					SrcRect.Width = 140;
					SrcRect.Height = 140;
					break;
			}
		
            // No SetSize call is made here, so DestRect stays 0x0 until the caller sizes the icon,
            // as TileSprite does.
            Offset = new MenuPosition(xOffset, yOffset, scale);           
        }

        /// <summary>
        /// Rows step 150 from 5 to 905. This is internal, while XOffsetIcon is private.
        /// </summary>
        internal static int YOffsetIcon(MenuIconEnum icon)
        {
            switch (icon)
            {
                case MenuIconEnum.HighScores: 
                case MenuIconEnum.Sound0: 
                case MenuIconEnum.Sound1: 
                case MenuIconEnum.Sound2: 
                case MenuIconEnum.Sound3: 
                case MenuIconEnum.Contact:
                case MenuIconEnum.GraySquare:
                case MenuIconEnum.Purchase:
                case MenuIconEnum.DailyScores:
                case MenuIconEnum.AllScores: 
                    return 5;

                case MenuIconEnum.New: 
                case MenuIconEnum.Help:
                case MenuIconEnum.BigForward:
                case MenuIconEnum.Music0: 
                case MenuIconEnum.Music1: 
                case MenuIconEnum.Music2: 
                case MenuIconEnum.Music3: 
                case MenuIconEnum.Play:
				case MenuIconEnum.WeeklyScores:
                    return 155;

                case MenuIconEnum.RedLight: 
                case MenuIconEnum.GreenLight: 
                case MenuIconEnum.Board: 
                case MenuIconEnum.Basic: 
                case MenuIconEnum.Random: 
                case MenuIconEnum.Select: 
                case MenuIconEnum.Advanced:
                case MenuIconEnum.SlowForward:
				case MenuIconEnum.MonthlyScores:
                    return 305;

                case MenuIconEnum.Back:
                case MenuIconEnum.Locked: 
                case MenuIconEnum.Selected: 
                case MenuIconEnum.Excluded: 
                case MenuIconEnum.Points: 
                case MenuIconEnum.Drops: 
                case MenuIconEnum.Tile: 
                case MenuIconEnum.FastForward:
                    return 455;

                case MenuIconEnum.QuestionMark: 
                case MenuIconEnum.Hourglass: 
                case MenuIconEnum.GreenKey: 
                case MenuIconEnum.RedKey: 
                case MenuIconEnum.Skull: 
                case MenuIconEnum.DropsRed: 
                case MenuIconEnum.Blobs: 
                case MenuIconEnum.DropsGreen: 
                    return 605;
                   
                case MenuIconEnum.Chain:
                case MenuIconEnum.BrandNew:
                case MenuIconEnum.Review: 
                case MenuIconEnum.Unlocked:
                case MenuIconEnum.SubmitHighScores: 
                case MenuIconEnum.InternetBroken:
                case MenuIconEnum.Profile:
                case MenuIconEnum.Restore:
                    return 755;

                case MenuIconEnum.WhiteCircle:
                case MenuIconEnum.BlackCircle:
                case MenuIconEnum.Star:
                case MenuIconEnum.HalfStarIncludeSelected:
                case MenuIconEnum.HalfStarExcludeSelected:
                    return 905;

                // Picks one of the three logo rows at random. XOffsetIcon picks the column
                // separately, so each new BelviNix sprite can show any of the six cells.
                case MenuIconEnum.BelviNix: 
                    return Globals.g_rand.Next(0, 3) * Globals.g_logoMap.Height / 3;

                default: 
                    return -50;
            }
        }
        /// <summary>
        /// Columns step 150 from 5 to 1205. Example: Sound2 is column 755 and row 5, so its cell is
        /// (755,5).
        /// </summary>
        private static int XOffsetIcon(MenuIconEnum icon)
        {
            switch (icon)
            {
                case MenuIconEnum.HighScores: 
                case MenuIconEnum.New:
                case MenuIconEnum.RedLight:
                case MenuIconEnum.Back:
                case MenuIconEnum.QuestionMark:
                case MenuIconEnum.Chain:
                case MenuIconEnum.AllScores:
                case MenuIconEnum.WhiteCircle:
                    return 5;

                case MenuIconEnum.Contact:
                case MenuIconEnum.Help: 
                case MenuIconEnum.GreenLight: 
                case MenuIconEnum.Locked: 
                case MenuIconEnum.Hourglass: 
                case MenuIconEnum.Review: 
                case MenuIconEnum.BlackCircle:
                    return 155;

                case MenuIconEnum.BigForward: 
                case MenuIconEnum.Board: 
                case MenuIconEnum.Selected: 
                case MenuIconEnum.GreenKey:
                case MenuIconEnum.BrandNew:
                case MenuIconEnum.Purchase:
                case MenuIconEnum.Star:
                    return 305;

                case MenuIconEnum.Sound0: 
                case MenuIconEnum.Music0: 
                case MenuIconEnum.Basic: 
                case MenuIconEnum.Excluded: 
                case MenuIconEnum.RedKey: 
                case MenuIconEnum.Unlocked: 
                case MenuIconEnum.HalfStarIncludeSelected:
                    return 455;

                case MenuIconEnum.Sound1: 
                case MenuIconEnum.Music1: 
                case MenuIconEnum.Random: 
                case MenuIconEnum.Points: 
                case MenuIconEnum.Blobs: 
                case MenuIconEnum.SubmitHighScores: 
                case MenuIconEnum.HalfStarExcludeSelected:
                    return 605;

                case MenuIconEnum.Sound2: 
                case MenuIconEnum.Music2: 
                case MenuIconEnum.Select: 
                case MenuIconEnum.Drops: 
                case MenuIconEnum.DropsGreen:
                case MenuIconEnum.InternetBroken: 
                    return 755;

                case MenuIconEnum.Sound3: 
                case MenuIconEnum.Music3: 
                case MenuIconEnum.Advanced:
                case MenuIconEnum.Tile:
                case MenuIconEnum.DropsRed:
                case MenuIconEnum.Profile:
                    return 905;

                case MenuIconEnum.GraySquare:
                case MenuIconEnum.Play:
                case MenuIconEnum.SlowForward:
                case MenuIconEnum.FastForward:
                case MenuIconEnum.Skull:
                case MenuIconEnum.Restore:
                    return 1055;
                case MenuIconEnum.DailyScores:
                case MenuIconEnum.WeeklyScores:
                case MenuIconEnum.MonthlyScores:
                    return 1205;
                case MenuIconEnum.BelviNix:
                    // Next's upper bound is exclusive, so this picks column 0 or 1.
                    return Globals.g_rand.Next(0,2) * Globals.g_logoMap.Width/2;

                default: 
                    return -50;
            }
        }      
    }
    /// <summary>
    /// A blob cut from the colour's cell of the blob sheet. Its drawn box is its size times Scale
    /// times its growth, which follows its drops up to the colour's MaxSize and is full from there.
    /// A board blob grows in from nothing; every change of size is eased in over a few frames.
    /// </summary>
    internal class BlobSprite : Sprite2D
    {
        /// <summary>
        /// Drops of growth shown per frame while the blob eases to its size.
        /// </summary>
        private const float GrowthStep = 0.2f;

        /// <summary>
        /// After changing this, SetColor must be called so the cell follows.
        /// </summary>
        internal BlobColor Color;
        /// <summary>
        /// Target drop count. It is a float so Update can compare it directly with shownSize.
        /// </summary>
        internal float BlobSize;
        internal int XSquare;
        internal int YSquare;
        internal int ChainLength;
        /// <summary>
        /// Set by AddDrop; nothing in this class clears it.
        /// </summary>
        internal bool IsPopped;
        internal bool Animating;
        /// <summary>
        /// Multiplier applied inside SetSize; a change shows only on the next SetSize or Update.
        /// </summary>
        internal float Scale = 1f;
        /// <summary>
        /// The unscaled size last requested, so Update can reapply the growth without the caller
        /// passing it again.
        /// </summary>
        internal int SpriteSize;
        /// <summary>
        /// Drop count currently drawn; it trails BlobSize while Animating is on.
        /// </summary>
        private float shownSize;

        internal BlobSprite(BlobColor color, int size, int x, int y, int width)
            : this(color, size, x, y, width, false)
        {
        }

        /// <summary>
        /// The fields are set before LoadSprite because its SetSize call reaches the override,
        /// which reads Color, shownSize and Scale. With growIn the shown size is 0, so the first
        /// box is 0 wide.
        /// </summary>
        internal BlobSprite(BlobColor color, int size, int x, int y, int width, bool growIn)
        {
            Color = color;
            SpriteMap = Globals.g_spriteMap;
            BlobSize = size;
            shownSize = growIn ? 0 : size;
            Animating = growIn;
            // Blob cells are 190 pixels square.
            LoadSprite(XOffsetColor(color), YOffsetColor(color), 190, 190, x, y, width);
        }

        /// <summary>
        /// Takes the cell of the current Color, after the colour has been changed.
        /// </summary>
        internal void SetColor()
        {
            // Only the cell changes. The box is resized on the next SetSize or Update, since
            // Growth depends on the colour's MaxSize.
            SrcRect.X = XOffsetColor(Color);
            SrcRect.Y = YOffsetColor(Color);
        }

        /// <summary>
        /// Nothing is resized here; Update walks the shown size to the new target. Setting a size
        /// equal to the shown one stops the animation.
        /// </summary>
        internal void SetBlobSize(int size)
        {
            BlobSize = size;
            Animating = shownSize != BlobSize;
        }

        /// <summary>
        /// One more drop; past the colour's MaxSize the blob pops.
        /// </summary>
        internal void AddDrop(BlobColor dropColor)
        {
            // BlobSize is truncated before the increment. Example: with MaxSize 4, a fifth drop
            // gives 5, which is more than 4, so the blob pops.
            SetBlobSize((int)BlobSize + 1);
            if (BlobSize > MaxSize())
            {
                IsPopped = true;
            }
        }

        /// <summary>
        /// Call once per frame. Each call moves the shown size 0.2 drops, so a change of one drop
        /// takes five calls.
        /// </summary>
        internal void Update()
        {
            if (!Animating)
            {
                return;
            }
            if (shownSize < BlobSize)
            {
                // Min and Max clamp onto BlobSize exactly, so the equality check below ends the
                // animation with no overshoot.
                shownSize = Math.Min(BlobSize, shownSize + GrowthStep);
            }
            else
            {
                shownSize = Math.Max(BlobSize, shownSize - GrowthStep);
            }
            Animating = shownSize != BlobSize;
            // Resizes from the stored SpriteSize, keeping the centre.
            SetSize(SpriteSize);
        }

        internal override void SetSize(int size)
        {
            SpriteSize = size;
            // Example: size 60, Scale 1 and growth 0.5 give a 30-pixel box, centred where the old
            // one was.
            base.SetSize((int)(size * Scale * Growth()));
        }

        /// <summary>
        /// The share of the full box: its area follows the drops, so a 4-drop colour shows 1 drop
        /// at half width. A colour with no data, such as Nothing, is always full.
        /// </summary>
        private float Growth()
        {
            float max = MaxSize();
            // On the first grow-in step (0.2 of a 4-drop colour) this gives sqrt(0.05), about
            // 0.224, so a 60-pixel sprite becomes 13. The Max guard keeps a negative shown size at
            // 0.
            return shownSize >= max ? 1f : (float)Math.Sqrt(Math.Max(0f, shownSize) / max);
        }

        private float MaxSize()
        {
            ColorData data;
            // A colour with no entry gives 0.
            return BlobColorData.Info.TryGetValue(Color, out data) ? data.MaxSize : 0f;
        }
    }

    /// <summary>
    /// One board square: the Tile icon drawn in the board's tint.
    /// </summary>
    internal class TileSprite : IconSprite
    {
        internal int XSquare;
        internal int YSquare;

        /// <summary>
        /// The base constructor picks the Tile cell on the icon sheet. The tint and size are then
        /// applied before the position, so the centring uses the final width.
        /// </summary>
        internal TileSprite(Color tint, int x, int y, int width)
            : base(MenuIconEnum.Tile)
        {
            DrawTint = tint;
            SetSize(width);
            SetPosition(x, y);
        }
    }
    /// <summary>
    /// Full-screen backdrop: one texture tiled at its native size, drifting and slowly shifting
    /// tint.
    /// </summary>
    internal class Background
    {
        /// <summary>
        /// Tint as RGB components, eased component by component toward NextColor.
        /// </summary>
        private Vector3 CurrentColor;
        private Vector3 NextColor;
        /// <summary>
        /// Drift in pixels per Update, eased toward NextDirection.
        /// </summary>
        private Vector2 CurrentDirection;
        private Vector2 NextDirection;
        /// <summary>
        /// Compass index 0 to 7. Each step turns 45 degrees: 0 moves along +X, 2 along +Y.
        /// </summary>
        private int Direction;
        /// <summary>
        /// Most a colour component moves per Update, so a shift from 0 to 1 takes about 3334
        /// updates. A drift component goes from 0 to 0.3 in 100 updates.
        /// </summary>
        private float colorChange = 0.0003f;
        private float vectorChange = 0.0030f;

        internal Rectangle DestRect = new Rectangle();
        internal Vector2 Position = new Vector2(0, 0);
        protected Color OverlayColor = Color.White;

        public Background()
        {
            // The current and next colours start equal, so the first Update picks a new target and
            // direction at once.
            CurrentColor = NextColor = Functions.RandomVector3(0f, 0f);
            Direction = Globals.g_rand.Next(8);
            // Starts still; the drift ramps up through changeDiff.
            CurrentDirection = new Vector2(0f, 0f);
            NextDirection = new Vector2(1f, 0f);
            // Tiles are drawn at the texture's own size.
            DestRect = new Rectangle(0, 0, Globals.g_bgMap.Width, Globals.g_bgMap.Height);
        }

        public void Update()
        {
            // A new target is chosen only once every component has landed exactly on it, which
            // changeDiff's clamping allows. The drift turns at the same moment.
            if (CurrentColor == NextColor)
            {
                NextColor = Functions.RandomColor();

                // Each outcome has a one-in-three chance: 0 turns one way, 1 the other, 2 keeps
                // the heading.
                int incrementDirection = Globals.g_rand.Next(3);
                if (incrementDirection == 0)
                {
                    Direction--;
                    if (Direction < 0)
                        Direction = 7;
                }
                else if (incrementDirection == 1)
                {
                    Direction++;
                    if (Direction > 7)
                        Direction = 0;
                }
                switch (Direction)
                {
                    case 0: NextDirection = new Vector2(0.3f, 0.0f); break;
                    case 1: NextDirection = new Vector2(0.3f, 0.3f); break;
                    case 2: NextDirection = new Vector2(0.0f, 0.3f); break;
                    case 3: NextDirection = new Vector2(-0.3f, 0.3f); break;
                    case 4: NextDirection = new Vector2(-0.3f, 0.0f); break;
                    case 5: NextDirection = new Vector2(-0.3f, -0.3f); break;
                    case 6: NextDirection = new Vector2(0.0f, -0.3f); break;
                    case 7: NextDirection = new Vector2(0.3f, -0.3f); break;
                    default: break;
                }
            }
            // Each component moves on its own, so some channels can arrive before others.
            changeDiff(ref this.CurrentColor.X, this.NextColor.X, colorChange);
            changeDiff(ref this.CurrentColor.Y, this.NextColor.Y, colorChange);
            changeDiff(ref this.CurrentColor.Z, this.NextColor.Z, colorChange);

            changeDiff(ref this.CurrentDirection.X, this.NextDirection.X, vectorChange);
            changeDiff(ref this.CurrentDirection.Y, this.NextDirection.Y, vectorChange);

            this.OverlayColor = new Color(CurrentColor);
            // A positive coordinate is pulled back by one tile, so the first tile never starts
            // right of or below the origin and the top-left stays covered.
            Position += CurrentDirection;
            if (Position.X > 0)
                Position.X -= DestRect.Width;
            if (Position.Y > 0)
                Position.Y -= DestRect.Height;
            // Truncated to whole pixels for drawing.
            DestRect.X = (int)Position.X;
            DestRect.Y = (int)Position.Y;
        }



        /// <summary>
        /// Moves current toward next by at most change, landing on next exactly when closer.
        /// Example: 0.5 toward 0.5002 with step 0.0003 moves 0.0002. When the values are equal the
        /// step is 0.
        /// </summary>
        private void changeDiff(ref float current, float next, float change)
        {
            float dir = (current > next) ? -1 : 1;
            float diff = Math.Min(Math.Abs(current - next), change);
            current = current + (diff * dir);
        }

        public void Draw()
        {
            // Steps by whole tiles from the drifting origin until past the screen area's size plus
            // 100. It draws in raw screen pixels, with no zoom or screen offset.
            for (int x = DestRect.X; x < Globals.g_screenArea.Width + 100; x = x + DestRect.Width)
                for (int y = DestRect.Y; y < Globals.g_screenArea.Height + 100; y = y + DestRect.Height)
                {
                    Rectangle dest = new Rectangle(x, y, DestRect.Width, DestRect.Height);
                    Globals.g_spriteBatch.Draw(Globals.g_bgMap, dest,  OverlayColor);
                }
        }
    }
}
