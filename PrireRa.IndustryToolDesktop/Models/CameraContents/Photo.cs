/*
 * Loads a photo's position and thumbnail from its EXIF data and writes them into the copy on
 * export. GPS tags, when present, give Lat and Lng directly. Otherwise the capture time is used to
 * look up a recorded position from the data provider; if EXIF has no capture time, the file's
 * write time stands in.
 */
using PrireRa.CommercialServices.Clients;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using ExifLib;
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Models.CameraContents
{
    public class Photo : CameraContentBase
    {
        public DateTime? DateTimeOriginal { get; protected set; } = null;
        /// <summary>
        /// True when DateTimeOriginal came from the file's write time rather than EXIF, so Export
        /// writes it into the image.
        /// </summary>
        public bool IsNeedToRewriteOrglDt { get; protected set; } = false;

        public override async Task LoadPreviewDate()
        {
            // Any failure is swallowed, leaving IsLoadedPreviewData false and keeping whatever
            // properties were already set.
            try
            {
                using (var exifReader = new ExifReader(FileInfo.FullName))
                {
                    var gps = GetGPS(exifReader);
                    if (gps is null)
                    {
                        DateTimeOriginal = GetDateTimeOriginal(exifReader);
                        if (!DateTimeOriginal.HasValue)
                        {
                            DateTimeOriginal = FileInfo.LastWriteTime;
                            IsNeedToRewriteOrglDt = true;
                        }
                        else
                        {
                            IsNeedToRewriteOrglDt = false;
                        }
                        IDataProvider dataProvider = SystemEnvir.DataProvider;
                        string username = SystemEnvir.UserName;
                       
                        FlightMode? flightMode = null;
                        // The lookup window runs from half a second to one second after the
                        // capture time: a photo taken at 10:00:00 asks for records between
                        // 10:00:00.5 and 10:00:01.
                        DateTimeOffset? beginTime = DateTimeOriginal.Value.AddSeconds(0.5);
                        DateTimeOffset? endTime = DateTimeOriginal.Value.AddSeconds(1);
                        IPagedList<PrireRa.CommercialServices.Models.Record> infoRecords = await dataProvider.GetRecordList(
                                                                                                username, 0, 1, flightMode,
                                                                                                beginTime, endTime);
                        // Only the first returned record is used; if none match, the position
                        // stays unset.
                        if (infoRecords.Count > 0)
                        {
                            var recordItem = infoRecords[0];
                            Lat = recordItem.Latitude;
                            Lng = recordItem.Longitude;
                            Alt = recordItem.Altitude;
                            Yaw = recordItem.Yaw;
                        }
                    }
                    else
                    {
                        Lat = gps[0];
                        Lng = gps[1];
                    }

                    // The thumbnail is read in both branches, after the position is settled.
                    ThumbnailBitmapBuffer = exifReader.GetJpegThumbnailBytes();
                }
                IsLoadedPreviewData = true;
            }
            catch (Exception ex)
            {
            }
        }

        public override void Export(string destFileName)
        {
            Image image = Image.FromFile(FileInfo.FullName);
            // The capture time is passed only when it came from the file time; otherwise null goes
            // to ExifHelper.
            var dt = IsNeedToRewriteOrglDt ? DateTimeOriginal : null;
            var newImage = ExifHelper.WriteGPSTagAndDateTimeOriginal(image, dt, Lat, Lng, Alt, Yaw);
            newImage.Save(Path.Combine(destFileName));
            newImage.Dispose();
            // Restores the source's last-write time on the saved copy.
            File.SetLastWriteTime(destFileName, FileInfo.LastWriteTime);
        }

        private DateTime? GetDateTimeOriginal(ExifLib.ExifReader exifReader)
        {
            if (exifReader.GetTagValue(ExifTags.DateTimeOriginal, out DateTime dt))
            {
                return dt;
            }
            return null;
        }

        /// <summary>
        /// Returns [lat, lng] in signed decimal degrees, or null unless both the longitude and
        /// latitude tags are present.
        /// </summary>
        private double[] GetGPS(ExifLib.ExifReader exifReader)
        {
            if (exifReader.GetTagValue(ExifTags.GPSLongitude, out double[] lb)
                && exifReader.GetTagValue(ExifTags.GPSLatitude, out double[] la))
            {
                // Each tag holds degrees, minutes and seconds: 30, 15 and 36 give 30 + 15/60 +
                // 36/3600 = 30.26.
                var lng = lb[0] + lb[1] / 60d + lb[2] / 3600d;
                var lat = la[0] + la[1] / 60d + la[2] / 3600d;
                // A reference starting with W or S, ignoring case and surrounding spaces, makes
                // the value negative; a missing reference leaves it positive.
                if (exifReader.GetTagValue(ExifTags.GPSLongitudeRef, out string lngRef)
                    && lngRef != null && lngRef.Trim().StartsWith("W", StringComparison.OrdinalIgnoreCase))
                {
                    lng = -lng;
                }
                if (exifReader.GetTagValue(ExifTags.GPSLatitudeRef, out string latRef)
                    && latRef != null && latRef.Trim().StartsWith("S", StringComparison.OrdinalIgnoreCase))
                {
                    lat = -lat;
                }

                return new double[] { lat, lng };
            }
            return null;
        }
    }
}
