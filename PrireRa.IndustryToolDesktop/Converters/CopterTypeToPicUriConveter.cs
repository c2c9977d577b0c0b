/*
 * Chooses a copter picture from the bound copter object and its type, with the same branch
 * structure as the name converter: EHCopter types select a model image, FakeCopter gets the 216_a
 * image, and every unmatched path shows the unknown image. Each call creates a new BitmapImage
 * from a relative resource URI, with no caching.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Windows.Media.Imaging;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class CopterTypeToPicUriConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With fewer than two values all checks are skipped and the unknown picture is
            // returned.
            if (values.Length >= 2)
            {
                if (values[0] is EHCopter)
                {
                    var type = values[1];
                    // For an EHCopter whose second value is not a PrireRaCopterType, control falls
                    // through to the FakeCopter test and then to the unknown picture.
                    if (type is PrireRaCopterType)
                    {
                        switch ((PrireRaCopterType)type)
                        {
                            case PrireRaCopterType.EG425_A:
                            case PrireRaCopterType.EG425_F:
                            case PrireRaCopterType.EG425_S:
                            case PrireRaCopterType.EG425_S_F:
                                return new BitmapImage(new Uri("./Resources/uav_pic_g425@3x.png", UriKind.RelativeOrAbsolute));
                            case PrireRaCopterType.EH216_A:
                            case PrireRaCopterType.EH216_9:
                                return new BitmapImage(new Uri("./Resources/uav_pic_216_a@3x.png", UriKind.RelativeOrAbsolute));
                            // EH216_SA alone gets the 216_a_sa picture, while EH216_A and EH216_9
                            // share the 216_a picture.
                            case PrireRaCopterType.EH216_SA:
                                return new BitmapImage(new Uri("./Resources/uav_pic_216_a_sa@3x.png", UriKind.RelativeOrAbsolute));
                            case PrireRaCopterType.EH216_10:
                                return new BitmapImage(new Uri("./Resources/uav_pic_216_10@3x.png", UriKind.RelativeOrAbsolute));
                            case PrireRaCopterType.Unknown:
                                return new BitmapImage(new Uri("./Resources/uav_pic_unknow@3x.png", UriKind.RelativeOrAbsolute));
                            // These named members land on the same unknown picture as default.
                            case PrireRaCopterType.EH216:
                            case PrireRaCopterType.EH216_F:
                            case PrireRaCopterType.EH216_S:
                            case PrireRaCopterType.EH216_S_F:
                            case PrireRaCopterType.EG425:
                            default:
                                return new BitmapImage(new Uri("./Resources/uav_pic_unknow@3x.png", UriKind.RelativeOrAbsolute));
                        }
                    }
                }

                if (values[0] is FakeCopter)
                {
                    return new BitmapImage(new Uri("./Resources/uav_pic_216_a@3x.png", UriKind.RelativeOrAbsolute));
                }
            }
            return new BitmapImage(new Uri("./Resources/uav_pic_unknow@3x.png", UriKind.RelativeOrAbsolute));
        }
    }
}
