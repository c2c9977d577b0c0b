/*
 * Declares Win32 bitmap and rectangle layouts plus GDI and User32 imports for drawing a raw pixel
 * buffer into a window. The pieces fit one path: take the window's DC with GetDC, size the target
 * with GetClientRect, describe the pixels with a BITMAPINFO, draw them with StretchDIBits, then
 * give the DC back with ReleaseDC.
 */
using System;
using System.Runtime.InteropServices;

namespace InfraredCameraPlayer
{
    public class LibImageHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct BITMAPINFOHEADER
        {
            public UInt32 biSize;
            public Int32 biWidth;
            public Int32 biHeight;
            public UInt16 biPlanes;
            public UInt16 biBitCount;
            public BitmapCompressionMode biCompression;
            public UInt32 biSizeImage;
            public Int32 biXPelsPerMeter;
            public Int32 biYPelsPerMeter;
            public UInt32 biClrUsed;
            public UInt32 biClrImportant;

            /// <summary>
            /// Call this before passing the header to GDI, which reads biSize to tell the header
            /// format; with these eleven fields it comes to 40 bytes.
            /// </summary>
            public void Init()
            {
                biSize = (UInt32)Marshal.SizeOf(this);
            }
        }

        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            /// <summary>
            /// Right and Bottom are exclusive edges, so Left 0 and Right 640 give Width 640.
            /// </summary>
            public int Width => Right - Left;
            public int Height => Bottom - Top;
        }

        public struct BITMAPINFO
        {
            public BITMAPINFOHEADER bmiHeader;

            /// <summary>
            /// Marshals exactly one RGBQUAD inline after the header, matching the one-entry array
            /// of the Win32 BITMAPINFO.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
            public RGBQUAD[] bmiColors;
        }

        public enum BitmapCompressionMode : uint
        {
            BI_RGB = 0,
            BI_RLE8 = 1,
            BI_RLE4 = 2,
            BI_BITFIELDS = 3,
            BI_JPEG = 4,
            BI_PNG = 5
        }

        /// <summary>
        /// Field order blue, green, red, reserved matches the byte order of a Windows palette
        /// entry.
        /// </summary>
        public struct RGBQUAD
        {
            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;
        }

        /// <summary>
        /// Scales the source rectangle of lpBits into the destination rectangle on hdc and returns
        /// the number of scan lines copied, or 0 on failure.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int StretchDIBits(
            IntPtr hdc,
            int XDest,
            int YDest,
            int nDestWidth,
            int nDestHeight,
            int XSrc,
            int YSrc,
            int nSrcWidth,
            int nSrcHeight,
            byte[] lpBits,
            [In]
            ref BITMAPINFO lpBitsInfo,
            uint iUsage,
            uint dwRop
            );

        /// <summary>
        /// 获取客户区DC
        /// </summary>
        [DllImport("User32.dll")]
        public static extern IntPtr GetDC(IntPtr Hwnd);

        /// <summary>
        /// 释放客户区DC
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32")]
        public static extern bool GetClientRect(IntPtr hwnd, out RECT lpRect);
    }
}
