/*
 * Converts a System.Drawing.Image to a WPF BitmapSource for one-way bindings. Convert passes the
 * value to the Image overload, which casts it to Bitmap and takes a GDI handle with GetHbitmap;
 * the IntPtr overload wraps that handle and then deletes it. Any exception on this path is
 * swallowed, and the binding gets null. The stream-based Bitmap overload takes a different route:
 * it re-encodes the bitmap instead of going through a GDI handle.
 */
using GMap.NET;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class GDIImageToBitmapSourceConverter : IValueConverter
    {
        /// <summary>
        /// 声明外部函数，把一个GDI位图句柄转换为BitmapSource对象 需调用gdi32.dll中的DeleteObject方法
        /// </summary>
        [DllImport("gdi32.dll")]//需导入
        public static extern bool DeleteObject(IntPtr hObject);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {

                // A non-image value ends with null. So does an Image that is not a Bitmap: the
                // cast below yields null and GetHbitmap throws.
                if (value is System.Drawing.Image)
                {
                    return BitmapToBitmapImage(value as System.Drawing.Image);
                }
            }
            catch { }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target conversion is supported.
            throw new System.NotSupportedException();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            BitmapImage outimg = new BitmapImage();
            using (MemoryStream ms = new MemoryStream())
            {
                // Re-encodes the bitmap in its own format. OnLoad decodes the whole image during
                // EndInit, so the stream can be disposed when the using block ends, and Freeze
                // lets the result be used from other threads.
                bitmap.Save(ms, bitmap.RawFormat);
                outimg.BeginInit();
                outimg.StreamSource = ms;
                outimg.CacheOption = BitmapCacheOption.OnLoad;
                outimg.EndInit();
                outimg.Freeze();
            }
            return outimg;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static BitmapSource BitmapToBitmapImage(System.Drawing.Image img)
        {
            return BitmapToBitmapImage((img as System.Drawing.Bitmap).GetHbitmap());
        }

        /// <summary>
        /// 需调用gdi32.dll中的DeleteObject方法
        /// </summary>
        /// <param name="bitmapPtr"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static BitmapSource BitmapToBitmapImage(IntPtr bitmapPtr)
        {
            BitmapSource bitSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
            bitmapPtr, IntPtr.Zero, Int32Rect.Empty,
             BitmapSizeOptions.FromEmptyOptions());
            // The GDI handle is deleted right after the BitmapSource is created, so each
            // GetHbitmap call is matched by one DeleteObject.
            DeleteObject(bitmapPtr);
            return bitSource;
        }
    }
}
