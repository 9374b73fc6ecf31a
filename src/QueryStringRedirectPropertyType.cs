using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using EvriDor.ArtistGrid.Views;

namespace EvriDor.ArtistGrid
{
    /// <summary> 
    /// Enumerates CustomURL final string. 
    /// </summary> 
    public enum QueryStringRedirectPropertyType 
    {
        /// <summary>
        /// No Deep Link
        /// </summary>
        NoDeepLink,

        /// <summary>
        /// Indicates that when checking customURL to do anything for artistgrid.
        /// </summary>
        ArtistGrid,
    }

	/// <summary>
	/// Turns redirect types into the text used in the custom URL.
	/// </summary>
	public class QueryStringRedirectPropertyConverter
    {
        /// <summary>
        /// Converts QueryStringRedirectPropertyType to string.
        /// </summary>
        /// <param name="type">type of query redirect</param>
        /// <returns> Returns "artistgrid" if indicated to. </returns>
        /// <exception cref="ArgumentOutOfRangeException">If type is not indicated in enum (Programmer error).</exception>
        public static string ConvertQueryStringRedirectPropertyTypeToString(QueryStringRedirectPropertyType type)
        {
            // Only ArtistGrid has text. NoDeepLink falls to the default case as well.
            switch (type)
            {
				case QueryStringRedirectPropertyType.ArtistGrid:
					return "artistgrid";
				default:
					// Raised for every type without text, including NoDeepLink, and names the
					// parameter.
					throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Type converter.
        /// </summary>
        public class OptionsTypeconverter : System.ComponentModel.TypeConverter, IMarkupExtension
        {
            private IServiceProvider _serviceProvider;

            /// <summary>
            /// Provides value to given service.
            /// </summary>
            /// <param name="serviceProvider">Service Provider to set service to.</param>
            /// <returns>Defualt string "artistgrid" of CustomURL.</returns>
            public object ProvideValue(IServiceProvider serviceProvider)
            {
                // Used as a XAML markup extension. It returns "artistgrid" whatever the XAML
                // context, because the result never depends on the service provider.
                _serviceProvider = serviceProvider;
                return ConvertQueryStringRedirectPropertyTypeToString(QueryStringRedirectPropertyType.ArtistGrid);
            }
        }
    }
}
