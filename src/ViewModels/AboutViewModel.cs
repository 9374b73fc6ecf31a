/*
 * Backs the About screen with two commands: one opens the store review page for this app's package
 * name, and the other opens a fixed web address in the browser.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Essentials;

using Plugin.StoreReview;

namespace EvriDor.ArtistGrid.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public ICommand OpenWebCommand { get; }

        public ICommand OpenRatingsCommand { get; }

        public AboutViewModel()
        {
            Title = "About";
            // Read once when the view model is built and captured by the ratings command.
            var appId = AppInfo.PackageName;

            OpenRatingsCommand = new Command(() =>
            {
                CrossStoreReview.Current.OpenStoreReviewPage(appId);
            });

            OpenWebCommand = new Command(async () => await Browser.OpenAsync("https://artistgrid.example"));
        }
    }
}
