/*
 * Checks the colour converters both ways and the deep-link option converter on fixed inputs,
 * without starting the app.
 */
using System;
using System.Globalization;
using EvriDor.ArtistGrid.Converters;
using Xamarin.Forms;
using Xunit;

namespace EvriDor.ArtistGrid.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void HexConverterTurnsHexIntoColourAndBack()
        {
            var converter = new HexConverter();

            Assert.Equal(Color.FromRgb(0, 0, 255), converter.Convert("#0000FF", typeof(Color), null, CultureInfo.InvariantCulture));
            // A null value gives null rather than a default colour.
            Assert.Null(converter.Convert(null, typeof(Color), null, CultureInfo.InvariantCulture));
            // Converting back gives eight hex digits with the alpha first, so an opaque red
            // becomes FF followed by FF0000.
            Assert.Equal("#FFFF0000", converter.ConvertBack(Color.FromRgb(255, 0, 0), typeof(string), null, CultureInfo.InvariantCulture));
            // ConvertBack expects a Color; a string passed in gives null instead of being passed
            // through.
            Assert.Null(converter.ConvertBack("#FF0000", typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void StringToColorConverterFallsBackToBlack()
        {
            var converter = new StringToColorConverter();

            Assert.Equal(Color.FromRgb(0, 255, 0), converter.Convert("#00FF00", typeof(Color), null, CultureInfo.InvariantCulture));
            // Unlike HexConverter, both an empty string and null fall back to black instead of
            // null.
            Assert.Equal(Color.Black, converter.Convert("", typeof(Color), null, CultureInfo.InvariantCulture));
            Assert.Equal(Color.Black, converter.Convert(null, typeof(Color), null, CultureInfo.InvariantCulture));
            Assert.Equal("#FF0000FF", converter.ConvertBack(Color.FromRgb(0, 0, 255), typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void QueryStringRedirectHasTextOnlyForArtistGrid()
        {
            Assert.Equal("artistgrid", QueryStringRedirectPropertyConverter.ConvertQueryStringRedirectPropertyTypeToString(QueryStringRedirectPropertyType.ArtistGrid));
            // Only ArtistGrid has a text form; NoDeepLink throws rather than mapping to an empty
            // string.
            Assert.Throws<ArgumentOutOfRangeException>(() =>
                QueryStringRedirectPropertyConverter.ConvertQueryStringRedirectPropertyTypeToString(QueryStringRedirectPropertyType.NoDeepLink));
            // The type converter gives the same text even with a null service provider.
            Assert.Equal("artistgrid", new QueryStringRedirectPropertyConverter.OptionsTypeconverter().ProvideValue(null));
        }
    }
}
