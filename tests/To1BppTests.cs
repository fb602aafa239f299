using System;
using System.Drawing;
using System.Drawing.Imaging;
using Xunit;

namespace Camera
{
    /// <summary>
    /// The three To1Bpp operations on small 24-bit frames. means and DataFormatedColor are static,
    /// so these tests stay in one class, which xunit runs one test at a time.
    /// </summary>
    public class To1BppTests
    {
        /// <summary>
        /// A 10x10 frame (rows padded to a stride of 32) whose pixels take their colour from x and y.
        /// </summary>
        static Bitmap Frame(Func<int, int, Color> color)
        {
            Bitmap frame = new Bitmap(10, 10, PixelFormat.Format24bppRgb);
            for (int y = 0; y < 10; y++)
            {
                for (int x = 0; x < 10; x++)
                {
                    frame.SetPixel(x, y, color(x, y));
                }
            }
            return frame;
        }

        /// <summary>
        /// Checks a result of the frame's size and the given format, white where the rule says and
        /// black elsewhere.
        /// </summary>
        static void AssertBlackAndWhite(Bitmap image, PixelFormat format, Func<int, int, bool> white)
        {
            Assert.Equal(format, image.PixelFormat);
            Assert.Equal(new Size(10, 10), image.Size);
            for (int y = 0; y < 10; y++)
            {
                for (int x = 0; x < 10; x++)
                {
                    Assert.Equal(white(x, y) ? Color.White.ToArgb() : Color.Black.ToArgb(), image.GetPixel(x, y).ToArgb());
                }
            }
        }

        [Fact]
        public void OldBinaryzationSplitsAtTheComputedRedThreshold()
        {
            // Red 40 or 200 by column; green and blue go against red, so only red can decide.
            Bitmap frame = Frame((x, y) => x < 4 ? Color.FromArgb(40, 255, 255) : Color.FromArgb(200, 0, 0));

            Assert.Same(frame, To1Bpp.OldBinaryzation(frame));

            Assert.Equal((40 + 200) / 2, To1Bpp.means);
            AssertBlackAndWhite(frame, PixelFormat.Format24bppRgb, (x, y) => x >= 4);
        }

        [Fact]
        public void OldBinaryzationEndsOnAUniformFrame()
        {
            // Every red byte is 200, so the side at or under the threshold is empty and counts as 0.
            Bitmap frame = Frame((x, y) => Color.FromArgb(200, 0, 0));

            To1Bpp.OldBinaryzation(frame);

            Assert.Equal(100, To1Bpp.means);
            Assert.Equal(Color.White.ToArgb(), frame.GetPixel(9, 9).ToArgb());
        }

        [Fact]
        public void BinaryzationSetsPixelsWhoseRedIsAboveMeans()
        {
            To1Bpp.means = 127;
            // Red runs from 118 to 136 along the diagonals; green and blue are 0.
            Bitmap frame = Frame((x, y) => Color.FromArgb(118 + x + y, 0, 0));

            AssertBlackAndWhite(To1Bpp.Binaryzation(frame), PixelFormat.Format1bppIndexed, (x, y) => 118 + x + y > 127);
        }

        [Fact]
        public void BinaryzationByChangeMarksWhatChangedSinceThePreviousFrame()
        {
            To1Bpp.means = 127;
            To1Bpp.DataFormatedColor = false;
            Bitmap first = Frame((x, y) => Color.FromArgb(100, 100, 100));
            // Blue falls by 40, green rises by 40 and red rises by 38 + x + y: the summed
            // difference runs from 118 to 136.
            Bitmap second = Frame((x, y) => Color.FromArgb(138 + x + y, 140, 60));

            AssertBlackAndWhite(To1Bpp.BinaryzationByChange(first), PixelFormat.Format1bppIndexed, (x, y) => false);
            AssertBlackAndWhite(To1Bpp.BinaryzationByChange(second), PixelFormat.Format1bppIndexed, (x, y) => 118 + x + y > 127);
            // The second frame is now the reference, so nothing has changed.
            AssertBlackAndWhite(To1Bpp.BinaryzationByChange(second), PixelFormat.Format1bppIndexed, (x, y) => false);
        }
    }
}
