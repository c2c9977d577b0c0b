/*
 * Extracts the text of the most recent validation error from a two-value binding made of the error
 * list and an integer counter.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ValidationErrorContextConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2)
            {
                if (values[0] is IList<ValidationError> errors)
                {
                    object value2 = values[1];
                    // The counter's value is not read; it only has to be a boxed int for the
                    // lookup to go on.
                    if (value2 is int validationErrorCounter)
                    {
                        if (errors.Count > 0)
                        {
                            // The last list entry's ErrorContent is returned; an empty list or any
                            // other input gives an empty string.
                            return errors.Last().ErrorContent;
                        }
                    }
                }
            }

            return string.Empty;
        }
    }
}
