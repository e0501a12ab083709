using System.Collections.Generic;

namespace BrineRa.Games.Blobs
{
    /// <summary>
    /// What a blob colour is worth: the drops it holds before it pops, and its weights in a
    /// level's drop earning and point values.
    /// </summary>
    internal class ColorData
    {
        internal BlobColor BaseColor;
        internal int MaxSize = 4;
        internal float EarnableDropsFactor = 1f;
        internal float ScoreModifierFactor = 1f;
    }

    internal static class BlobColorData
    {
        /// <summary>
        /// One entry for each of the ten colours. Clear holds five drops; the others four.
        /// </summary>
        internal static Dictionary<BlobColor, ColorData> Info = new Dictionary<BlobColor, ColorData>()
        {
            { BlobColor.Red, new ColorData() { BaseColor = BlobColor.Red } },
            { BlobColor.Orange, new ColorData() { BaseColor = BlobColor.Orange } },
            { BlobColor.Yellow, new ColorData() { BaseColor = BlobColor.Yellow } },
            { BlobColor.Green, new ColorData() { BaseColor = BlobColor.Green } },
            { BlobColor.Blue, new ColorData() { BaseColor = BlobColor.Blue } },
            { BlobColor.Purple, new ColorData() { BaseColor = BlobColor.Purple } },
            { BlobColor.White, new ColorData() { BaseColor = BlobColor.White } },
            { BlobColor.Gray, new ColorData() { BaseColor = BlobColor.Gray } },
            { BlobColor.Black, new ColorData() { BaseColor = BlobColor.Black } },
            { BlobColor.Clear, new ColorData() { BaseColor = BlobColor.Clear, MaxSize = 5 } },
        };
    }
}
