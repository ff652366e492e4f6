/*
 * Each property access decodes the embedded PNG again and returns a new Bitmap. Copying it lets
 * the stream and the first image be disposed; a missing resource makes the load throw.
 */
using System.Drawing;

namespace ExpertFaceLib.Properties
{
    /// <summary>The library's images, embedded as src/Resources/*.png.</summary>
    internal class Resources
    {
        internal static Bitmap dropDown => Load("dropDown");

        internal static Bitmap close => Load("close");

        private static Bitmap Load(string name)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("ExpertFaceLib.Resources." + name + ".png"))
            using (var image = Image.FromStream(stream))
                return new Bitmap(image);
        }
    }
}
