/*
 * Picks the image view to display from the current plugin list and a selected camera control. A
 * selected camera whose ImageView is set wins. Otherwise the plugins are scanned: the first ball
 * camera takes priority over any earlier generic camera, and without one the first camera control
 * found is used. Null is returned when the inputs do not match or no camera is found.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ShowImageViewConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (values.Length == 2)
            {
                // The first value must be an ObservableCollection of LoadControlViewModelBase; any
                // other type goes straight to null.
                if (values[0] is ObservableCollection<LoadControlViewModelBase> currentPlugins)
                {
                    var cameraControl = values[1] as CameraControlViewModelBase;
                    if (cameraControl != null && cameraControl.ImageView != null)
                    {
                        return cameraControl.ImageView;
                    }
                    else
                    {
                        CameraControlViewModelBase clientImageControl = null;
                        // Exceptions during the scan, such as the collection changing while it is
                        // enumerated, are swallowed and the method returns null.
                        try
                        {
                            foreach (var plugin in currentPlugins)
                            {
                                // A ball camera ends the loop even after a generic camera was
                                // seen, e.g. plugins [camera A, ball camera B] give B's view.
                                if (plugin is BallCameraControlViewModel ballCameraControl)
                                {
                                    clientImageControl = ballCameraControl;
                                    break;
                                }
                                else if (plugin is CameraControlViewModelBase cameraControl1 && clientImageControl == null)
                                {
                                    clientImageControl = cameraControl1;
                                }
                            }
                            if (clientImageControl != null)
                            {
                                // The chosen control's ImageView may itself be null and is
                                // returned as it is.
                                return clientImageControl.ImageView;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return null;
        }
    }
}
