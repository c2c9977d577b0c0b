/*
 * Builds the parameter view for a flight action type by reflection, splicing the action name into
 * a type name and creating it from the running assembly, so every conversion yields a new element.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ActionTypeToParamViewConverter : OneWayValueConverter
    {
        /// <summary>
        /// Set on the first conversion and reused by every instance of this converter.
        /// </summary>
        static string rootNamespace = null;

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FlightActionType)
            {
                FlightActionType actionType = (FlightActionType)value;
                try
                {
                    if (string.IsNullOrEmpty(rootNamespace))
                    {
                        // Each ".Converters" segment is dropped:
                        // PrireRa.IndustryToolDesktop.Converters becomes
                        // PrireRa.IndustryToolDesktop.
                        rootNamespace = this.GetType().Namespace.Replace(".Converters", string.Empty);
                    }
                    string typeFullName = $"{rootNamespace}.Views.ActionParamViews.{actionType}ActionParamView";

                    // Action X resolves to ...Views.ActionParamViews.XActionParamView; an unknown
                    // type, a non-UIElement type or a throwing constructor all end as null.
                    UIElement element = Assembly.GetExecutingAssembly()?.CreateInstance(typeFullName) as UIElement;

                    return element;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }
    }
}
