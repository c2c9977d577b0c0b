/*
 * Renders a raw 16-bit grayscale buffer, bound as pointer, width and height, into a WPF bitmap,
 * reusing one WriteableBitmap between calls while the frame size stays the same.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class BitmapInptrToBitmapSourceConverter : OneWayMultiValueConverter
    {
        /// <summary>
        /// Cached target bitmap; it is replaced only when the incoming width or height differs from
        /// its own.
        /// </summary>
        private BitmapSource image;

        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length == 3 && values[0] is IntPtr && values[1] is int && values[2] is int)
            {
                IntPtr buffer = (IntPtr)values[0];
                int width = (int)values[1];
                int height = (int)values[2];
                return UnsafeBitmapSource(buffer, width, height);
            }

            // Any other count or type of bound values yields no image.
            return null;
        }

        unsafe private BitmapSource UnsafeBitmapSource(IntPtr buffer, int width, int height)
        {
            if (image == null || image.PixelWidth != width || image.PixelHeight != height)
            {
                image = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgra32, null);
            }

            ((image as WriteableBitmap)).Lock();
            // The back buffer is written only between Lock and Unlock, and the whole area is
            // marked dirty before Unlock so WPF redraws it.
            IntPtr backBufferPtr = (image as WriteableBitmap).BackBuffer;
            int backBufferStride = (image as WriteableBitmap).BackBufferStride;
            // Source rows are packed at two bytes per pixel, so a 640-pixel row is 1280 bytes,
            // while the destination advances by BackBufferStride, at least 2560 bytes for Bgra32.
            int stride = width * 2;
            byte* backBufferPtr_byte = (byte*)backBufferPtr.ToPointer();
            byte* bufferPtr_byte = (byte*)buffer.ToPointer();
            for (uint y = 0; y < height; ++y)
            {
                byte* backBufferPtr_byte_row = backBufferPtr_byte;
                short* bufferPtr_short_row = (short*)bufferPtr_byte;
                for (uint x = 0; x < width; ++x)
                {
                    short source = *bufferPtr_short_row;
                    backBufferPtr_byte_row[3] = 0xff;//alpha
                    // The pixel's high byte becomes gray in blue, green and red, so 0x1234 gives
                    // 0x12; the byte cast keeps that byte even when the signed shift sign-extends.
                    backBufferPtr_byte_row[0] = backBufferPtr_byte_row[1] = backBufferPtr_byte_row[2] = (byte)(source >> 8);
                    bufferPtr_short_row++;
                    backBufferPtr_byte_row += 4;
                }

                backBufferPtr_byte += backBufferStride;
                bufferPtr_byte += stride;
            }

            (image as WriteableBitmap).AddDirtyRect(new Int32Rect(0, 0, width, height));
            (image as WriteableBitmap).Unlock();
            return image;
        }
    }
}
