/*
 * Moves one colored drop across the board on each update, tracking its pixel position and its
 * board-fraction position together. When the drop enters a new square, it asks the board for a
 * blob there. If there is one, the drop passes on its color and chain length and expires. Drops
 * also expire when they leave the board or pass their color's range.
 */
using System;
using System.Linq;

namespace BrineRa.Games.Blobs
{
    class DropSprite : Sprite2D
    {
        internal BlobColor m_color;
        internal DropDirection m_direction;
        internal float XDir;
        internal float YDir;
        internal float XPos;
        internal float YPos;
        internal float XPct;
        internal float YPct;
        public float OrigXPct;
        public float OrigYPct;

        internal int ChainLength;
        internal int LastTravelled;

        internal bool Expired;

        internal DropSprite(BlobColor color, DropDirection dir, int xPos, int yPos, int width)
        {
            m_color = color;
            m_direction = dir;
            SpriteMap = Globals.g_spriteMap;
            LoadSprite(XOffsetColor(color) + XOffsetDrop(dir), YOffsetColor(color) + YOffsetDrop(dir), 95, 95, xPos, yPos, width);
            XPos = xPos;
            YPos = yPos;
        }

        internal void Update(Gameboard board, float squarePct, int SquareSize)
        {
            if (Expired)
                return;
            // While AnimationPause is positive, the drop holds still and uses up one update per
            // count.
            if (AnimationPause > 0)
            {
                AnimationPause--;
                return;
            }

            float dropSpeed = board.DropSpeedBase;
            XPos = XPos + SquareSize * this.XDir * dropSpeed;
            YPos = YPos + SquareSize * this.YDir * dropSpeed;
            XPct = XPct + squarePct * this.XDir * dropSpeed;
            YPct = YPct + squarePct * this.YDir * dropSpeed;
            SetPosition((int)XPos, (int)YPos);
            float traveled = SquaresTraveled(true, this.XPct, this.YPct, squarePct);
            // Adding 0.2 counts a square slightly early, so 0.85 squares travelled already counts
            // as 1.
            int currentTravelled = (int)(traveled + 0.2f);
            // Bounds are fractions of the board from 0 to 1, and a bound only fires when the drop
            // started inside it on that axis. Black drops expire beyond 3 squares and gray drops
            // beyond 1.
            if ((XPct > 1 && OrigXPct < 1) || (XPct < 0 && OrigXPct > 0) ||
                (YPct > 1 && OrigYPct < 1) || (YPct < 0 && OrigYPct > 0) ||
                (m_color == BlobColor.Black && traveled > 3) || (m_color == BlobColor.Gray && (traveled > 1)))
            {
                // out of bounds or out of range
                Expired = true;
            }
            if (currentTravelled != LastTravelled)
            {
                // check the next square...
                LastTravelled = currentTravelled;
                // Dividing the board fraction by one square's fraction gives the grid index, so
                // 0.3 / 0.125 gives index 2.
                int xIndex = (int)(XPct / squarePct);
                int yIndex = (int)(YPct / squarePct);
                BlobSprite blob = null;
                // Any exception from FindBlob is swallowed and treated as no blob.
                try
                {
                    blob = board.FindBlob(xIndex, yIndex);
                }
                catch
                {
                }
                if (blob != null)
                {
                    AddDropToBlob(blob);
                    Expired = true;
                }
            }
        }

        private void AddDropToBlob(BlobSprite blob)
        {
            // The blob keeps the longer of its own chain length and the drop's.
            if (blob.ChainLength < ChainLength)
            {
                blob.ChainLength = ChainLength;
            }
            blob.AddDrop(m_color);
        }

        public float SquaresTraveled(bool gridDist, float currentX, float currentY, float squarePct)
        {
            // return number of squares from Orig to Current
            float xDist = Math.Abs(OrigXPct - currentX);
            float yDist = Math.Abs(OrigYPct - currentY);
            // Grid distance takes the larger axis difference, so a diagonal step counts as one
            // square; otherwise the distance is straight-line.
            if (gridDist)
            {
                return Math.Max(xDist, yDist) / squarePct;
            }
            else
            {
                return (float)Math.Sqrt(xDist * xDist + yDist * yDist) / squarePct;
            }
        }
    }
}
