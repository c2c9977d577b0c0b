/*
 * Turns a System.Drawing.Bitmap plus a target width and height into a WPF BitmapSource for a
 * multi-binding. Convert checks the three values, ResizeImage draws a copy that keeps the source
 * aspect ratio and fits the target box, GetHbitmap turns that copy into a GDI handle, and
 * BitmapToBitmapImage wraps the handle and then deletes it. Two instance helpers keep state
 * between calls: one holds the last MemoryStream it decoded from, and the other reuses a single
 * WriteableBitmap for 16-bit grayscale buffers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PrireRa.IndustryToolDesktop.Views;
using Imaging = System.Drawing.Imaging;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class BitmapScaleToBitmapSourceConverter : OneWayMultiValueConverter
    {
        // 解决UserControl没有dispose的系统内存溢出
        MemoryStream _msPre = null;

        /// <summary>
        /// Created by UnsafeBitmapSource on its first call with that call's width and height, then
        /// reused and overwritten on later calls.
        /// </summary>
        private BitmapSource image;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values must be exactly a Bitmap and two boxed ints, in that order; any other shape,
            // such as a double size from the binding, returns null and the target shows nothing.
            if (values.Length == 3 && values[0] is System.Drawing.Bitmap && values[1] is int && values[2] is int)
            {
                System.Drawing.Bitmap notePlateImage = values[0] as System.Drawing.Bitmap;

                int witdth = (int)values[1];
                int height = (int)values[2];

                return BitmapToBitmapSource(notePlateImage, witdth, height);
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static BitmapSource BitmapToBitmapSource(System.Drawing.Image img, int witdth, int height)
        {
            System.Drawing.Bitmap bitmap = ResizeImage(img as System.Drawing.Bitmap, witdth, height);
            // ResizeImage returns null on failure. Otherwise the resized copy is disposed once its
            // GDI handle exists, and BitmapToBitmapImage deletes the handle itself.
            if (bitmap != null)
                using (bitmap)
                    return BitmapToBitmapImage(bitmap.GetHbitmap());
            else
                return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private BitmapImage BitmapToBitmapSource2(System.Drawing.Bitmap src, int width, int height)
        {
            // The stream from the previous call is closed here and the new one is kept in _msPre,
            // so at most one such stream stays open between calls.
            if (_msPre != null)
            {
                _msPre.Close();
            }

            MemoryStream ms = new MemoryStream();
            src.Save(ms, Imaging.ImageFormat.Bmp);
            BitmapImage result = new BitmapImage
            {
                DecodePixelWidth = width,
                DecodePixelHeight = height
            };
            result.BeginInit();
            ms.Seek(0, SeekOrigin.Begin);
            result.StreamSource = ms;
            result.EndInit();
            result.Freeze();

            _msPre = ms;

            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private unsafe BitmapSource UnsafeBitmapSource(IntPtr buffer, int width, int height)
        {
            if (image == null)
            {
                image = new WriteableBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Bgra32, null);
            }

            (image as WriteableBitmap).Lock();

            IntPtr pBackBuffer = (image as WriteableBitmap).BackBuffer;
            int iBackBufferStride = (image as WriteableBitmap).BackBufferStride;

            //每个16bit灰度像素字节数   
            int bufferstride = width * 2;

            byte* pix = (byte*)pBackBuffer.ToPointer();
            byte* col = (byte*)buffer.ToPointer();
            // Source rows are packed at two bytes per pixel (width * 2), while destination rows
            // advance by BackBufferStride, which can be wider than width * 4.
            for (int ydst = 0; ydst < height; ydst++)
            {
                byte* pixcol = pix;
                short* pwSrc = (short*)col;
                for (int xdst = 0; xdst < width; xdst++)
                {
                    short num2 = *pwSrc;
                    pixcol[0] = 255;
                    pixcol[1] = pixcol[2] = pixcol[3] = (byte)(num2 >> 8);
                    pwSrc++;
                    pixcol += 4;
                }

                pix += iBackBufferStride;
                col += bufferstride;
            }

            (image as WriteableBitmap).AddDirtyRect(new Int32Rect(0, 0, width, height));
            (image as WriteableBitmap).Unlock();

            return image;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static System.Drawing.Bitmap ResizeImage(System.Drawing.Bitmap bmp, int newW, int newH)
        {
            try
            {
                // Fits the target box while keeping the source aspect ratio. For a 1920x1080
                // source and an 800x600 box, 800/600 = 1.33 is not above 1.78, so newH = (int)(800
                // / 1.78) = 450 and the result is 800x450. For a 1000x400 box, 2.5 > 1.78, so newW
                // = (int)(400 * 1.78) = 711.
                double oppositeSide = (bmp.Width * 1.0) / bmp.Height;
                if ((newW * 1.0 / newH) > oppositeSide)
                {
                    newW = (int)(newH * oppositeSide);

                }
                else
                {
                    newH = (int)(newW / oppositeSide);
                }
                // A side that truncates to zero is allocated as 640 or 480, but the draw below
                // still uses the computed size.
                System.Drawing.Bitmap b = new System.Drawing.Bitmap(newW == 0 ? 640 : newW, newH == 0 ? 480 : newH);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b);

                //// 插值算法的质量
                //// 高质量模式要比低质量模式更加耗费cpu,越高的画质下得到的图像效果就会越好
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
                g.DrawImage(bmp, new System.Drawing.Rectangle(0, 0, newW, newH), new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.GraphicsUnit.Pixel);
                g.Dispose();
                return b;
            }
            catch (Exception)
            {
                // Any failure inside, such as GDI+ rejecting the size, yields null, which
                // BitmapToBitmapSource passes on as a null result.
                return null;
            }
        }

        #region    //声明外部函数，把一个GDI位图句柄转换为BitmapSource对象 需调用gdi32.dll中的DeleteObject方法 
        /// <summary>
        /// Releases a GDI object. Each handle from GetHbitmap has to be passed here once it is no
        /// longer needed, or every conversion leaves one GDI object behind.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static BitmapSource BitmapToBitmapImage(IntPtr bitmapPtr)
        {
            // IntPtr.Zero passes no palette and Int32Rect.Empty takes the whole bitmap; the handle
            // is deleted only after the BitmapSource has been created from it.
            BitmapSource bitSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
            bitmapPtr, IntPtr.Zero, Int32Rect.Empty,
             BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(bitmapPtr);
            return bitSource;
        }
    }
}
