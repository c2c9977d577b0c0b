/*
 * Builds a new view control for the bound simple action, choosing it by runtime type. Each
 * recognised action type first sends a ChangeViewToMapViewMsg through the MVVM Light default
 * messenger and then creates its matching view. Any other value gets a NoneView, and no message is
 * sent.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class SimpleActionViewConverter : OneWayValueConverter
    {
        /// <summary>
        /// Every evaluation of the binding creates a fresh control instance, so the previous view
        /// and its state are replaced.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            UserControl viewControl;
            if (value is SurveySimpleAction)
            {
                // The message is sent inside Convert, before the view exists, so subscribers react
                // during binding evaluation.
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ChangeViewToMapViewMsg());

                viewControl = new SurverySimpleActionView();
            }
            else if (value is CircelSimpleAction)
            {
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ChangeViewToMapViewMsg());

                viewControl = new CircleSimpleActionView();
            }
            else if (value is PanoramicSimpleActionModel)
            {
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ChangeViewToMapViewMsg());

                viewControl = new PanoramicSimpleActionView();
            }
            else if (value is TestSimpleActionModel)
            {
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ChangeViewToMapViewMsg());
                viewControl = new TestSimpleActionView();
            }
            else if (value is Test2SimpleActionModel)
            {
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ChangeViewToMapViewMsg());
                viewControl = new Test2SimpleActionView();
            }


            else if (value is EasyMultiPointSimpleActionViewModel)
            {
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ChangeViewToMapViewMsg());
                viewControl = new EasyMultiPointSimpleActionView();
            }
            else
            {
                // Null, EmptySimpleActionViewModel and any other unmatched value land here without
                // notifying the messenger.
                viewControl = new NoneView();
            }
            return viewControl;
        }
    }
}
