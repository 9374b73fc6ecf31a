/*
 * Converts between hex color strings and Xamarin.Forms Color values for bindings. A null,
 * non-string or empty value becomes black, any other string is parsed with Color.FromHex, and the
 * reverse direction emits the color's hex string.
 */
using Xamarin.Forms;

namespace EvriDor.ArtistGrid.Converters
{
    public class StringToColorConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var strColor = value as string;
            var color = Color.Black;
            if (!string.IsNullOrEmpty(strColor))
            {
                color = Color.FromHex(strColor);
            }
            return color;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be a Color or the cast throws.
            return ((Color)value).ToHex();
        }
    }
}
