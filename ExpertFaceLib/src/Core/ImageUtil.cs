using System;
using System.Drawing;
using System.IO;

namespace ExpertFaceLib.Core
{
    public static class ImageUtil
    {
        /// <summary>
        /// The image scaled, keeping its proportions, to fit dstWidth x dstHeight; the limiting side
        /// gets exactly the size given.
        /// </summary>
        public static Image ScaleImage(Image image, int dstWidth, int dstHeight)
        {
            double sx = (double)dstWidth / image.Width, sy = (double)dstHeight / image.Height;
            int width = sx <= sy ? dstWidth : Math.Max(1, (int)(image.Width * sy));
            int height = sx <= sy ? Math.Max(1, (int)(image.Height * sx)) : dstHeight;
            return new Bitmap(image, width, height);
        }

        /// <summary>The image in the file, or null when it cannot be read. The file is not kept open.</summary>
        public static Image ReadFromFile(string path)
        {
            try
            {
                using (var stream = new MemoryStream(File.ReadAllBytes(path)))
                using (var image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The part from (left, top) to (right, bottom), cut to the image's bounds.</summary>
        public static Image CutImage(Image image, int left, int top, int right, int bottom)
        {
            Rectangle area = Rectangle.Intersect(Rectangle.FromLTRB(left, top, right, bottom), new Rectangle(0, 0, image.Width, image.Height));
            if (area.Width <= 0 || area.Height <= 0) return image;
            var part = new Bitmap(area.Width, area.Height);
            using (var g = Graphics.FromImage(part))
                g.DrawImage(image, new Rectangle(0, 0, area.Width, area.Height), area, GraphicsUnit.Pixel);
            return part;
        }
    }
}
