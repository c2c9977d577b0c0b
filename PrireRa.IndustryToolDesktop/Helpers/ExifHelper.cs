using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// 照片EXIF: 写入GPS(纬度/经度/高度/方向)与拍摄时间
    /// </summary>
    public static class ExifHelper
    {
        private const short TypeAscii = 2, TypeByte = 1, TypeRational = 5;

        public static Image WriteGPSTagAndDateTimeOriginal(Image image, DateTime? dateTimeOriginal, double lat, double lng, float alt, float yaw)
        {
            SetProperty(image, 0x0000, TypeByte, new byte[] { 2, 3, 0, 0 });                                    // GPSVersionID
            SetProperty(image, 0x0001, TypeAscii, Encoding.ASCII.GetBytes(lat >= 0 ? "N\0" : "S\0"));          // GPSLatitudeRef
            SetProperty(image, 0x0002, TypeRational, DegreesToRationals(Math.Abs(lat)));                         // GPSLatitude
            SetProperty(image, 0x0003, TypeAscii, Encoding.ASCII.GetBytes(lng >= 0 ? "E\0" : "W\0"));          // GPSLongitudeRef
            SetProperty(image, 0x0004, TypeRational, DegreesToRationals(Math.Abs(lng)));                         // GPSLongitude
            SetProperty(image, 0x0005, TypeByte, new byte[] { (byte)(alt >= 0 ? 0 : 1) });                      // GPSAltitudeRef
            SetProperty(image, 0x0006, TypeRational, Rational(Math.Abs(alt), 100));                              // GPSAltitude
            SetProperty(image, 0x0011, TypeRational, Rational((yaw % 360 + 360) % 360, 100));                    // GPSImgDirection
            if (dateTimeOriginal.HasValue)
            {
                SetProperty(image, 0x9003, TypeAscii, Encoding.ASCII.GetBytes(dateTimeOriginal.Value.ToString("yyyy:MM:dd HH:mm:ss") + "\0"));
            }
            return image;
        }

        private static void SetProperty(Image image, int id, short type, byte[] value)
        {
            // PropertyItem has no public constructor
            var item = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));
            item.Id = id;
            item.Type = type;
            item.Len = value.Length;
            item.Value = value;
            image.SetPropertyItem(item);
        }

        private static byte[] DegreesToRationals(double degrees)
        {
            int d = (int)degrees;
            int m = (int)((degrees - d) * 60);
            double s = (degrees - d - m / 60d) * 3600;
            return Rational(d, 1).Concat(Rational(m, 1)).Concat(Rational(s, 10000)).ToArray();
        }

        private static byte[] Rational(double value, uint denominator)
        {
            return BitConverter.GetBytes((uint)Math.Round(value * denominator)).Concat(BitConverter.GetBytes(denominator)).ToArray();
        }
    }
}
