/*
 * Builds the about page and shows the app's current version, read through Xamarin.Essentials, in a
 * label declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using EvriDor.ArtistGrid.ViewModels;
using EvriDor.ArtistGrid.Views;
using Xamarin.Essentials;

namespace EvriDor.ArtistGrid.Views
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {

            var build = Xamarin.Essentials.VersionTracking.CurrentVersion;

            InitializeComponent();

            // Must run after InitializeComponent, which assigns the XAML-named label; before that
            // call the field is still null.
            versionNumberLabel.Text = $" (version {build})";
        }

    }
}
