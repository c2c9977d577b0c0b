/*
 * Extension method that resets a FavoritePoint's latitude, longitude and altitude to the values
 * held by its EFEntity, overwriting whatever coordinates the point currently carries.
 */
namespace PrireRa.IndustryToolDesktop.Helpers
{
    using PrireRa.CommercialServices.Models;
    using PrireRa.IndustryToolDesktop.Models;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using System.Runtime.CompilerServices;
    using System.Windows;

    using GSInstance = GalaSoft.MvvmLight.Ioc.SimpleIoc;

    internal static class FavoritePointHelper
    {
        /// <summary>
        /// 还原坐标
        /// </summary>
        public static void RecoverLocationByEfEty(this FavoritePoint point)
        {
            // EFEntity must be set; if it is null, reading its Latitude throws. Only the three
            // coordinates are copied, and other fields of the point stay as they are.
            var ety = point.EFEntity;
            point.Latitude = ety.Latitude;
            point.Longitude = ety.Longitude;
            point.Altitude = ety.Altitude;
        }
    }
}
