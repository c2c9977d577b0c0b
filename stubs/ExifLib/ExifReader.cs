// Stand-in for ExifLib (the NuGet package is not served): ExifReader with the tag reads and the JPEG thumbnail that
// 015's album (Models/CameraContents/Photo.cs) uses; the reading is handed on to the served MetadataExtractor.
using System;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;

namespace ExifLib
{
    public enum ExifTags : ushort
    {
        GPSLatitudeRef = 0x0001,
        GPSLatitude = 0x0002,
        GPSLongitudeRef = 0x0003,
        GPSLongitude = 0x0004,
        DateTimeOriginal = 0x9003,
    }

    public class ExifReader : IDisposable
    {
        private readonly string _fileName;
        private readonly GpsDirectory _gps;
        private readonly ExifSubIfdDirectory _subIfd;
        private readonly ExifThumbnailDirectory _thumbnail;

        public ExifReader(string fileName)
        {
            _fileName = fileName;
            var directories = JpegMetadataReader.ReadMetadata(fileName);
            _gps = directories.OfType<GpsDirectory>().FirstOrDefault();
            _subIfd = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            _thumbnail = directories.OfType<ExifThumbnailDirectory>().FirstOrDefault();
        }

        public bool GetTagValue<T>(ExifTags tag, out T result)
        {
            result = default(T);
            MetadataExtractor.Directory directory = tag == ExifTags.DateTimeOriginal ? (MetadataExtractor.Directory)_subIfd : _gps;
            if (directory == null || !directory.ContainsTag((int)tag))
            {
                return false;
            }
            object value;
            if (typeof(T) == typeof(double[]))
            {
                var rationals = directory.GetRationalArray((int)tag);
                if (rationals == null) return false;
                value = rationals.Select(r => r.ToDouble()).ToArray();
            }
            else if (typeof(T) == typeof(DateTime))
            {
                if (!directory.TryGetDateTime((int)tag, out DateTime dt)) return false;
                value = dt;
            }
            else
            {
                value = Convert.ChangeType(directory.GetObject((int)tag), typeof(T));
            }
            result = (T)value;
            return true;
        }

        // the thumbnail's offset is counted from the TIFF header, which follows "Exif\0\0" in the APP1 segment
        public byte[] GetJpegThumbnailBytes()
        {
            if (_thumbnail == null
                || !_thumbnail.TryGetInt32(ExifThumbnailDirectory.TagThumbnailOffset, out int offset)
                || !_thumbnail.TryGetInt32(ExifThumbnailDirectory.TagThumbnailLength, out int length))
            {
                return null;
            }
            var bytes = File.ReadAllBytes(_fileName);
            for (int i = 2; i + 10 < bytes.Length; i++)
            {
                if (bytes[i] == 0xFF && bytes[i + 1] == 0xE1 && bytes[i + 4] == (byte)'E' && bytes[i + 5] == (byte)'x'
                    && bytes[i + 6] == (byte)'i' && bytes[i + 7] == (byte)'f')
                {
                    int start = i + 10 + offset;
                    return start + length <= bytes.Length ? bytes.Skip(start).Take(length).ToArray() : null;
                }
            }
            return null;
        }

        public void Dispose()
        {
        }
    }
}
