/*
 * Code-behind for a content page that adds nothing beyond building its XAML-defined layout.
 */
using EvriDor.ArtistGrid.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvriDor.ArtistGrid
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
