/*
 * Turns 24-bit bitmaps into black-and-white images, either in place or as new 1bpp bitmaps. The
 * static field means is the shared threshold: OldBinaryzation recomputes it from the image with
 * getThreshold, and the other two methods read it as it stands. BinaryzationByChange compares
 * frames. Its first call only stores the frame and returns a blank image. Each later call marks
 * the pixels that differ enough from the stored frame, then stores the new frame. All methods
 * assume 3 bytes per pixel, and the red byte is at offset 2.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace Camera
{
    public class To1Bpp
    {

        /// <summary>
        /// For Binaryzation this is compared with one red byte (0-255); for BinaryzationByChange it
        /// is compared with a summed difference of up to 765.
        /// </summary>
        public static int means=127;
        /// <summary>
        /// 之前二值化的算法
        /// </summary>
        public static Bitmap OldBinaryzation(Bitmap bmp)
        {
            BitmapData lData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, bmp.PixelFormat);
            byte[] lDatas = new byte[lData.Stride * lData.Height];
            Marshal.Copy(lData.Scan0, lDatas, 0, lDatas.Length);

            // Stride can exceed Width*3 because of row padding, so rows are indexed by y*stride
            // and padding bytes are never read as pixels.
            int stride = lData.Stride;//= Width * PixelBit 注 ：1字节 = 8bit
            // Overwrites the shared threshold, so later calls to Binaryzation and
            // BinaryzationByChange use this image's value too.
            means = getThreshold(lDatas, bmp.Width, bmp.Height, stride);

            for (int y = 0; y < bmp.Height; y++)
            {
                for (int x = 0; x < bmp.Width * 3; x += 3)
                {
                    // Only the red byte decides. With means 127, red 128 turns all three bytes to
                    // 255 and red 127 turns them to 0.
                    if (lDatas[y * stride + x + 2] > means)
                    {
                        lDatas[y * stride + x] = lDatas[y * stride + x + 1] = lDatas[y * stride + x + 2] = 255;
                    }
                    else
                    {
                        lDatas[y * stride + x] = lDatas[y * stride + x + 1] = lDatas[y * stride + x + 2] = 0;
                    }

                }
            }
            // The bytes are written back before unlocking, so the input bitmap itself is changed
            // and returned.
            Marshal.Copy(lDatas, 0, lData.Scan0, lDatas.Length);
            bmp.UnlockBits(lData);
            return bmp;
        }

        /// <summary>
        /// Builds a new 1bpp bitmap whose set bits mark pixels with red above means; the source
        /// keeps its pixels and means is not recomputed.
        /// </summary>
        public static Bitmap Binaryzation(Bitmap img)
        {
            int width = img.Width;
            int height = img.Height;
            //创建1位图像并且锁定
            Bitmap image1 = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
            BitmapData data1 = image1.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
            // 24位RGB图像
            BitmapData data = img.LockBits(new Rectangle(0, 0, img.Width, img.Height), ImageLockMode.ReadWrite, img.PixelFormat);
            byte[] srcValues = new byte[data.Stride * data.Height];
            Marshal.Copy(data.Scan0, srcValues, 0, srcValues.Length);
            // The source can be unlocked here because only the srcValues copy is read below.
            img.UnlockBits(data);

            int stride = data.Stride;

            #region
            for (int y = 0; y < height; y++)
            {
                bool flag;
                //1bpp一个字节存储8个颜色因而要除以8
                byte[] values = new byte[(width + 7) / 8];
				for (int x = 0; x < width; x++)
				{
				    flag=true;

                    // Only i = 2 runs, so only the red byte is tested.
                    for (int i = 2; i < 3; i++)
					{
						if (srcValues[y * stride + x * 3 + i] <= means)
						{
							flag = false;
							break;
						}
					}
					if (flag)
					{
						// Pixels fill each byte from its most significant bit: x = 9 sets 0x80 >>
						// 1 = 0x40 in byte 1.
						values[x / 8] |= (byte)(0x80 >> (x % 8));
					}
				}
				// Each row goes to its own stride offset, because the 1bpp target's rows are
				// padded as well.
				Marshal.Copy(values, 0, (IntPtr)((long)data1.Scan0 + data1.Stride * y), values.Length);
            }
            #endregion
            image1.UnlockBits(data1);
            return image1;
        }

        /// <summary>
        /// Raw bytes of the previous frame, kept across calls; DataFormatedColor records whether
        /// one has been stored.
        /// </summary>
        private static byte[] lDatasColor;
        public static bool DataFormatedColor=false;
        public static Bitmap BinaryzationByChange(Bitmap img)
        {
            int width = img.Width;
            int height = img.Height;
            //创建1位图像并且锁定
            Bitmap image1 = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
            BitmapData data1 = image1.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
            // 24位RGB图像
            BitmapData data = img.LockBits(new Rectangle(0, 0, img.Width, img.Height), ImageLockMode.ReadWrite, img.PixelFormat);
            byte[] srcValues = new byte[data.Stride * data.Height];
            Marshal.Copy(data.Scan0, srcValues, 0, srcValues.Length);
            img.UnlockBits(data);

            int stride = data.Stride;
           
            //差量之和
            int valueAloneSum = 0;
            int tempData=0;
            int index = 0;
            #region
            // With no stored frame, this call only stores the frame and returns an all-zero image;
            // setting DataFormatedColor to false restarts the comparison this way.
            if (!DataFormatedColor)
			{
                 DataFormatedColor = true;
                    lDatasColor=srcValues;
                    image1.UnlockBits(data1);
                    return image1;
}
            
		
            for (int y = 0; y < height; y++)
            {
               
                bool flag;
                //1bpp一个字节存储8个颜色因而要除以8
                byte[] values = new byte[(width + 7) / 8];
				for (int x = 0; x < width; x++)
				{
				    flag=true;
                    valueAloneSum = 0;

                    for (int i = 0; i < 3; i++)
					{
						index = y * stride + x * 3 + i;
                         // Sums the absolute channel differences: a previous pixel of (10,20,30)
                         // and a current one of (15,20,25) give 5+0+5 = 10, which is set only if
                         // 10 > means. The stored frame is indexed with this frame's stride.
                         tempData = lDatasColor[index] - srcValues[index];
                        if (tempData > 0)
                        {
                            valueAloneSum += tempData;
                        }
                        else
                        {
                            valueAloneSum -= tempData;
                        }
					}
                    if (valueAloneSum <= means)
                    {
                        flag = false;                       
                    }
					if (flag)
					{
						values[x / 8] |= (byte)(0x80 >> (x % 8));
					}
				}
				Marshal.Copy(values, 0, (IntPtr)((long)data1.Scan0 + data1.Stride * y), values.Length);
            }
            // The current frame becomes the reference for the next call.
            lDatasColor = srcValues;
            #endregion
            image1.UnlockBits(data1);
            return image1;
        }

        
        /// <summary>
        /// Iterative mean threshold on the red byte: split at the threshold, average both sides'
        /// means, repeat until unchanged. Each row starts at its stride, so row padding is skipped.
        /// </summary>
        private  static int getThreshold(byte[] inPixels, int width, int height, int stride)
        {
            // Starting beforThreshold at 0 makes the loop run at least once.
            int threshold = 127, beforThreshold = 0;
            List<int> listg = new List<int>();

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width * 3; x += 3)
                {
                    int g = inPixels[y * stride + x + 2];
                    listg.Add(g);
                }
            }
            List<int> lt_threshold = new List<int>();
            List<int> lb_threshold = new List<int>();
            int means_b = 0;
            // Stops once a pass leaves the threshold unchanged, and returns that fixed point.
            while (beforThreshold != threshold)
            {
                beforThreshold = threshold;
                for (int i = 0; i < listg.Count; i++)
                {
                    if (listg[i] <= threshold)
                        lt_threshold.Add(listg[i]);
                    else
                        lb_threshold.Add(listg[i]);

                }
                int means_t = getMeans(lt_threshold);
                lt_threshold.Clear();
                means_b = getMeans(lb_threshold);
                lb_threshold.Clear();
                // Side means of 60 and 200 give 130; integer division truncates odd sums.
                threshold = (means_t + means_b) / 2;
            }
            return beforThreshold;
        }
        private static int getMeans(List<int> data)
        {
            int datatemp = 0;
            int datalength = data.Count;
            if (datalength == 0)
            {
                // An empty side counts as mean 0 instead of dividing by zero, for example when
                // every pixel is above the threshold.
                return 0;
            }
            foreach (int da in data)
            {
                datatemp += da;
            }
            return datatemp / datalength;
        }

    }
}
