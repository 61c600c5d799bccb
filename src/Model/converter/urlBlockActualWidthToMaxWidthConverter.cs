/*
 * A WPF value converter that subtracts the integer parameter from a numeric value. For example,
 * value 300 with parameter "20" returns 280. Either input that fails to parse counts as 0.
 * Conversion works one way only, since ConvertBack throws.
 */
using System;
using System.Windows.Data;

namespace calsaRa.Model.Converter
{
    public class UrlBlockActualWidthToMaxWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int delta = 0;
            int.TryParse(parameter.ToString(), out delta);
            double doubleValue = 0;
            double.TryParse(value.ToString(), out doubleValue);

            return doubleValue-delta;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
