/*
 * Code-behind for a Xamarin.Forms content page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvriDor.ArtistGrid.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrowseArtPage : ContentPage
    {
        public BrowseArtPage()
        {
            // Builds the XAML-defined controls, so it must run before they are used.
            InitializeComponent();
        }
    }
}
