using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using XamboColorPicker;

namespace EvriDor.ArtistGrid
{
    /// <summary>
    /// Binding converter between hex strings and Color, in both directions.
    /// </summary>
    public class HexConverter : Xamarin.Forms.IValueConverter
    {
        /// <summary>
        /// Converts hex string to Color.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="targetType">Type to convert to.</param>
        /// <param name="parameter">Parameter (N/A).</param>
        /// <param name="culture">Culture (N/A).</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null binding value gives null instead of a color.
            if (null == value)
            {
                return null;
            }
            else
            {
                // Any value that is not a string becomes null here, before the cast.
                string hexCode = value as string;
                return ((ColorStruct)hexCode).ToColor(); //Works since I have made the ToColor() method only relevant to strings.

            }
        }

        /// <summary>
        /// Converts back value to string.
        /// </summary>
        /// <param name="value">Value to convert from.</param>
        /// <param name="targetType">Target Type.</param>
        /// <param name="parameter">Parameter (N/A).</param>
        /// <param name="culture">Culture (N/A).</param>
        /// <returns>Converted string</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a Color converts back. Any other value gives null.
            if (value is Color color)
            {
                // ToHex includes alpha, so opaque white becomes "#FFFFFFFF".
                return color.ToHex();
            }
            return null;
        }
    }
}
