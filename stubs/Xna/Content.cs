// Stand-in for the XNA framework: loads content from plain files under RootDirectory beside the
// program (textures from .png, fonts from .spritefont, sounds and songs from .wav).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory ?? "",
                assetName.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar));
            string key = path + "|" + typeof(T).Name;
            object asset;
            if (!loaded.TryGetValue(key, out asset))
            {
                asset = Read(typeof(T), path);
                loaded[key] = asset;
            }
            return (T)asset;
        }

        private static object Read(Type type, string path)
        {
            if (type == typeof(Texture2D))
            {
                return new Texture2D(new Bitmap(path + ".png"));
            }
            if (type == typeof(SpriteFont))
            {
                XDocument description = XDocument.Load(path + ".spritefont");
                string name = description.Descendants("FontName").First().Value.Trim();
                float size = float.Parse(description.Descendants("Size").First().Value.Trim(), CultureInfo.InvariantCulture);
                return new SpriteFont(new Font(name, size, GraphicsUnit.Point));
            }
            if (type == typeof(SoundEffect))
            {
                return new SoundEffect(WaveDuration(path + ".wav"));
            }
            if (type == typeof(Song))
            {
                if (!File.Exists(path + ".wav"))
                {
                    throw new ContentLoadException("Missing " + path + ".wav");
                }
                // The file is only checked to exist: this Song holds no data, where an XNA Song
                // carries the track's name and duration.
                return new Song();
            }
            throw new ContentLoadException("No loader for " + type.Name + ": " + path);
        }

        /// <summary>
        /// The length of a PCM .wav file: its data bytes over its bytes per second.
        /// </summary>
        private static TimeSpan WaveDuration(string file)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
            {
                reader.BaseStream.Position = 28;
                int bytesPerSecond = reader.ReadInt32();
                return TimeSpan.FromSeconds((double)(reader.BaseStream.Length - 44) / bytesPerSecond);
            }
        }
    }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }
    }
}
