/*
 * Declares GDI and user32 interop for drawing a raw pixel buffer onto a window. A caller obtains a
 * device context with GetDC, reads the target size with GetClientRect, describes the buffer in a
 * BITMAPINFO, draws it with StretchDIBits and then returns the context with ReleaseDC.
 */
using System;
using System.Runtime.InteropServices;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public class LibImageHelper
    {
        /// <summary>
        /// Sequential layout keeps the fields in declared order, which the native header format
        /// relies on.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct BITMAPINFOHEADER
        {
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public ushort biPlanes;
            public ushort biBitCount;
            public BitmapCompressionMode biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
            /// <summary>
            /// biSize must hold the marshalled header size. For these fields it is
            /// 4+4+4+2+2+4+4+4+4+4+4 = 40 bytes.
            /// </summary>
            public void Init()
            {
                this.biSize = (uint)(Marshal.SizeOf((object)this));
            }
        }

        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            public int Width
            {
                get
                {
                    // Right is exclusive, so Left 10 and Right 110 give a width of 100.
                    return this.Right - this.Left;
                }
            }
            public int Height
            {
                get
                {
                    return this.Bottom - this.Top;
                }
            }
        }

        public struct BITMAPINFO
        {
            public LibImageHelper.BITMAPINFOHEADER bmiHeader;
            /// <summary>
            /// The colour table is marshalled inline as exactly one RGBQUAD.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
            public LibImageHelper.RGBQUAD[] bmiColors;
        }

        public enum BitmapCompressionMode : uint
        {
            /// <summary>
            /// Values run from 0 in declaration order, so BI_RGB is 0 and BI_PNG is 5.
            /// </summary>
            BI_RGB,
            BI_RLE8,
            BI_RLE4,
            BI_BITFIELDS,
            BI_JPEG,
            BI_PNG
        }

        public struct RGBQUAD
        {
            /// <summary>
            /// Byte order is blue, green, red, then reserved.
            /// </summary>
            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;
        }

        [DllImport("gdi32.dll")]
        public static extern int StretchDIBits(IntPtr hdc, int XDest, int YDest, int nDestWidth, int nDestHeight, int XSrc, int YSrc, int nSrcWidth, int nSrcHeight, byte[] lpBits, [In] ref LibImageHelper.BITMAPINFO lpBitsInfo, uint iUsage, uint dwRop);
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr Hwnd);
        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("user32")]
        public static extern bool GetClientRect(IntPtr hwnd, out LibImageHelper.RECT lpRect);
    }
}
