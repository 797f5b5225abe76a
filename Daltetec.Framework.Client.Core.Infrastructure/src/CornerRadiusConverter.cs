/*
 * Keeps only the corners of a CornerRadius named in the converter parameter and sets the rest to
 * zero; any other value type gives UnsetValue. Conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class CornerRadiusConverter : IValueConverter
    {
        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // GetType is called directly, so value must not be null; when value is a CornerRadius,
            // parameter must not be null either.
            var targetAxis = value.GetType();

            if (targetAxis == typeof(CornerRadius))
            {
                var parameterString = parameter.ToString();

                var originalValue = (CornerRadius)value;
                var newValue = new CornerRadius();

                // Case-sensitive substring checks, e.g. parameter "topleft,bottomright" on a
                // uniform radius of 5 keeps TopLeft and BottomRight at 5 and sets the other two to
                // 0.
                if (parameterString.Contains("topleft")) newValue.TopLeft = originalValue.TopLeft;
                if (parameterString.Contains("topright")) newValue.TopRight = originalValue.TopRight;
                if (parameterString.Contains("bottomleft")) newValue.BottomLeft = originalValue.BottomLeft;
                if (parameterString.Contains("bottomright")) newValue.BottomRight = originalValue.BottomRight;

                return newValue;
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
