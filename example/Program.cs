using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Camera
{
    /// <summary>
    /// The library's start: runs the To1Bpp operations on two image files of the same size, as a
    /// camera loop does, and writes change.png, binary.png and threshold.png into the current folder.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            Bitmap first = Load(args[0]);
            Bitmap second = Load(args[1]);
            To1Bpp.BinaryzationByChange(first);
            To1Bpp.BinaryzationByChange(second).Save("change.png", ImageFormat.Png);
            To1Bpp.Binaryzation(second).Save("binary.png", ImageFormat.Png);
            To1Bpp.OldBinaryzation(second).Save("threshold.png", ImageFormat.Png);
            Console.WriteLine("means: " + To1Bpp.means);
        }

        /// <summary>
        /// Loads an image file as a 24-bit frame, whatever pixel format the file holds.
        /// </summary>
        static Bitmap Load(string path)
        {
            using (Image image = Image.FromFile(path))
            {
                Bitmap frame = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
                using (Graphics graphics = Graphics.FromImage(frame))
                {
                    graphics.DrawImage(image, 0, 0, image.Width, image.Height);
                }
                return frame;
            }
        }
    }
}
